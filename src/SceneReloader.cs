/*
 * Reloads a scene by name from a single persistent instance. It unloads the scene first, then
 * loads it again either additively or as the only scene. While a reload is running, new requests
 * are ignored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneReloader : MonoBehaviour
{
    public static SceneReloader Instance;
    
    public string levelName;
    public bool isAdditive;
    public bool isReloadNow;
    
    private void Awake()
    {
        // A second copy destroys itself, so the first instance stays in Instance.
        // DontDestroyOnLoad keeps that instance alive through the reload it starts.
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    
    public void ReloadScene(string _levelName, bool _isAdditive)
    {
        // Requests that arrive while isReloadNow is set are dropped, not queued.
        if (isReloadNow)
        {
            return;
        }
        levelName = _levelName;
        isAdditive = _isAdditive;
        isReloadNow = true;
        StartCoroutine(ReloadScene_Cor());
    }

    private IEnumerator ReloadScene_Cor()
    {
        AsyncOperation async = SceneManager.UnloadSceneAsync(levelName);
        yield return async;
        
        if (isAdditive)
        {
            async = SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);
        }
        else
        {
            async = SceneManager.LoadSceneAsync(levelName);
        }
        // The coroutine waits for the load to finish only if a LoadingScreen exists. Otherwise
        // isReloadNow is cleared as soon as loading starts.
        if (LoadingScreen.Instance)
        {
            StartCoroutine(LoadingScreen.Instance.LabelUpdate());
            yield return async;
        }
        
        isReloadNow = false;
    }
}
