// Stand-in for Unity's assertions: a failed assertion is logged as an error, as Unity does by default.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static void IsTrue(bool condition, string message = null) {
			if (!condition) Debug.LogError("Assertion failed. Value was False" + (message == null ? "" : "\n" + message));
		}
	}
}
