// Stand-in for the Unity engine: the one player loop. It advances Time by a fixed step and runs
// Start, Update, coroutines, timers, LateUpdate, end-of-frame destruction and scene loads.
// The program's start and the tests drive it; nothing else does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public const float Step = 1f / 30f;

		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Timed> timers = new List<Timed>();
		static readonly List<Object> destroyQueue = new List<Object>();

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		class Timed
		{
			public float due;
			public Action action;
		}

		internal static void Register(MonoBehaviour mb) { behaviours.Add(mb); }
		internal static void Unregister(MonoBehaviour mb) { behaviours.Remove(mb); }
		internal static void QueueDestroy(Object obj) { destroyQueue.Add(obj); }
		internal static void Schedule(float delay, Action action) { timers.Add(new Timed { due = Time.time + delay, action = action }); }

		//--- one frame
		public static void RunFrame() {
			Time.Advance(Step);
			Input.BeginFrame();
			RunPendingStarts();
			foreach (MonoBehaviour mb in Snapshot()) {
				if (mb.ShouldUpdate) Call(mb, "Update");
			}
			RunPendingStarts();
			ResumeCoroutines(false);
			RunTimers();
			foreach (MonoBehaviour mb in Snapshot()) {
				if (mb.ShouldUpdate) Call(mb, "LateUpdate");
			}
			ResumeCoroutines(true);
			FlushDestroyed();
			SceneManagement.SceneManager.RunPendingLoad();
		}

		/// <summary>Runs frames for the given game time (unscaled seconds of frames).</summary>
		public static void Run(float seconds) {
			int frames = Mathf.CeilToInt(seconds / Step);
			for (int i = 0; i < frames && !QuitRequested; i++) RunFrame();
		}

		/// <summary>Runs frames until the condition holds or the time runs out; true if it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds) {
			int frames = Mathf.CeilToInt(maxSeconds / Step);
			for (int i = 0; i < frames && !QuitRequested; i++) {
				if (condition()) return true;
				RunFrame();
			}
			return condition();
		}

		/// <summary>The application ends: every object hears OnApplicationQuit.</summary>
		public static void Shutdown() {
			foreach (MonoBehaviour mb in Snapshot()) {
				if (!mb.destroyed) mb.Call("OnApplicationQuit");
			}
		}

		/// <summary>The application goes to the background (true) or comes back (false): every active object hears OnApplicationPause.</summary>
		public static void Pause(bool paused) {
			foreach (MonoBehaviour mb in Snapshot()) {
				if (!mb.destroyed && mb.gameObject.activeInHierarchy) mb.Call("OnApplicationPause", paused);
			}
		}

		/// <summary>Forgets every object, coroutine and scene so a new run starts clean.</summary>
		public static void Reset() {
			foreach (GameObject go in GameObject.Live()) {
				if (go.transform.parent == null) go.DestroyNow();
			}
			GameObject.ForgetAll();
			behaviours.Clear(); coroutines.Clear(); timers.Clear(); destroyQueue.Clear();
			QuitRequested = false;
			Time.ResetClock();
			Input.Clear();
			SceneManagement.SceneManager.Clear();
		}

		/// <summary>The behaviours in the order they woke.</summary>
		static List<MonoBehaviour> Snapshot() { return behaviours.ToList(); }

		static void RunPendingStarts() {
			for (int pass = 0; pass < 10; pass++) {
				List<MonoBehaviour> pending = behaviours.Where(b => b.ShouldStart).ToList();
				if (pending.Count == 0) return;
				foreach (MonoBehaviour mb in pending) {
					if (mb.ShouldStart) mb.RunStart();
				}
			}
		}

		static void Call(MonoBehaviour mb, string message) {
			var m = MonoBehaviour.Find(mb.GetType(), message, 0);
			if (m != null) mb.Invoke(m, null);
		}

		static void FlushDestroyed() {
			while (destroyQueue.Count > 0) {
				List<Object> batch = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (Object o in batch) o.DestroyNow();
			}
		}

		//--- timers
		static void RunTimers() {
			foreach (Timed t in timers.OrderBy(t => t.due).ToList()) {
				if (!timers.Contains(t) || t.due > Time.time) continue;
				timers.Remove(t);
				t.action();
			}
		}

		//--- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var c = new Coroutine(owner, routine);
			coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal static void StopCoroutine(Coroutine c) {
			if (c == null) return;
			c.Stop();
			coroutines.Remove(c);
		}
		internal static void StopCoroutines(MonoBehaviour owner) {
			foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner).ToList()) StopCoroutine(c);
		}

		static void ResumeCoroutines(bool endOfFrameOnly) {
			foreach (Coroutine c in coroutines.ToList()) {
				if (c.done) { coroutines.Remove(c); continue; }
				if (c.WaitsForEndOfFrame != endOfFrameOnly) continue;
				if (c.Ready()) c.Advance();
				if (c.done) coroutines.Remove(c);
			}
		}
	}
}
