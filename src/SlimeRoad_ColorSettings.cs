/*
 * Holds color themes and road material sets and pushes them into shared materials, the ball and
 * the level labels. SetSettings picks a theme and calls ApplyCurrentSettings. That method restores
 * the road saved in PlayerPrefs, selects its shop entry, then colors the jumper materials, the
 * ball and the labels. ChangeRoad copies a road's base and neon properties into the generator's
 * three materials, saves the index and reapplies the settings without changing the road again.
 */
using UnityEngine;

// Change the color of all objects in the game
public class SlimeRoad_ColorSettings : MonoBehaviour
{
	public static SlimeRoad_ColorSettings Instance;

	// Settings that are used only by the program
	[HideInInspector]
	public SlimeRoad_ColorSettings_ColorSetting currentColorSettings;

	public SlimeRoad_ColorSettings_ColorSetting [] colorSettings;

	[Header ("Roads")]
	public Material [] roadMaterials;
	public MaterialsArray [] roadMaterialsNeon;

	[Header ("Jumper")]
	public Material [] jumper;

	[Header ("Debug")]
	public int DebugColorIndex;

	void Awake ()
	{
		Instance = this;
	}


	public void SetType ()
	{

	}


	public void SetSettings (int _index)
	{
		if (_index >= colorSettings.Length)
		{
			Debug.LogError ("Wrong Color Index");

			// An index past the end is replaced by a random valid one from 0 to Length - 1.
			_index = Random.Range (0, colorSettings.Length);
		}

		// color settings
		currentColorSettings = colorSettings [_index];

		ApplyCurrentSettings ();
	}

	public void ApplyCurrentSettings (bool isChangeRoad = true)
	{
		if (isChangeRoad)
		{
			ChangeRoad (PlayerPrefs.GetInt ("SlimeRoad_ColorSettings_CurrentRoad", 0));

			// The saved road index also indexes roadsInShop, so that array needs an entry for
			// every index.
			SlimeRoad_Controller.Instance.roadsInShop [PlayerPrefs.GetInt ("SlimeRoad_ColorSettings_CurrentRoad", 0)].SelectThis ();
		}

		// Read after ChangeRoad has filled mats[0], so jumper 0 takes the road's emission color.
		jumper [0].color = SlimeRoad_RoadGenerator.Instance.mats [0].GetColor ("_EmissionColor");
		jumper [1].color = Color.white;

		SlimeRoad_Ball.Instance.SetColor (currentColorSettings.ballColor);

		// road needs at least two colors; the current-level badge uses road[1], and the next-level
		// badge uses the ball color.
		SlimeRoad_Controller.Instance.labelCurLevel.transform.parent.GetComponent<UI2DSprite> ().color = currentColorSettings.road [1];
		SlimeRoad_Controller.Instance.labelNextLevel.transform.parent.GetComponent<UI2DSprite> ().color = currentColorSettings.ballColor;
	}


	public void ChangeRoad (int _roadNum)
	{
		if (_roadNum < roadMaterials.Length)
		{
			SlimeRoad_RoadGenerator.Instance.mats [0].CopyPropertiesFromMaterial (roadMaterials [_roadNum]);
			SlimeRoad_RoadGenerator.Instance.mats [1].CopyPropertiesFromMaterial (roadMaterials [_roadNum]);
			SlimeRoad_RoadGenerator.Instance.mats [2].CopyPropertiesFromMaterial (roadMaterials [_roadNum]);

			// The neon set is copied after the base, so any property present in both ends up with
			// the neon value.
			SlimeRoad_RoadGenerator.Instance.mats [0].CopyPropertiesFromMaterial (roadMaterialsNeon [_roadNum].materials [0]);
			SlimeRoad_RoadGenerator.Instance.mats [1].CopyPropertiesFromMaterial (roadMaterialsNeon [_roadNum].materials [1]);
			SlimeRoad_RoadGenerator.Instance.mats [2].CopyPropertiesFromMaterial (roadMaterialsNeon [_roadNum].materials [2]);

			SlimeRoad_MaterialEmission.Instance.ResetMaterial (SlimeRoad_RoadGenerator.Instance.mats [2]);
		}
		else
		{
			Debug.LogError ("_roadNum >= roadMaterials.Length");

			return;
		}

		PlayerPrefs.SetInt ("SlimeRoad_ColorSettings_CurrentRoad", _roadNum);

		// Passing false skips ChangeRoad, which would otherwise call this method again.
		ApplyCurrentSettings (false);
	}

	// Debug

	[ContextMenu ("SetSettings")]
	public void SetSettings ()
	{
		SetSettings (DebugColorIndex);
	}
}


[System.Serializable]
public class SlimeRoad_ColorSettings_ColorSetting
{
	public Color ballColor;

	public Color [] road;

	public Color [] takeRing;
} 

[System.Serializable]
public class MaterialsArray
{
	public Material [] materials;
}
