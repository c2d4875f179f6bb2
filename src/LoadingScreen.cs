using System.Collections;
using UnityEngine;

/// <summary>
/// The label shown while SceneReloader reloads. It lives beside the reloader, so the first one stays
/// and a later copy leaves Instance alone.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public static LoadingScreen Instance;

    public UILabel label;
    public float dotTime = 0.25f;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public IEnumerator LabelUpdate()
    {
        label.gameObject.SetActive(true);
        float shown = 0f;
        while (SceneReloader.Instance.isReloadNow)
        {
            // One to three dots, one more each dotTime seconds.
            label.text = "Loading" + new string('.', 1 + (int)(shown / dotTime) % 3);
            shown += Time.unscaledDeltaTime;
            yield return null;
        }
        label.gameObject.SetActive(false);
    }
}
