// Stand-in for the NativeShare plugin (device): a share is printed; no share sheet
// opens.
using System;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
	public void Share(string body, string filePath, string url, string subject) {
		Console.WriteLine("Share: " + body + (string.IsNullOrEmpty(filePath) ? "" : " with " + filePath));
	}
}
