/*
 * Plays the police siren clip on a looping audio source until stopped; each play call sets the
 * clip again and restarts playback.
 */
using UnityEngine;



/// <summary>
/// Logic for all sound occasions
/// </summary>
public class SoundsController : MonoBehaviour
{
	[SerializeField] AudioSource _policeSirenSource;
	[SerializeField] AudioClip _policeSiren;


	public void PlayPoliceSiren()
	{
		_policeSirenSource.clip = _policeSiren;
		_policeSirenSource.loop = true;
		_policeSirenSource.Play();
	}

	public void StopPoliceSiren()
	{
		_policeSirenSource.Stop();
	}
}
