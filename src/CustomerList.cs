/*
 * Resolves customer races to blueprints through a table keyed by race key, built on enable.
 * CustomerDataWithKey builds CustomerData from the blueprint, stamps it with the key, and attaches
 * a voice set. It gets the voice set by asking customerPresets for a random voice key and then
 * resolving that key in customerVoices. The preset and skin methods read the blueprint's skin
 * entries and map them to presets.
 */
using System.Collections;
using System.Collections.Generic;
using Lanretor.AssetLocation;
using UnityEngine;

[CreateAssetMenu(fileName = "CustomerList", menuName = "ScriptableObjects/Customers/CustomerList")]
public class CustomerList : JSONScriptableObject {

	public CustomerBlueprint[] customerBlueprintList;
	private Hashtable customerBlueprintTable;

    public CustomerPresetList customerPresets;

    public CustomerVoiceList customerVoices;

	// A unity function that is called when the scriptable object goes into the manager's reference
	private void OnEnable ()
	{
		customerBlueprintTable = new Hashtable();
		// For each customer blueprint in the array, add it to the table
		foreach (CustomerBlueprint blueprint in customerBlueprintList)
		{
			// Duplicate race keys make Hashtable.Add throw.
			customerBlueprintTable.Add(blueprint.key, blueprint);
		}
	}

    public bool Contains(string raceKey)
    {
        return customerBlueprintTable.ContainsKey(raceKey);
    }

	/// <summary>
	/// The race key must be in this list. The preset key must also resolve in customerPresets,
	/// because a null voice key from an unknown preset cannot be looked up in customerVoices.
	/// </summary>
	public CustomerData CustomerDataWithKey(CustomerKey key)
	{
        CustomerBlueprint blueprint = (CustomerBlueprint)customerBlueprintTable[key.raceKey];
        CustomerData customerData = blueprint.CustomerData();
        customerData.customerKey = key;
        string voiceKey = customerPresets.RandomVoiceForPreset(key.presetKey);
        customerData.voiceSet = customerVoices.GetCustomerVoices(voiceKey);
        return customerData;
	}

    public List<CustomerSkin> GetCustomerSkinsForRace(string raceKey)
    {
        CustomerBlueprint blueprint = (CustomerBlueprint)customerBlueprintTable[raceKey];
        // Returns a new List built from skinKeys, so adding or removing entries does not change
        // the blueprint's array.
        return new List<CustomerSkin>(blueprint.skinKeys);
    }

    public CustomerPreset GetCustomerPreset(string presetKey)
    {
        return customerPresets.GetCustomerPreset(presetKey);
    }

    /// <summary>
    /// Returns one preset per skin, in skin order. Skins that share a preset key repeat it, and an
    /// unknown preset key adds null.
    /// </summary>
    public List<CustomerPreset> GetCustomerPresets(string raceKey)
    {
        CustomerBlueprint blueprint = (CustomerBlueprint)customerBlueprintTable[raceKey];
        List<CustomerSkin> skinKeys = new List<CustomerSkin>(blueprint.skinKeys);
        List<CustomerPreset> presetList = new List<CustomerPreset>();
        foreach (CustomerSkin skin in skinKeys)
        {
            CustomerPreset preset =  customerPresets.GetCustomerPreset(skin.presetKey);
            presetList.Add(preset);
        }
        return presetList;
    }

}
