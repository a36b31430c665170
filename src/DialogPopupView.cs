/*
 * Adds a second button to PopupView, with the same text and click-listener setters as the first.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class DialogPopupView : PopupView
{
    [SerializeField]
    private Button _secondButton;
    [SerializeField]
    private TextMeshProUGUI _secondButtonText;

    public void SetSecondButtonText(string text)
    {
        _secondButtonText.text = text;
    }

    public void SetSecondButtonClickListener(UnityAction action)
    {
        // Clears earlier runtime listeners, so only action runs on click.
        _secondButton.onClick.RemoveAllListeners();
        _secondButton.onClick.AddListener(action);
    }
}
