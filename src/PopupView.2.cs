using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class PopupView : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;
    [SerializeField] private TextMeshProUGUI _buttonText;
    [SerializeField] private Button _button;


    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetTexts(string text, string buttonText = "Ok")
    {
        _text.text = text;
        _buttonText.text = buttonText;
    }

    /// <summary>
    /// Adds to the existing listeners without clearing them, so repeated calls make one click run
    /// every action added. Passing null adds nothing that can run.
    /// </summary>
    public void SetClickListener(UnityAction action = null)
    {
        _button.onClick.AddListener(action);
    }
}
