// Shared by the outside-service stand-ins: answers a call on the next frame of the player loop,
// as a network SDK answers later rather than inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
	public sealed class NextFrame : MonoBehaviour
	{
		static NextFrame runner;
		static readonly List<Action> queue = new List<Action>();

		public static void Call(Action action) {
			if (runner == null) {
				queue.Clear();
				var go = new GameObject("StandInCalls");
				DontDestroyOnLoad(go);
				runner = go.AddComponent<NextFrame>();
			}
			queue.Add(action);
		}

		void Update() {
			if (runner != this) return;
			List<Action> due = new List<Action>(queue);
			queue.Clear();
			foreach (Action action in due) {
				try {
					action();
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}
	}
}
