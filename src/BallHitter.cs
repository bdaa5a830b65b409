using UnityEngine;

public class BallHitter : MonoBehaviour {
   void OnTriggerExit2D(Collider2D other) {
     StarHitter hit = other.gameObject.GetComponent<StarHitter>();

     if(hit.isHitted()) {
	   return;
     }

     hit.setHit();
     hit.execTriggerWork();
   }

  
}
