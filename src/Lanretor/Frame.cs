/*
 * Base class for UI frames run by a FrameManager. Show and Hide disable input and start a
 * coroutine that calls WillShow or WillHide, optionally plays the subclass's ShowRoutine or
 * HideRoutine, waits one more frame, then calls DidShow or DidHide. Each of these steps updates
 * state and notifies frameDelegate. DidFocus and DidUnfocus show or hide the frame depending on
 * state and on the shouldShow and shouldHide flags; this is how the manager covers and uncovers
 * frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Lanretor
{
	namespace UI
	{

		public class Frame : MonoBehaviour 
		{
			public enum FrameState 
			{
				Showing,Shown,Hiding,Hidden
			}
			public FrameManager parent;
			public IFrameDelegate frameDelegate;
			public CanvasGroup menuGroup;
			public Canvas canvas;

			[SerializeField]
			private string id;
			public string subId;
			public bool isFocused;
			private bool isVisible;
			/// <summary>
			/// FrameManager reads this when the hide completes; true makes it destroy the
			/// GameObject.
			/// </summary>
			public bool needsDestroy;
			public bool shouldHide = true;
			public bool shouldShow = true; 
			public FrameState state = FrameState.Hidden;
			protected Coroutine animationRoutine;

			public string Identifier {
				get {
					return id;
				}
			}

			protected virtual void Awake () 
			{
				// Expects a Canvas on the same GameObject and points it at the main camera; Show
				// and Hide repeat this lookup before each transition.
				canvas = GetComponent<Canvas> ();
				canvas.worldCamera = Camera.main;
			}

			public void Show (bool animate = true) 
			{
				canvas = GetComponent<Canvas> ();
				canvas.worldCamera = Camera.main;
				Interactable = false;
				StartCoroutine(AnimateShow (animate));
			}

			protected virtual IEnumerator AnimateShow (bool shouldAnimate) 
			{
				WillShow ();
				if ( shouldAnimate ) {
					// Stops any running show or hide animation so that two routines never drive
					// the frame at once.
					if ( animationRoutine != null ) {
						StopCoroutine (animationRoutine);
					}
					animationRoutine = StartCoroutine (ShowRoutine ());
					yield return animationRoutine;
					animationRoutine = null;
				}
				// This extra frame runs even without animation, so DidShow always comes at least
				// one frame after Show.
				yield return null;
				DidShow ();
			}

			protected virtual IEnumerator ShowRoutine () {
				yield return null;
			}

			protected virtual void WillShow () {
				state = FrameState.Showing;
				// frameDelegate must be set before Show; FrameManager.Push sets it.
				frameDelegate.FrameWillShow (this);
			}
			protected virtual void DidShow () {
				state = FrameState.Shown;
				frameDelegate.FrameDidShow (this);
				// Input returns only once the show finishes; DidHide leaves it disabled.
				Interactable = true;
				EventManager.Instance.TriggerEvent(new TutorialConditionEvent("DID_SHOW_FRAME"));
			}



			public void Hide (bool animate = true)
			{
				canvas = GetComponent<Canvas> ();
				canvas.worldCamera = Camera.main;
				Interactable = false;
				StartCoroutine(AnimateHide (animate));
			}

			protected virtual IEnumerator AnimateHide (bool shouldAnimate) 
			{
				WillHide ();
				if (shouldAnimate) {
					if (animationRoutine != null) {
						StopCoroutine (animationRoutine);
					}
					animationRoutine = StartCoroutine (HideRoutine ());
					yield return animationRoutine;
					animationRoutine = null;
				}
				yield return null;
				DidHide ();
			}

			protected virtual IEnumerator HideRoutine () {
				yield return null;
			}

			protected virtual void WillHide () {
				state = FrameState.Hiding;
				frameDelegate.FrameWillHide (this);
			}
			protected virtual void DidHide () {
				state = FrameState.Hidden;
				frameDelegate.FrameDidHide (this);
			}

			public virtual void DidFocus () {
				frameDelegate.FrameDidFocus (this);
				isFocused = true;
				if (state == FrameState.Hidden || state == FrameState.Hiding) {
					if (shouldShow) {
						Show ();
					}
				}
			}
			public virtual void DidUnfocus () {
				frameDelegate.FrameDidUnfocus (this);
				isFocused = false;
				if (state == FrameState.Showing  || state == FrameState.Shown) {
					if (shouldHide) {
						Hide ();
					}
				}
			}



			public bool Interactable 
			{
				// Write-only; does nothing when menuGroup is unassigned.
				set {
					if (menuGroup != null) {
						menuGroup.interactable = value;
					}
				}
			}


			public virtual void DidPressBack () 
			{

			}
		}
	}
}
