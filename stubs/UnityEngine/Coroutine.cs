// Stand-in for the Unity engine: coroutines and the yield instructions the game uses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction {}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitingOn;
		int yieldFrame;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool WaitsForEndOfFrame { get { return waitingOn is WaitForEndOfFrame; } }

		internal void Finish() { done = true; stack.Clear(); }

		/// <summary>Stopped from outside: as in Unity, a coroutine waiting on this one never resumes.</summary>
		internal void Stop() { if (done) return; stopped = true; Finish(); }
		bool stopped;

		internal bool Ready() {
			switch (waitingOn) {
				case WaitForSeconds w: return Time.time >= resumeAt;
				case WaitForEndOfFrame w: return true;
				case CustomYieldInstruction w: return !w.keepWaiting;
				case Coroutine c: return c.done && !c.stopped;
				case AsyncOperation op: return op.isDone;
				default: return Time.frameCount > yieldFrame;
			}
		}

		internal void Advance() {
			while (!done) {
				if (stack.Count == 0) { done = true; return; }
				IEnumerator top = stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					Finish();
					return;
				}
				if (done) return;
				if (!moved) { stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { stack.Push(nested); continue; }
				waitingOn = current;
				yieldFrame = Time.frameCount;
				if (current is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
				return;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {}

	/// <summary>There is no physics step: it waits one frame.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction {}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() {}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Jumps from 0 straight to 1, where Unity reports intermediate values while the operation
		/// runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}
}
