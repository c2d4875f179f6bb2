/*
 * Awake loads the count from PlayerPrefs, or 0 if it was never saved. Both add methods end in one
 * method that adds the amount, saves it at once and, if asked, plays a clip through the one
 * AudioSource.
 */
using UnityEngine;

namespace Pet
{
    /// <summary>
    /// The second currency, saved between runs, with a sound for each gain.
    /// </summary>
    public class CustomCurrencyData : MonoBehaviour
    {
        public static CustomCurrencyData Instance;

        public AudioSource sound;
        public int customCurrency;

        private void Awake()
        {
            Instance = this;
            customCurrency = PlayerPrefs.GetInt("CustomCurrency", 0);
        }

        public void AddCustomCurrency(int _amount, bool _isPlaySound)
        {
            AddCustomCurrency_ButAnotherSound(sound.clip, _amount, _isPlaySound);
        }

        public void AddCustomCurrency_ButAnotherSound(AudioClip _clip, int _amount, bool _isPlaySound)
        {
            // The sign is not checked, so a negative amount lowers the count.
            customCurrency += _amount;
            PlayerPrefs.SetInt("CustomCurrency", customCurrency);

            if (_isPlaySound)
            {
                sound.PlayOneShot(_clip);
            }
        }
    }
}
