// Stand-in for the NoodlePermissionGranter plugin (device, Android permissions): a permission is
// not held until the game asks for it; asking shows the system dialog, which the player allows.
// The device keeps its permissions in a file under GAME_DATA_DIR (device/permissions.txt), one name
// a line; a line "-NAME" is a permission the player refused for good ("don't ask again").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIns;

public static class NoodlePermissionGranter
{
	public enum NoodleAndroidPermission { GET_ACCOUNTS }

	public static Action<bool> PermissionRequestCallback;

	static string GrantedFile { get { return Path.Combine(Settings.Folder("device"), "permissions.txt"); } }

	static HashSet<string> Granted() {
		return File.Exists(GrantedFile) ? new HashSet<string>(File.ReadAllLines(GrantedFile).Where(l => l.Length > 0)) : new HashSet<string>();
	}

	public static bool CheckPermission(NoodleAndroidPermission permission) {
		return Granted().Contains(permission.ToString());
	}

	/// <summary>The system dialog can be shown for a permission neither held nor refused for good.</summary>
	public static bool CanShowRationale(NoodleAndroidPermission permission) {
		HashSet<string> known = Granted();
		return !known.Contains(permission.ToString()) && !known.Contains("-" + permission);
	}

	public static void GrantPermission(NoodleAndroidPermission permission) {
		HashSet<string> granted = Granted();
		bool allowed = !granted.Contains("-" + permission);
		if (allowed) {
			granted.Add(permission.ToString());
			File.WriteAllLines(GrantedFile, granted);
		}
		Console.WriteLine("Permission " + permission + ": asked and " + (allowed ? "allowed" : "refused"));
		NextFrame.Call(() => PermissionRequestCallback?.Invoke(allowed));
	}

	public static void RedirectToAppSettings() {
		Console.WriteLine("Permission: app settings opened");
	}
}
