// Stand-in for the Heyzap ads SDK: starting it is recorded and printed.
using System;

namespace Heyzap
{
	public static class HeyzapAds
	{
		public static string PublisherId { get; private set; }

		public static void Start(string publisherId, int options) {
			PublisherId = publisherId;
			Console.WriteLine("Heyzap: start " + publisherId);
		}
	}
}
