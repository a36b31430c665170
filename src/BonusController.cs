/*
 * Shows or hides every Bonus assigned in the inspector at once by calling each one.
 */
using UnityEngine;

public class BonusController : MonoBehaviour
{
    [SerializeField] Bonus[] _bonuses;

    public void HideAllBonuses()
    {
        foreach(var bonus in _bonuses)
        {
            bonus.Hide();
        }
    }

    public void ShowAllBonuses()
    {
        foreach (var bonus in _bonuses)
        {
            bonus.Show();
        }
    }
}
