/*
 * Draws a trail behind the ball using a fixed pool of prefab instances. Start builds max copies
 * parked at spawnPos and finds the ball through its singleton. ParticleFlySetActive turns spawning
 * on or off and resets the sampled position. Each LateUpdate, while active, fills the distance the
 * ball moved since the last frame with evenly spaced pooled objects, reusing the oldest through a
 * ring index. It then shrinks every enabled object, parks those that become too small, and lets
 * UpdateMove sway them sideways.
 */
using UnityEngine;

public class SlimeRoad_ParticleFly : MonoBehaviour
{
    public static SlimeRoad_ParticleFly Instance;

    [Header("Settings")]
    public GameObject prefab;
    
    /// <summary>
    /// objs, enabledObjs and scalesObjs are parallel arrays indexed by pool slot.
    /// </summary>
    Transform[] objs;
    bool[] enabledObjs;
    Vector3[] scalesObjs;
    public int max = 500;

    /// <summary>
    /// Objects per world unit travelled. With 200, a 0.05 move gives int(10) steps and places 11
    /// objects.
    /// </summary>
    public float countPerDistane = 200f;

    Vector3 startSize;
    public float speedResize;
    public float speedResizeSlow;

    [Header("Info")]
    bool isActive;
    bool isSlow;

    /// <summary>
    /// Next pool slot to fill. It wraps to 0 at max, so once all slots are in use the oldest trail
    /// object is overwritten.
    /// </summary>
    public int current;


    Transform ballTr;
    Vector3 spawnPos = new Vector3(0, 100, 0);


    SlimeRoad_Ball ball;

    Vector3 oldPos;
    Vector3 curPos;
    Vector3 tempVec;

    int stepCount;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        enabledObjs = new bool[max];
        scalesObjs = new Vector3[max];

        objs = new Transform[max];
        startSize = prefab.transform.localScale;

        for (int i = 0; i < max; i++)
        {
            objs[i] = Instantiate(prefab, transform).transform;
            objs[i].position = spawnPos;

            scalesObjs[i] = startSize;
        }

        ball = SlimeRoad_Ball.Instance;
        ballTr = ball.transform;
    }

    float tempFloat;
    float swayPhase;
    // Update is called once per frame
    void LateUpdate()
    {
        // spawn
        if(isActive)
        {
            curPos = ballTr.position;
            tempFloat = (curPos - oldPos).magnitude;

            // Truncation gives 0 for moves shorter than 1/countPerDistane. The loop below still
            // places one object at oldPos in that case.
            stepCount = (int)(tempFloat * countPerDistane);
            if (stepCount != 0)
                tempVec = (curPos - oldPos) / stepCount;
            else
                tempVec = Vector3.zero;

            // The inclusive bound places stepCount+1 objects from oldPos through curPos. The end
            // point is placed again as the next frame's first object.
            for (int i = 0; i <= stepCount; i++)
            {
                enabledObjs[current] = true;
                scalesObjs[current] = startSize;

                objs[current].position = oldPos + tempVec * i;

                current++;
                if (current >= max)
                    current = 0;
            }

            oldPos = curPos;
        }

        // resize
        tempFloat = (isSlow || !isActive ? speedResizeSlow : speedResize) * Time.deltaTime;
        for (int i = 0; i < max; i++)
        {
            if(enabledObjs[i])
            {
                scalesObjs[i].x -= tempFloat;
                scalesObjs[i].y -= tempFloat;
                scalesObjs[i].z -= tempFloat;

                // Only x is tested. For example, with a start x of 0.2 and a rate of 1 per second,
                // an object is parked after about 0.18 s.
                if (scalesObjs[i].x <= 0.02f)
                {
                    // off
                    enabledObjs[i] = false;
                    // Finished objects are moved to spawnPos, not deactivated. Their Transform
                    // scale is rewritten in the resize pass of the frame they are reused.
                    objs[i].position = spawnPos;
                }
                else
                {
                    // set scale
                    objs[i].localScale = scalesObjs[i];
                }
            }

        }
        

        UpdateMove();
    }

    // update velocity
    void UpdateMove()
    {
        // Sway amplitude per second is 0.4 when active, 0.2 when slowed and 0.01 when inactive.
        if (isActive)
        {
            if(isSlow)
                tempFloat = 0.2f * Time.deltaTime;
            else
                tempFloat = 0.4f * Time.deltaTime;
        }
        else
        {
            tempFloat = 0.01f * Time.deltaTime;
        }

        for (int i = 0; i < max; i++)
        {
            if (enabledObjs[i])
            {
                // The phase repeats every 5 units of z (2 / 0.4). For example, z = 1.25 gives 0.5
                // and z = 3.75 gives 1.5.
                swayPhase = (objs[i].position.z * 0.4f) % 2;

                tempVec = objs[i].position;
                if (swayPhase <= 1)
                {
                    // The two branches form a triangle wave along z. The offset rises from -0.5 to
                    // 0.5 times tempFloat over the first half period and falls back over the
                    // second; phases 0.5 and 1.5 both give 0.
                    tempVec.x += ((swayPhase % 1) - 0.5f) * tempFloat;
                }
                else
                {
                    tempVec.x += ((1 - (swayPhase % 1)) - 0.5f) * tempFloat;
                }
                objs[i].position = tempVec;
            }
        }
    }

    public void ParticleFlySetActive(bool _active, bool _isSlow)
    {
        isActive = _active;
        isSlow = _isSlow;

        if (isActive)
        {
            // Resetting both positions to the ball stops the first active frame from filling a
            // trail back to a stale position.
            oldPos = ballTr.position;
            curPos = ballTr.position;
        }
    }
}
