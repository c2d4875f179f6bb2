/*
 * Moves the ball along a chain of road parts supplied by SlimeRoad_Controller. An invisible
 * targetPosition is parented to the current part and advanced along local z, and the ball eases
 * toward it at followSpeed. When curPartProgress reaches 1, the part ends and the next one is
 * requested. While jumping, jumpCurve drives local y and each landing plays a squash tween, sound,
 * particles and vibration and leaves a blot. In flight the player steers x while the ball climbs
 * to part level, and the camera trails a point behind the target with a fixed 17 degree pitch.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlimeRoad_Ball : MonoBehaviour
{
	public static SlimeRoad_Ball Instance;

	/// <summary>
	/// The point the ball chases; it is reparented to each current part, so its local z measures
	/// distance along that part.
	/// </summary>
	public Transform targetPosition;
	/// <summary>
	/// Helper used only while computing the camera target; it is detached again afterwards.
	/// </summary>
	public Transform targetPosition2;
	public float followSpeed;

	[Header ("Jump")]
	public AnimationCurve jumpCurve;
	public float jumpHeight;
	/// <summary>
	/// Position along jumpCurve from 0 to 1; reaching 1 counts as a landing and resets it to 0.
	/// </summary>
	public float jumpProgress = 0;
	public TweenScale tweenScale;
	public TweenScale tweenScaleSuperJump;
	public TweenScale tweenScaleSuperJump_Reverse;

	[Header ("Vibration")]
	public int timeVibrationMS;
	public AudioSource jumpSound;

	[Header ("CurPart")]
	public SlimeRoad_Part curPart;	// The ball's current road part
	/// <summary>
	/// Rises from 0 by partSpeedProgress per second, and the part ends at 1. It is parked at -100
	/// during a super jump.
	/// </summary>
	public float curPartProgress = 0;

	[Header ("Camera")]
	public Camera ballCamera;
	public Transform ballCameraTargetPosition;
	public Vector3 cameraPos;		// The camera is at the transform level
	public Vector3 cameraFollowSpeeds;	// x - horizontal; y - vertical

	[Header ("Particles")]
	[HideInInspector]
	public bool isParticleFly = false;
	public ParticleSystem particleHit;
	[HideInInspector]
	public ParticleSystem.MainModule _main_particleHit;

	[Header ("Ball")]
	public MeshRenderer mr;

	[Header ("Blot")]
	public GameObject blotPrefab;
	private Transform blotsParent;
	private List <GameObject> blots = new List<GameObject> ();

	[Header ("Jump In Target")]
	public Vector3 jit_vec;
	/// <summary>
	/// Working velocity for the jump-in-target arc; Init resets it from jit_vec, and each second it
	/// loses 1 unit upward.
	/// </summary>
	private Vector3 jit_vec_copy;

	[Header ("Models")]
	public Transform modelsParent;
	public GameObject [] models;

	SlimeRoad_Controller slimeRoad_Controller;

	private Vector3 cameraStep;

	private RaycastHit hit;
	private Ray ray;
	public LayerMask raycastLayerMask;

	[Header("Move")]
	public float maxMoveX = 1f;

	SlimeRoad_Controller_State state 
	{ 
		get 
		{ 
			return slimeRoad_Controller.state; 
		} 
	}

	void Awake ()
	{
		Instance = this;

		_main_particleHit = particleHit.main;
	}

	void Start ()
	{
		slimeRoad_Controller = SlimeRoad_Controller.Instance;

		// Restores the model saved by ChangeModel, defaulting to index 0.
		ChangeModel (PlayerPrefs.GetInt ("SlimeRoad_Ball_LastModel", 0));
	}


	// Changes the current part and event
	public void NextPart (SlimeRoad_Part _part)
	{
		// If the ball goes to the experience then it does not have a part. Or if the last parts
		if (_part == null)
		{
			// SetParent keeps the world position, so the ball keeps heading toward the last point.
			targetPosition.SetParent (null);
			curPart = null;
			return;
		}

		// End the previous part if it was a fly part
		if (curPart != null && curPart.type == SlimeRoad_Part_Type.EndFly)
		{
			// Setting 1 lets the landing check in UpdateMove fire on the next jumping frame,
			// unless the new part resets it below.
			jumpProgress = 1;
		}

		curPart = _part;

		curPart.StartPart ();
		// Reparenting keeps the world position, so localPosition becomes the offset inside the new
		// part.
		targetPosition.SetParent (curPart.transform);
		curPartProgress = 0;

		// If ball is on the fly transitions then her z is 0
		if (targetPosition.localPosition.z >= -1 && targetPosition.localPosition.z <= 1)
		{
			// Only a z offset within one unit either side is snapped to 0; larger offsets are
			// kept.
			targetPosition.localPosition = new Vector3 (targetPosition.localPosition.x, targetPosition.localPosition.y, 0);
		}

		if (curPart.isStartJump)
		{
			jumpProgress = 0f;
		}
	}


	void Update ()
	{
		// In S0_None and S6_End nothing moves, including the camera.
		if (state == SlimeRoad_Controller_State.S0_None || state == SlimeRoad_Controller_State.S6_End)
		{
			return;
		}

		UpdateMove ();

		UpdateCamera ();

		// Part logic
		if (curPartProgress >= 1)
		{
			// End part
			if (curPart != null)
			{
				// These parts do not end here: their speed is zeroed and the super-jump tween
				// plays until TweenSuperJumpEnd ends the part and advances.
				if (curPart.type == SlimeRoad_Part_Type.JumpToFly || curPart.type == SlimeRoad_Part_Type.JumpToTarget)
				{
					curPart.partSpeedProgress = 0;
					// With speed 0, this value stays far below 1, so this branch cannot fire again
					// each frame.
					curPartProgress = -100;

					tweenScale.enabled = false;
					tweenScaleSuperJump.ResetToBeginning ();
					tweenScaleSuperJump.PlayForward ();
					return;
				}

				curPart.EndPart ();
			}

			// Next part
			NextPart (SlimeRoad_Controller.Instance.BallNeedNextPart (curPart));
		}
	}


	void UpdateCamera ()
	{
		// Camera rotation
		if (curPart != null)
		{
			// The helper sits on the part's centre line (local x and y are 0) at the ball's z,
			// turned like the part. The camera target goes 0.7 units behind it along forward, is
			// raised by cameraPos.y and looks at it.
			targetPosition2.SetParent (targetPosition.parent);
			targetPosition2.position = targetPosition.position;
			targetPosition2.localPosition = new Vector3 (0, 0, targetPosition2.localPosition.z);
			targetPosition2.rotation = curPart.transform.rotation;
			ballCameraTargetPosition.position = new Vector3 ((targetPosition2.position - targetPosition2.forward * 0.7f).x, targetPosition2.position.y + cameraPos.y, (targetPosition2.position - targetPosition2.forward * 0.7f).z);
			ballCameraTargetPosition.LookAt (targetPosition2.position);
			targetPosition2.SetParent (null);
		}

		// Rotation closes a deltaTime fraction of the gap each frame, after which the pitch is
		// forced to 17 degrees while yaw and roll are kept.
		ballCamera.transform.rotation = Quaternion.Lerp (ballCamera.transform.rotation, ballCameraTargetPosition.rotation, Time.deltaTime);
		ballCamera.transform.rotation = Quaternion.Euler (17, ballCamera.transform.rotation.eulerAngles.y, ballCamera.transform.rotation.eulerAngles.z);

		// Each axis moves a fraction of its gap; for example, a gap of 2 with deltaTime 0.02 and
		// speed 5 gives a step of 0.2.
		cameraStep.x = (ballCameraTargetPosition.position.x - ballCamera.transform.position.x) * Time.deltaTime * cameraFollowSpeeds.x;
		cameraStep.y = (ballCameraTargetPosition.position.y - ballCamera.transform.position.y) * Time.deltaTime * cameraFollowSpeeds.y;
		cameraStep.z = (ballCameraTargetPosition.position.z - ballCamera.transform.position.z) * Time.deltaTime * cameraFollowSpeeds.z;
		ballCamera.transform.position += cameraStep;
	}


	void UpdateMove ()
	{
		// Jump into target is a free arc that ignores parts: the target moves by the velocity
		// while gravity of 1 unit/s² bends it down.
		if (state == SlimeRoad_Controller_State.S5_JumpInTarget)
		{
			targetPosition.position = targetPosition.position + jit_vec_copy * Time.deltaTime;
			jit_vec_copy = jit_vec_copy + Vector3.down * Time.deltaTime;

			// The position of modelsParent
			transform.position = transform.position + (targetPosition.position - transform.position) * followSpeed * Time.deltaTime;

			return;
		}


		if (curPart != null)
		{
			// For example, a partSpeedProgress of 0.5 makes a part last 2 seconds.
			curPartProgress = curPartProgress + Time.deltaTime * curPart.partSpeedProgress;
			// Move


			// If we go on jumping to target - we can control jump position
			if (state == SlimeRoad_Controller_State.S1_Jumping)
			{
				if (curPart.type != SlimeRoad_Part_Type.StartJump)
				{
					if (curPart.type == SlimeRoad_Part_Type.Basic)
					{
						// On Basic parts the bounce runs at half the part's speed and the player
						// steers x.
						jumpProgress = jumpProgress + Time.deltaTime * curPart.partSpeedProgress * 0.5f;
						targetPosition.localPosition = new Vector3 (slimeRoad_Controller.currentRotationValue * maxMoveX, jumpCurve.Evaluate(jumpProgress) * jumpHeight, targetPosition.localPosition.z);
					}
					else
					{
						// Other parts bounce at a fixed 1.8 per second and keep their x.
						jumpProgress = jumpProgress + Time.deltaTime * 1.8f;
						targetPosition.localPosition = new Vector3 (targetPosition.localPosition.x, jumpCurve.Evaluate(jumpProgress) * jumpHeight, targetPosition.localPosition.z);
					}
				}
				else
				{
					// While the target is more than 0.15 above the part, it sinks at 3 units/s.
					// Once it is within that margin, the part is retyped to Basic, so later frames
					// take the bounce branch.
					if (curPart.transform.position.y + 0.15f < targetPosition.position.y)
					{
						targetPosition.localPosition = new Vector3 (slimeRoad_Controller.currentRotationValue * maxMoveX, targetPosition.localPosition.y, targetPosition.localPosition.z);
						// Reset to ground level

						targetPosition.localPosition = targetPosition.localPosition + Vector3.down * Time.deltaTime * 3f;
						jumpProgress = 0;
					}
					else
					{
						// Fly at ground level
						curPart.type = SlimeRoad_Part_Type.Basic;
						ParticleFlySetActive (false);
					}
				}

				// A landing resets the jump. The squash tween is skipped while the super-jump
				// tween is running.
				if (jumpProgress >= 1)
				{
					jumpProgress = 0;
					if (!tweenScaleSuperJump.enabled)
					{
						tweenScale.ResetToBeginning ();
						tweenScale.PlayForward ();
					}

					jumpSound.Play ();
					particleHit.transform.position = transform.position;
					particleHit.Play ();

					ParticleFlySetActive (false);

					// Vibration
					Vibration.Vibrate (timeVibrationMS);

					InstantiateBlot ();
				}
			}

			// Y
			targetPosition.rotation = curPart.transform.rotation; 

			modelsParent.rotation = Quaternion.Lerp (modelsParent.rotation, targetPosition.rotation, 3 * Time.deltaTime);

			// If we fly - we can control ball level
			if (state == SlimeRoad_Controller_State.S3_Fly)
			{
				// In flight x follows the steering value, and the target rises at 3 units/s while
				// it is below part level plus 0.15.
				targetPosition.localPosition = new Vector3 (slimeRoad_Controller.currentRotationValue * maxMoveX , targetPosition.localPosition.y, targetPosition.localPosition.z);

				if (curPart.transform.position.y + 0.15f > targetPosition.position.y)
				{
					targetPosition.localPosition = targetPosition.localPosition + Vector3.up * Time.deltaTime * 3;
				}
			}

			// Z
			targetPosition.localPosition = targetPosition.localPosition + Vector3.forward * Time.deltaTime * curPart.partSpeedProgress * curPart.partLength;
		}

		// The position of modelsParent
		transform.position = transform.position + (targetPosition.position - transform.position) * followSpeed * Time.deltaTime;
	}


	// Stops (or starts) the game and resets all the positions
	public void PreInit ()
	{
		targetPosition.position = Vector3.zero;

		// The ball snaps to the target so it does not ease in from an old position.
		transform.position = targetPosition.position;
	}


	public void Init ()
	{
		// Pulls three parts in a row, starting from null, and flags the first two with
		// isNeedDestroy. Each request must return a part, or the flag assignment has no object.
		NextPart (SlimeRoad_Controller.Instance.BallNeedNextPart (null));
		curPart.isNeedDestroy = true;

		NextPart (SlimeRoad_Controller.Instance.BallNeedNextPart (curPart));
		curPart.isNeedDestroy = true;

		NextPart (SlimeRoad_Controller.Instance.BallNeedNextPart (curPart));

		// Camera
		targetPosition2.SetParent (targetPosition.parent);
		targetPosition2.position = targetPosition.position;
		targetPosition2.localPosition = new Vector3 (0, 0, targetPosition2.localPosition.z);
		targetPosition2.rotation = curPart.transform.rotation;

		ballCameraTargetPosition.position = new Vector3 ((targetPosition2.position - targetPosition2.forward * 0.7f).x, curPart.transform.position.y + cameraPos.y, (targetPosition2.position - targetPosition2.forward * 0.7f).z);
		ballCameraTargetPosition.LookAt (targetPosition2.position);
		ballCameraTargetPosition.rotation = Quaternion.Euler (ballCameraTargetPosition.rotation.eulerAngles.x, ballCameraTargetPosition.rotation.eulerAngles.y, curPart.transform.rotation.eulerAngles.z);

		ballCamera.transform.position = ballCameraTargetPosition.position;
		ballCamera.transform.rotation = ballCameraTargetPosition.rotation;
		ballCamera.transform.rotation = Quaternion.Euler (ballCamera.transform.rotation.x + 17, ballCamera.transform.rotation.eulerAngles.y, ballCamera.transform.rotation.eulerAngles.z);
		
		targetPosition2.SetParent (null);


		// Other
		DestroyBlots ();

		particleHit.Clear ();

		ModelSetActive (true);

		jit_vec_copy = jit_vec;
	}
	
	public void TweenSuperJumpEnd ()
	{
		// Plays the reverse scale tween, then ends the part frozen in Update and moves to the next
		// one; curPart must be set.
		tweenScaleSuperJump_Reverse.ResetToBeginning ();
		tweenScaleSuperJump_Reverse.PlayForward ();

		curPart.EndPart ();
		NextPart (SlimeRoad_Controller.Instance.BallNeedNextPart (curPart));
	}


	public void ParticleFlySetActive (bool _active)
	{
		isParticleFly = _active;
		SlimeRoad_ParticleFly.Instance.ParticleFlySetActive (_active, false);
	}


	public void ChangeModel (int _index)
	{
		// Every model is hidden first. An index past the end shows model 0 and saves nothing.
		for (int i = 0; i < models.Length; i++)
		{
			models [i].SetActive (false);
		}

		if (_index >= models.Length)
		{
			Debug.LogError ("_index >= models.Length");

			models [0].SetActive (true);

			return;
		}

		models [_index].SetActive (true);

		// Saved under the same key that Start reads.
		PlayerPrefs.SetInt ("SlimeRoad_Ball_LastModel", _index);
	}

	public void ModelSetActive (bool _active)
	{
		modelsParent.gameObject.SetActive (_active);
	}

	public void SetColor (Color _clr)
	{
		// Changes the shared material, so every renderer using it changes too. InstantiateBlot
		// reads this color back for blots.
		mr.sharedMaterial.color = _clr;
		// Hit Effects
		_main_particleHit.startColor = _clr;
	}

	// Spawn and Destroy blots
	public void InstantiateBlot ()
	{
		// A scene-root parent for blots, created on first use.
		if (blotsParent == null)
		{
			blotsParent = new GameObject ().transform;
			blotsParent.gameObject.name = "BlotsParent";
		}

		// The ray starts 1 unit above the target and runs 2 units down, so only surfaces up to 1
		// unit below it get a blot.
		ray = new Ray (targetPosition.position + Vector3.up, Vector3.down);

		if (Physics.Raycast (ray, out hit, 2, raycastLayerMask))
		{
			GameObject go = Instantiate (blotPrefab, blotsParent);
			// The blot is lifted 0.005 units above the surface and its forward axis is pointed
			// along the surface normal.
			go.transform.position = hit.point + Vector3.up * 0.005f;
			go.transform.LookAt (go.transform.position + (hit.normal).normalized);
			go.transform.localScale = Vector3.one * 0.2f;

			go.GetComponent<Blot> ().ChangeColor (mr.sharedMaterial.color);

			// When the road is clean, will be destroyed. Why do it yourself?
			go.GetComponent<Blot> ().timeDestroy = 3;

			// Kept so that DestroyBlots can remove them when a run starts.
			blots.Add (go);
		}
	}

	public void DestroyBlots ()
	{
		for (int i = 0; i < blots.Count; i++)
		{	
			Destroy (blots[i]);
		}

		blots.Clear ();
	}
}
