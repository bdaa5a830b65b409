/*
 * Plays the chosen sound effect when a press ends on this object. Dragging the pointer off before
 * release clears the press, so no sound plays.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class ButtonSound : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerExitHandler {

	[SerializeField]
	private SEtype seType = SEtype.Select;

	private bool isPress = false;

	public void OnPointerDown(PointerEventData eventData){
		isPress = true;
	}
	
	public void OnPointerUp(PointerEventData eventData){

		if (!isPress) {
			return;
		}
		SoundController.PlaySE (seType);
		isPress = false;
	}
	
	public void OnPointerExit(PointerEventData eventData){
		isPress = false;
	}
}
