/*
 * Serializable asset holding event entries, each pairing a name with a Google Play id and a stat
 * key.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GoogleEventsList", menuName = "ScriptableObjects/GoogleEventsList")]
public class GoogleEventsList : ScriptableObject
{
    [SerializeField] GoogleEventData[] googleEventsList;

    public GoogleEventData[] GetEventsList ()
    {
        // Returns the serialized array itself, not a copy, so edits to its elements change the
        // asset's data.
        return googleEventsList;
    }
}

[System.Serializable]
public class GoogleEventData
{
    public string name;
    public string googlePlayId;
    public string statKeyUsed;
}
