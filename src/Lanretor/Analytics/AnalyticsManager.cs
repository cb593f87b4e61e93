using UnityEngine;

namespace Lanretor.Analytics {
    /// <summary>
    /// Empty MonoBehaviour. Start and Update have no effect yet.
    /// </summary>
    public class AnalyticsManager : MonoBehaviour {
        void Start () {

        }
	
        // Update is called once per frame
        void Update () {
		
        }
    }
}
