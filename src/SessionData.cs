/*
 * Serializable session record reached through PlayerManager. SaveNewSession and SaveNewOpenSession
 * each stamp the current local time into their own field, and a small float table creates missing
 * keys at 0 when read.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SessionData
{
    public DateTime lastSession;
    public DateTime lastOpenSession;
    
    private Hashtable values;


    /// <summary>
    /// Both times start at the moment of construction and stay there until a Save method is called.
    /// </summary>
    public SessionData()
    {
        lastSession = System.DateTime.Now;
        lastOpenSession = System.DateTime.Now;
        values = new Hashtable();
    }

    public static SessionData Instance { get { return PlayerManager.Instance.SessionData; } }

    public void SaveNewSession()
    {
        lastSession = DateTime.Now;
    }

    public void SaveNewOpenSession()
    {
        lastOpenSession = DateTime.Now;
    }

    /// <summary>
    /// Unboxes directly, so every entry must be stored as a float; SetFloatValue and IncrementFloat
    /// both store floats.
    /// </summary>
    public float FloatForKey(string key)
    {
        if (!values.ContainsKey(key))
        {
            values[key] = 0.0f;
        }
        return ((float)values[key]);
    }

    public void SetFloatValue(string key, float level)
    {
        values[key] = level;
    }

    public void IncrementFloat(string key, float increment)
    {
        if (values.ContainsKey(key))
        {
            float current = (float)values[key];
            current += increment;
            values[key] = current;

        }
        else
        {
            values[key] = increment;
        }
    }
}
