/*
 * Keeps a saved music-mute setting and applies it either to the assigned AudioSource or, when none
 * is set, to all audio through AudioListener.volume. The setting is stored in PlayerPrefs under
 * "MusicIsMuted". OnEnable restores it, ToggleMusic flips and saves it, and both update the two
 * indicator objects.
 */
using UnityEngine;

public class MuteSound : MonoBehaviour
{
    public AudioSource aSource;
    public GameObject soundOn;
    public GameObject soundOff;

    private bool isMuted;

    private void OnEnable()
    {
        // A missing key reads as 0, meaning not muted. In that case only the icons are reset and
        // the audio state is left as it is.
        if (PlayerPrefs.GetInt("MusicIsMuted", 0) == 1)
        {
            isMuted = true;
            if (aSource)
            {
                aSource.mute = isMuted;
            }
            else
            {
                AudioListener.volume = isMuted ? 0f : 1f;
            }
            UpdateUI(false);
        }
        else
        {
            UpdateUI(true);
        }
    }

    private void OnClick()
    {
        ToggleMusic();
    }

    private void ToggleMusic()
    {
        if (!isMuted)
        {
            isMuted = true;
            PlayerPrefs.SetInt("MusicIsMuted", 1);
            UpdateUI(false);
        }
        else
        {
            isMuted = false;
            PlayerPrefs.SetInt("MusicIsMuted", 0);
            UpdateUI(true);
        }

        // An assigned AudioSource is muted alone, and the global listener volume is left
        // untouched.
        if (aSource)
        {
            aSource.mute = isMuted;
        }
        else
        {
            AudioListener.volume = isMuted ? 0f : 1f;
        }
    }

    /// <summary>
    /// True shows soundOn and hides soundOff, so only one indicator is visible at a time.
    /// </summary>
    private void UpdateUI(bool flag)
    {
        soundOn.SetActive(flag);
        soundOff.SetActive(!flag);
    }
}
