// Stand-in for the NiceVibrations plugin (device): a haptic is recorded and printed; nothing vibrates.
using System;

namespace MoreMountains.NiceVibrations
{
	public enum HapticTypes { Selection, Success, Warning, Failure, LightImpact, MediumImpact, HeavyImpact }

	public static class MMVibrationManager
	{
		public static HapticTypes? LastHaptic { get; private set; }

		public static void Haptic(HapticTypes type) {
			LastHaptic = type;
			Console.WriteLine("Vibration: " + type);
		}
	}
}
