// Settings of the outside-service stand-ins: the environment variables they read, in one place.
using System;
using System.IO;
using Newtonsoft.Json;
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

		/// <summary>The value a stand-in's JSON file holds, or a new one when there is no file.</summary>
		internal static T ReadJson<T>(string path) where T : new() {
			return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) : new T();
		}

		/// <summary>Writes a stand-in's JSON file, indented.</summary>
		internal static void WriteJson(string path, object value) {
			File.WriteAllText(path, JsonConvert.SerializeObject(value, Formatting.Indented));
		}
	}
}
