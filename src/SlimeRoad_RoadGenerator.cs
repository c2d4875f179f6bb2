/*
 * Builds the level's road from prefab segments, one road per Generate call. Each call reads the
 * segment count and per-segment pickups from levelConfig.roads, taking the roads in order.
 * Generate first makes a list of 0.2-long direction vectors that drift randomly and then bend
 * toward a fixed upward-forward heading. It then creates either bent mesh parts or straight flying
 * parts along them. endPosition, endRotationZ, curRingReveal and countGeneratedParts are shared
 * between the steps so that each piece continues from the one before. On the last configured road,
 * the final basic part becomes a jump toward a target spawned past it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlimeRoad_RoadGenerator : MonoBehaviour
{
    public static SlimeRoad_RoadGenerator Instance;
    SlimeRoad_RoadGenerator_Type type;

    public SlimeConfig levelConfig;
   
    [Header("Part Size")]
    public Vector3 partSize;

    [Header("Part Prefab")]
    public GameObject partPrefab;
    public Transform partsParent;

    [Header("Fly Part Prefab")]
    public GameObject flyPartPrefab;

    [Header("Mesh")]
    public Mesh mesh;
    /// <summary>
    /// Filled by CalculateVertexInfo from mesh, with one entry per vertex on its z = 0 face.
    /// </summary>
    public List<SlimeRoad_RoadGenerator_VertexInfo> verticesInfo;

    [Header("Ring")]
    public GameObject ringPrefab;
    public GameObject coinPrefab;    
    public GameObject coinFloor;
    /// <summary>
    /// Reveal delay for the next pickup. It grows by ringRevealDelta per placed pickup, so with
    /// 0.25 the third pickup gets 0.5 s.
    /// </summary>
    float curRingReveal;
    public float ringRevealDelta = 0.25f;

    [Header("Jumper")]
    public GameObject partJumperPrefab;

    [Header("Target")]
    public GameObject targetPrefab;

    Vector3 endPosition = Vector3.zero;
    float endRotationZ;

    Vector3[] roadPathVectors;
    public List<SlimeRoad_Part> parts = new List<SlimeRoad_Part>();

    public Material[] mats;

    int countGeneratedParts;
    int countNeedGenerateParts;

    /// <summary>
    /// Index into levelConfig.roads of the road to build next. Init zeroes it and each Generate
    /// increments it.
    /// </summary>
    public int howManyRoadsWasGenerated;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    private void Start()
    {
        parts = new List<SlimeRoad_Part>();
    }

    public void Init()
    {
        SlimeRoad_Controller.Instance.isLastBasicRoad = false;
        howManyRoadsWasGenerated = 0;

        // Init also clears the last-road flag and removes any existing target, so it belongs
        // before a level's first Generate.
        DestroyAllParts(true);

        if (SlimeRoad_Target.Instance != null)
            Destroy(SlimeRoad_Target.Instance.gameObject);
    }

    public void Generate(SlimeRoad_RoadGenerator_Type _type, Vector3 startPosition)
    {
        endPosition = startPosition;
        countGeneratedParts = 0;
        parts.Clear();
        curRingReveal = 0;

        // For example, with 3 roads the third call (counter 2) sets the last-road flag.
        if (howManyRoadsWasGenerated >= levelConfig.roads.Length-1)
        {
            SlimeRoad_Controller.Instance.isLastBasicRoad = true;
        }

        //generate random road
        type = _type;
        // One part is made per configured platform. Generate must not be called more times than
        // there are roads, because the counter indexes levelConfig.roads directly.
        countNeedGenerateParts = levelConfig.roads[howManyRoadsWasGenerated].platforms.Length;
        roadPathVectors = new Vector3[countNeedGenerateParts];
        for (int i = 0; i < roadPathVectors.Length; i++)
        {
            // The first direction is always straight forward.
            if (i == 0)
                roadPathVectors[i] = Vector3.forward;
            else
            if (i < roadPathVectors.Length - 7)
            {
                // Middle directions random-walk in x and y by small steps, clamped so the road
                // only bends slightly.
                roadPathVectors[i] = roadPathVectors[i - 1] + new Vector3(Random.Range(-0.01f, 0.01f), Random.Range(-0.009f, 0.009f), 0);

                roadPathVectors[i].x = Mathf.Clamp(roadPathVectors[i].x, -0.03f, 0.03f);
                roadPathVectors[i].y = Mathf.Clamp(roadPathVectors[i].y, -0.027f, 0.027f);
            }
            else
            {
                // Each of the last seven directions moves 30% toward (0, 0.5, 5) normalized,
                // easing the road into a slight upward run. A road of eight or fewer parts has no
                // random-walk steps.
                roadPathVectors[i] = Vector3.Lerp(roadPathVectors[i - 1].normalized, new Vector3(0, 0.5f, 5).normalized, 0.3f);
            }
            // Every direction ends with length 0.2, the same as the forward offset used below to
            // chain mesh parts.
            roadPathVectors[i].Normalize();
            roadPathVectors[i] *= 0.2f;
        }

        if (type == SlimeRoad_RoadGenerator_Type.FlyParts)
        {
            // crystalPartIndex is set to 3, 4 or 5 for fly roads; the fly part at that index gets the crystal.
            crystalPartIndex = Random.Range(3, 6);
        }

        for (int i = 0; i < roadPathVectors.Length; i++)
        {
            // Any other type creates no parts but still advances the road counter.
            if(type == SlimeRoad_RoadGenerator_Type.BasicParts)
                GenerateMesh(roadPathVectors[i]);

            if (type == SlimeRoad_RoadGenerator_Type.FlyParts)
            {
                GenerateFlyPart(roadPathVectors[i]);
            }
        }

        howManyRoadsWasGenerated++;
    }

    Vector3[] vertices;
    GameObject go;
    private void GenerateMesh(Vector3 vec)
    {
        // init part
        if (countGeneratedParts + 1 != countNeedGenerateParts)
        {
            go = Instantiate(partPrefab, partsParent);
        }
        else
        {
            go = Instantiate(partJumperPrefab, partsParent);
        }
        go.transform.localPosition = endPosition;
        // After aiming along vec, the part is rolled by the accumulated endRotationZ. Generate
        // does not reset this value, so the roll carries across roads.
        go.transform.LookAt(go.transform.position + vec);
        go.transform.Rotate(Vector3.forward, endRotationZ, Space.Self);

        // MeshFilter.mesh returns an instance owned by this part, so editing vertices leaves the
        // prefab's shared mesh alone.
        vertices = go.GetComponent<SlimeRoad_Part>().mf.mesh.vertices;
        for (int j = 0; j < go.GetComponent<SlimeRoad_Part>().verticesInfo.Count; j++)
        {
            if (parts.Count != 0)
            {
                // Moves each listed vertex to endPosition plus its delta rotated by the previous
                // part's rotation, converted into this part's local space. The first part of each
                // road keeps its vertices unchanged.
                vertices[go.GetComponent<SlimeRoad_Part>().verticesInfo[j].vertexIndex] = go.transform.InverseTransformPoint(endPosition + parts[parts.Count - 1].transform.rotation * go.GetComponent<SlimeRoad_Part>().verticesInfo[j].delta);
            }
        }

        if (parts.Count != 0)
        {
            // Briefly parenting to the previous part puts this part 0.2 along that part's forward.
            // Reparenting to partsParent then keeps the resulting world pose.
            go.transform.SetParent(parts[parts.Count - 1].transform);

            go.transform.localPosition = Vector3.forward * 0.2f;

            go.transform.SetParent(partsParent);
        }

        go.GetComponent<SlimeRoad_Part>().mf.mesh.vertices = vertices;
        // The collider gets the edited mesh so that physics matches the bent shape.
        go.GetComponent<SlimeRoad_Part>().mc.sharedMesh = go.GetComponent<SlimeRoad_Part>().mf.mesh;


        // The roll random-walks by up to 2° per part, except over the last five parts, where it
        // keeps 60% each time (10° → 6° → 3.6°). It is always clamped to ±15°.
        if(countGeneratedParts + 5 < countNeedGenerateParts)
            endRotationZ += Random.Range(-2f, 2f);
        else
        {
            endRotationZ -= endRotationZ * 0.4f;
        }

        endRotationZ = Mathf.Clamp(endRotationZ, -15f, 15f);

        //Calculate endPosition
        endPosition += vec;

       
        //set a material
        if(countGeneratedParts+1 != countNeedGenerateParts)
            go.GetComponent<SlimeRoad_Part>().mr.material = mats[countGeneratedParts % 2];

        // From the second road on, the first part is overridden below as a StartJump with
        // airEarthOffset speed and length 2.2.
        go.GetComponent<SlimeRoad_Part>().partSpeedProgress = levelConfig.speedEarth;

        if (countGeneratedParts == 0 && howManyRoadsWasGenerated > 0)
        {
            go.GetComponent<SlimeRoad_Part>().type = SlimeRoad_Part_Type.StartJump;
            go.GetComponent<SlimeRoad_Part>().partSpeedProgress = levelConfig.airEarthOffset;
            go.GetComponent<SlimeRoad_Part>().partLength = 2.2f;
        }

        // spawn Rings
        if (countGeneratedParts >= 5 && countGeneratedParts + 1 != countNeedGenerateParts)
        {
            // Pickups start at the sixth part and never appear on the last. Even indices may get a
            // ring or coin; odd indices become floor-jump parts that may carry a floor coin.
            if (countGeneratedParts % 2 == 0)
            {
                // Platform entries map one-to-one to part indices. An even part whose platform has
                // neither flag set gets nothing.
                SlimeConfig.Platform p2 = levelConfig.roads[howManyRoadsWasGenerated].platforms[countGeneratedParts];
                if (p2.isRing || p2.isCoin)
                {
                    GameObject go2;
                    if (p2.isCoin)
                    {
                        go2 = Instantiate(coinPrefab);
                        go2.name = "Coin" + countGeneratedParts;
                    }
                    else
                    {
                        go2 = Instantiate(ringPrefab);
                        go2.name = "Ring" + countGeneratedParts;
                    }

                    // Basic roads only use the Slime type. The reveal delay advances only when a
                    // pickup is actually placed.
                    go.GetComponent<SlimeRoad_Part>().SetRing(go2.GetComponent<SlimeRoad_Ring>(), SlimeRoad_Ring_Type.Slime, curRingReveal, p2.placement, p2.isMoving, p2.moveRight, p2.ringSpeed);
                    curRingReveal += ringRevealDelta;
                }
            }
            else
            {
                //Floor jump
                go.GetComponent<SlimeRoad_Part>().isStartJump = true;

                SlimeConfig.Platform p = levelConfig.roads[howManyRoadsWasGenerated].platforms[countGeneratedParts];
                if (p.isCoin)
                {
                    GameObject go2 = Instantiate(coinFloor);
                    go.GetComponent<SlimeRoad_Part>().SetRing(go2.GetComponent<SlimeRoad_Ring>(), SlimeRoad_Ring_Type.Slime, curRingReveal, p.placement, p.isMoving, p.moveRight, p.ringSpeed);
                    go2.name = "Coin" + countGeneratedParts;

                    curRingReveal += ringRevealDelta;
                }
            }
        }

        parts.Add(go.GetComponent<SlimeRoad_Part>());

        countGeneratedParts++;

        // spawn target
        if (SlimeRoad_Controller.Instance.isLastBasicRoad)
        {
            // This check runs after the increment, so it is true only for the last part.
            if (countGeneratedParts == countNeedGenerateParts)
            {
                go.GetComponent<SlimeRoad_Part>().type = SlimeRoad_Part_Type.JumpToTarget;

                SpawnTarget();
            }
        }
    }

    // spawn target
    void SpawnTarget()
    {
        GameObject go = Instantiate(targetPrefab);
        // The target sits 1.75 units ahead along the last part's forward.
        go.transform.position = parts[parts.Count - 1].transform.position + parts[parts.Count - 1].transform.forward * 1.75f;
    }

    // --- FLY LINE ---
    int crystalPartIndex = 0;

    // generate fly part
    void GenerateFlyPart(Vector3 vec)
    {
        // init part
        go = Instantiate(flyPartPrefab, partsParent);
        // Fly parts are spaced one unit apart along world forward, whatever the path vector is.
        go.transform.localPosition = endPosition;
        endPosition += Vector3.forward;

        go.GetComponent<SlimeRoad_Part>().partSpeedProgress = levelConfig.speedAir;

        // spawn Rings
        if (countGeneratedParts > 3)
        {
            GameObject go2;
            // Fly parts get pickups from index 4 onward.
            SlimeConfig.Platform p = levelConfig.roads[howManyRoadsWasGenerated].platforms[countGeneratedParts];
            if (p.isCoin)
            {
                go2 = Instantiate(coinPrefab);
                go2.name = "Coin" + countGeneratedParts;
            }
            else
            {
                go2 = Instantiate(ringPrefab);
                go2.name = "Ring" + countGeneratedParts;
            }


            // A pickup that no part takes (the last fly part, or a platform with nothing set) is
            // destroyed, while the reveal delay keeps advancing.
            if (countGeneratedParts + 1 == countNeedGenerateParts)
            {                
                // last fly part
                Destroy(go2);
            } 
            else
            {            
                if (p.isRing || p.isCoin)
                {
                    go.GetComponent<SlimeRoad_Part>().SetRing(go2.GetComponent<SlimeRoad_Ring>(), countGeneratedParts == crystalPartIndex ? SlimeRoad_Ring_Type.Crystal : SlimeRoad_Ring_Type.Slime, curRingReveal, p.placement, p.isMoving, p.moveRight, p.ringSpeed);
                }
                else
                {
                    Destroy(go2);
                }
            }

            curRingReveal += ringRevealDelta;
        }
        if (countGeneratedParts + 1 == countNeedGenerateParts)
        {
            // The last fly part is marked EndFly.
            go.GetComponent<SlimeRoad_Part>().type = SlimeRoad_Part_Type.EndFly;
        }

        parts.Add(go.GetComponent<SlimeRoad_Part>());

        countGeneratedParts++;
    }
    // --- FLY LINE ---

    public void DestroyPart(SlimeRoad_Part _part)
    {
        // A part that is not in the list is still destroyed, after 0.01 s.
        if (parts.Contains(_part))
        {
            parts.Remove(_part);
        }
        Destroy(_part.gameObject, 0.01f);
    }

    public void DestroyAllParts(bool isImmediately = false)
    {
        for (int i = 0; i < parts.Count; i++)
        {
            parts[i].BreakRing();
            if (parts[i] != null)
            {              
                // Immediate mode uses a 0.01 s delay. Otherwise each part goes after 1.7 to 2.3
                // seconds, which staggers the removals.
                if (isImmediately)
                    Destroy(parts[i].gameObject, 0.01f);
                else
                    Destroy(parts[i].gameObject, 2f + Random.Range(-0.3f, 0.3f));
            }
        }
        parts.Clear();

        for (int i = 0; i < forDelete.Count; i++)
        {
            if (forDelete[i] != null)
            {
                if (isImmediately)
                    Destroy(forDelete[i].gameObject, 0.01f);
                else
                    Destroy(forDelete[i].gameObject, 2f + Random.Range(-0.3f, 0.3f));
            }
        }
        forDelete.Clear();
    }

    /// <summary>
    /// Parts added here are tracked outside parts and destroyed together with them in
    /// DestroyAllParts.
    /// </summary>
    public List<SlimeRoad_Part> forDelete = new List<SlimeRoad_Part>();
    public void AddPartInDestroyList(SlimeRoad_Part _part)
    {
        forDelete.Add(_part);
    }

    // custom tools
    [ContextMenu("CalculateVertexInfo")]
    public void CalculateVertexInfo()
    {
        // calculate default infos
        Vector3[] vertices = mesh.vertices;
        verticesInfo = new List<SlimeRoad_RoadGenerator_VertexInfo>();
        for (int i = 0; i < vertices.Length; i++)
        {
            // Only vertices on the z = 0 plane are recorded, each as its index plus its position
            // used as the delta. This is the same form GenerateMesh reads from each part's
            // verticesInfo.
            if (vertices[i].z != 0)
                continue;

            SlimeRoad_RoadGenerator_VertexInfo info = new SlimeRoad_RoadGenerator_VertexInfo();
            info.vertexIndex = i;
            info.delta = vertices[i];
            verticesInfo.Add(info);
        }
    }
}

[System.Serializable]
public class SlimeRoad_RoadGenerator_VertexInfo
{
    public int vertexIndex;
    public Vector3 delta;
}
