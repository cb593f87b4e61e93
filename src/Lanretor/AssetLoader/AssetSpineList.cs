using UnityEngine;
using System.Collections.Generic;

namespace Lanretor.AssetLoader
{
	/// <summary>
	/// A pool of one figure: returned objects wait inactive under it; an empty pool makes a copy of
	/// the first figure it was given.
	/// </summary>
	public class AssetSpineList : MonoBehaviour
	{
		public string key { get; set; }

		private Stack<GameObject> available = new Stack<GameObject>();
		private GameObject template;

		public GameObject Get()
		{
			GameObject obj = available.Count > 0 ? available.Pop() : Instantiate(template);
			obj.SetActive(true);
			return obj;
		}

		public void Return(GameObject obj)
		{
			if (template == null) {
				template = obj;
			}
			obj.SetActive(false);
			obj.transform.SetParent(transform);
			available.Push(obj);
		}
	}
}
