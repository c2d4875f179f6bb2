/*
 * A shop tab that swaps between its on and off sprites, also setting a UIButton's normal sprite if
 * one is attached. A click asks HG_Shop.Instance to open the shop at shopIndex.
 */
using UnityEngine;

public class HG_Shop_Tab : MonoBehaviour
{
	public int shopIndex;
	public Sprite spriteOn;
	public Sprite spriteOff;

	public void TabSetActive (bool isOn)
	{
		GetComponent<UI2DSprite>().sprite2D = isOn ? spriteOn : spriteOff;
		if (GetComponent<UIButton>() != null) // Use only for layouts that are on the other side.
		{
			GetComponent<UIButton>().normalSprite2D = isOn ? spriteOn : spriteOff;
		}
	}

	public void TabSetActive_True () { TabSetActive (true); }
	public void TabSetActive_False () { TabSetActive (false); }

	void OnClick () 
	{
		HG_Shop.Instance.OpenShop(shopIndex);
	}
}
