using System;
using System.Collections;
using UnityEngine;

namespace Bribedex
{
	public static class Actions
	{
		/// <summary>
		/// Turns the target about the axis at speed degrees a second for duration seconds, then
		/// calls done.
		/// </summary>
		public static IEnumerator RotateAroundAxis<T>(this T target, Vector3 axis, float speed, float duration, Action done = null) where T : Component
		{
			float elapsed = 0f;
			while (elapsed < duration)
			{
				elapsed += Time.deltaTime;
				target.transform.Rotate(axis, speed * Time.deltaTime);
				yield return null;
			}
			Callback.Trigger(done);
		}

		/// <summary>
		/// Moves the target's local position from one point to the other over time seconds.
		/// </summary>
		public static IEnumerator MoveObject<T>(this T target, Vector3 from, Vector3 to, float time) where T : Component
		{
			float elapsed = 0f;
			while (elapsed < time)
			{
				elapsed += Time.deltaTime;
				target.transform.localPosition = Vector3.Lerp(from, to, elapsed / time);
				yield return null;
			}
			target.transform.localPosition = to;
		}
	}

	public static class Callback
	{
		public static void Trigger(Action callback)
		{
			if (callback != null)
			{
				callback();
			}
		}
	}
}
