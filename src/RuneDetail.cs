/*
 * Serialized setup for a rune, turned into RuneData at a chosen price level.
 */
using UnityEngine;
using System;
using Lanretor.AssetLocation;

[Serializable]
public class RuneDetail
{
	public string key;
	public RuneKeys keys;
	public int index;
	public MultipleAssetLocation runeSprites;
	public UpgradeString price;
	public UpgradeString restockTime;
	public float patienceRefill;
	
	public Sprite currentSprite;
	public GameObject spriteEffect;
	
	public int currentPriceLevel;
	
	public GameObject prefab;
	public GameObject spawnerEffect;

	public AudioClip dragAudio;
	public AudioClip dropAudio;

	/// <summary>
	/// Uses the sprite passed in and the price at priceLevel, and copies the effect prefab and
	/// audio clips into the result.
	/// </summary>
	public RuneData RuneDataIngame(Sprite runeSprite, int priceLevel)
	{
		float tmpPrice = price.GetFloatForLevel(priceLevel);
		
		return new RuneData(key, index, runeSprite, tmpPrice, patienceRefill)
		{
			spriteEffect = spriteEffect,
			effectPrefab = prefab,
			dragAudio = dragAudio,
			dropAudio = dropAudio
		};
	}
	
	/// <summary>
	/// Builds from the stored currentSprite and currentPriceLevel, and leaves the effect and audio
	/// fields of the result unset.
	/// </summary>
	public RuneData RuneData()
	{
		float tmpPrice = price.GetFloatForLevel(currentPriceLevel);
		
		return new RuneData(key, index, currentSprite, tmpPrice, patienceRefill);
	}
}
