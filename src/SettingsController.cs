/*
 * Links the settings view to the saved profile: the sound toggle stores its flag and applies the
 * volume, and a quality choice stores the level, applies quality and shaders, then reloads the
 * active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// Logic for SettingsController
/// </summary>
public class SettingsController : MonoBehaviour
{
	[SerializeField] SettingsView _settingsView;



	public void ShowView()
	{
		_settingsView.Show();
	}

	public void GoToMenu()
	{
		Singleton<LobbyStateController>.Instance.ShowMenu();

		_settingsView.Hide();
	}

	public void OnSoundsToggled(Toggle toggle)
	{
		Singleton<Game>.Instance.PlayerData.IsSoundsOn = toggle.isOn;

		Singleton<Game>.Instance.SetSoundsState();
	}

	public void SetQuality(int quality)
	{
		// Picking the level already set returns early and skips a needless scene reload.
		if((int)Singleton<Game>.Instance.PlayerData.GraphicsQuality == quality)
		{
			return;
		}
		
		Singleton<Game>.Instance.PlayerData.GraphicsQuality = (GraphicsQuality)quality;
		Singleton<Game>.Instance.SetQuality();

		Singleton<Game>.Instance.SetShaders();

		// A non-additive scene load finishes after this frame, so the analytics call below still
		// runs.
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);

		GoogleAnalytics.Instance.LogEvent("Settings", "Quality", "Level : " + Singleton<Game>.Instance.PlayerData.GraphicsQuality.ToString(), 0);
	}

	private void Start()
	{
		_settingsView.SetQuality();
		_settingsView.SetSoundsState();
	}
}
