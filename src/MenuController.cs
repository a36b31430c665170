using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the main menu. On Start it either opens the garage directly, when the loader flagged a
/// garage visit, or shows the menu itself.
/// </summary>
public class MenuController : MonoBehaviour {

    #region Variables
    [SerializeField]
    private MenuView _menuView;

    [SerializeField]
    private IAS_HandlerCanvas _iasHandler;

    private RCC_CarControllerV3 _showCar;

    private int _lastShowCarIndex = -1;
    #endregion

    #region Public Methods
    public void ShowView()
    {
        // Cancels any pending interstitial, shows the menu and refreshes IAS_Manager banners. A
        // coroutine then turns the IAS handler image white once an ad is ready.
        AdMob_Manager.Instance.CancelInterstitial();
        _menuView.Show();
        IAS_Manager.RefreshBanners(0, 2, false, null);
        StartCoroutine(checkIas());
    }

    public void Play()
    {
        Singleton<LobbyStateController>.Instance.ShowGarage();
        _menuView.Hide();
        // Hides the menu and also disables its canvas, unlike GoToSettings, which only hides it.
        _menuView.DisableCanvas();
    }

    public void GoToSettings()
    {
        Singleton<LobbyStateController>.Instance.ShowSettings();
        _menuView.Hide();
    }

    public void Rate()
    {
        // Opens the store page built from this app's identifier.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }
    #endregion

    #region Unity Methods
    private void Start()
    {
        IAS_Manager.RefreshBanners(0, 1, false, null);

        // Set by LoadMenuAndGarage(true), so returning from the game lands on the garage.
        if (Singleton<LoadingController>.Instance.IsGarageLoaded)
        {
            Play();
            return;
        }
        Singleton<LobbyStateController>.Instance.ShowMenu();
        ShowView();
        
    }
    #endregion

    #region Enumerators
    private IEnumerator checkIas()
    {
        // Polls every frame until IAS_Manager reports the ad ready. There is no timeout.
        while (!IAS_Manager.IsAdReady(0, 2, 0))
        {
            yield return null;
        }
        _iasHandler.GetComponent<Image>().color = Color.white;
    }
    #endregion
}
