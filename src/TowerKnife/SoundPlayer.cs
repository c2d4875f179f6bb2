using UnityEngine;

namespace TowerKnife
{
    /// <summary>
    /// Plays one-shot clips through its own AudioSource.
    /// </summary>
    public class SoundPlayer : MonoBehaviour
    {
        public static SoundPlayer Instance;

        public AudioSource audioSource;

        private void Awake()
        {
            Instance = this;
        }

        public void PlaySound(AudioClip _clip, float _volume)
        {
            audioSource.PlayOneShot(_clip, _volume);
        }
    }
}
