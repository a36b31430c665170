/*
 * Shows one-button or two-button popups as new instances under a shared container. While a popup
 * is up, the container's Image is enabled as a full-screen blocker and the game is paused.
 * CurrentPopup tracks only the latest popup; HidePopup destroys it, removes the blocker and
 * resumes the game. GameController is optional, so popups also work in scenes without it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupsManager : Singleton<PopupsManager>
{
	[SerializeField] RectTransform _container;
	[SerializeField] PopupView _popupView;
	[SerializeField] DialogPopupView _dialogPopupView;


	public PopupView CurrentPopup { get; private set; }


	public bool HasActivePopup
	{
		get { return CurrentPopup != null; }
	}

	public void ShowPopupWithParams(string text, string buttonText = "Ok", UnityAction onClick = null)
	{
		if (onClick == null)
		{
			// A caller-supplied onClick replaces this default, so that caller must call HidePopup
			// itself to close the popup.
			onClick += HidePopup;
		}
			
		PopupView popupView = Instantiate(_popupView, _container);
		popupView.Show();
		popupView.SetTexts(text, buttonText);
		popupView.SetClickListener(onClick);

		CurrentPopup = popupView;
		OnShowPopup();
	}

	public void ShowDialogPopupByParams(string text, string firstButtonText, string secondButtonText, UnityAction firstAction, UnityAction secondAction)
	{
		if (firstAction == null)
		{
			firstAction += HidePopup;
		}

		DialogPopupView dialogPopupView = Instantiate(_dialogPopupView, _container);
		dialogPopupView.Show();
		dialogPopupView.SetTexts(text, firstButtonText);
		dialogPopupView.SetClickListener(firstAction);
		dialogPopupView.SetSecondButtonText(secondButtonText);
		// The second action gets no HidePopup default, unlike the first.
		dialogPopupView.SetSecondButtonClickListener(secondAction);

		CurrentPopup = dialogPopupView;
		OnShowPopup();
	}

	public void HidePopup()
	{
		Destroy(CurrentPopup.gameObject);
		DisableFullScreenInteractions();
		CurrentPopup = null;
		// Unity's bool conversion skips resuming when no GameController instance exists.
		if(Singleton<GameController>.Instance)
			Singleton<GameController>.Instance.ResumeGame();
	}

	void OnShowPopup()
	{
		EnableFullScreenInteractions();
		if (Singleton<GameController>.Instance)
			Singleton<GameController>.Instance.PauseGame();
	}

	void DisableFullScreenInteractions()
	{
		_container.GetComponent<Image>().enabled = false;
	}

	void EnableFullScreenInteractions()
	{
		_container.GetComponent<Image>().enabled = true;
	}
}
