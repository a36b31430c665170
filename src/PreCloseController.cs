/*
 * Handles the back key with a quit-confirmation view. The first press shows it and pauses the
 * game; a second press or No hides it, refreshes the bottom banner and resumes. Yes quits the app,
 * and Rate opens the app's store page. While the view is up, three coroutines poll each frame for
 * picture ads 1 to 3 and reveal each slot once it is ready. Key presses are ignored during loading
 * or while an ad is active.
 */
using System.Collections;
using UnityEngine;

public class PreCloseController : MonoBehaviour
{
	[SerializeField] private PreCloseView _preCloseView;
	private bool _isInitialized;

    private void OnBackButtonPressed()
    {
        if (_preCloseView.IsVisible)
        {
            HideWithRefreshingBanners();
        }
        else
        {
            _preCloseView.Show();
            StartCoroutine(checkIas1());
            StartCoroutine(checkIas2());
            StartCoroutine(checkIas3());
            PauseGame();
		}
	}
    
	private void HideWithRefreshingBanners()
    {
        // Stops the ad polling coroutines so no slot is revealed after hiding.
        StopAllCoroutines();
        IAS_Manager.RefreshBanners(Enums.AdType.Banner, Enums.AdPosition.Bottom, false);
        _preCloseView.Hide();
        ResumeGame();
	}
    
	/// <summary>
	/// Pausing and resuming are skipped when no GameController instance exists.
	/// </summary>
	private void PauseGame()
	{
		if (Singleton<GameController>.Instance != null) { Singleton<GameController>.Instance.PauseGame(); }
    }
    
	private void ResumeGame()
	{
		if (Singleton<GameController>.Instance != null) { Singleton<GameController>.Instance.ResumeGame(); }
	}

    private void NoClicked()
    {
		HideWithRefreshingBanners();
	}

    private void YesClicked()
    {
		Application.Quit();
	}
    
	private void RateClicked()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
    }

    private void Update()
    {
        if (Singleton<LoadingController>.Instance.IsLoading || AdMob_Manager.Instance.IsAdActive) { return; }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			OnBackButtonPressed();
        }
    }

    private void Start()
    {
        _preCloseView.SetNoButtonClickListener(NoClicked);
        _preCloseView.SetYesButtonClickListener(YesClicked);
        _preCloseView.SetRateButtonClickListener(RateClicked);
    }

    /// <summary>
    /// Polls once per frame until ad 1 is ready or the view is hidden.
    /// </summary>
    private IEnumerator checkIas1()
    {
        while(!IAS_Manager.IsAdReady(Enums.AdType.Picture, Enums.AdPosition.Need_Params, 1))
        {
            yield return null;
        }
        _preCloseView.SetIas1Visible();
    }

    private IEnumerator checkIas2()
    {
        while (!IAS_Manager.IsAdReady(Enums.AdType.Picture, Enums.AdPosition.Need_Params, 2))
        {
            yield return null;
        }
        _preCloseView.SetIas2Visible();
    }

    private IEnumerator checkIas3()
    {
        while (!IAS_Manager.IsAdReady(Enums.AdType.Picture, Enums.AdPosition.Need_Params, 3))
        {
            yield return null;
        }
        _preCloseView.SetIas3Visible();
    }
}
