/*
 * A collectible that spins without end until a collider tagged Player touches it, then hides and
 * reports its id to the game controller; bonuses already recorded as gotten start hidden, and Show
 * never brings them back.
 */
using DG.Tweening;
using UnityEngine;


/// <summary>
/// Some bonus
/// </summary>
public class Bonus : MonoBehaviour
{
	[SerializeField] int _id;
	public int Id
	{
		get { return _id; }
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Show()
	{
		if(!Singleton<Game>.Instance.IsBonusGotten(_id))
		{
			gameObject.SetActive(true);
		}
	}

	private void Start()
	{
		if(Singleton<Game>.Instance.IsBonusGotten(_id))
		{
			Hide();
		}
		else
		{
			// A linear five-second relative rotation that repeats forever (loops set to -1).
			transform.DORotate(new Vector3(0,-720, transform.eulerAngles.z), 5, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.tag.Equals("Player"))
		{
			Hide();
			Singleton<GameController>.Instance.GetBonus(_id);
		}
	}
}
