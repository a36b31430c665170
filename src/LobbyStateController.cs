/*
 * Routes lobby navigation to the garage, menu and settings controllers. Each method only calls
 * that controller's ShowView and leaves hiding the previous screen to the caller.
 */
using UnityEngine;

public class LobbyStateController : Singleton<LobbyStateController> {

    #region Variables
    [SerializeField] private GarageContoller _garageController;
    [SerializeField] private MenuController _menuController;
    [SerializeField] private SettingsController _settingsController;
    #endregion

    #region Public Methods
    public void ShowGarage()
    {
        _garageController.ShowView();      
    }

    public void ShowMenu()
    {
        _menuController.ShowView();
    }

    public void ShowSettings()
    {
        _settingsController.ShowView();
    }
    #endregion
}
