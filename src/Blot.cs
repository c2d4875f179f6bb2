using UnityEngine;

/// <summary>
/// A mark the ball leaves where it lands; it removes itself after timeDestroy seconds.
/// </summary>
public class Blot : MonoBehaviour
{
	public MeshRenderer mr;
	public float timeDestroy;

	// timeDestroy is set right after the blot is made, so it is read here and not in Awake.
	void Start ()
	{
		Destroy (gameObject, timeDestroy);
	}

	public void ChangeColor (Color _clr)
	{
		mr.material.color = _clr;
	}
}
