/*
 * Indexes customer presets by key on enable and answers preset, prefab-location and random-voice
 * queries. Each method returns null for an unknown key. CustomerPreset pairs a prefab location
 * with its allowed voice keys and picks one of them at random.
 */
using System;
using System.Collections;
using Lanretor.AssetLocation;
using UnityEngine;

[CreateAssetMenu(fileName = "CustomerPresetList", menuName = "ScriptableObjects/Customers/CustomerPresetList")]
public class CustomerPresetList : JSONScriptableObject
{
    public CustomerPreset[] customerPresetList;

    private Hashtable customerPresetTable;

    // A unity function that is called when the scriptable object goes into the manager's reference
    private void OnEnable()
    {
        customerPresetTable = new Hashtable();
        // For each preset in the array, add it to the table
        foreach (CustomerPreset blueprint in customerPresetList)
        {
            // A repeated preset key makes Hashtable.Add throw.
            customerPresetTable.Add(blueprint.key, blueprint);
        }
    }

    public CustomerPreset GetCustomerPreset(string key)
    {
        if(customerPresetTable.ContainsKey(key))
        {
            return (CustomerPreset) customerPresetTable[key];
        }
        return null;
    }

    public AssetLocation GetPrefabLocation(string presetKey)
    {
        if (customerPresetTable.ContainsKey(presetKey))
        {
            CustomerPreset preset = (CustomerPreset)customerPresetTable[presetKey];
            return preset.prefab;
        }
        return null;
    }

    /// <summary>
    /// Returns null for an unknown preset; otherwise it returns one of that preset's voice keys.
    /// </summary>
    public string RandomVoiceForPreset(string presetKey)
    {
        if (customerPresetTable.ContainsKey(presetKey))
        {
            CustomerPreset preset = (CustomerPreset)customerPresetTable[presetKey];
            return preset.RandomVoiceKey();
        }
        return null;
    }
}

/// <summary>
/// A preset key with its prefab location and the voice keys it may draw from.
/// </summary>
[Serializable]
public class CustomerPreset
{
    public string key;
    public AssetLocation prefab;
    public string[] voiceKeys;

    /// <summary>
    /// Builds new sprite data that pairs the given skin with this preset's prefab location.
    /// </summary>
    public CustomerSpriteData GetSpriteDataForSkin(string skin)
    {
        return new CustomerSpriteData
        {
            skin = skin,
            location = prefab
        };
    }

    /// <summary>
    /// Picks uniformly from voiceKeys, since Random.Range's upper bound is exclusive. With an empty
    /// array Range(0, 0) returns 0 and the indexing throws, so each preset needs at least one voice
    /// key. The log prints the key and the range it draws from.
    /// </summary>
    public string RandomVoiceKey ()
    {
        Debug.Log(key + " : " + 0 + " TO " + voiceKeys.Length);
        return  voiceKeys[UnityEngine.Random.Range(0, voiceKeys.Length)];
    }
 }
