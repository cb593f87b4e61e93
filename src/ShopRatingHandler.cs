using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rating rows of the shop's upgrade panel, one per upgrade item. Each row has an icon and two
/// fill layers: layer 0 is the current level, layer 1 the next one.
/// </summary>
public class ShopRatingHandler : MonoBehaviour {

	[SerializeField]
	private RatingPanel[] rows;

	[SerializeField]
	private Image[] icons;

	private const int LayerCount = 2;

	/// <summary>
	/// Shows the first count rows, emptied, and hides the others.
	/// </summary>
	public void SetRatingCount(int count) {
		for (int i = 0; i < rows.Length; i++) {
			bool shown = i < count;
			rows[i].gameObject.SetActive(shown);
			if (shown) {
				for (int layer = 0; layer < LayerCount; layer++) {
					rows[i].SetRating(0f, layer);
				}
			}
		}
	}

	public void SetValueForIndex(float progress, int index, int layer) {
		if (index >= 0 && index < rows.Length) {
			rows[index].SetRating(progress, layer);
		}
	}

	public void SetSpriteForIndex(Sprite sprite, int index) {
		if (index >= 0 && index < icons.Length) {
			icons[index].sprite = sprite;
			icons[index].enabled = sprite != null;
		}
	}
}
