using UnityEngine;

public class DebugItem : MonoBehaviour {
  void Awake(){
    Destroy(gameObject);
  }
}
