// Stand-in for the NoodlePermissionGranter plugin (device, Android permissions): a permission is
// not held until the game asks for it; asking shows the system dialog, which the player allows.
// Granted permissions are kept on the device (a file under GAME_DATA_DIR) across restarts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIns;

public static class NoodlePermissionGranter
{
	public enum NoodleAndroidPermission { WRITE_EXTERNAL_STORAGE, GET_ACCOUNTS }

	public static Action<bool> PermissionRequestCallback;

	static string GrantedFile { get { return Path.Combine(Settings.Folder("device"), "permissions.txt"); } }

	static HashSet<string> Granted() {
		return File.Exists(GrantedFile) ? new HashSet<string>(File.ReadAllLines(GrantedFile).Where(l => l.Length > 0)) : new HashSet<string>();
	}

	public static bool CheckPermission(NoodleAndroidPermission permission) {
		return Granted().Contains(permission.ToString());
	}

	/// <summary>The system dialog can be shown for any permission not yet held.</summary>
	public static bool CanShowRationale(NoodleAndroidPermission permission) {
		return !CheckPermission(permission);
	}

	public static void GrantPermission(NoodleAndroidPermission permission) {
		HashSet<string> granted = Granted();
		granted.Add(permission.ToString());
		File.WriteAllLines(GrantedFile, granted);
		Console.WriteLine("Permission " + permission + ": asked and allowed");
		NextFrame.Call(() => PermissionRequestCallback?.Invoke(true));
	}

	public static void RedirectToAppSettings() {
		Console.WriteLine("Permission: app settings opened");
	}
}
