using System;
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName = "CustomerVoiceList", menuName = "ScriptableObjects/Customers/CustomerVoiceList")]
public class CustomerVoiceList : JSONScriptableObject
{
    public CustomerVoices[] customerVoicesList;

    private Hashtable customerVoicesTable;

    // A unity function that is called when the scriptable object goes into the manager's reference
    private void OnEnable()
    {
        customerVoicesTable = new Hashtable();
        // For each voice set in the array, add it to the table
        foreach (CustomerVoices blueprint in customerVoicesList)
        {
            // Duplicate voice keys throw here.
            customerVoicesTable.Add(blueprint.key, blueprint);
        }
    }
    
    /// <summary>
    /// An unknown voice key gives null.
    /// </summary>
    public CustomerVoices GetCustomerVoices(string voiceKey)
    {
        if (customerVoicesTable.ContainsKey(voiceKey))
        {
            return (CustomerVoices)customerVoicesTable[voiceKey];
        }
        return null;
    }
}


[Serializable]
public class CustomerVoices
{
    public string key;
    public AudioClip orderVoice;
    public AudioClip ecstaticVoice;
    public AudioClip happyVoice;
    public AudioClip stoicVoice;
    public AudioClip sadVoice;
    public AudioClip angryVoice;
    public AudioClip furiousVoice;
}
