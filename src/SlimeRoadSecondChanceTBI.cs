using UnityEngine;

/// <summary>
/// Tells the controller whether a second chance may be offered: it may while this indicator is enabled.
/// </summary>
public class SlimeRoadSecondChanceTBI : MonoBehaviour
{
    public bool available;

    public void UpdateIndicator()
    {
        available = enabled;
    }
}
