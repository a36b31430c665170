/*
 * Holds the player's saved progress and settings, serialized to JSON through CacheManager.
 * Newtonsoft writes the private fields because they carry JsonProperty, while the public
 * properties carry JsonIgnore so nothing is written twice. Every property setter and both Add
 * methods call Save, which rewrites the whole file. Each change is therefore persisted at once,
 * and setting several values means several writes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class PlayerData
{  
    [JsonProperty]
    private int _money = 500;
    [JsonProperty]
    private int _missionsCompleted;
    [JsonProperty]
    private int _rank;
    [JsonProperty]
    private int _experiencePoints;
    [JsonProperty]
    private int _selectedCarIndex;
    [JsonProperty]
    private int _maxSpeed;
    [JsonProperty]
    private int _totalDistance;
    [JsonProperty]
    private int _bonusFound;
    [JsonProperty]
    private bool _isSoundsOn = true;
    [JsonProperty]
    private bool _isAdsEnable = true;
    [JsonProperty]
    private bool _isUnlimitedFuel;
    [JsonProperty]
    private bool _isAutoChooseQuality = true;
    [JsonProperty]
    private bool _isFreeMission;
    [JsonProperty]
    private GraphicsQuality _graphicsQuality = GraphicsQuality.HIGH;
    /// <summary>
    /// Stays null until AddCar first runs or the loaded JSON holds a list, so readers of
    /// UnnlockedCars must handle null.
    /// </summary>
    [JsonProperty]
    private List<string> _unnlockedCars;
    [JsonProperty]
    private List<int> _gottenBonusIds;
    [JsonProperty]
    private ControlMode _controlMode;

    [JsonIgnore]
    public int Money
    {
        get { return _money; }
        set
        {
            _money = value;
            // Save runs on every assignment, even when the value is unchanged.
            Save();
        }
    }

    [JsonIgnore]
    public int MissionsCompleted
    {
        get { return _missionsCompleted; }
        set
        {
            _missionsCompleted = value;
            Save();
        }
    }
    [JsonIgnore]
    public int Rank
    {
        get { return _rank; }
        set
        {
            _rank = value;
            Save();
        }
    }
    [JsonIgnore]
    public int ExperiencePoints
    {
        get { return _experiencePoints; }
        set
        {
            _experiencePoints = value;
            Save();
        }
    }
    [JsonIgnore]
    public int SelectedCarIndex
    {
        get { return _selectedCarIndex; }
        set
        {
            _selectedCarIndex = value;
            Save();
        }
    }
    [JsonIgnore]
    public int MaxSpeed
    {
        get { return _maxSpeed; }
        set
        {
            _maxSpeed = value;
            Save();
        }
    }
    [JsonIgnore]
    public int TotalDistance
    {
        get { return _totalDistance; }
        set
        {
            _totalDistance = value;
            Save();
        }
    }
    [JsonIgnore]
    public int BonusFound
    {
        get { return _bonusFound; }
        set
        {
            _bonusFound = value;
            Save();
        }
    }
    [JsonIgnore]
    public bool IsAdsEnable
    {
        get { return _isAdsEnable; }
        set
        {
            _isAdsEnable = value;
            Save();
        }
    }
    [JsonIgnore]
    public bool IsUnlimitedFuel
    {
        get { return _isUnlimitedFuel; }
        set
        {
            _isUnlimitedFuel = value;
            Save();
        }
    }
    [JsonIgnore]
    public bool IsSoundsOn
    {
        get { return _isSoundsOn; }
        set
        {
            _isSoundsOn = value;
            Save();
        }
    }
    [JsonIgnore]
    public bool IsAutoChooseQuality
    {
        get { return _isAutoChooseQuality; }
        set
        {
            _isAutoChooseQuality = value;
            Save();
        }
    }
    [JsonIgnore]
    public bool IsFreeMission
    {
        get { return _isFreeMission; }
        set
        {
            _isFreeMission = value;
            Save();
        }
    }
    [JsonIgnore]
    public GraphicsQuality GraphicsQuality
    {
        get { return _graphicsQuality; }
        set
        {
            _graphicsQuality = value;
            Save();
        }
    }
    [JsonIgnore]
    public List<string> UnnlockedCars { get { return _unnlockedCars; } }
    /// <summary>
    /// Null until AddGottenBonunsId first runs, like UnnlockedCars.
    /// </summary>
    [JsonIgnore]
    public List<int> GottenBonusIds { get { return _gottenBonusIds; } }
    [JsonIgnore]
    public ControlMode ControlMode
    {
        get { return _controlMode; }
        set
        {
            _controlMode = value;
            Save();
        }
    }


    public void AddCar(string carName)
    {
        // Creates the list when first needed. Duplicates are not checked, so adding the same name
        // twice stores it twice.
        if(_unnlockedCars == null)
        {
            _unnlockedCars = new List<string>();
        }
        _unnlockedCars.Add(carName);
        Save();
    }
    public void AddGottenBonunsId(int id)
    {
        if(_gottenBonusIds == null)
        {
            _gottenBonusIds = new List<int>();
        }
        _gottenBonusIds.Add(id);
        Save();
    }
    public void Save()
    {
        // Serializes the whole object, so a change through any member overwrites the file with
        // every field's current value.
        CacheManager.SaveUser<PlayerData>(this);
    }
}
