/*
 * Tests how evenly Unity's Random.Range spreads picks over a list of names, and logs the tallies.
 * Start launches one coroutine that runs several repeats of a fixed number of trials, counting how
 * often each index is drawn. Per-trial counts reset each repeat and are added into running
 * per-repeat totals. Progress is logged, and the coroutine yields a frame after every configured
 * number of trials or repeats, so long runs don't stall a single frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioRandomizer : MonoBehaviour {

	/// <summary>
	/// Names to draw from; counts are kept by index into this array, so both count lists are sized
	/// to match it before use.
	/// </summary>
	public string[] toRandomize;
	public int repeatCount = 1;
	public int repeatReportInterval = 10;

	public int trialCount = 10;
	public int trialReportInterval = 10;

	private List<float> repeatCounts;
	private List<int> trialCounts;

	// Use this for initialization
	void Start () {
		trialCounts = new List<int> ();
		repeatCounts = new List<float> ();

		this.StartCoroutine (Randomize(repeatCount,repeatReportInterval,trialCount, trialReportInterval));
	}

	private IEnumerator Randomize(int repeats, int repeatInterval, int trials, int trialInterval)
	{
		repeatCounts.Clear();
		foreach (string key in toRandomize) {
			repeatCounts.Add (0);
		}
		// These countdowns trigger a report and a one-frame pause when they reach zero, then
		// restart; with interval 10, reports fall after trials 10, 20, 30 and so on.
		int repeatReports = repeatInterval;

		for (int j = 0; j < repeats; j++) {
			Debug.Log ("\n\nREPEAT " + repeats);
			trialCounts.Clear ();
			foreach (string key in toRandomize) {
				trialCounts.Add (0);
			}


			int trialReports = trialInterval;
			for (int i = 0; i < trials; i++) {
				// The integer overload excludes the upper bound, so the index is always a valid
				// slot of toRandomize.
				int randomIndex = Random.Range (0, toRandomize.Length);

				string randomed = toRandomize [randomIndex];
				trialCounts [randomIndex] = trialCounts [randomIndex] + 1;

				trialReports -= 1;
				if (trialReports <= 0) {
					trialReports = trialInterval;

					UpdateStandings(i);
					yield return null;
				}
			}

			UpdateStandings (trials);

			for ( int i = 0; i < toRandomize.Length; ++i ) {
				repeatCounts [i] += trialCounts [i];
			}

			repeatReports -= 1;
			if (repeatReports <= 0) {
				repeatReports = repeatInterval;
				UpdateRepeats (j);
				yield return null;
			}
		}

		UpdateRepeats (repeats);
	}

	private void UpdateStandings(int trials)
	{
		Debug.Log ("\nAFTER "+ trials + " TRIALS");
		for (int i = 0; i < toRandomize.Length; i++) {
			int count = trialCounts [i];
			// Share of this repeat's trials as a percentage, e.g. 3 hits out of 10 trials gives
			// 30.
			float percent = (float)count / (float)trials * 100.0f;

			Debug.Log ( toRandomize[i] + " : " + count + " = " + percent + "%");
		}
		Debug.Log ("\n----------------------------");
	}

	private void UpdateRepeats(int repeats)
	{
		Debug.Log ("\nAFTER " + repeats + " REPEATS");
		for (int i = 0; i < toRandomize.Length; i++) {
			float count = repeatCounts [i];
			// Accumulated hits divided by the repeat count, i.e. mean hits per repeat; with 10
			// repeats and 25 total hits this is 2.5.
			float percent = count / (float)(repeats);
			Debug.Log ( toRandomize[i] + " : " + count + " = " + percent + "%");
		}
		Debug.Log ("\n----------------------------");
	}
}
