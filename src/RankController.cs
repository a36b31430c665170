using UnityEngine;


/// <summary>
/// Logic for RankController
/// </summary>
public class RankController : MonoBehaviour
{
	[SerializeField] Sprite[] _rankSprites;
	[SerializeField] RankView _rankView;

	public Sprite CurrentRankSprite
	{
		// Rank must stay below _rankSprites.Length; unlike NextRankSprite, this getter does not
		// clamp the index.
		get { return _rankSprites[Singleton<Game>.Instance.PlayerData.Rank]; }
	}
	public Sprite NextRankSprite
	{
		get
		{
			var index = Singleton<Game>.Instance.PlayerData.Rank + 1;
			// At the top rank the next sprite clamps to the last one, so the highest rank shows
			// itself as next.
			if(index >= _rankSprites.Length)
			{
				index = _rankSprites.Length - 1;
			}
			return _rankSprites[index];
		}
	}



	public void ShowView()
	{
		_rankView.Show();
	}

	public void HideView()
	{
		_rankView.Hide();
	}

	public void ShowRanks()
	{
		_rankView.ShowRanksPanel();

		_rankView.SetCurrentRankSelected();
		_rankView.SetNextRankMoney(Singleton<Game>.Instance.GetNextRankPoints());
	}

	public void HideRanks()
	{
		_rankView.HideRanksPanel();
	}

	public void AddPoints(int points)
	{
		// The gap is read before the points are added, and only this award is compared with it, so
		// one call raises at most one rank, and never past the highest. At rank 0 with 1500 XP the
		// gap is 500.
		var nextRankPoints = Singleton<Game>.Instance.GetNextRankPoints();

		Singleton<Game>.Instance.PlayerData.ExperiencePoints += points;
		if(points >= nextRankPoints && !Singleton<Game>.Instance.IsHighestRank)
		{
			++Singleton<Game>.Instance.PlayerData.Rank;

			RankUp();
		}
	}


	private void RankUp()
	{
		_rankView.SetCurrentRankImage(CurrentRankSprite);
		_rankView.SetNextRankMoney(Singleton<Game>.Instance.GetNextRankPoints());

		_rankView.SetCurrentRankSelected();
	}

	private void Start()
	{
		_rankView.SetCurrentRankImage(CurrentRankSprite);
	}
}
