/*
 * Holds game-wide state on the Game singleton: the lazily loaded player profile, rank arithmetic,
 * graphics quality, shader choice, sound volume and ad switches. Awake records the graphics tier;
 * Start then applies the ad, quality, shader and sound settings from the profile in that order and
 * logs a launch summary. SetQuality goes before SetShaders because it may change the stored
 * quality that SetShaders reads.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering;


/// <summary>
/// Contains all data that should be accessible always
/// </summary>
public class Game : Singleton<Game>
{
	[SerializeField] RectTransform _adTransform;
	[SerializeField] Material[] _materials;

	private RCC_CarControllerV3 _curentAiCarController;

	private PlayerData _playerData;
	/// <summary>
	/// Loads the profile from the cache on first access; if nothing is cached, a new profile owning
	/// the GT500 car is made. The result is kept, so later reads skip the cache.
	/// </summary>
	public PlayerData PlayerData
	{
		get
		{
			if(_playerData == null)
			{
				_playerData = CacheManager.GetUser<PlayerData>();
			}
			if(_playerData == null)
			{
				_playerData = new PlayerData();

				_playerData.AddCar("GT500");
			}

			return _playerData;
		}
	}

	private GraphicsTier _graphicsTier;

	private int _currentPoliceCarIndex;
	public int CurrentPoliceCarIndex
	{
		get { return _currentPoliceCarIndex; }
	}
	public void SetCurrentPoliceCarIndex(int index)
	{
		_currentPoliceCarIndex = index;
	}

	public bool IsHighestRank
	{
		// With 24 ranks the top rank index is 23.
		get { return this.PlayerData.Rank == _ranksCount - 1;  }
	}
	public bool AlreadyBeenInGarage
	{
		get;
		set;
	}
	private int _currentRobberCarIndex;

	private int _pointsForEveryRank = 2000;
	private int _ranksCount = 24;

	public DateTime EpochStart
	{
		get;
		set;
	}
    public int BonusCount
    {
		get { return _bonusCount; }
    }
    /// <summary>
    /// Half the ad rect's width and height, made positive and divided by the Android display
    /// density: at density 2, a 300 by 100 rect gives (75, 25).
    /// </summary>
    public Vector2 AdPoint
	{
		get
		{
			var x = Mathf.Abs(_adTransform.rect.width / 2);
			var y = Mathf.Abs(_adTransform.rect.height / 2);

			return new Vector2(x / DisplayMetricsAndroid.Density, y / DisplayMetricsAndroid.Density);
		}
	}

	private int _bonusCount = 20;

	/*PUBLIC*/
	#region Public methods
	public void SetShaders()
	{
		foreach (var item in _materials)
		{
			// Any quality but LOW gets the clear-coat paint shader with fixed metallic and gloss
			// values; LOW gets an unlit mobile shader.
			if(this.PlayerData.GraphicsQuality != GraphicsQuality.LOW)
			{
				var shader = Shader.Find("Beffio/Upgrade Clear Coat/Layer - Base Paint");
				item.shader = shader;
				item.SetFloat("_Metallic", 0.394f);
				item.SetFloat("_Glossiness", 1);
			}
			else
			{
				item.shader = Shader.Find("Mobile/Unlit (Supports Lightmap)");
			}
		}
	}

	public void SetQuality()
	{
		// Auto mode runs once: tier 1 hardware gets LOW, anything else HIGH, and the flag is
		// cleared so later calls keep the stored choice.
		if(this.PlayerData.IsAutoChooseQuality)
		{
			if(_graphicsTier == GraphicsTier.Tier1)
			{
				this.PlayerData.GraphicsQuality = GraphicsQuality.LOW;
			}
			else
			{
				this.PlayerData.GraphicsQuality = GraphicsQuality.HIGH;
			}

            this.PlayerData.IsAutoChooseQuality = false;
        }

        // Maps quality to Unity quality level 1, 2 or 4; any other value leaves the current level
        // as it is.
        switch(this.PlayerData.GraphicsQuality)
        {
			case GraphicsQuality.LOW:
				QualitySettings.SetQualityLevel(1);
				break;
			case GraphicsQuality.MEDIUM:
				QualitySettings.SetQualityLevel(2);
				break;
			case GraphicsQuality.HIGH:
				QualitySettings.SetQualityLevel(4);
				break;
        }
	}

	public bool IsBonusGotten(int id)
    {
		// A null bonus list counts as no bonus gotten.
		return this.PlayerData.GottenBonusIds != null && this.PlayerData.GottenBonusIds.Contains(id);
    }

	public int GetNextRankPoints()
	{
		// Points still needed at 2000 per rank: rank 0 with 1500 XP gives (0 + 1) * 2000 - 1500 =
		// 500. The result goes negative once XP passes the next threshold.
		return (this.PlayerData.Rank + 1) * _pointsForEveryRank - this.PlayerData.ExperiencePoints;
	}

	public void SetSoundsState()
	{
		if(this.PlayerData.IsSoundsOn)
		{
			AudioListener.volume = 1;
		}
		else
		{
			AudioListener.volume = 0;
		}
	}

	/// <summary>
	/// Muting leaves the saved setting alone; UnMuteSounds restores volume only when sounds are on,
	/// so a player who turned them off stays silent.
	/// </summary>
	public void MuteSounds()
	{
		AudioListener.volume = 0;
	}

	public void UnMuteSounds()
	{
		if(this.PlayerData.IsSoundsOn)
		{
			AudioListener.volume = 1;
		}
	}
	
	public bool IsConnectionAvailable()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}
	
		return true;
	}

	public void DisableAdmob()
	{
		AdMob_Manager.Instance.EnableAdMob = false;
		AdMob_Manager.Instance.IntLoadOnStart = false;
		AdMob_Manager.Instance.BannerLoadOnStart = false;
	}
	#endregion

	#region Unity methods
	public void Awake()
	{
		base.Awake();

		// Read in Awake so that SetQuality, called from Start, can use it.
		_graphicsTier = Graphics.activeTier;
	}

	private void Start()
	{
		Application.targetFrameRate = 60;
		EpochStart = System.DateTime.Now;
		// With ads off in the profile, AdMob is switched off along with its start-up interstitial
		// and banner loads; otherwise an interstitial is loaded now.
		if(!this.PlayerData.IsAdsEnable)
		{
			DisableAdmob();
		}
		else
		{
			AdMob_Manager.Instance.LoadInterstitial(false, false);
		}
		SetQuality();
		SetShaders();
		SetSoundsState();

		GoogleAnalytics.Instance.LogEvent("Player", "Player data at launch", "Money :" + this.PlayerData.Money + "Cars : " + string.Join(", ", this.PlayerData.UnnlockedCars.ToArray()) + "Max speed : " + this.PlayerData.MaxSpeed + "Total distance : " + this.PlayerData.TotalDistance + "Missions completed : " + this.PlayerData.MissionsCompleted, 0);
	}
	#endregion
}
