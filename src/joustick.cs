using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// On-screen stick. While held, inputVector is the pointer's offset from the centre in half sizes
/// of the rect, kept inside the unit circle.
/// </summary>
public class joustick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {

	public bool onDragJoustick;
	public Vector2 inputVector;

	public void OnPointerDown (PointerEventData eventData) {

		onDragJoustick = true;
		OnDrag (eventData);

	}

	public void OnDrag (PointerEventData eventData) {

		RectTransform rect = GetComponent<RectTransform> ();
		Vector2 offset = eventData.position - (Vector2)rect.position;
		inputVector = new Vector2 (offset.x * 2 / rect.sizeDelta.x, offset.y * 2 / rect.sizeDelta.y);
		if (inputVector.magnitude > 1f) {
			inputVector = inputVector.normalized;
		}

	}

	public void OnPointerUp (PointerEventData eventData) {

		OnDisable ();

	}

	// levelManager switches the stick off and on again to reset it.
	void OnDisable () {

		onDragJoustick = false;
		inputVector = Vector2.zero;

	}

}
