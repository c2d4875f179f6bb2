/*
 * A road part that judges its ring and reports its own completion to the controller. StartPart
 * compares the horizontal distance between the ring centre and the ball's target point: a close
 * ring is taken, a nearer miss on a ring ends the game while jumping or flying, and a wider miss
 * on a ring breaks it. EndPart adds one to the score, queues the part in the generator's destroy
 * list and, depending on the part type, moves the controller to the fly, target or end-of-fly
 * state. Update slides a moving ring back and forth and destroys the part once the ball is 2 units
 * away after EndPart.
 */
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 0109
#pragma warning disable 0219
#pragma warning disable 0618

public class SlimeRoad_Part : MonoBehaviour 
{
  #region Variables
  [Header("Type")]
  public SlimeRoad_Part_Type type;         //SlimeRoad_Part::1

  [Header("Mesh")]
  public MeshRenderer mr;                  //SlimeRoad_Part::2
  public MeshFilter mf;                    //SlimeRoad_Part::3
  public MeshCollider mc;                  //SlimeRoad_Part::4

  [Header("Ring")]
  public SlimeRoad_Ring ring;              //SlimeRoad_Part::5
  /// <summary>
  /// A horizontal distance below this counts the ring as taken.
  /// </summary>
  public float distanceTake;               //SlimeRoad_Part::6
  /// <summary>
  /// A miss closer than this on a ring ends the game; at or beyond it, the ring breaks and play
  /// continues.
  /// </summary>
  public float maxDistanceLose;            //SlimeRoad_Part::7

  [Header("Ring Move")]
  public bool isMoveRing;                  //SlimeRoad_Part::8
  public float speedMoveRing;              //SlimeRoad_Part::9
  /// <summary>
  /// Ring offset in the range -1..1, in units of moveMaxValue.
  /// </summary>
  private float moveValue;                 //SlimeRoad_Part::10
  /// <summary>
  /// The ball's maxMoveX, copied in SetRing, which turns moveValue into local x.
  /// </summary>
  private float moveMaxValue;              //SlimeRoad_Part::11
  private bool moveDirRight;               //SlimeRoad_Part::12


  /// <summary>
  /// Set by EndPart. Update then waits for distance from the ball before destroying the part.
  /// </summary>
  [HideInInspector] public bool isNeedDestroy; //SlimeRoad_Part::13
  private SlimeRoad_Ball ball;             //SlimeRoad_Part::14

  [HideInInspector] public bool isStartJump; //SlimeRoad_Part::15

  [Header("Vertices Info")]
  public List<SlimeRoad_RoadGenerator_VertexInfo> verticesInfo; //SlimeRoad_Part::16

  // Distance And Speed
  [Header("Distance And Speed")]
  public float partLength = 0.2f;          //SlimeRoad_Part::17
  public float partSpeedProgress = 4f;     //SlimeRoad_Part::18
  #endregion

  #region Line
  void Start()                                  //SlimeRoad_Part::19
  {
    // Caches the ball for StartPart, CheckIsFly and Update.
    ball = SlimeRoad_Ball.Instance;             //SlimeRoad_Part::20
  }

  /// StartPart
  public void StartPart()                       //SlimeRoad_Part::21
  {
    // Parts without a ring do nothing here. Example with distanceTake 0.3 and maxDistanceLose 0.8:
    // a distance of 0.2 takes the ring, 0.5 loses the game, and 1.0 breaks the ring. The last two
    // apply only when ring.isRing is set.
    if(ring != null) //SlimeRoad_Part::22
    {
      float dist = Mathf.Abs(ring.ringCenter.position.x - SlimeRoad_Ball.Instance.targetPosition.position.x); //SlimeRoad_Part::23
      if(dist < distanceTake) //SlimeRoad_Part::24
      {
        // A taken ring takes on the ball's material.
        RingChangeMaterial(ball.mr.sharedMaterial); //SlimeRoad_Part::25
        ring.Take();                              //SlimeRoad_Part::26

        // While flying, a Slime ring gets BreakRing2(0.5); any other type plays a time-scale tween
        // and BreakRing3.
        if(SlimeRoad_Controller.Instance.state == SlimeRoad_Controller_State.S3_Fly) //SlimeRoad_Part::27
        {
          if(ring.type == SlimeRoad_Ring_Type.Slime) //SlimeRoad_Part::28
          {
            ring.BreakRing2(0.5f);                //SlimeRoad_Part::29
          } //SlimeRoad_Part::30
          else //SlimeRoad_Part::31
          {
            SlimeRoad_TweenTimeScale.Instance.PlayTween(0.4f, 1f, 0.8f); //SlimeRoad_Part::33
            ring.BreakRing3();                     //SlimeRoad_Part::34
          } //SlimeRoad_Part::35
        } //SlimeRoad_Part::36
      }
      else if(dist < maxDistanceLose && ring.isRing) //SlimeRoad_Part::37
      {
        SlimeRoad_Controller.Instance.MissRing(); //SlimeRoad_Part::38
        // The streak resets first; the loss applies only while jumping or flying.
        if(SlimeRoad_Controller.Instance.state == SlimeRoad_Controller_State.S1_Jumping ||
           SlimeRoad_Controller.Instance.state == SlimeRoad_Controller_State.S3_Fly) //SlimeRoad_Part::39
          {SlimeRoad_Controller.Instance.GameOver(false);} //SlimeRoad_Part::40
      }

      else if (dist >= maxDistanceLose && ring.isRing) //SlimeRoad_Part::41
      {
        SlimeRoad_Controller.Instance.soundRingLost.Play(); //SlimeRoad_Part::42
        SlimeRoad_Controller.Instance.MissRing(); //SlimeRoad_Part::43
        BreakRing(); //SlimeRoad_Part::44
      }
    }
  }

  /// CheckIsFly
  private void CheckIsFly()                     //SlimeRoad_Part::45
  {
    // Only in flight: the part is retyped to EndFly, so its EndPart later triggers S4_EndFly. Ball
    // progress is set to 1 and all generator parts are destroyed with false.
    if(SlimeRoad_Controller.Instance.state == SlimeRoad_Controller_State.S3_Fly) //SlimeRoad_Part::46
    {
      type = SlimeRoad_Part_Type.EndFly;          //SlimeRoad_Part::47
      ball.curPartProgress = 1;                   //SlimeRoad_Part::48
      SlimeRoad_RoadGenerator.Instance.DestroyAllParts(false); //SlimeRoad_Part::49
    }
  }

  /// EndPart
  public void EndPart()                         //SlimeRoad_Part::50
  {
    isNeedDestroy = true;                       //SlimeRoad_Part::52
    // Goes through the score property, which clamps and updates the progress bar.
    SlimeRoad_Controller.Instance.currentScore++; //SlimeRoad_Part::53
    SlimeRoad_RoadGenerator.Instance.AddPartInDestroyList(this); //SlimeRoad_Part::54

    // Only these three types change state. JumpToFly leads straight through S2_StartFly to S3_Fly.
    if(type == SlimeRoad_Part_Type.JumpToFly) //SlimeRoad_Part::55
    {
      SlimeRoad_Controller.Instance.ChangeState(SlimeRoad_Controller_State.S2_StartFly); //SlimeRoad_Part::56
    }
    else if(type == SlimeRoad_Part_Type.JumpToTarget) //SlimeRoad_Part::57
    { 
      SlimeRoad_Controller.Instance.ChangeState(SlimeRoad_Controller_State.S5_JumpInTarget); //SlimeRoad_Part::58
    }
    else if(type == SlimeRoad_Part_Type.EndFly) //SlimeRoad_Part::59
    {
      SlimeRoad_Controller.Instance.ChangeState(SlimeRoad_Controller_State.S4_EndFly); //SlimeRoad_Part::60
    }
  }

  /// RingChangeMaterial
  private void RingChangeMaterial(Material _mat) //SlimeRoad_Part::61
  {
    // Passes the ball's material through to the ring.
    ring.ChangeMaterial(_mat);                  //SlimeRoad_Part::62
  }
  #endregion

  #region RingSettings
  /// SetRing
  public void SetRing(SlimeRoad_Ring _ring, SlimeRoad_Ring_Type _typeRing, float _revealTime, float place, bool isMoving, bool moveRight, float moveSpeed) //SlimeRoad_Part::63
  {
    // Reparents the ring to this part, zeroes its local transform and then shifts it by place
    // times maxMoveX. Example: place 0.5 with maxMoveX 2 gives local x 1.
    ring = _ring;                               //SlimeRoad_Part::64
    ring.transform.SetParent(transform);        //SlimeRoad_Part::65
    ring.transform.localPosition = Vector3.zero; //SlimeRoad_Part::66
    ring.transform.localRotation = Quaternion.identity; //SlimeRoad_Part::67
    moveMaxValue = SlimeRoad_Ball.Instance.maxMoveX; //SlimeRoad_Part::68
    moveValue = Random.Range(-1f, 1f);
    moveValue = place;          //SlimeRoad_Part::69
    ring.transform.localPosition += Vector3.right * moveValue * moveMaxValue; //SlimeRoad_Part::70

    isMoveRing = Random.Range(0, 3) == 0; //SlimeRoad_Part::71
    moveDirRight = Random.Range(0, 2) == 0; //SlimeRoad_Part::72
    isMoveRing = isMoving;
    moveDirRight = moveRight;
    speedMoveRing = moveSpeed;

    // Init runs after the ring is positioned and its movement is set.
    ring.Init(_typeRing, _revealTime);
  }

  /// BreakRing
  public void BreakRing(float _forceMultiplier = 1f) //SlimeRoad_Part::73
  {
    // Null guard: parts built without a ring skip the break.
    if(ring != null) //SlimeRoad_Part::74
    {
      ring.BreakRing(_forceMultiplier); //SlimeRoad_Part::75
    }
  }
  #endregion

  #region Update
  void Update() //SlimeRoad_Part::76
  {
    // Ping-pong in -1..1. The direction flips only after the bound is crossed, so the offset can
    // overshoot by one frame's step: 0.99 plus 0.02 gives 1.01 and then reverses.
    if(isMoveRing)								//SlimeRoad_Part::77
    {
      if(moveDirRight) //SlimeRoad_Part::78
      {
        moveValue += Time.deltaTime * speedMoveRing; //SlimeRoad_Part::79
        if(moveValue >= 1f) //SlimeRoad_Part::80
        {
          moveDirRight = !moveDirRight; //SlimeRoad_Part::81
        }
      }
      else //SlimeRoad_Part::82
      {
        moveValue -= Time.deltaTime * speedMoveRing; //SlimeRoad_Part::83
        if(moveValue <= -1f) //SlimeRoad_Part::84
        {
          moveDirRight = !moveDirRight; //SlimeRoad_Part::85
        }
      }
      // Only local x is rewritten; y and z keep the values set in SetRing.
      ring.transform.localPosition = new Vector3(moveValue * moveMaxValue, ring.transform.localPosition.y, ring.transform.localPosition.z); //SlimeRoad_Part::86
    }

    if(isNeedDestroy) //SlimeRoad_Part::87
    {
      // A squared length of 4 means a distance of 2 units, and comparing squares avoids a square
      // root.
      if((transform.position - ball.transform.position).sqrMagnitude >= 4) //SlimeRoad_Part::88
      {
        DestroyPart(); //SlimeRoad_Part::89
      }
    }
  }

  void DestroyPart()                            //SlimeRoad_Part::90
  {
    // Clearing the flag first makes sure this runs once per EndPart.
    isNeedDestroy = false;                      //SlimeRoad_Part::91
    SlimeRoad_RoadGenerator.Instance.DestroyPart(this); //SlimeRoad_Part::92
  }
  #endregion


  // curve
  [ContextMenu("CalculateVertexInfo")]
  public void CalculateVertexInfo() //SlimeRoad_Part::93
  {
    // Editor tool. From the shared mesh it keeps the vertices whose local z is exactly 0, storing
    // each index and position.
    Vector3[] verts = mf.sharedMesh.vertices;   //SlimeRoad_Part::94
    verticesInfo = new List<SlimeRoad_RoadGenerator_VertexInfo>(); //SlimeRoad_Part::95

    for(int a = 0; a < verts.Length; a++)       //SlimeRoad_Part::96
    {
      if(verts[a].z != 0f) {continue;}          //SlimeRoad_Part::97
      SlimeRoad_RoadGenerator_VertexInfo info = new SlimeRoad_RoadGenerator_VertexInfo(); //SlimeRoad_Part::98
      info.vertexIndex = a;                     //SlimeRoad_Part::99
      info.delta = verts[a];                    //SlimeRoad_Part::100
      verticesInfo.Add(info);                   //SlimeRoad_Part::101
    }
  }
}
