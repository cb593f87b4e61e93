/*
 * Looks up the display data (type, thumbnail and mask locations) for each CurrencyType, using a
 * table built on enable from the serialized array.
 */
using System;
using System.Collections;
using Lanretor.AssetLocation;
using UnityEngine;

[CreateAssetMenu(fileName = "CurrencyDisplayList", menuName = "ScriptableObjects/CurrencyDisplayList")]
public class CurrencyDisplayList : JSONScriptableObject
{

    public CurrencyDisplayData[] currencyTypes;

    private Hashtable currencyTable;

    private void OnEnable()
    {
        currencyTable = new Hashtable();
        foreach (CurrencyDisplayData data in currencyTypes)
        {
            // A currency type listed twice makes Hashtable.Add throw.
            currencyTable.Add(data.type, data);
        }
    }

    /// <summary>
    /// A type with no entry yields null rather than an exception, since the Hashtable indexer
    /// returns null for a missing key.
    /// </summary>
    public CurrencyDisplayData DisplayForType(CurrencyType type)
    {
        return (CurrencyDisplayData) currencyTable[type];
    }
}

[Serializable]
public class CurrencyDisplayData {
    public CurrencyType type;
    public AssetLocation thumbLocation;
    public AssetLocation thumbMask;
}
