/*
 * Routes customer queries across several CustomerList assets by finding the first list that
 * contains the race key, or, for presets, the first list whose presets contain the key. The order
 * of lists decides which one wins when a key appears in more than one. Each public method returns
 * null when no list matches.
 */
using System;
using System.Collections.Generic;
using Lanretor.AssetLocation;
using UnityEngine;

[CreateAssetMenu(fileName = "CustomerMasterList", menuName = "ScriptableObjects/Customers/CustomerMasterList")]
public class CustomerMasterList : JSONScriptableObject {

    public CustomerList[] lists;

    /// <summary>
    /// Linear search in array order, returning the first list that contains the race key.
    /// </summary>
    private CustomerList GetCustomerList(string raceKey)
    {
        foreach (CustomerList list in lists)
        {
            if (list.Contains(raceKey))
            {
                return list;
            }
        }
        return null;
    }

    /// <summary>
    /// Asks each list's presets in turn and returns the first non-null match.
    /// </summary>
    public CustomerPreset GetCustomerPreset(string presetKey)
    {
        foreach (CustomerList list in lists)
        {
            CustomerPreset preset = list.GetCustomerPreset(presetKey);
            if (preset != null)
            {
                return preset;
            }
        }
        return null;
    }

    /// <summary>
    /// The local named lists holds a single CustomerList, the one found for the race key.
    /// </summary>
    public CustomerData CustomerDataWithKey(CustomerKey key)
    {
        CustomerList lists = GetCustomerList(key.raceKey);
        if (lists != null)
        {
            return lists.CustomerDataWithKey(key);
        }
        return null;
    }

    public List<CustomerSkin> GetCustomerSkinsForRace(string raceKey)
    {
        CustomerList list = GetCustomerList(raceKey);
        if (list != null)
        {
            return list.GetCustomerSkinsForRace(raceKey);
        }
        return null;
    }

    public List<CustomerPreset> GetCustomerPresets(string raceKey)
    {
        CustomerList list = GetCustomerList(raceKey);
        if (list != null)
        {
            return list.GetCustomerPresets(raceKey);
        }
        return null;
    }
}
