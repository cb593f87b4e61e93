/*
 * Keeps each asset bundle open once loaded and serves assets from all open bundles.
 * LoadAssetBundle answers at once, joins a load already running, or starts LoadRoutine, which
 * reads the file from StreamingAssets and then runs every queued callback. ObjectForKey caches
 * each found asset under its name and type. UnloadBundle and Purge use Unload(false), which leaves
 * objects already taken from a bundle alive.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Lanretor.Util;

namespace Lanretor.AssetLoader
{
	/// <summary>
	/// Loads asset bundles once and hands out their assets by name. A bundle that is loaded calls
	/// back at once; one still loading queues the callback.
	/// </summary>
	public class AssetLoader : SingletonBehaviour<AssetLoader>
	{
		/// <summary>
		/// Appended to each bundle name to form the file name: with Suffix "_hd", bundle "ui" is
		/// read from ui_hd.
		/// </summary>
		public static string Suffix { get; set; }

		private Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
		private Dictionary<string, List<Action<string>>> pending = new Dictionary<string, List<Action<string>>>();
		private Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();

		public void LoadAssetBundle(string bundleName, Action<string> onLoaded)
		{
			if (bundles.ContainsKey(bundleName)) {
				onLoaded(bundleName);
				return;
			}
			if (pending.ContainsKey(bundleName)) {
				pending[bundleName].Add(onLoaded);
				return;
			}
			pending[bundleName] = new List<Action<string>> { onLoaded };
			StartCoroutine(LoadRoutine(bundleName));
		}

		IEnumerator LoadRoutine(string bundleName)
		{
			string path = System.IO.Path.Combine(Application.streamingAssetsPath, bundleName + Suffix);
			AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
			yield return request;

			bundles[bundleName] = request.assetBundle;
			// The callbacks are taken out of pending before any runs, so a callback that asks for
			// the same bundle is answered at once from bundles.
			List<Action<string>> callbacks = pending[bundleName];
			pending.Remove(bundleName);
			foreach (Action<string> callback in callbacks) {
				callback(bundleName);
			}
		}

		public T ObjectForKey<T>(string assetName, Type type = null) where T : UnityEngine.Object
		{
			type = type ?? typeof(T);
			// The key joins name and type, e.g. "coin|Sprite", so one name can cache a Sprite and
			// a Texture2D separately.
			string key = assetName + "|" + type.Name;
			UnityEngine.Object asset;
			// A cached asset Unity has destroyed compares equal to null and is searched for again.
			if (assets.TryGetValue(key, out asset) && asset != null) {
				return (T)asset;
			}
			foreach (AssetBundle bundle in bundles.Values) {
				asset = bundle.LoadAsset(assetName, type);
				if (asset != null) {
					assets[key] = asset;
					return (T)asset;
				}
			}
			Debug.LogWarning("No loaded bundle holds " + assetName);
			return null;
		}

		public void UnloadAsset(string assetName, Type type)
		{
			assets.Remove(assetName + "|" + type.Name);
		}

		public void UnloadBundle(string bundleName)
		{
			AssetBundle bundle;
			if (bundles.TryGetValue(bundleName, out bundle)) {
				bundle.Unload(false);
				bundles.Remove(bundleName);
			}
		}

		/// <summary>
		/// Unloads every bundle and forgets the assets taken from them.
		/// </summary>
		public IEnumerator Purge()
		{
			foreach (AssetBundle bundle in bundles.Values) {
				bundle.Unload(false);
			}
			bundles.Clear();
			assets.Clear();
			yield return null;
		}
	}
}
