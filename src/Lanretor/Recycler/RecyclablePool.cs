using UnityEngine;

namespace Lanretor.Recycler
{
	/// <summary>
	/// Names a prefab for ObjectRecycler and how many copies to make ahead of use.
	/// </summary>
	public class RecyclablePool
	{
		public string prefabName;
		public GameObject prefabObject;
		public int preloadCount;
	}
}
