using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using SmartLocalization;
using TalnoRa.Constants;

/// <summary>
/// Statistics of one unlocked venue, picked in a dropdown: a row per StatsList category and a bar
/// for each of the last seven days' earnings. A category's value for venue n is the stat or, when
/// there is no such stat, the saved value named "VENUE{n}_" + its key, e.g. VENUE0_EARNINGS or
/// VENUE0_STATS_GOALS_DONE.
/// </summary>
public class StatsPanel : IndicatorLoad, IEnhancedScrollerDelegate {

	[SerializeField] private Dropdown venueDropdown;
	[SerializeField] private VenueList venueList;
	[SerializeField] private StatsList statsList;
	[SerializeField] private GameObject statsItemPrefab;
	[SerializeField] private StatsBar[] dailyBars;

	public EnhancedScroller scroller;
	public float barAnimationDuration = 0.5f;

	private SmallList<StatsData> statsDataList = new SmallList<StatsData>();
	private int venueIndex;
	private bool isShown;

	void Awake() {
		venueDropdown.onValueChanged.AddListener(DidSelectVenue);
	}

	void Start() {
		scroller.Delegate = this;
	}

	/// <summary>
	/// Lists the unlocked venues by name and selects the given one.
	/// </summary>
	public void SetVenueOnDropdown(int index) {
		int unlocked = Mathf.Max(1, PlayerSaveData.Instance.LevelForKey("VENUES_UNLOCKED"));
		List<string> names = new List<string>();
		for (int i = 0; i < unlocked; i++) {
			names.Add(LanguageManager.Instance.GetTextValue("VenueName." + venueList.GetVenueForIndex(i).name));
		}
		venueDropdown.ClearOptions();
		venueDropdown.AddOptions(names);

		venueIndex = Mathf.Clamp(index, 0, unlocked - 1);
		venueDropdown.value = venueIndex;
		venueDropdown.RefreshShownValue();
	}

	/// <summary>
	/// The rows are built only once the frame has finished its show animation.
	/// </summary>
	public void FinishedShowing() {
		isShown = true;
		LoadStats();
	}

	private void DidSelectVenue(int index) {
		venueIndex = index;
		if (isShown) {
			LoadStats();
		}
	}

	private void LoadStats() {
		StartIndicator();

		string prefix = "VENUE" + venueIndex + "_";
		statsDataList = new SmallList<StatsData>();
		foreach (StatsCategory category in statsList.GetCategoryList()) {
			statsDataList.Add(new StatsData(category.label, Constants.FormattedCoins(VenueValue(prefix + category.key))));
		}
		scroller.ReloadData();

		ShowDailyEarnings(PlayerSaveData.Instance.GetStringValueForKey(prefix + "STATS_DAILY_COINS"));

		StopIndicator();
	}

	private int VenueValue(string key) {
		if (PlayerSaveData.Instance.StatValues.ContainsKey(key)) {
			return (int)PlayerSaveData.Instance.GetStatFloat(key);
		}
		return PlayerSaveData.Instance.LevelForKey(key);
	}

	/// <summary>
	/// The stored value holds up to seven earnings separated by '/', oldest first. Bars are scaled
	/// against the best day.
	/// </summary>
	private void ShowDailyEarnings(string dailyValues) {
		string[] values = dailyValues == string.Empty ? new string[0] : dailyValues.Split('/');
		int[] earnings = new int[dailyBars.Length];
		int best = 0;
		for (int i = 0; i < dailyBars.Length && i < values.Length; i++) {
			float parsed;
			float.TryParse(values[i], out parsed);
			earnings[i] = (int)parsed;
			best = Mathf.Max(best, earnings[i]);
		}

		int firstDay = PlayerSaveData.Instance.GetDaysForVenue(venueIndex) - Mathf.Min(values.Length, dailyBars.Length) + 1;
		for (int i = 0; i < dailyBars.Length; i++) {
			StatsBar bar = dailyBars[i];
			bool hasDay = i < values.Length;
			bar.value = earnings[i];
			bar.amount.text = hasDay ? Constants.FormattedCoins(bar.value) : string.Empty;
			bar.label.text = hasDay ? (firstDay + i).ToString() : string.Empty;

			if (bar.animationRoutine != null) {
				StopCoroutine(bar.animationRoutine);
			}
			float targetHeight = best > 0 ? bar.height * bar.value / best : 0f;
			bar.animationRoutine = StartCoroutine(GrowBar(bar, targetHeight));
		}
	}

	private IEnumerator GrowBar(StatsBar bar, float targetHeight) {
		RectTransform rect = bar.transform as RectTransform;
		float startHeight = rect.sizeDelta.y;
		float time = 0f;
		while (time < barAnimationDuration) {
			time += Time.deltaTime;
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, Mathf.Lerp(startHeight, targetHeight, time / barAnimationDuration));
			yield return null;
		}
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, targetHeight);
		bar.animationRoutine = null;
	}

	public int GetNumberOfCells(EnhancedScroller scroller) {
		return statsDataList.Count;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
		return ((RectTransform)statsItemPrefab.transform).rect.height;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
		StatsItem cellView = scroller.GetCellView(statsItemPrefab.GetComponent<EnhancedScrollerCellView>()) as StatsItem;
		cellView.SetStatsData(statsDataList[dataIndex]);
		return cellView;
	}
}
