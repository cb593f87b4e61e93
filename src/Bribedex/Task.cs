/*
 * Wraps an IEnumerator so it can be paused and stopped. Wrapper runs on the owner and steps the
 * routine itself: it yields null while paused and otherwise passes on each value the routine
 * yields. running turns false when the routine finishes. Once the task is stopped, Start does
 * nothing.
 */
using System.Collections;
using UnityEngine;

namespace Bribedex
{
	/// <summary>
	/// A coroutine on its owner that can be paused, resumed and stopped. A pause takes effect at
	/// the routine's next step.
	/// </summary>
	public class Task
	{
		private MonoBehaviour owner;
		private IEnumerator routine;
		private Coroutine handle;
		private bool running;
		private bool paused;
		private bool stopped;

		public Task(MonoBehaviour owner, IEnumerator routine, bool autoStart = false)
		{
			this.owner = owner;
			this.routine = routine;
			if (autoStart)
			{
				Start();
			}
		}

		public void Start()
		{
			if (running || stopped)
			{
				return;
			}
			running = true;
			handle = owner.StartCoroutine(Wrapper());
		}

		public void StartOrResume()
		{
			if (running)
			{
				Resume();
			}
			else
			{
				paused = false;
				Start();
			}
		}

		public void Pause()
		{
			paused = true;
		}

		public void Resume()
		{
			paused = false;
		}

		public void Stop()
		{
			stopped = true;
			running = false;
			if (handle != null && owner != null)
			{
				owner.StopCoroutine(handle);
			}
			handle = null;
		}

		private IEnumerator Wrapper()
		{
			while (running)
			{
				if (paused)
				{
					yield return null;
				}
				else if (routine.MoveNext())
				{
					// Passing the routine's own value on keeps its waits, such as WaitForSeconds,
					// in force.
					yield return routine.Current;
				}
				else
				{
					running = false;
				}
			}
		}
	}
}
