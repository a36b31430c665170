/*
 * Pause menu that switches its respawn button label between mission and free-play wording and
 * marks the current control mode.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PauseView : MonoBehaviour
{
    [SerializeField] private Image[] _driveModeSelectedImages;
    [SerializeField] private TextMeshProUGUI _respawnButtonText;

    public bool IsVisible => gameObject.activeSelf;

    public void Show()
    {        
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetRespawnButtonTextForMission()
    {
        _respawnButtonText.text = "Abort Mission";
    }

    public void SetRespawnButtonText()
    {
        _respawnButtonText.text = "Respawn";
    }

    public void SetModeSelected()
    {
        // Clearing every marker first leaves at most one lit. Modes map TOUCH to 0, WHEEL to 1 and
        // TILT to 2, so the array needs at least three images. Any other mode leaves all markers
        // off.
        DeselectAllImages();
        switch (Game.Instance.PlayerData.ControlMode)
        {
            case ControlMode.TOUCH:
                _driveModeSelectedImages[0].enabled = true;
                break;
            case ControlMode.WHEEL:
                _driveModeSelectedImages[1].enabled = true;
                break;
            case ControlMode.TILT:
                _driveModeSelectedImages[2].enabled = true;
                break;
        }
    }

    private void DeselectAllImages()
    {
        foreach (Image image in _driveModeSelectedImages)
        {
            image.enabled = false;
        }
    }
}
