/*
 * Loads scenes behind a loading view. Start waits one frame, adds the Data scene additively and
 * then loads MenuAndGarage. ChangeScene shows the current view, mutes sound and begins an async
 * load that is held at the activation point so progress can be displayed. It then activates the
 * scene, waits until that scene is active, may show an interstitial ad for game loads, hides the
 * view, unmutes and runs one pending after-load action. LoadGame or LoadMenuAndGarage must choose
 * _currentLoadingView before ChangeScene uses it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingController : Singleton<LoadingController> {

    #region Variables
    [SerializeField] private LoadingView _loadingView;
    [SerializeField] private LoadingView _gameLoadingView;

    private LoadingView _currentLoadingView;

    /// <summary>
    /// Unity's async load progress stops at 0.9 while activation is held, so reaching it means the
    /// scene is ready.
    /// </summary>
    private const float LOAD_READY_PERCENTAGE = 0.9f;

    private string _targetSceneName;
    private Action _afterLoad;

    /// <summary>
    /// Only the first load maps progress onto the 0.3–1 range. Later loads use the full bar.
    /// </summary>
    private bool _isInitialLoad = true;
    #endregion

    #region Getters / Setters
    /// <summary>
    /// Set by LoadMenuAndGarage and read by the menu to decide whether to open directly on the
    /// garage.
    /// </summary>
    public bool IsGarageLoaded
    {
        get; set;
    }

    public bool IsLoading
    {
        get
        {
            return _loadingView.IsVisible || _gameLoadingView.IsVisible;
        }
    }

    public bool IsGameLoading
    {
        get
        {
            return _gameLoadingView.IsVisible;
        }
    }
    #endregion

    #region Unity Methods
    private void Start()
    {
        StartCoroutine("loadingData");
    }
    #endregion

    #region Public Methods
    public void AddAfterLoadAction(Action afterLoad)
    {
        // Replaces any earlier action instead of combining with it. The action is cleared after it
        // runs once.
        _afterLoad = afterLoad;
    }

    public void LoadGame()
    {
        // remove other events calls
        IAB_Manager.OnIABPurchaseComplete = null;
        IAB_Manager.OnIABInventoryReady = null;
        IAB_Manager.OnIABInventoryReady = null;

        _currentLoadingView = _gameLoadingView;

        ChangeScene("Game");
    }

    public void LoadMenuAndGarage(bool goToGarage = false)
    {
        _currentLoadingView = _loadingView;
        IsGarageLoaded = goToGarage;
        ChangeScene("MenuAndGarage");
    }

    public void ChangeScene(string sceneName)
    {
        // Tests the Game singleton for a live object first, because sound is muted through it.
        if (Singleton<Game>.Instance)
        {
            Singleton<Game>.Instance.MuteSounds();
        }
        _targetSceneName = sceneName;
        _currentLoadingView.Show();
        _currentLoadingView.SetLoadingText("LOADING...");

        StartCoroutine(LoadingSceneRealProgress(sceneName));
    }
    #endregion

    #region Enumerators
    private IEnumerator loadingData()
    {
        yield return null;
        SceneManager.LoadScene("Data", LoadSceneMode.Additive);
        LoadMenuAndGarage(false);
        // Starts the bar at 0.3 to account for the data step, which the first-load formula builds
        // on.
        _currentLoadingView.SetLoadingProgress(0.3f);
    }

    private IEnumerator LoadingSceneRealProgress(string sceneName)
    {
        yield return new WaitForSeconds(1);
        AsyncOperation _sceneAO = SceneManager.LoadSceneAsync(sceneName);
        // Holding activation stops progress at 0.9, letting this coroutine decide when the scene
        // switches.
        _sceneAO.allowSceneActivation = false;

        while (!_sceneAO.isDone)
        {
            if (_isInitialLoad)
            {
                // The first load starts the bar at 0.3 after the data step and fills the other 0.7
                // evenly up to the 0.9 ready point.
                _currentLoadingView.SetLoadingProgress(Mathf.Clamp01(0.3f + 0.7f * (_sceneAO.progress / LOAD_READY_PERCENTAGE)));
            }
            else
            {
                // Later loads scale directly, so progress 0.45 becomes 0.45 / 0.9 = 0.5 on the
                // bar.
                _currentLoadingView.SetLoadingProgress(Mathf.Clamp01(_sceneAO.progress / LOAD_READY_PERCENTAGE));
            }

            if (_sceneAO.progress >= LOAD_READY_PERCENTAGE)
            {
                _isInitialLoad = false;
                _sceneAO.allowSceneActivation = true;

                // The scene only becomes active a few frames after activation is allowed, so this
                // polls by name until it matches.
                while (!SceneManager.GetActiveScene().name.Equals(_targetSceneName))
                {
                    yield return null;
                }

                _currentLoadingView.SetLoadingProgress(1);

                // Ads appear only for game loads, with a connection and with ads enabled for the
                // player.
                if (IsGameLoading && Singleton<Game>.Instance.IsConnectionAvailable() && Singleton<Game>.Instance.PlayerData.IsAdsEnable)
                {
                    AdMob_Manager.Instance.ShowInterstitial(false);
                    yield return StartCoroutine(waitToAds());
                    // If the ad is not closed after the wait, it is cancelled. The closed flag is
                    // then reset for the next load.
                    if (!AdMob_Manager.Instance.IsIntClosed)
                    {
                        AdMob_Manager.Instance.CancelInterstitial();
                    }
                    AdMob_Manager.Instance.IsIntClosed = false;
                }
                _currentLoadingView.Hide();
                _currentLoadingView.SetLoadingProgress(0);
                // Makes the new scene active by name, which matters because the Data scene is
                // loaded additively.
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
                if (Singleton<Game>.Instance)
                {
                    Singleton<Game>.Instance.UnMuteSounds();
                }

                if (_afterLoad != null)
                {
                    _afterLoad();
                    _afterLoad = null;
                }
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Ends after 3 seconds of accumulated frame time, or earlier if the ad reports closed. Values
    /// below 60 pass through % 60 unchanged, so the 3-second check triggers first.
    /// </summary>
    private IEnumerator waitToAds()
    {
        float total = 0;
        while (true)
        {
            total += Time.deltaTime;
            float time = total % 60;
            if (time >= 3)
            {
                yield break;
            }
            if (AdMob_Manager.Instance.IsIntClosed)
            {
                yield break;
            }
            yield return null;
        }
    }
    #endregion
}
