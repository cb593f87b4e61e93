/*
 * A UI Text whose content is treated as a localization key: both assigned text and the serialized
 * text at Start are replaced by LanguageManager's translation.
 */
using UnityEngine;

using UnityEngine.UI;

using SmartLocalization;


public class TextLocalizer : UnityEngine.UI.Text {

	override public string text
	{
		set{ 
			base.text = LanguageManager.Instance.GetTextValue(value);
		}
	}

	// Use this for initialization
	void Start () {
		m_Text = LanguageManager.Instance.GetTextValue(m_Text);
	}
}
