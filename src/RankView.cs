/*
 * Rank screen that shows the current rank sprite, the money needed for the next rank and a marker
 * on the player's current rank.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RankView : MonoBehaviour
{
    [SerializeField] private GameObject _panel;
    [SerializeField] private Image[] _selectedImages;
    [SerializeField] private Image _currentRankImage;
    [SerializeField] private TextMeshProUGUI _nextRankMoney;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowRanksPanel()
    {
        _panel.SetActive(true);
    }

    public void HideRanksPanel()
    {
        _panel.SetActive(false);
    }

    public void SetCurrentRankImage(Sprite sprite)
    {
        _currentRankImage.sprite = sprite;
    }

    public void SetNextRankMoney(int money)
    {
        _nextRankMoney.text = TextUtils.FormatValueWithCommas(money);
    }

    public void SetCurrentRankSelected()
    {
        // Only the image whose index equals PlayerData.Rank is enabled. For example, Rank 2 lights
        // the third image. A rank outside the array leaves every image off.
        for (int i = 0; i < _selectedImages.Length; i++)
        {
            if (i == Game.Instance.PlayerData.Rank)
            {
                _selectedImages[i].enabled = true;
            }
            else
            {
                _selectedImages[i].enabled = false;
            }
        }
    }
}
