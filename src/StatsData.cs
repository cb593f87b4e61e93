/// <summary>
/// One stats row: a category key, a score, and whether the score is itself a localization key.
/// </summary>
public class StatsData {
		public string category;
		public string score;
		public bool localize;

		public StatsData(string category, string score, bool localize = false) {
				this.category = category;
				this.score = score;
				this.localize = localize;
		}
}
