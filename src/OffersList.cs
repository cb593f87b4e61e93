/*
 * MonoBehaviour with empty Start and Update methods.
 */
using UnityEngine;

public class OffersList : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}
}
