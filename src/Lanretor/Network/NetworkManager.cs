/*
 * Downloads an image from a URL in a coroutine on this singleton, then passes the texture, or null
 * on error or timeout, to the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace Lanretor.Network
{
	[AddComponentMenu("Lanretor/Managers/Network Manager")]
	public class NetworkManager : Lanretor.Util.SingletonBehaviour<NetworkManager>
	{
		public void LoadTexture(string url, Action<Texture2D> result)
		{
			StartCoroutine(FetchTextureFromWeb(url, result));
		}

		private IEnumerator FetchTextureFromWeb(string url, Action<Texture2D> result)
		{
			WWW www = new WWW(url);

			float elapsedTime = 0f;

			while (!www.isDone)
			{
				elapsedTime += Time.deltaTime;

				// Frame times are summed, so waiting stops after roughly ten seconds even if
				// unfinished.
				if (elapsedTime >= 10f)
				{
					break;
				}

				yield return null;
			}

			if (!www.isDone || !string.IsNullOrEmpty(www.error))
			{
				result(null);
				yield break;
			}

			// LoadImageIntoTexture replaces this 1x1 texture's size and contents with the
			// downloaded image.
			Texture2D texture = new Texture2D(1, 1);
			www.LoadImageIntoTexture(texture);
			result(texture);
		}
	}
}
