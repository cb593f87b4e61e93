/*
 * Keeps a single persistent localization object and applies the saved language, filling it from
 * the device language the first time. Awake lets the first instance initialize and destroys any
 * duplicates. Start and RefreshLanguage store a system-derived code under LANGUAGE_SELECTED only
 * when the saved value is empty, then pass the saved code to LanguageManager.
 */
using UnityEngine;

using Bribedex;
using SmartLocalization;

public class LocalizationManager : Singleton<LocalizationManager> 
{	
	void Awake()
	{
		if (Instance != null) 
		{
			// Only the object equal to Instance initializes; any other copy destroys its own
			// GameObject.
			if (Instance == this) 
			{
				Initialize();
			} 
			else 
			{
				Destroy (gameObject);
			}
		}
	}

	void Initialize()
	{
		LanguageManager.SetDontDestroyOnLoad();
	}

	void Start () 
	{
		if(PlayerSaveData.Instance.GetStringValueForKey("LANGUAGE_SELECTED") == string.Empty)
		{
			PlayerSaveData.Instance.SetStringValueForKey("LANGUAGE_SELECTED", GetSystemLanguageCode());
		}

		LanguageManager.Instance.ChangeLanguage(PlayerSaveData.Instance.GetStringValueForKey("LANGUAGE_SELECTED"));
	}

	private string GetSystemLanguageCode()
	{
		switch(Application.systemLanguage)
		{
		// Languages without a case fall back to en.
		default:
			return "en";
		case SystemLanguage.English:
			return "en";
		case SystemLanguage.French:
			return "fr";
		case SystemLanguage.German:
			return "de";
		case SystemLanguage.Portuguese:
			return "pt-BR";
		case SystemLanguage.Russian:
			return "ru";
		case SystemLanguage.Italian:
			return "it";
		case SystemLanguage.Japanese:
			return "ja";
		case SystemLanguage.Korean:
			return "ko";
		case SystemLanguage.ChineseSimplified:
			return "zh-CHS";
		// Both Chinese variants return the same code.
		case SystemLanguage.ChineseTraditional:
			return "zh-CHS";
		}
	}

	/// <summary>
	/// Reapplies the saved language, for use after LANGUAGE_SELECTED changes.
	/// </summary>
	public void RefreshLanguage()
	{
		if(PlayerSaveData.Instance.GetStringValueForKey("LANGUAGE_SELECTED") == string.Empty)
		{
			PlayerSaveData.Instance.SetStringValueForKey("LANGUAGE_SELECTED", GetSystemLanguageCode());
		}
		
		LanguageManager.Instance.ChangeLanguage(PlayerSaveData.Instance.GetStringValueForKey("LANGUAGE_SELECTED"));
	}
}
