// Stand-in for the Unity engine (WWW): file:// addresses are read from disk; nothing else is
// fetched, since no outside host is called here.
using System;
using System.IO;

namespace UnityEngine
{
	public class WWW
	{
		byte[] data;

		public WWW(string url) {
			var uri = new Uri(url);
			if (!uri.IsFile) error = "Could not resolve host: " + uri.Host;
			else if (!File.Exists(uri.LocalPath)) error = "404 Not Found";
			else data = File.ReadAllBytes(uri.LocalPath);
		}

		public bool isDone { get { return true; } }
		public string error { get; }

		public void LoadImageIntoTexture(Texture2D texture) { texture.LoadImage(data); }
	}
}
