using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Colour-blind mode lays pattern textures over potion colours, one pattern for each base colour
/// mixed in. Every material gets its patterns here whatever the mode; the mode only switches the
/// patterns on or off, on the materials already patterned and on those patterned later.
/// </summary>
public static class ColorBlindSettings {

	private const string PatternTexturePrefix = "_PatternTex";
	private const string PatternCountProperty = "_PatternCount";
	private const string PatternColorProperty = "_PatternColor";
	private const string BlindModeProperty = "_ColorBlindMode";

	/// <summary>
	/// Relative luminance at which black and white patterns contrast equally with the colour
	/// beneath; brighter colours get black patterns.
	/// </summary>
	private const float DarkPatternLuminance = 0.179f;

	private static readonly List<WeakReference<Material>> patternedMaterials = new List<WeakReference<Material>>();

	public static void EnableBlindMode() {
		ApplyBlindMode(1f);
	}

	public static void DisableBlindMode() {
		ApplyBlindMode(0f);
	}

	/// <summary>
	/// Puts the textures on the material as patterns 0, 1, 2... tiled by scale, clears patterns
	/// left from an earlier colour, and picks the pattern colour that stands out on a colour of
	/// the given luminance.
	/// </summary>
	public static void AddColorTexturesToMaterial(Material material, List<Texture> textures, Vector2 scale, float luminance) {
		int previousCount = (int)material.GetFloat(PatternCountProperty);
		for (int i = 0; i < Mathf.Max(previousCount, textures.Count); i++) {
			string property = PatternTexturePrefix + i;
			material.SetTexture(property, i < textures.Count ? textures[i] : null);
			material.SetTextureScale(property, scale);
		}
		material.SetFloat(PatternCountProperty, textures.Count);
		material.SetColor(PatternColorProperty, luminance > DarkPatternLuminance ? Color.black : Color.white);
		material.SetFloat(BlindModeProperty, IsBlindModeOn() ? 1f : 0f);

		RemoveDestroyedMaterials();
		foreach (WeakReference<Material> reference in patternedMaterials) {
			Material known;
			if (reference.TryGetTarget(out known) && known == material) {
				return;
			}
		}
		patternedMaterials.Add(new WeakReference<Material>(material));
	}

	/// <summary>
	/// Relative luminance of an sRGB colour, from 0 for black to 1 for white.
	/// </summary>
	public static float PixelLuminance(Color color) {
		return 0.2126f * ToLinear(color.r) + 0.7152f * ToLinear(color.g) + 0.0722f * ToLinear(color.b);
	}

	private static float ToLinear(float channel) {
		if (channel <= 0.04045f) {
			return channel / 12.92f;
		}
		return Mathf.Pow((channel + 0.055f) / 1.055f, 2.4f);
	}

	private static bool IsBlindModeOn() {
		return PlayerManager.Instance != null && PlayerManager.Instance.PhoneSettings != null && PlayerManager.Instance.PhoneSettings.colorBlindOption;
	}

	private static void ApplyBlindMode(float value) {
		RemoveDestroyedMaterials();
		foreach (WeakReference<Material> reference in patternedMaterials) {
			Material material;
			if (reference.TryGetTarget(out material)) {
				material.SetFloat(BlindModeProperty, value);
			}
		}
	}

	private static void RemoveDestroyedMaterials() {
		patternedMaterials.RemoveAll(reference => {
			Material material;
			return !reference.TryGetTarget(out material) || material == null;
		});
	}
}
