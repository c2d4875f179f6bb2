// Stand-in for the store's rating dialog: it only keeps whether it may show while playing, and never shows.
using UnityEngine;

public class RateDialog : MonoBehaviour
{
    public static RateDialog Instance;
    public bool canShowInRuntime = true;

    void Awake()
    {
        Instance = this;
    }
}
