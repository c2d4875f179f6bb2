/*
 * A shop entry that decides on each enable whether it is locked and tints its sprite to match. It
 * stays unlocked unless its lock type is LevelReached and the controller's current level is below
 * unlockValue. The lock state is only refreshed in OnEnable. Selecting an unlocked entry passes
 * its type and index to HG_Shop.Instance; a locked one calls ShowLockText.
 */
using UnityEngine;

public class HG_SelectItem : MonoBehaviour
{
	[Header("Item Type")]
	public HG_SelectItem_Type itemType;

	[Header("Settings")]
	public int itemIndex;
	public Color color;

	[Header("UI")]
	public Color colorUnlocked;
	public Color colorLocked;
	public UI2DSprite spriteBall;

	[Header("Unlock Settings")]
	public HG_SelectItem_LockType type;
	private bool isLocked = false;
	public float unlockValue;

	[Header("Is Select Item Sprite")]
	public GameObject selectedObj;


	public void SetIsSelected (bool _isSelected)
	{
		selectedObj.SetActive (_isSelected);
	}

	public void SelectThis ()
	{
		if (!isLocked)
		{
			HG_Shop.Instance.SelectItem (itemType, itemIndex);
		}
		else
		{
			ShowLockText ();
		}
	}

	void OnEnable ()
	{
		isLocked = CheckIsLock ();

		// Set UI View
		spriteBall.color = isLocked ? colorLocked : colorUnlocked;
	}

	/// <summary>
	/// Example: a current level of 3 with unlockValue 5 returns true, and a level of 5 returns
	/// false. None, like any type without a case, falls through to false.
	/// </summary>
	bool CheckIsLock ()
	{
		switch (type)
		{
			case HG_SelectItem_LockType.None :
				break;
			case HG_SelectItem_LockType.LevelReached :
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

	public void ShowLockText ()
	{
		switch (type)
		{
			case HG_SelectItem_LockType.None :
				break;
			case HG_SelectItem_LockType.LevelReached :
				break;
		}
	}
}
