/*
 * A scroller cell that shows one StatsData row, with its category localized under Stats and its
 * score as raw text or localized under Statistics.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Lanretor.AssetLoader;
using EnhancedUI.EnhancedScroller;
using SmartLocalization.Editor;

public class StatsItem : EnhancedScrollerCellView {
		public LocalizedText categoryText;
		public Text scoreText;
			
		public void SetStatsData(StatsData data) {
						
				categoryText.SetKey("Stats."+data.category);
				if (data.localize) {
						// The upper-cased score becomes the key, so a score of "yes" looks up
						// "Statistics.YES".
						string key = "Statistics." + data.score.ToUpper();
						scoreText.text = LanguageManager.Instance.GetTextValue(key);
				} else {
						scoreText.text = data.score;
				}
		}
}
