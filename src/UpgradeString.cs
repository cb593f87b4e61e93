using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One number per level, separated by '/' or ',', e.g. "100/250/500" or "100,250,500"; index 0
/// is the first entry. A level past either end reads the nearest entry, and an empty string
/// reads 0.
/// </summary>
[Serializable]
public class UpgradeString {
	public string upgradeString;

	[NonSerialized]
	private string parsedString;
	[NonSerialized]
	private float[] values;

	public UpgradeString(string upgradeString) {
		this.upgradeString = upgradeString;
	}

	public int Count {
		get { return Values().Length; }
	}

	public bool HasValue() {
		return Count > 0;
	}

	public float GetFloatForLevel(int level) {
		float[] list = Values();
		if (list.Length == 0) {
			return 0;
		}
		return list[Mathf.Clamp(level, 0, list.Length - 1)];
	}

	public int GetIntForLevel(int level) {
		return Mathf.RoundToInt(GetFloatForLevel(level));
	}

	private float[] Values() {
		if (values == null || !ReferenceEquals(parsedString, upgradeString)) {
			string[] split = (upgradeString ?? string.Empty).Split(new char[] { '/', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			values = new float[split.Length];
			for (int i = 0; i < split.Length; i++) {
				values[i] = float.Parse(split[i], CultureInfo.InvariantCulture);
			}
			parsedString = upgradeString;
		}
		return values;
	}
}
