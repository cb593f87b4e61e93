/*
 * Keeps a stack of frames, with currentFrame tracking the top, and acts as the delegate of every
 * pushed frame. Show unfocuses the current frame, which hides it when its shouldHide allows, then
 * pushes and focuses the new one. ShowOnTop pushes without unfocusing, so the previous frame stays
 * visible underneath, and ShowUnique empties the stack first. Popping hides the top frame with
 * needsDestroy set and focuses the frame below it. The GameObject is destroyed in FrameDidHide,
 * after its hide animation ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Lanretor
{
	namespace UI
	{
		public class FrameManager : MonoBehaviour, IFrameDelegate
		{
			System.Collections.Stack _frameStack;
			
			public Frame initialMenu;
			public IFrameDelegate callback;
			private Frame currentFrame;
			
			private Stack FrameStack
			{
				get
				{
					if (_frameStack == null) {
						_frameStack = new Stack();
					}
					return _frameStack;
				}
			}

			public Frame CurrentFrame 
			{
				get {
					return currentFrame;
				}
			}

			void Start () 
			{
				if (initialMenu != null) {
					Show (initialMenu);
				}
			}

			private void Push(Frame frame, bool animated)
			{
				currentFrame = frame;
				if(currentFrame != null)
				{
					currentFrame.transform.SetParent(transform);
					// The delegate must be set before Show, because the frame's WillShow calls it.
					currentFrame.frameDelegate = this;
					currentFrame.parent = this;
					FrameStack.Push(currentFrame);
					currentFrame.Show(animated);
				}
			}

			private void Pop(bool animated = true, bool shouldDestroy = true)
			{
				if (FrameStack.Count > 0)
				{
					FrameStack.Pop();
				}
				
				// Set before Hide so that FrameDidHide sees it when the hide completes.
				currentFrame.needsDestroy = shouldDestroy;
				currentFrame.Hide(animated);

				if(FrameStack.Count > 0)
				{
					currentFrame = (Frame)FrameStack.Peek();
					// Refocusing the new top shows it again if it was hidden while covered.
					currentFrame.DidFocus();
				}else{
					currentFrame = null;
				}
			}

			private void FocusFrame (Frame frame) 
			{
				if (frame != null && !frame.isFocused) {
					frame.DidFocus ();
				}
			}
			private void UnfocusFrame (Frame frame) 
			{
				if (frame != null && frame.isFocused) {
					frame.DidUnfocus ();
				}
			}

			public void Show (Frame nextFrame, bool animated = true) 
			{
				UnfocusFrame (currentFrame);
				Push(nextFrame, animated);
				FocusFrame (currentFrame);
			}
			public void ShowUnique (Frame frame, bool animated = true) 
			{
				HideAll ( animated );
				Push (frame, animated);
				FocusFrame (currentFrame);
			}

			public void ShowOnTop (Frame nextFrame, bool animated = true) 
			{
				Push(nextFrame, animated);
				FocusFrame (currentFrame);
			}



			/// <summary>
			/// Pops until the top frame has frameID, and that frame stays. With no match, the stack
			/// ends empty.
			/// </summary>
			public void PopToIdentifier ( string frameID, bool animated = true )
			{
				while (currentFrame != null) 
				{
					if ( currentFrame.Identifier == frameID) {
						break;
					}
					UnfocusFrame (currentFrame);
					Pop (animated, true);
				}
			}

			/// <summary>
			/// Hides frames from the top down to frameID without popping them, so they stay in
			/// FrameCount. Example: with stack A, B, C and C on top, a call with "A" hides C, then
			/// FrameFromTop(1) gives B, which is hidden, and FrameFromTop(2) gives A, which stops
			/// the loop.
			/// </summary>
			public void HideToIdentifier ( string frameID, bool animated = true )
			{
				int count = 0;
				var temp = currentFrame;
				while (temp != null) 
				{
					if ( temp.Identifier == frameID) {
						break;
					}
					Debug.Log ("FRAMEID: " + temp.Identifier + " " + frameID + " ");
					UnfocusFrame (temp);
					temp.Hide(true);
					temp = FrameFromTop (++count);
				}
			}

			public void HideCurrent (bool animated = true) 
			{
				UnfocusFrame (currentFrame);
				Pop(animated, true);
				// Pop has already focused the new top, so this call does nothing unless that frame
				// was unfocused again.
				FocusFrame (currentFrame);
			}

			public void HideAll (bool animated = true) 
			{
				while (currentFrame != null) 
				{
					UnfocusFrame (currentFrame);
					Pop(animated, true);
				}
			}



			public void FrameWillShow (Frame frame) 
			{
				if (callback != null) {
					callback.FrameWillShow (frame);
				}
			}
			public void FrameDidShow (Frame frame)
			{
				if (callback != null) {
					callback.FrameDidShow (frame);
				}
			}
			public void FrameWillHide (Frame frame)
			{
				if (callback != null) {
					callback.FrameWillHide (frame);
				}
			}
			public void FrameDidHide (Frame frame)
			{
				if (callback != null) {
					callback.FrameDidHide (frame);
				}
				if (frame.needsDestroy) {
					Destroy (frame.gameObject);
				}
			}

			/// <summary>
			/// Focus changes are not passed on to callback.
			/// </summary>
			public void FrameDidFocus (Frame frame) {}
			public void FrameDidUnfocus (Frame frame) {}

			public int FrameCount () {
				return FrameStack.Count;
			}

			public Frame FrameFromTop (int index) {
				// Stack.ToArray lists items in pop order, so index 0 is the top frame.
				var objectFrames = FrameStack.ToArray ();
				if (index < objectFrames.Length) {
					return (Frame)objectFrames [index];
				}
				return null;
			}
		}
	}
}
