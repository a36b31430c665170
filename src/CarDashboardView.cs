/*
 * Writes a car's speed and fuel level into dashboard UI elements assigned in the Inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CarDashboardView : MonoBehaviour
{
    private const string SPEED_UNIT = "km/h";

    [SerializeField]
    private GameObject _fuelContainer;
    [SerializeField]
    private TextMeshProUGUI _carSpeedTextView;
    [SerializeField]
    private Image _carFuelStatusImage;
    
    public GameObject FuelContainer { get { return _fuelContainer; } }

    public void SetSpeedText(float speed)
    {
        // The int cast truncates, so 87.9 shows as "87km/h".
        _carSpeedTextView.text = ((int)speed) + SPEED_UNIT;
    }
    public void FillFuelStatusImage(float value)
    {
        // Image.fillAmount is clamped to the 0–1 range.
        _carFuelStatusImage.fillAmount = value;
    }
}
