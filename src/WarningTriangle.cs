/*
 * A sprite that can be shown or hidden and, while shown, turns every frame to face the main camera
 * when one exists.
 */
using UnityEngine;

/// <summary>
/// Just small triangle
/// </summary>
public class WarningTriangle : MonoBehaviour
{
	private bool _isVisible;

	#region Public methods
	public void Show()
	{
		_isVisible = true;
		GetComponent<SpriteRenderer>().enabled = true;
	}

	public void Hide()
	{
		_isVisible = false;
		GetComponent<SpriteRenderer>().enabled = false;
	}
	#endregion
	private void Update()
	{
		if(!_isVisible)
		{
			return;
		}
		if(Camera.main != null)
		{
			transform.LookAt(Camera.main.transform);
		}
	}
}
