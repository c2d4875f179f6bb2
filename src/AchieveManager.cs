using UnityEngine;

/// <summary>
/// Keeps the highest level reached for each achievement, saved between runs.
/// </summary>
public class AchieveManager : MonoBehaviour
{
    public enum TypeAchive
    {
        SlimeRoad_LevelReached
    }

    public static AchieveManager Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void SetLevel(TypeAchive _type, int _level)
    {
        string key = "Achieve_" + _type;
        if (_level > PlayerPrefs.GetInt(key, 0))
        {
            PlayerPrefs.SetInt(key, _level);
        }
    }
}
