using UnityEngine;

/// <summary>
/// Holds the player's coins; the video reward that gives it its name is not part of these scripts.
/// </summary>
public class RewardedVideoController : MonoBehaviour
{
    public static RewardedVideoController Instance;

    public int coins;

    private void Awake()
    {
        Instance = this;
        coins = PlayerPrefs.GetInt("Coins", 0);
    }

    public void AddCurrency(int _amount, bool _isSave)
    {
        coins += _amount;
        if (_isSave)
        {
            PlayerPrefs.SetInt("Coins", coins);
        }
    }
}
