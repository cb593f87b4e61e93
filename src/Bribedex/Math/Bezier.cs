/*
 * Evaluates a cubic Bezier curve at t in Bernstein form, for points or for floats. A t of 0
 * returns p0, and a t of 1 returns p3.
 */
using UnityEngine;

namespace Bribedex.Math
{
	public static class Bezier
	{
		public static Vector3 CubicBezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
		{
			float u = 1f - t;
			return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
		}

		public static float CubicBezier(float p0, float p1, float p2, float p3, float t)
		{
			float u = 1f - t;
			return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
		}
	}
}
