using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Applies the player's upgrades to the Game scene. Every scene object that loads art for them
/// (an IFrameLoad other than the GameManager, whose bundles the loader asks for itself) names its
/// bundles in AssetsToLoad; once loading finishes, Load has each of them set itself up from the
/// save through its own Load method.
/// </summary>
public class UpgradeManager : Bribedex.Singleton<UpgradeManager>
{
	public List<string> AssetsToLoad() {
		List<string> bundles = new List<string>();
		foreach (IFrameLoad loader in Loaders()) {
			foreach (string bundle in loader.AssetsToLoad()) {
				if (!bundles.Contains(bundle)) {
					bundles.Add(bundle);
				}
			}
		}
		return bundles;
	}

	public void Load() {
		foreach (IFrameLoad loader in Loaders()) {
			MethodInfo load = loader.GetType().GetMethod("Load", BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
			if (load == null) {
				continue;
			}
			try {
				load.Invoke(loader, null);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}
	}

	private static List<IFrameLoad> Loaders() {
		List<IFrameLoad> loaders = new List<IFrameLoad>();
		foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>()) {
			IFrameLoad loader = behaviour as IFrameLoad;
			if (loader != null && !(behaviour is GameManager)) {
				loaders.Add(loader);
			}
		}
		return loaders;
	}
}
