using UnityEngine;
using UnityEngine.UI;

public class VersionText : MonoBehaviour {
    public VersionText () {
    }

    /// <summary>
    /// The object removes itself on load, so this text never appears.
    /// </summary>
    void Awake () {
        Destroy (gameObject);
    }

}
