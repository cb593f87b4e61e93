// Settings of the outside-service stand-ins: the environment variables they read, in one place.
using System;
using System.IO;
using UnityEngine;

namespace StandIns
{
	public static class Settings
	{
		/// <summary>The user id the sign-in stand-in answers with: FB_USER_ID, else "local-user".</summary>
		public static string FacebookUserId {
			get {
				string id = Environment.GetEnvironmentVariable("FB_USER_ID");
				return string.IsNullOrEmpty(id) ? "local-user" : id;
			}
		}

		/// <summary>True when GAME_OFFLINE=1: no service can be reached.</summary>
		public static bool Offline {
			get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1"; }
		}

		/// <summary>A folder for a stand-in's own files, beside the game's persistent data (under GAME_DATA_DIR).</summary>
		public static string Folder(string name) {
			string path = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), name);
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
