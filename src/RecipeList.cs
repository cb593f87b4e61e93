/*
 * Asset holding five recipe arrays. Each getter returns the serialized array itself, so changes
 * made through it alter the loaded asset's data.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RecipeList", menuName = "ScriptableObjects/RecipeList")]
public class RecipeList : ScriptableObject {

	[SerializeField]
	private RecipeTitleData[] titleList;
	[SerializeField]
	private RecipePotionData[] potionList;
	[SerializeField]
	private RecipePrimaryData[] primaryList;
	[SerializeField]
	private RecipeSecondaryData[] secondaryList;
	[SerializeField]
	private RecipeTertiaryData[] tertiaryList;

	public RecipeTitleData[] GetRecipeTitleList() {
		return titleList;
	}

	public RecipePotionData[] GetRecipePotionList() {
		return potionList;
	}

	public RecipePrimaryData[] GetRecipePrimaryList() {
		return primaryList;
	}

	public RecipeSecondaryData[] GetRecipeSecondaryList() {
		return secondaryList;
	}

	public RecipeTertiaryData[] GetRecipeTertiaryList() {
		return tertiaryList;
	}
}
