/*
 * Holds map venue records, sprite placements and keyed sprite asset locations. On enable it builds
 * a key-to-sprite table used by AssetLocationForKey, while venue records are found by a linear
 * search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.AssetLocation;

[CreateAssetMenu(fileName = "MapAssetList", menuName = "ScriptableObjects/MapAssetList")]
public class MapAssetList : ScriptableObject
{
	public List<MapVenueData> venues;
	public List<MapSpriteInstance> instances;
	public List<MapSpriteData> spriteData;

	private Hashtable table;

	private void OnEnable()
	{
		table = new Hashtable();

		foreach (MapSpriteData data in spriteData)
		{
			// Assigning through the indexer, unlike Add, does not throw on duplicate keys, so a
			// later entry with the same key overwrites an earlier one.
			table[data.key] = data.sprite;
		}
	}

	public AssetLocation AssetLocationForKey(string key)
	{
		// An absent key returns null.
		return (AssetLocation)table[key];
	}

	public MapVenueData DataForKey(int venueValue)
	{
		foreach (MapVenueData data in venues)
		{
			if (venueValue == data.venueValue)
			{
				return data;
			}
		}

		// A miss never returns null. It appends a new entry with only venueValue set, so later
		// calls with the same value find that entry.
		MapVenueData newData = new MapVenueData();
		newData.venueValue = venueValue;
		venues.Add(newData);
		return newData;
	}
}

[System.Serializable]
public class MapSpriteData
{
	public string key;
	public AssetLocation sprite;
}

[System.Serializable]
public class MapSpriteInstance
{
	public string key;
	public Vector3 position;
	public Vector3 offPosition;
}
