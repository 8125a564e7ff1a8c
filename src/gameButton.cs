using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A buttonpro that can be locked: a locked button ignores presses and shows its press colour.
/// </summary>
public class gameButton : buttonpro, IPointerUpHandler {

	/// <summary>
	/// Set during a press to lock the button when that press is released.
	/// </summary>
	public bool blockUnlocked;

	public void setState (string state) {

		Active = state == "unlocked";

	}

	public new void OnPointerUp (PointerEventData eventData) {

		base.OnPointerUp (eventData);
		if (blockUnlocked) {
			blockUnlocked = false;
			setState ("locked");
		}

	}

}
