using System.Collections.Generic;
using UnityEngine;

namespace Lanretor.Recycler
{
	/// <summary>
	/// Keeps inactive copies of prefabs by pool name. Spawn hands out an idle copy, or makes a new
	/// one when none is left; Despawn puts a copy back. Adding a pool under a name already in use
	/// replaces it, so a new scene starts from its own prefab.
	/// </summary>
	public static class ObjectRecycler
	{
		private static readonly Dictionary<string, RecyclablePool> pools = new Dictionary<string, RecyclablePool>();
		private static readonly Dictionary<string, List<GameObject>> idle = new Dictionary<string, List<GameObject>>();
		private static readonly Dictionary<GameObject, string> owners = new Dictionary<GameObject, string>();

		public static void AddPool(RecyclablePool pool) {
			foreach (GameObject gone in new List<GameObject>(owners.Keys)) {
				if (gone == null) {
					owners.Remove(gone);
				}
			}
			pools[pool.prefabName] = pool;
			idle[pool.prefabName] = new List<GameObject>();
			for (int i = 0; i < pool.preloadCount; i++) {
				Despawn(Create(pool));
			}
		}

		/// <summary>
		/// The copy comes back active at the root of the scene. An unknown name gives null.
		/// </summary>
		public static GameObject Spawn(string prefabName) {
			RecyclablePool pool;
			if (!pools.TryGetValue(prefabName, out pool)) {
				return null;
			}

			List<GameObject> free = idle[prefabName];
			free.RemoveAll(go => go == null);
			GameObject spawned;
			if (free.Count > 0) {
				spawned = free[free.Count - 1];
				free.RemoveAt(free.Count - 1);
			} else {
				spawned = Create(pool);
			}
			spawned.SetActive(true);
			return spawned;
		}

		/// <summary>
		/// A copy from a pool is put away inactive; any other object is destroyed.
		/// </summary>
		public static void Despawn(GameObject instance) {
			string prefabName;
			if (instance == null) {
				return;
			}
			if (!owners.TryGetValue(instance, out prefabName) || !idle.ContainsKey(prefabName)) {
				owners.Remove(instance);
				Object.Destroy(instance);
				return;
			}

			instance.SetActive(false);
			instance.transform.SetParent(null);
			if (!idle[prefabName].Contains(instance)) {
				idle[prefabName].Add(instance);
			}
		}

		private static GameObject Create(RecyclablePool pool) {
			GameObject instance = (GameObject)Object.Instantiate(pool.prefabObject);
			owners[instance] = pool.prefabName;
			return instance;
		}
	}
}
