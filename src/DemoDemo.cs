using UnityEngine;

/// <summary>
/// Empty behaviour: Unity calls Start and Update, and neither does anything.
/// </summary>
public class DemoDemo : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
