using System;
using UnityEngine;

namespace Lanretor.Util
{
	public static class RuntimePlatformExtensions
	{
		/// <summary>
		/// A RuntimePlatform name, in any case ("android", "IPhonePlayer"), or "ios". A name that
		/// is no platform gives a value that matches no platform.
		/// </summary>
		public static RuntimePlatform ToRunTimePlatform(this string str)
		{
			if (string.Equals(str, "ios", StringComparison.OrdinalIgnoreCase))
				return RuntimePlatform.IPhonePlayer;

			RuntimePlatform platform;
			if (Enum.TryParse(str, true, out platform) && Enum.IsDefined(typeof(RuntimePlatform), platform))
				return platform;

			return (RuntimePlatform)(-1);
		}
	}
}
