/*
 * Settings screen that reflects the saved sound flag and graphics quality in its toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsView : MonoBehaviour
{
    [SerializeField] private Toggle _sounds;
    [SerializeField] private Toggle[] _qualities;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetQuality()
    {
        GraphicsQuality quality = Game.Instance.PlayerData.GraphicsQuality;        
        // The quality enum value is used directly as an index, so the toggle array must follow the
        // enum's order.
        _qualities[(int)quality].isOn = true;
    }

    public void SetSoundsState()
    {
        _sounds.isOn = Game.Instance.PlayerData.IsSoundsOn;
    }
}
