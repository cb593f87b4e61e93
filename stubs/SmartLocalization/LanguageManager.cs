// Replacement for the SmartLocalization library: loads the chosen language's key/text file
// (Resources/Localization/<code>.json, one JSON object of key -> text) and answers text lookups.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	public class LanguageManager : MonoBehaviour
	{
		const string DefaultLanguage = "en";

		static LanguageManager instance;

		Dictionary<string, string> texts = new Dictionary<string, string>();
		string languageCode;

		public event ChangeLanguageEventHandler OnChangeLanguage;

		/// <summary>The one manager, created on first use with the default language loaded.</summary>
		public static LanguageManager Instance {
			get {
				if (instance == null) {
					var go = new GameObject("LanguageManager");
					instance = go.AddComponent<LanguageManager>();
					instance.Load(DefaultLanguage);
				}
				return instance;
			}
		}

		internal static bool HasInstance { get { return instance != null; } }

		public static void SetDontDestroyOnLoad() {
			DontDestroyOnLoad(Instance.gameObject);
		}

		/// <summary>Loads the language's file and tells the listeners; an unknown language keeps the current one.</summary>
		public void ChangeLanguage(string code) {
			if (!Load(code)) return;
			OnChangeLanguage?.Invoke(this);
		}

		/// <summary>The text for the key; a key the language lacks answers with itself.</summary>
		public string GetTextValue(string key) {
			if (key != null && texts.TryGetValue(key, out string text)) return text;
			Debug.LogWarning("LanguageManager: no text for key '" + key + "' in language '" + languageCode + "'");
			return key;
		}

		bool Load(string code) {
			TextAsset file = string.IsNullOrEmpty(code) ? null : Resources.Load<TextAsset>("Localization/" + code);
			if (file == null) {
				Debug.LogError("LanguageManager: language '" + code + "' is not available");
				return false;
			}
			texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(file.text);
			languageCode = code;
			return true;
		}

		void OnDestroy() {
			if (instance == this) instance = null;
		}
	}
}
