using UnityEngine;


/// <summary>
/// Represents player car object
/// </summary>
public class Car : MonoBehaviour
{
	[SerializeField] string _name;
	[SerializeField] int _price;
	[SerializeField] float _offsetInGarage = 0;//Used to set different z axis offsets for cars to fit the house
	[SerializeField] float _yOffset = 0;//Used to set different y axis offsets for cars to fit the house


	/// <summary>
	/// These specs are percentages, as the header says.
	/// </summary>
	[Header("Car specs by %-s")]
	[SerializeField] float _acceleration;
	[SerializeField] float _speed;
	[SerializeField] float _handling;

	public string Name
	{
		get { return _name; }
	}
	public int Price
	{
		get { return _price; }
	}
	public float OffsetInGarage
	{
		get { return _offsetInGarage; }
	}
	public float YOffset
	{
		get { return _yOffset; }
	}
	public float Acceleration
    {
		get { return _acceleration; }
    }
	public float Speed
    {
		get { return _speed; }
    }
	public float Handling
    {
		get { return _handling; }
    }
	/// <summary>
	/// Ownership is keyed by _name, so each car name must be unique and must match the names stored
	/// in UnnlockedCars.
	/// </summary>
	public bool IsBought
	{
		get { return Singleton<Game>.Instance.PlayerData.UnnlockedCars.Contains(_name); }
	}
}
