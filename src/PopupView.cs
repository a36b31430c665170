/*
 * A base popup toggled through its GameObject, with a first button whose label and click action
 * can be set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public partial class PopupView : MonoBehaviour
{
    [SerializeField]
    private Button _firstButton;
    [SerializeField]
    private TextMeshProUGUI _firstButtonText;

    public void SetFirstButtonText(string text)
    {
        _firstButtonText.text = text;
    }

    public void SetFirstButtonClickListener(UnityAction action)
    {
        // RemoveAllListeners drops only listeners added from code, not ones set in the Inspector,
        // so action replaces the previous runtime listener.
        _firstButton.onClick.RemoveAllListeners();
        _firstButton.onClick.AddListener(action);
    }

    public void SetTitleText(string title)
    {
    }

    public void SetDescriptionText(string description)
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
