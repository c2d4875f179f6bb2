using UnityEngine;

namespace TowerKnife
{
    /// <summary>
    /// The player's saved choices; the knife is read once at start.
    /// </summary>
    public class GameSettings : MonoBehaviour
    {
        public static GameSettings Instance;

        public int playerKnife;

        private void Awake()
        {
            Instance = this;
            playerKnife = PlayerPrefs.GetInt("PlayerKnife", 0);
        }

        public void SavePlayerKnife(int _knife)
        {
            playerKnife = _knife;
            PlayerPrefs.SetInt("PlayerKnife", _knife);
        }
    }
}
