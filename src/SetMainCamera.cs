using UnityEngine;

public class SetMainCamera : MonoBehaviour {

	public Canvas canvas;

	/// <summary>
	/// Binds the canvas to the scene's main camera when the object loads.
	/// </summary>
	void Awake () {
		canvas.worldCamera = Camera.main;

	}
	
}
