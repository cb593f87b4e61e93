/*
 * On start, shows the session's current time as minutes and seconds, and the saved longest-minutes
 * stat.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowCurrentTime : MonoBehaviour {

	public UnityEngine.UI.Text currentTimeText;
	public UnityEngine.UI.Text longestMinutesText;

	// Use this for initialization
	void Start () {
		float val = SessionData.Instance.FloatForKey ("STATS_CURRENT_TIME");
		System.TimeSpan span = System.TimeSpan.FromSeconds (val);
		// Only the minutes and seconds components are used, so 3725 seconds (1 h 2 min 5 s) shows
		// as 02:05.
		currentTimeText.text = string.Format("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
		longestMinutesText.text = "Longest Minutes: " + PlayerSaveData.Instance.GetStatInt ("STATS_LONGEST_MINUTES");

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
