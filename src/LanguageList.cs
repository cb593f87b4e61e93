/*
 * An asset holding the serialized list of languages, each with a name, a localized display name
 * and a code. The stored array is returned as it is.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "LanguageList", menuName = "ScriptableObjects/LanguageList")]
public class LanguageList : ScriptableObject
{
	[SerializeField]
	private LanguageData[] languageList;

	public LanguageData[] GetLanguages()
	{
		return languageList;
	}
}

[System.Serializable]
public class LanguageData
{
	public string name;
	public string localizedName;
	public string code;
}
