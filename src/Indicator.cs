using UnityEngine;

public class Indicator : MonoBehaviour {

	void Update () {
		// Spins clockwise at 200 degrees per second, independent of frame rate.
		this.transform.localEulerAngles += new Vector3 (0, 0, -1.0f * 200.0f * Time.deltaTime);
	}

}
