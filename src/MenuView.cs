/*
 * A menu screen shown through both its GameObject and its Canvas.
 */
using UnityEngine;

public class MenuView : MonoBehaviour
{
    [SerializeField]
    private Canvas _canvas;

    public void Show()
    {
        gameObject.SetActive(true);
        EnableCanvas();
    }
    public void Hide()
    {
        // Leaves the canvas flag unchanged; Show re-enables it anyway.
        gameObject.SetActive(false);
    }
    public void EnableCanvas()
    {
        _canvas.enabled = true;
    }
    public void DisableCanvas()
    {
        _canvas.enabled = false;
    }
}
