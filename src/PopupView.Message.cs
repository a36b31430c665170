/*
 * Message variant of the popup: sets the message and first-button label, and attaches click
 * handlers to that button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public partial class PopupView : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;

    public void SetTexts(string text, string buttonText = "Ok")
    {
        _text.text = text;
        _firstButtonText.text = buttonText;
    }

    public void SetClickListener(UnityAction action = null)
    {
        // Listeners are never cleared here, so each call adds one more handler on top of the
        // earlier ones.
        _firstButton.onClick.AddListener(action);
    }
}
