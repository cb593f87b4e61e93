/*
 * Serializable bundle location naming the sprites that make up one mixing cup.
 */
using UnityEngine;
using Lanretor.AssetLocation;

[System.Serializable]
public class MixingCupData : BundleLocation {
	public string front;
	public string cupName;
	public string back;
	public string cupFill;
	public string faceDown;
}
