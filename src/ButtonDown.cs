/*
 * Gives a button a pressed look by shifting a set of UI elements by a fixed offset while the
 * pointer is held down on this object. The elements shift back when the pointer is released or
 * leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class ButtonDown : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerExitHandler {

	// タッチで移動させるコンポーネント
	[SerializeField] private List<RectTransform> onDownComponents = new List<RectTransform>();
	// 移動距離
	[SerializeField] private Vector2 distance = Vector2.zero;

	private Button button = null;

	private bool isPress = false;

	void Start () {
		button = GetComponent<Button>();
	}


	public void OnPointerDown(PointerEventData eventData){
		downComponents ();
	}

	public void OnPointerUp(PointerEventData eventData){
		upComponents ();
	}

	public void OnPointerExit(PointerEventData eventData){
		upComponents ();
	}

	private void downComponents(){

		if( button != null && !button.interactable ){
			return;
		}

		// isPress pairs each shift with exactly one undo, so repeated down events cannot push the
		// elements further, and an up with no prior down moves nothing.
		if (isPress) {
			return;
		}

		foreach (RectTransform rt in onDownComponents) {
			rt.anchoredPosition += distance;
		}
		isPress = true;
	}

	private void upComponents(){

		if( button != null && !button.interactable ){
			return;
		}

		if (!isPress) {
			return;
		}

		foreach (RectTransform rt in onDownComponents) {
			rt.anchoredPosition -= distance;
		}
		isPress = false;
	}



}
