using UnityEngine;

/// <summary>
/// Shop with one page per tab; choosing an item applies it to the ball or the road and marks it.
/// </summary>
public class HG_Shop : MonoBehaviour
{
	public static HG_Shop Instance;

	public GameObject [] pages;
	public HG_Shop_Tab [] tabs;
	public HG_SelectItem [] items;

	void Awake ()
	{
		Instance = this;
	}

	public void OpenShop (int _index)
	{
		for (int i = 0; i < pages.Length; i++)
		{
			pages [i].SetActive (i == _index);
		}

		for (int i = 0; i < tabs.Length; i++)
		{
			tabs [i].TabSetActive (tabs [i].shopIndex == _index);
		}
	}

	public void SelectItem (HG_SelectItem_Type _type, int _index)
	{
		switch (_type)
		{
			case HG_SelectItem_Type.Ball :
				SlimeRoad_Ball.Instance.ChangeModel (_index);
				break;
			case HG_SelectItem_Type.Road :
				SlimeRoad_ColorSettings.Instance.ChangeRoad (_index);
				break;
		}

		// Only the items of the same kind lose their mark.
		for (int i = 0; i < items.Length; i++)
		{
			if (items [i].itemType == _type)
			{
				items [i].SetIsSelected (items [i].itemIndex == _index);
			}
		}
	}
}

/// <summary>
/// Each shop item is one ball or one road.
/// </summary>
public enum HG_SelectItem_Type
{
	Ball,
	Road
}

public enum HG_SelectItem_LockType
{
	None,
	LevelReached
}
