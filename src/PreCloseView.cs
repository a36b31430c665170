/*
 * Exit-confirmation dialog with yes, no and rate buttons and three ad handler images that the
 * caller can make visible.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PreCloseView : MonoBehaviour
{
    [SerializeField] private Button _yes;
    [SerializeField] private Button _no;
    [SerializeField] private Button _rate;
    [SerializeField] private IAS_HandlerCanvas _adHandler1;
    [SerializeField] private IAS_HandlerCanvas _adHandler2;
    [SerializeField] private IAS_HandlerCanvas _adHandler3;


    public bool IsVisible => gameObject.activeSelf;

    public void Show()
    {        
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    public void SetYesButtonClickListener(UnityAction action)
    {
        // RemoveAllListeners clears listeners added from code, so each setter leaves only the
        // latest action wired to its button, however often it is called.
        _yes.onClick.RemoveAllListeners();
        _yes.onClick.AddListener(action);
    }

    public void SetNoButtonClickListener(UnityAction action)
    {
        _no.onClick.RemoveAllListeners();
        _no.onClick.AddListener(action);
    }

    public void SetRateButtonClickListener(UnityAction action)
    {
        _rate.onClick.RemoveAllListeners();
        _rate.onClick.AddListener(action);
    }

    public void SetIas1Visible()
    {
        // Tinting the handler's image white shows its ad graphic. The two other setters do the
        // same for their own handlers.
        _adHandler1.GetComponent<Image>().color = Color.white;
    }

    public void SetIas2Visible()
    {
        _adHandler2.GetComponent<Image>().color = Color.white;
    }

    public void SetIas3Visible()
    {
        _adHandler3.GetComponent<Image>().color = Color.white;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
}
