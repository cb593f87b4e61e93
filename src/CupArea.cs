/*
 * Creates the mixing cups for a level and replaces them on request. Load picks the cup art, reads
 * the saved cup count, sets up one dimmed table symbol per slot and makes a cup for each index.
 * Each new cup is dropped onto this area's drop area, so DidDrop parents it under that slot's
 * position. Cup code reaches the area through the static ReturnCup and SymbolUpdate, whose events
 * are subscribed in OnEnable and removed in OnDisable. Tutorial action events switch which cups
 * can be dragged.
 */
using UnityEngine;
using System.Collections.Generic;

using Lanretor.AssetLoader;
using Lanretor.Touch;

using TalnoRa.Constants;

public class CupArea : MonoBehaviour, IDropDelegate, IFrameLoad {
	private delegate void CupReturn(int index);

	private delegate void UpdateSymbol(int index, Color color);

	[SerializeField]
	private DropArea dropArea;

	[SerializeField]
	private List<Transform> cupPositions;

	[SerializeField]
	private SpriteRenderer[] symbolSprites;

	[SerializeField]
	private MixingCupList mixingCupList;

	private MixingCupData data;

	public GameObject cupPrefab;

	public Cup[] activeCups;

	private static event UpdateSymbol OnChangeSymbolColor;

	private static event CupReturn OnCupReturn;

	void Awake() {
		dropArea.dropDelegate = this;
		Bribedex.Singleton<EventManager>.Instance.AddListener<TutorialActionEvent>(DidReceiveTutorialActionEvent);
	}

	public void Load() {
		data = mixingCupList.MixingCupAsset();

		// symbolSprites and cupPositions need at least count entries, since each index is used in
		// both.
		int count = Bribedex.Singleton<GameManager>.Instance.GetMixingCupCountForLevel(PlayerSaveData.Instance.LevelForKey("MIXINGCUP_COUNT"));
		activeCups = new Cup[count];
		for (int i = 0; i < count; ++i) {
			symbolSprites[i].sprite = AssetLoader.Instance.ObjectForKey<Sprite>(mixingCupList.GetTableSymbol(i).symbol, typeof(Sprite));
			symbolSprites[i].color = new Color(0f, 0f, 0f, .3f);
			symbolSprites[i].sortingOrder = 150;

			MakeNewCup(i);
		}
	}

	public static void ReturnCup(int index) {
		OnCupReturn(index);
	}

	public static void SymbolUpdate(int index, Color color) {
		OnChangeSymbolColor(index, color);
	}

	void OnEnable() {
		OnCupReturn += MakeNewCup;
		OnChangeSymbolColor += ChangeSymbolColor;
	}

	void OnDisable() {
		OnCupReturn -= MakeNewCup;
		OnChangeSymbolColor -= ChangeSymbolColor;

		if (Bribedex.Singleton<EventManager>.Instance != null) {
			Bribedex.Singleton<EventManager>.Instance.RemoveListener<TutorialActionEvent>(DidReceiveTutorialActionEvent);
		}
	}

	/// <summary>
	/// Builds a fresh cup for a slot and stores it in activeCups, replacing any earlier entry.
	/// AttemptDropOnArea lands it through DidDrop, and the slot's table symbol is reset to dim.
	/// </summary>
	private void MakeNewCup(int index) {
		GameObject cup = Instantiate(cupPrefab);
		Cup cupData = cup.GetComponent<Cup>();
		cupData.cupIndex = index;
		cupData.SetMixingCupData(data);

		Draggable dragger = cup.GetComponent<Draggable>();
		dragger.AttemptDropOnArea(dropArea);

		symbolSprites[index].color = new Color(0f, 0f, 0f, .3f);

		Sprite symbol = AssetLoader.Instance.ObjectForKey<Sprite>(mixingCupList.GetCupSymbol(index).symbol, typeof(Sprite));
		cupData.SetSymbolAsset(symbol);

		activeCups[index] = cupData;
	}

	private void ChangeSymbolColor(int index, Color color) {
		symbolSprites[index].color = color;
	}

	#region IFrameLoad
	/// <summary>
	/// Lists the bundle of the cup art and of the table symbol at index 0.
	/// </summary>
	public List<string> AssetsToLoad() {
		List<string> assets = new List<string>();

		MixingCupData data = mixingCupList.MixingCupAsset();
		TableSymbolAsset asset = mixingCupList.GetTableSymbol(0);

		assets.Add(data.assetBundleName);
		assets.Add(asset.assetBundleName);

		return assets;
	}

	#endregion

	#region IDropDelegate implementation

	public bool ShouldAllowDrop(Draggable draggable) {
		return true;
	}

	/// <summary>
	/// The cup's index picks its slot, and endZOrder 340 becomes the sorting base it returns to
	/// after later drags.
	/// </summary>
	public void DidDrop(Draggable draggable) {
		Cup cup = draggable.GetComponent<Cup>();

		draggable.transform.SetParent(cupPositions[cup.cupIndex]);
		draggable.transform.localPosition = Vector3.zero;

		cup.endZOrder = 340;
		cup.SetZOrder(cup.endZOrder);
	}

	public void DidRemove(Draggable draggable) {

	}

	public void OnDropAreaSelect() {

	}

	public void OnDropAreaDeselect() {

	}

	/// <summary>
	/// IsActive and ActiveCount arrive as strings, and a missing or unparsable IsActive reads as
	/// false, which disables every cup. With ActiveCount set, only that many leading cups stay
	/// draggable, e.g. 2 with four cups enables 0 and 1. An unparsable count yields 0 and disables
	/// all cups, while an empty or missing ActiveCount enables every cup.
	/// </summary>
	private void DidReceiveTutorialActionEvent(TutorialActionEvent tutorialEvent) {
		if (tutorialEvent.eventKey == "ActivateCupArea") {
			string isActiveString = tutorialEvent.table.GetValueForKey("IsActive");
			
			bool isActive;
			bool.TryParse(isActiveString, out isActive);

			if (isActive) {
				string activeCountString = tutorialEvent.table.GetValueForKey("ActiveCount");
				if (activeCountString != null && activeCountString.Length > 0) {
					int activeCount;
					int.TryParse(activeCountString, out activeCount);

					for (int i = 0; i < activeCups.Length; ++i) {
						if (i < activeCount) {
							activeCups[i].EnableCupDrag(true);
						} else {
							activeCups[i].EnableCupDrag(false);
						}
					}
				} else {
					for (int i = 0; i < activeCups.Length; ++i) {
						activeCups[i].EnableCupDrag(true);
					}
				}
			} else {
				for (int i = 0; i < activeCups.Length; ++i) {
					activeCups[i].EnableCupDrag(false);
				}
			}
		}
	}
	#endregion
}
