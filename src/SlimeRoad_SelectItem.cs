/*
 * A shop entry for a ball model or a road that is locked while the controller's current level is
 * below unlockValue; the lock is checked and the sprite tinted on each enable. Selecting an
 * unlocked entry applies itemIndex through SlimeRoad_Ball.ChangeModel or
 * SlimeRoad_ColorSettings.ChangeRoad, then closes the shops. Selecting a locked entry calls
 * ShowLockText.
 */
using UnityEngine;

public class SlimeRoad_SelectItem : MonoBehaviour
{
	[Header("Item Type")]
	public SlimeRoad_SelectItem_Type itemType;

	[Header("Settings")]
	public int itemIndex;
	public Color color;

	[Header("UI")]
	public Color colorUnlocked;
	public Color colorLocked;
	public UI2DSprite spriteBall;

	[Header("Unlock Settings")]
	public SlimeRoad_SelectItem_LockType type;
	private bool isLocked = false;
	public float unlockValue;

	void OnEnable ()
	{
		isLocked = CheckIsLock ();

		// Set UI View
		spriteBall.color = isLocked ? colorLocked : colorUnlocked;
	}

	bool CheckIsLock ()
	{
		switch (type)
		{
			case SlimeRoad_SelectItem_LockType.None :
				break;
			case SlimeRoad_SelectItem_LockType.LevelReached :
				if (SlimeRoad_Controller.Instance.currentLevel >= unlockValue)
				{
					return false;
				}
				else
				{
					return true;
				}
		}

		return false;
	}

	public void SelectThis ()
	{
		if (!isLocked)
		{
			// Item types other than Ball and Road apply nothing but still close the shops.
			switch (itemType)
			{
				case SlimeRoad_SelectItem_Type.Ball :
					SlimeRoad_Ball.Instance.ChangeModel (itemIndex);
					break;
				case SlimeRoad_SelectItem_Type.Road :
					SlimeRoad_ColorSettings.Instance.ChangeRoad (itemIndex);
					break;
			}

			SlimeRoad_Controller.Instance.CloseShops ();
		}
		else
		{
			ShowLockText ();
		}
	}

	public void ShowLockText ()
	{
		switch (type)
		{
			case SlimeRoad_SelectItem_LockType.None :
				break;
			case SlimeRoad_SelectItem_LockType.LevelReached :
				break;
		}
	}
}
