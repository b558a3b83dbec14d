/*
 * Loads scenes asynchronously through coroutines run on the shared CorutineProvider, so static
 * callers need no MonoBehaviour of their own. A component instance can trigger one load at Start
 * in play mode. The static methods load a scene directly, or first unload one scene and wait for
 * that to finish. After loading, the scene can be made active before the optional callback runs.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteAlways]
public class GoToScene : MonoBehaviour
{
    public String sceneName;
    public LoadSceneMode mode;
    public bool atStart;
    public bool setActive = true;

    /// <summary>
    /// With atStart false, or in edit mode, loading happens only through the static methods.
    /// </summary>
    void Start()
    {
        if (!atStart || !Application.isPlaying)
        {
            return;
        }

        ChangeScene(sceneName, mode, setActive, null);
    }

    public static void UnloadSceneAndChangeScene(string toUnload, string sceneName, LoadSceneMode mode,
                                                 bool setActive, Action callback)
    {
        CorutineProvider.instance.StartCoroutine(UnloadCurrentScene(toUnload, sceneName, mode, setActive, callback));
    }


    public static void ChangeScene(string sceneName, LoadSceneMode mode, bool setActive, Action callback)
    {
        CorutineProvider.instance.StartCoroutine(LoadSceneAsync(sceneName, mode, setActive, callback));
    }

    static IEnumerator UnloadCurrentScene(string toUnload, string sceneName, LoadSceneMode mode, bool setActive, Action callback)
    {
        AsyncOperation unloadScene = SceneManager.UnloadSceneAsync(toUnload);

        // Polls once per frame until the unload reports done.
        while (!unloadScene.isDone)
        {
            yield return null;
        }

        // The load starts only after the unload has finished, so the two operations never overlap.
        CorutineProvider.instance.StartCoroutine(LoadSceneAsync(sceneName, mode, setActive, callback));
    }

    static IEnumerator LoadSceneAsync(string sceneName, LoadSceneMode mode, bool setActive, Action callback)
    {
        AsyncOperation loadScene = SceneManager.LoadSceneAsync(sceneName, mode);

        while (!loadScene.isDone)
        {
            yield return null;
        }

        if (setActive)
        {
            Scene newScene = SceneManager.GetSceneByName(sceneName);
            SceneManager.SetActiveScene(newScene);
        }

        // Runs only after the load and the optional activation have both finished.
        if (callback != null)
        {
            callback.Invoke();
        }
    }
}
