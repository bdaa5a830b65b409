/*
 * Unloads the recommended apps scene, then requests a hint reward, which NiceCheckController
 * grants only after its cooldown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RecommendAppsController : MonoBehaviour {
	public void Close()
	{
		SceneManager.UnloadSceneAsync("RecommendApps");

        var nice = GameObject.FindObjectOfType<NiceCheckController>();
        nice.IncreaseHint();
    }
}
