/*
 * Plays named game sound effects. Each method passes its clip to SoundPlayer.Instance. When no
 * SoundPlayer exists, the calls do nothing.
 */
using UnityEngine;

namespace TowerKnife
{
	public class SoundManager : MonoBehaviour
	{
		public static SoundManager Instance;
		
		public AudioClip towerRingHit;
		public AudioClip wallHit;
		public AudioClip knifeHit;
		public AudioClip ringBrake;
		public AudioClip bossStart;
		public AudioClip win;
		public AudioClip loose;
		public AudioClip getMoney;
		public AudioClip getCrystals;
		
		private void Awake()
		{
			// Each Awake overwrites Instance, so the most recently awakened SoundManager is the
			// one that is used.
			Instance = this;
		}
		
		public void PlayGetMoney()
		{
			PlaySound(getMoney);
		}
		
		public void PlayGetCrystals()
		{
			PlaySound(getCrystals);
		}
		
		public void PlayTowerHit()
		{
			PlaySound(towerRingHit);
		}
		
		public void PlayWallHit()
		{
			PlaySound(wallHit);
		}
		
		public void PlayKnifeHit()
		{
			PlaySound(knifeHit);
		}
		
		public void PlayRingBrake()
		{
			PlaySound(ringBrake);
		}
		
		public void PlayBossStart()
		{
			PlaySound(bossStart);
		}
		
		public void PlayWin()
		{
			PlaySound(win);
		}
		
		public void PlayLoose()
		{
			// The loss sound plays at half volume; the other sounds use the default of 1.
			PlaySound(loose, 0.5f);
		}

		public void PlaySound(AudioClip sound, float volume = 1f)
		{
			// Without this check, a missing SoundPlayer would cause an error on every sound call.
			if (SoundPlayer.Instance)
			{
				SoundPlayer.Instance.PlaySound(sound, volume);
			}
		}
	}
}
