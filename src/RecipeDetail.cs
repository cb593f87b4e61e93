/*
 * Serializable recipe entries: a base with name and background, extended step by step with a
 * potion asset, a result key and up to three color keys.
 */
using UnityEngine;

[System.Serializable]
public class RecipeData {
	public string name;
	public RecipeBackground backgroundType;
}

[System.Serializable]
public class RecipeTitleData : RecipeData {
}

[System.Serializable]
public class RecipePotionData : RecipeData {
	public Lanretor.AssetLocation.AssetLocation potionAsset;
}

[System.Serializable]
public class RecipePrimaryData : RecipeData {
	public short resultKey;
}

[System.Serializable]
public class RecipeSecondaryData : RecipePrimaryData {
	public short color1Key;
	public short color2Key;
}

[System.Serializable]
public class RecipeTertiaryData : RecipeSecondaryData {
	public short color3Key;
}
