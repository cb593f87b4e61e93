// Stand-in for the NativeShare plugin (device): a share is recorded (for tests to read) and
// printed; no share sheet opens.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
	public class SharedItem
	{
		public string Body;
		public string FilePath;
		public string Url;
		public string Subject;
	}

	public static readonly List<SharedItem> Shared = new List<SharedItem>();

	public void Share(string body, string filePath, string url, string subject) {
		Shared.Add(new SharedItem { Body = body, FilePath = filePath, Url = url, Subject = subject });
		Console.WriteLine("Share: " + body + (string.IsNullOrEmpty(filePath) ? "" : " with " + filePath));
	}
}
