/*
 * Ramps Time.timeScale linearly from one value to another. PlayTween applies the start value at
 * once and arms the ramp. Each Update then steps the value by speed and clamps it at the target,
 * which ends the ramp.
 */
using UnityEngine;

public class SlimeRoad_TweenTimeScale : MonoBehaviour
{
    public static SlimeRoad_TweenTimeScale Instance;

    float curTimeScale;

    float valueFrom;
    float valueTo;

    float speed;

    bool isActive;
    bool isUp;

    private void Awake()
    {
        Instance = this;
    }

    public void PlayTween(float _valueFrom, float _valueTo, float _speed)
    {
        isActive = true;
        valueFrom = _valueFrom;
        valueTo = _valueTo;
        speed = _speed;

        // Equal start and end values count as downward, and the ramp finishes on the first Update.
        isUp = _valueFrom < _valueTo;

        curTimeScale = valueFrom;
        Time.timeScale = curTimeScale;
    }

    void Update()
    {
        if (isActive)
        {
            // Time.deltaTime is scaled, so the ramp moves more slowly while time is slowed.
            // Starting from 0, it never advances.
            curTimeScale += speed * Time.deltaTime * (isUp ? 1 : -1);
            if (isUp)
            {
                if(curTimeScale >= valueTo)
                {
                    curTimeScale = valueTo;
                    isActive = false;
                }
            }
            else
            {
                if (curTimeScale <= valueTo)
                {
                    curTimeScale = valueTo;
                    isActive = false;
                }
            }

            Time.timeScale = curTimeScale;
        }
    }
}
