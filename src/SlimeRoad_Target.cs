/*
 * Scores how close the ball lands to the center of a target at the end of the last road. Only one
 * instance is kept, because a newer one destroys the older. Start varies and plays its movement
 * tween and, at the end of the frame, colors its material from the current road colors. On trigger
 * contact it stops the tween, maps the sideways distance to a reward tier, reports that tier to
 * the controller, and disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlimeRoad_Target : MonoBehaviour
{
    public static SlimeRoad_Target Instance;

    public Transform centerPoint;
    public TweenPosition tweenPos;
    public Transform blot;

    public Material colorMaterial;

    public SlimeRoad_Target_Reward[] rewardInfos;

    private void Awake()
    {
        // deleting doubles
        if(Instance != null)
        {
            Destroy(Instance.gameObject);
        }

        Instance = this;
    }

    // Start is called before the first frame update
    private void Start()
    {
        // The duration varies by up to ±20%, so 5 s becomes somewhere between 4 and 6 s.
        tweenPos.duration += Random.Range(-1f, 1f) * (tweenPos.duration * 0.2f);

        tweenPos.ResetToBeginning();
        tweenPos.PlayForward();

        StartCoroutine(InitColor_Cor());
    }

    IEnumerator InitColor_Cor()
    {
        yield return new WaitForEndOfFrame();
        colorMaterial.color = SlimeRoad_ColorSettings.Instance.currentColorSettings.road[1];
    }

    private void OnTriggerEnter(Collider coll)
    {
        tweenPos.enabled = false;

        // calculating current result
        float distance = Mathf.Abs(coll.transform.position.x - centerPoint.position.x);
        // Only the x offset counts, measured in thousandths of a unit: 0.015 off center becomes
        // 15.
        int index = CalculateResult(distance * 1000f);
        SlimeRoad_Controller.Instance.GameOver_Target(rewardInfos[index].textScore, rewardInfos[index].money, rewardInfos[index].color);

        this.enabled = false;
    }

    int CalculateResult(float _distance)
    {
        for(int i = 0; i < rewardInfos.Length; i++)
        {
            // Returns the first tier whose threshold exceeds the distance, so thresholds are
            // expected to ascend. With 10, 30 and 60, a distance of 15 gives index 1; anything
            // beyond every threshold gives the last tier.
            if(_distance < rewardInfos[i].distanceToResult)
            {
                return i;
            }
        }

        return rewardInfos.Length - 1;
    }
}

[System.Serializable]
public class SlimeRoad_Target_Reward
{
    /// <summary>
    /// Threshold in the same thousandths-of-a-unit scale that OnTriggerEnter computes.
    /// </summary>
    public int distanceToResult;
    public string textScore;
    public int money;
    public Color color;
}
