// Stand-in for the Heyzap ads SDK: starting it is printed.
using System;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public static void Start(string publisherId, int options) {
			Console.WriteLine("Heyzap: start " + publisherId);
		}
	}
}
