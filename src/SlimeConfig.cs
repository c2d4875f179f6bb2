/*
 * Serializable level layout data: roads, each with a generator type and platforms. A platform's
 * flags mark rings, coins and moving pieces, and its placement runs from -1 (left) to 1 (right).
 * Alongside these sit ground and air speeds and an air offset.
 */
using UnityEngine;

public class SlimeConfig : MonoBehaviour
{
	public Road [] roads;
	
	public float speedEarth = 5f;
	public float speedAir = 1.7f;

	public float airEarthOffset = 1.5f;

	[System.Serializable]
	public class Platform
	{
		public bool isRing = false;		// Y-crossing
		public bool isCoin = false;
		public bool isMoving = false;
		public bool moveRight;
		[Range(-1f, 1f)]
		public float placement = -1f;		// -1 - left; 0 - center; 1 - right. Dont use letter placements.
		public float ringSpeed = 0.5f;	// Y-crossing
	}

	[System.Serializable]
	public class Road
	{
		public SlimeRoad_RoadGenerator_Type type;
		public Platform [] platforms;
	}

	public enum Type
	{
		Left,
		Center,
		Right
	}
}
