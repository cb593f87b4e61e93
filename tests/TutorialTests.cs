/*
 * Plays the first day through the harness and checks the tutorial's bubbles, that cups cannot be
 * dragged until the coins are collected, and the completion keys it saves. Other tests build a
 * small tutorial from JSON, start it on a placed manager and raise condition events directly, then
 * check which action objects exist after each event. The last test checks when the collection
 * offers a tutorial, by switching off an event's enabled flag and by setting and clearing its
 * saved TUTORIAL_ key.
 */
using System.Collections.Generic;
using Bribedex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The first day's tutorial, and the rules its states, conditions and saver follow.</summary>
public class TutorialTests
{
	/// <summary>
	/// Scene path of the tutorial text; Harness.Text returns null for it once no bubble is shown.
	/// </summary>
	const string Bubble = "TutorialManager/TextBubble/TutorialText";

	static float Clock()
	{
		// Fill amount of the time panel image, which the tests read as the day's clock: 1 while it
		// is full, below 1 once it runs.
		return Object.FindObjectOfType<TimePanel>().GetComponent<Image>().fillAmount;
	}

	[Fact]
	public void TheFirstDayTutorialGuidesAServeAndIsSavedAsComplete()
	{
		// The first customer reaches the counter 9 to 10 s after the day loads, by the place it takes.
		Harness.Open(Harness.ToDay + "wait 7");
		Assert.Equal("Welcome to your potion shop! Here comes your first customer.", Harness.Text(Bubble));
		Assert.NotNull(GameObject.Find("Gnome"));
		Harness.Run("wait 1");
		// A second after the greeting the clock is still full, so the day has not begun to run
		// down.
		Assert.Equal(1f, Clock());

		Harness.Run("wait 3");
		Assert.Equal("Drag an empty cup onto the red dispenser to fill it.", Harness.Text(Bubble));
		// Once the drag hint is up, the clock has begun to fall.
		Assert.True(Clock() < 1f);
		Harness.Run("drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3");
		Assert.Equal("Now drag the potion to the customer.", Harness.Text(Bubble));
		Harness.Run("drag WorkArea/Spot1/MixingCup(Clone) Walkers/Customer(Clone); wait 3");
		Assert.Equal("The customer paid! Tap the coins to collect them.", Harness.Text(Bubble));
		// Until the coins are collected no cup can be dragged.
		Harness.Run("drag CupArea/Slot2/MixingCup(Clone) RedDispenser; wait 3");
		Assert.NotNull(GameObject.Find("CupArea/Slot2/MixingCup(Clone)"));

		Harness.Run("tap Tip(Clone); wait 1");
		Assert.Null(Harness.Text(Bubble));
		Assert.False(GameManager.Instance.hasTutorial);
		// Collecting the coins ends the tutorial and saves TUTORIAL_ plus the event key as 1, read
		// here from the file on disk.
		Assert.Equal(1, Harness.LoadSave(System.Environment.GetEnvironmentVariable("GAME_DATA_DIR")).LevelForKey("TUTORIAL_VENUE0_DAY0_START"));
		Harness.Run("drag CupArea/Slot2/MixingCup(Clone) RedDispenser; wait 1");
		Assert.Null(GameObject.Find("CupArea/Slot2/MixingCup(Clone)"));

		// Played again, the first day has no tutorial.
		Harness.Run("press GameFrame DidPause; wait 1; press PauseFrame DidPressRestart; wait 12");
		// After the restart and 12 s the game frame is current with no bubble, because the
		// completion key is saved.
		Assert.Equal("GAMEFRAME", PPFrameManager.Instance.CurrentFrame.Identifier);
		Assert.Null(Harness.Text(Bubble));
		Assert.False(GameManager.Instance.hasTutorial);

		// Its end waits on the evaluation for the way on.
		Harness.Run("wait 120");
		Assert.Equal("EVALFRAME", PPFrameManager.Instance.CurrentFrame.Identifier);
		Assert.Equal("Well done! Your first day is over. Tap the button to go on.", Harness.Text(Bubble));
		Harness.Run("press EvalFrame DidPressBack; wait 1");
		// The day's end tutorial is saved as complete only after the player presses on.
		Assert.Equal(1, PlayerSaveData.Instance.LevelForKey("TUTORIAL_VENUE0_DAY1_END"));
	}

	/// <summary>A tutorial of plain actions whose objects are named by their keys.</summary>
	static TutorialData Data(string states)
	{
		TutorialData data = ScriptableObject.CreateInstance<TutorialData>();
		// Single quotes in the argument become double quotes so the states can be written inline;
		// FromJsonOverwrite fills the states list of a fresh asset.
		JsonUtility.FromJsonOverwrite("{\"states\":[" + states.Replace('\'', '"') + "]}", data);
		foreach (TutorialState state in data.states) {
			foreach (TutorialActionData action in state.actionData) {
				// The prefab is set in code because the JSON text cannot name a prefab asset;
				// every action shares this one prefab.
				action.prefab = Prefabs.Get("Tutorial/Action");
			}
		}
		return data;
	}

	static TutorialManager Start(TutorialData data)
	{
		TutorialManager manager = Tutorials.Place();
		// The completion key TEST_DONE is what the end of the tutorial writes as 1, as the
		// navigation test checks.
		manager.currentEvent = new TutorialInstanceCondition { tutorialKey = "TEST", completeKey = "TEST_DONE" };
		manager.currentData = data;
		// Both fields are set first; StartTutorial then enters the first state, A in the
		// navigation test.
		manager.StartTutorial();
		return manager;
	}

	static void Raise(string key)
	{
		// Sends a condition key through the shared event manager, the same way states hear their
		// exit and navigation keys.
		Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent(key));
	}

	[Fact]
	public void StatesLeaveOnTheirExitConditionOrJumpByNavigationAndTheLastEndsTheTutorial()
	{
		Harness.Open("wait 8");
		var ended = new List<TutorialPhase>();
		Singleton<EventManager>.Instance.AddListener<TutorialPhaseChange>(e => ended.Add(e.state));
		// A exits on GO and jumps to D on GO or SKIP; B has no exit condition and saves two
		// values; C waits for a tap and can jump back to A; D ends on DONE.
		TutorialManager manager = Start(Data("{'key':'A','exitCondition':'GO','navigationConditions':[{'key':'GO','value':'D'},{'key':'SKIP','value':'D'}],'actionData':[{'key':'InA'}]},"
			+ "{'key':'B','actionData':[{'key':'InB'},{'key':'SaveParameterValue','table':{'table':[{'key':'TEST_LEVEL','value':'3'},{'key':'TEST_BAD','value':'x'}]}}]},"
			+ "{'key':'C','exitCondition':'DID_TAP_NEXT','navigationConditions':[{'key':'BACK','value':'A'}],'actionData':[{'key':'InC'}]},"
			+ "{'key':'D','exitCondition':'DONE','actionData':[{'key':'InD'}]}"));
		BoxCollider2D tap = manager.GetComponent<BoxCollider2D>();
		Assert.NotNull(GameObject.Find("InA"));
		// The tap collider is off in A, which does not wait on DID_TAP_NEXT.
		Assert.False(tap.enabled);

		// An unrelated key leaves state A in place.
		Raise("OTHER");
		Assert.NotNull(GameObject.Find("InA"));
		// The exit condition wins over a navigation pair on the same event; a state with no exit
		// condition runs its actions and passes on at once.
		Raise("GO");
		// After GO, A passes to B, which runs and moves on at once to C, so only InC is left and
		// GO's jump to D is ignored.
		Harness.Run("wait 0.1");
		Assert.Null(GameObject.Find("InA"));
		Assert.Null(GameObject.Find("InB"));
		Assert.NotNull(GameObject.Find("InC"));
		Assert.True(tap.enabled);
		Assert.Equal(3, PlayerSaveData.Instance.LevelForKey("TEST_LEVEL"));
		// The text value 'x' saves as 0 while '3' saves as 3, and the 3 is also on disk.
		Assert.Equal(0, PlayerSaveData.Instance.LevelForKey("TEST_BAD"));
		Assert.Equal(3, Harness.LoadSave(System.Environment.GetEnvironmentVariable("GAME_DATA_DIR")).LevelForKey("TEST_LEVEL"));

		// BACK from C jumps to A and removes C's action objects.
		Raise("BACK");
		Harness.Run("wait 0.1");
		Assert.Null(GameObject.Find("InC"));
		Assert.NotNull(GameObject.Find("InA"));
		// SKIP from A jumps straight to D, past B and C; no phase change has been sent yet.
		Raise("SKIP");
		Harness.Run("wait 0.1");
		Assert.Null(GameObject.Find("InA"));
		Assert.NotNull(GameObject.Find("InD"));
		Assert.False(tap.enabled);
		Assert.Empty(ended);

		// DONE in the last state ends the tutorial: currentData is cleared, one Ended phase is
		// sent and TEST_DONE is saved.
		Raise("DONE");
		Harness.Run("wait 0.1");
		Assert.Null(GameObject.Find("InD"));
		Assert.Null(manager.currentData);
		Assert.Equal(new[] { TutorialPhase.Ended }, ended);
		Assert.Equal(1, PlayerSaveData.Instance.LevelForKey("TEST_DONE"));
		// After the end, A's GO key no longer starts anything.
		Raise("GO");
		Assert.Null(GameObject.Find("InA"));
	}

	[Fact]
	public void ATutorialIsPossibleOnlyWhileEnabledAndNotComplete()
	{
		Harness.Open("wait 8");
		// EventIsPossible returns the event when it may run and null when it may not.
		TutorialCollection tutorials = Resources.Load<TutorialCollection>("Tutorials/TutorialCollection");
		Assert.NotNull(tutorials.EventIsPossible("VENUE0_DAY0_START"));
		Assert.Null(tutorials.EventIsPossible("VENUE0_DAY5_START"));

		// A disabled event is not possible, even though its completion key is unset.
		tutorials.EventForKey("VENUE0_DAY0_START").isEnabled = false;
		Assert.Null(tutorials.EventIsPossible("VENUE0_DAY0_START"));
		// Setting TUTORIAL_ plus the key to 1 marks the event complete; back at 0 it is possible
		// again.
		PlayerSaveData.Instance.SetKeyValue("TUTORIAL_VENUE0_DAY1_END", 1);
		Assert.Null(tutorials.EventIsPossible("VENUE0_DAY1_END"));
		PlayerSaveData.Instance.SetKeyValue("TUTORIAL_VENUE0_DAY1_END", 0);
		Assert.NotNull(tutorials.EventIsPossible("VENUE0_DAY1_END"));
	}
}
