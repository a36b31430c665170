/*
 * A loading screen that toggles its GameObject and updates a status label and a progress slider;
 * subclasses extend Show and Hide.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _loadingText;
    [SerializeField]
    private Slider _loadingProgbar;

    public bool IsVisible { get { return gameObject.activeSelf; } }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }
    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
    public void SetLoadingText(string text)
    {
        _loadingText.text = text; 
    }
    public void SetLoadingProgress(float progress)
    {
        // The slider clamps progress to its configured minimum and maximum.
        _loadingProgbar.value = progress;
    }
}
