// Replacement for the SmartLocalization library: the component that shows a localized key's text
// (with its parameters filled in) on the Text beside it, and again when the language changes.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour
	{
		[SerializeField] string key = "";
		[SerializeField] string[] parameters = new string[0];

		public string localizedKey {
			get { return key; }
			set { key = value; Refresh(); }
		}

		public void SetKey(string newKey) {
			localizedKey = newKey;
		}

		public void SetParameters(string[] newParameters) {
			parameters = newParameters ?? new string[0];
			Refresh();
		}

		void OnEnable() {
			LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
			Refresh();
		}

		void OnDisable() {
			if (LanguageManager.HasInstance) LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}

		void OnChangeLanguage(LanguageManager languageManager) {
			Refresh();
		}

		void Refresh() {
			if (string.IsNullOrEmpty(key)) return;
			Text label = GetComponent<Text>();
			if (label == null) return;
			string value = LanguageManager.Instance.GetTextValue(key);
			if (parameters.Length > 0) {
				try {
					value = string.Format(value, parameters);
				} catch (FormatException) {
					Debug.LogWarning("LocalizedText: text of '" + key + "' does not take " + parameters.Length + " parameter(s)");
				}
			}
			label.text = value;
		}
	}
}
