using UnityEngine;
using Lanretor.Touch;

/// <summary>
/// A world-space button on a 2D collider. A touch that goes down on the collider highlights it;
/// releasing it over the same collider presses it. Touches are ignored while isActive is false
/// and while the TouchManager has touches turned off, e.g. under the pause frame.
/// </summary>
public class GenericButton : MonoBehaviour {

	public IGenericButtonDelegate buttonDelegate;
	public bool isActive = true;

	private bool isHighlighted;

	void OnMouseDown() {
		if (!isActive || !TouchManager.AllowTouches || buttonDelegate == null) {
			return;
		}
		isHighlighted = true;
		buttonDelegate.OnHighlightButton(this);
	}

	void OnMouseUp() {
		// The highlight is taken away even when the button was made inactive while held.
		if (isHighlighted) {
			isHighlighted = false;
			if (buttonDelegate != null) {
				buttonDelegate.OnUnhighlightButton(this);
			}
		}
	}

	void OnMouseUpAsButton() {
		if (!isActive || !TouchManager.AllowTouches || buttonDelegate == null) {
			return;
		}
		buttonDelegate.DidPressButton(this);
	}
}
