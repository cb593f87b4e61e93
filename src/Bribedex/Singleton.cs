using UnityEngine;

namespace Bribedex
{
	/// <summary>
	/// One instance per type, found in the loaded scenes the first time it is asked for. A
	/// destroyed instance reads as null until another one is found.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		protected static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = (T)FindObjectOfType(typeof(T));
				}
				return instance;
			}
		}
	}
}
