/*
 * Serializable phone preferences reached through PlayerManager. UpdateSettings copies the live
 * volumes from AudioManager, and ClearSaveData resets the color-blind option and turns blind mode
 * off.
 */
using System;
using UnityEngine;

[Serializable]
public class PhoneSettings
{
    public float musicVolume;
    public float sfxVolume;
    public bool permissionPermanentlyDenied;
    public bool colorBlindOption;

    public PhoneSettings()
    {
        musicVolume = 1.0f;
        sfxVolume = 1.0f;
        permissionPermanentlyDenied = false;
        colorBlindOption = false;
    }

    public static PhoneSettings Instance { get { return PlayerManager.Instance.PhoneSettings; } }

    public void UpdateSettings()
    {
        musicVolume = AudioManager.musicVolume;
        sfxVolume = AudioManager.sfxVolume;
    }

    /// <summary>
    /// Resets only the color-blind state; the volumes and the permission flag keep their values.
    /// </summary>
    public void ClearSaveData()
    {
        colorBlindOption = false;
        ColorBlindSettings.DisableBlindMode();
    }
}
