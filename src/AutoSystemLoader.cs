/*
 * When a scene is opened and no PlayerStateSingletonComponent exists yet, loads the "AdMaker"
 * scene. After giving its singletons time to set up, it queues the scene that was open through
 * SceneSingletonComponent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoSystemLoader : MonoBehaviour
{
    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        if (MonoSingleton<PlayerStateSingletonComponent>.Instance != null)
        {
            Destroy(this);
            yield break;
        }

        // Keeps this object alive through LoadScene, so the coroutine can finish and queue the
        // first scene.
        DontDestroyOnLoad(this.gameObject);
        
        string sceneToLoad = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene("AdMaker");
        
        //Give our singletons a frame to setup.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        
        MonoSingleton<SceneSingletonComponent>.Instance.QueueNewScene(sceneToLoad);
        Destroy(this.gameObject);
    }
}
