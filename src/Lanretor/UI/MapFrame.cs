/*
 * Runs the map screen's hub. Each time the frame gains focus it refreshes the badges for buyable
 * upgrades, unclaimed achievements and the daily goal. Each menu button opens a PPFrameManager
 * frame, hides this frame and blurs the background. The daily goal lives in PlayerSaveData as a
 * start time, a task key, progress, a done flag and a streak, and CheckDailyGoalProgress advances
 * or resets it on show and on resume. Goal, reward and review popups gather in popUpQueue and are
 * released one at a time, only while no tutorial event runs. Google Play quest acceptance and
 * milestone claims are handled here too.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.Unity;

using GooglePlayGames;
using GooglePlayGames.BasicApi.Quests;

using System;
using SmartLocalization;
using SmartLocalization.Editor;

using Bribedex;
namespace Lanretor.UI
{
	public class MapFrame : MovingFrame {

		public GameObject upgradesNotif;
		public Text upgradesNotifText;

		public GameObject achvNotif;
		public Text achvNotifText;

		public GameObject dailyTaskNotif;
		/// <summary>
		/// ShowDailyTaskStatus toggles dailyTaskCheck and dailyTaskExclam as a pair, so exactly one
		/// of them is active after each call.
		/// </summary>
		public GameObject dailyTaskCheck;
		public GameObject dailyTaskExclam;

		public AchievementsList achievementsList;
		public DailyTaskList dailyTaskList;

		public ShopItemList venueItemList;
		public ShopItemList shopItemList;

		public GameObject questButton;

		/// <summary>
		/// Pending popups in arrival order. TriggerPopUpQueue shows and removes only the head, so
		/// each entry needs its own trigger. The list is created in Start, so the daily-goal and
		/// popup methods expect Start to have run.
		/// </summary>
		private List<PopUpType> popUpQueue;

		public GameObject fbConnectButton;
		public GameObject fbFreeCoinsBanner;

		void OnEnable() {
			Singleton<EventManager>.Instance.AddListener<TutorialPhaseChange>(TutorialPhaseChange);
		}

		void OnDisable() {
			// The null check lets OnDisable run when no EventManager instance remains.
			if(Singleton<EventManager>.Instance != null)
				Singleton<EventManager>.Instance.RemoveListener<TutorialPhaseChange>(TutorialPhaseChange);
		}

		public void TutorialPhaseChange(TutorialPhaseChange phaseChange) {
			// Acts only when the tutorial has fully ended while this frame is shown. Popups held
			// back during the tutorial are then released one at a time, provided no tutorial event
			// is pending and the map is the top frame.
			if(phaseChange.state == TutorialPhase.Ended && isShown) {
				Debug.Log ("LAST FRAME: " + PPFrameManager.Instance.CurrentFrame.Identifier);
				if(Singleton<TutorialManager>.Instance.currentEvent == null && PPFrameManager.Instance.CurrentFrame.Identifier == "MAPFRAME") {
					TriggerPopUpQueue ();
				}
			}
		}

		// Use this for initialization
		void Start () {
			popUpQueue = new List<PopUpType>();
			questButton.SetActive (true);
		}

		protected override void WillShow ()
		{
			base.WillShow ();


			// When logged in, the connect button is hidden and the banner is left as it is. When
			// logged out, the button shows, and the free-coins banner is hidden once a Facebook ID
			// has been stored.
			if (FB.IsLoggedIn) {
				fbConnectButton.SetActive (false);
			} else {
				fbConnectButton.SetActive (true);
				if(PlayerSaveData.Instance.GetStringValueForKey("FACEBOOK_ID") != string.Empty)
					fbFreeCoinsBanner.SetActive(false);
			}
		}

		protected override void DidShow() {
			base.DidShow ();
			//Tutorial condition
			Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("DID_SHOW_MAP_UI"));
			// The goal check runs before the queue is drained, so a reward or new-goal popup it
			// queues can appear in this same call.
			CheckDailyGoalProgress ();		
			upgradesNotif.GetComponent<Animator> ().SetTrigger ("Show");
			achvNotif.GetComponent<Animator>().SetTrigger("Show");
			dailyTaskNotif.GetComponent<Animator>().SetTrigger("Show");

			// The review prompt comes every 25 completed days, past the last day it was shown. For
			// example, day 50 with REVIEW_SHOWN_DAY at 25 qualifies, but day 51 or a stored 50
			// does not. It is queued if the game was never rated or, on iPhone only, if the rated
			// version differs from the running one.
			if (Balance.CountDaysCompleted () % 25 == 0 && Balance.CountDaysCompleted () > PlayerSaveData.Instance.LevelForKey ("REVIEW_SHOWN_DAY")) {
				if( PlayerSaveData.Instance.LevelForKey("GAME_ALREADY_RATED") == 0 ||
					(PlayerSaveData.Instance.GetStringValueForKey("LAST_VERSION_RATED") != Application.version &&
					Application.platform == RuntimePlatform.IPhonePlayer))
				{
					// Contains keeps repeated shows on a qualifying day from queueing the review
					// twice.
					if(!this.popUpQueue.Contains(PopUpType.ReviewGame))
						this.popUpQueue.Add(PopUpType.ReviewGame);
				}
			}

			// During a tutorial event the queue is left untouched; TutorialPhaseChange releases it
			// when the tutorial ends.
			if(Singleton<TutorialManager>.Instance.currentEvent == null) {
				TriggerPopUpQueue();
			}
		}

		/// <summary>
		/// Shows only the head entry and removes it; the rest waits for the next DidShow, tutorial
		/// end or resume. An empty queue does nothing.
		/// </summary>
		void TriggerPopUpQueue() {
			//Show queued popups
			if(this.popUpQueue.Count > 0) {
				if(this.popUpQueue[0] == PopUpType.ReceiveReward) {
					ShowDailyRewardComplete();
				} else if(this.popUpQueue[0] == PopUpType.ShowNewGoal) {
					DidPressDailyReward();
				} else if(this.popUpQueue[0] == PopUpType.ReviewGame) {
					ShowReview();
				}

				this.popUpQueue.RemoveAt(0);
			}
		}

		/// <summary>
		/// Does not call Hide on this frame. It hides the frame one below the top, then opens the
		/// review frame and blurs.
		/// </summary>
		public void ShowReview() {
			PPFrameManager.Instance.FrameFromTop (1).Hide (true);
			PPFrameManager.Instance.ShowReview ();

			//afterwards blur the background
			GameObject blur = GameObject.FindGameObjectWithTag ("BlurBackground");
			if (blur != null && blur.GetComponent<BlurShaderPanel> () != null) {
				blur.GetComponent<BlurShaderPanel> ().ShowBlur ();
			}
		}

		public void DidPressUpgrades() {
			Hide ();
			PPFrameManager.Instance.ShowShop(ShopItemCategory.Items, -1);

			//Tutorial conditions
			Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("DID_PRESS_SHOP_BUTTON"));

			//afterwards blur the background
			GameObject blur = GameObject.FindGameObjectWithTag ("BlurBackground");
			// Each handler blurs only when an object tagged BlurBackground with a BlurShaderPanel
			// exists; otherwise the blur is skipped.
			if (blur != null && blur.GetComponent<BlurShaderPanel> () != null) {
				blur.GetComponent<BlurShaderPanel> ().ShowBlur ();
			}
		}

		/// <summary>
		/// Also reached from a queued ShowNewGoal popup. Besides hiding itself, it hides the frame
		/// one below the top before the daily-reward frame opens.
		/// </summary>
		public void DidPressDailyReward() {
			Hide ();
			PPFrameManager.Instance.FrameFromTop (1).Hide (true);
			PPFrameManager.Instance.ShowDailyReward ();

			//Tutorial condition
			Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("DID_PRESS_DAILY_BUTTON"));

			//afterwards blur the background
			GameObject blur = GameObject.FindGameObjectWithTag ("BlurBackground");
			if (blur != null && blur.GetComponent<BlurShaderPanel> () != null) {
				blur.GetComponent<BlurShaderPanel> ().ShowBlur ();
			}
		}

		/// <summary>
		/// Reached from a queued ReceiveReward popup.
		/// </summary>
		public void ShowDailyRewardComplete() {
			Hide ();
			PPFrameManager.Instance.ShowDailyRewardComplete ();

			//afterwards blur the background
			GameObject blur = GameObject.FindGameObjectWithTag ("BlurBackground");
			if (blur != null && blur.GetComponent<BlurShaderPanel> () != null) {
				blur.GetComponent<BlurShaderPanel> ().ShowBlur ();
			}
		}

		public void DidPressStatistics() {
			Hide ();
			PPFrameManager.Instance.FrameFromTop (1).Hide (true);
			PPFrameManager.Instance.ShowStats ();

			//afterwards blur the background
			GameObject blur = GameObject.FindGameObjectWithTag ("BlurBackground");
			if (blur != null && blur.GetComponent<BlurShaderPanel> () != null) {
				blur.GetComponent<BlurShaderPanel> ().ShowBlur ();
			}
		}

		public void DidPressGuestUI() {
			Hide ();
			PPFrameManager.Instance.ShowGuestUI();

			//Tutorial condition
			Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("DID_PRESS_GUEST_BUTTON"));

			//afterwards blur the background
			GameObject blur = GameObject.FindGameObjectWithTag ("BlurBackground");
			// The guest screen alone uses the darker blur.
			if (blur != null && blur.GetComponent<BlurShaderPanel> () != null) {
				blur.GetComponent<BlurShaderPanel> ().ShowDarkerBlur ();
			}
		}

		public void DidPressFacebook() {
			Hide ();
			PPFrameManager.Instance.ShowFacebook ();

			//afterwards blur the background
			GameObject blur = GameObject.FindGameObjectWithTag ("BlurBackground");
			if (blur != null && blur.GetComponent<BlurShaderPanel> () != null) {
				blur.GetComponent<BlurShaderPanel> ().ShowBlur ();
			}
		}

		public void DidPressSettings() {
			Hide ();
			PPFrameManager.Instance.FrameFromTop (1).Hide (true);
			PPFrameManager.Instance.ShowOptions (false);

			//afterwards blur the background
			GameObject blur = GameObject.FindGameObjectWithTag ("BlurBackground");
			if (blur != null && blur.GetComponent<BlurShaderPanel> () != null) {
				blur.GetComponent<BlurShaderPanel> ().ShowBlur ();
			}
		}

		public void DidPressAchievements() {
			Hide ();
			PPFrameManager.Instance.ShowAchievements ();
	
			//afterwards blur the background
			GameObject blur = GameObject.FindGameObjectWithTag("BlurBackground");
			BlurShaderPanel blurScreen = blur.GetComponent<BlurShaderPanel>();
			blurScreen.ShowBlur ();
		}

		/// <summary>
		/// All three badges are recomputed whenever focus returns, so purchases or claims made in
		/// other frames show at once.
		/// </summary>
		public override void DidFocus() {
			base.DidFocus ();
		 	ShowAvailableShopUpgrades ();
			ShowUnclaimedAchievements ();
			ShowDailyTaskStatus ();
		}

		private void ShowAvailableShopUpgrades() {
			CountUpgrades ();
		}

		/// <summary>
		/// Counts items whose next level the player can pay for now in coins, rubies and sapphires
		/// together. An item needs a saved level above 0 and below maxLevel. For example, level 2
		/// of 5 checks the level-3 prices, while items at level 0 or 5 are skipped. A Single
		/// group's descriptor counts as one item besides its children.
		/// </summary>
		private int CountBuyableFromList(ShopItemList list) {
			int availableItems = 0;
			foreach(string key in list.groupsTable.Keys) {
				ShopUpgradeItemGroup group = list.GroupForKey(key);
				int currentLevel = 0;
				// A Single group's descriptor is itself an upgradable item. Its children are
				// counted in any case.
				if(group.type == ShopUpgradeItemGroup.ShopUpgradeType.Single) {
					ShopUpgradeItem item = group.descriptor;
					currentLevel = PlayerSaveData.Instance.LevelForKey(item.key);
					if(item.maxLevel > currentLevel && currentLevel > 0) {
						if(PlayerSaveData.Instance.CurrentCoins >= item.UpgradePriceForLevel(currentLevel+1) &&
							PlayerSaveData.Instance.CurrentRubies >= item.UpgradeRubiesForLevel(currentLevel+1) &&
							PlayerSaveData.Instance.CurrentSapphires >= item.UpgradeSapphiresForLevel(currentLevel+1))
							availableItems ++;
					}
				}
				foreach(ShopUpgradeItem item in group.children) {
					currentLevel = PlayerSaveData.Instance.LevelForKey(item.key);
					if(item.maxLevel > currentLevel && currentLevel > 0) {
						if(PlayerSaveData.Instance.CurrentCoins >= item.UpgradePriceForLevel(currentLevel+1) &&
							PlayerSaveData.Instance.CurrentRubies >= item.UpgradeRubiesForLevel(currentLevel+1) &&
							PlayerSaveData.Instance.CurrentSapphires >= item.UpgradeSapphiresForLevel(currentLevel+1))
							availableItems ++;
					}
				}
			}
			return availableItems;
		}
		
		private void CountUpgrades() {
			int availableItems = 0;	

			// Sums both lists. A total of zero hides the badge; otherwise the number is shown, so
			// 3 from the shop plus 1 from venues shows 4.
			availableItems += CountBuyableFromList(this.shopItemList);
			availableItems += CountBuyableFromList(this.venueItemList);

			if(availableItems == 0) {
				upgradesNotif.SetActive(false);
			} else {
				upgradesNotif.SetActive(true);
				upgradesNotifText.text =  availableItems + string.Empty;
			}
		}

		private void ShowUnclaimedAchievements() {
			int achvCount = achievementsList.CountUnclaimedAchievements();
			if(achvCount == 0) {
				achvNotif.SetActive(false);
			} else {
				achvNotif.SetActive(true);
				achvNotifText.text = achvCount + string.Empty;
			}
		}

		// Daily Goal
		// Check if day difference has surpassed 24h		
		public void CheckDailyGoalProgress() {
			// With no stored start time, a fresh goal starts at streak 0. Otherwise completion is
			// checked first, so a goal finished just before its window closes still queues its
			// reward and sets DAILY_GOAL_DONE, which the time check below then counts toward the
			// streak.
			if(PlayerSaveData.Instance.GetStringValueForKey("DAILY_GOAL_START") == string.Empty) {
				ResetGoalStreak();
			} else {
				DailyTaskData task = dailyTaskList.GetDailyTaskForKey(PlayerSaveData.Instance.GetStringValueForKey("DAILY_GOAL_KEY"));
				// DAILY_GOAL_DONE makes the reward one-time per goal, and the pending notification
				// with id 2 from GenerateNewDailyGoal is cancelled.
				if(PlayerSaveData.Instance.LevelForKey("DAILY_GOAL_PROGRESS") >= task.quantity && PlayerSaveData.Instance.LevelForKey("DAILY_GOAL_DONE") == 0) {
					popUpQueue.Add(PopUpType.ReceiveReward);
					PlayerSaveData.Instance.SetKeyValue("DAILY_GOAL_DONE", 1);
					NotificationHandler.CancelNotification(2);
				}

				// DateTime.TryParse reads the value stored with DateTime.Now.ToString(). Both use the
				// current culture, so a change of device locale between the save and this read can
				// make the parse fail; the streak then starts over with a new goal.
				DateTime lastLogTime;
				if(!DateTime.TryParse(PlayerSaveData.Instance.GetStringValueForKey("DAILY_GOAL_START"), out lastLogTime)) {
					ResetGoalStreak();
					return;
				}
				// The goal's age decides the outcome. Over 48 hours always resets. Between 24 and
				// 48 hours, a done goal advances the streak and starts a new goal, while an undone
				// one resets. Under 24 hours nothing changes. Example: started 30 hours ago, done,
				// streak 3, which gives streak 4 and a new goal.
				if((DateTime.Now - lastLogTime).TotalHours > 48.0f) { 	//Streak Reset
					ResetGoalStreak();
				} else if((DateTime.Now - lastLogTime).TotalHours > 24.0f) {
					if(PlayerSaveData.Instance.LevelForKey("DAILY_GOAL_DONE") == 0) {
						ResetGoalStreak();
					} else if(PlayerSaveData.Instance.LevelForKey("DAILY_GOAL_STREAK") == 29) {
						ResetGoalStreak();
					} else {
						PlayerSaveData.Instance.IncrementKey("DAILY_GOAL_STREAK");
						GenerateNewDailyGoal();
					}
				}
			}
		}

		public void ResetGoalStreak() {
			PlayerSaveData.Instance.SetKeyValue("DAILY_GOAL_STREAK", 0);
			GenerateNewDailyGoal();
		}

		/// <summary>
		/// Restarts the goal window at the current time with a random task chosen by the count of
		/// unlocked venues. It clears progress and the done flag, schedules notifications 1 and 2,
		/// queues ShowNewGoal and saves. Every call adds a ShowNewGoal entry, with no duplicate
		/// check.
		/// </summary>
		public void GenerateNewDailyGoal() {
			PlayerSaveData.Instance.SetStringValueForKey("DAILY_GOAL_START", DateTime.Now.ToString());
			PlayerSaveData.Instance.SetStringValueForKey("DAILY_GOAL_KEY", dailyTaskList.GetRandomDailyTask(PlayerSaveData.Instance.LevelForKey("VENUES_UNLOCKED")));
			PlayerSaveData.Instance.SetKeyValue("DAILY_GOAL_PROGRESS", 0);
			PlayerSaveData.Instance.SetKeyValue("DAILY_GOAL_DONE", 0);
			Debug.Log ("NEW TASK GENERATED");

			NotificationHandler.SendNotification(1, 86400, "TalnoRa", LanguageManager.Instance.GetTextValue("Notifications.NewGoal"), new Color32(0, 0, 0, 0), true, true, true, string.Empty, NotificationHandler.NotificationExecuteMode.Default);
			NotificationHandler.SendNotification(2, 72000, "TalnoRa", LanguageManager.Instance.GetTextValue("Notifications.AlmostUp"), new Color32(0, 0, 0, 0), true, true, true, string.Empty, NotificationHandler.NotificationExecuteMode.Default);
			popUpQueue.Add(PopUpType.ShowNewGoal);
			PlayerManager.Instance.Save ();
		}

		/// <summary>
		/// The checkmark shows only when the start time parses, is under 24 hours old and the goal
		/// is done; every other case shows the exclamation. This method only reads state, and
		/// CheckDailyGoalProgress does any resetting.
		/// </summary>
		public void ShowDailyTaskStatus() {
			if(PlayerSaveData.Instance.GetStringValueForKey("DAILY_GOAL_START") == string.Empty) {	//If variable has never been set
				dailyTaskCheck.SetActive(false);
				dailyTaskExclam.SetActive(true);
			} else {
				DateTime lastLogTime;
				bool parsed = DateTime.TryParse(PlayerSaveData.Instance.GetStringValueForKey("DAILY_GOAL_START"), out lastLogTime);

				//If goal elapsed or not done, show exclamation
				if(!parsed || (DateTime.Now - lastLogTime).TotalHours > 24.0f || PlayerSaveData.Instance.LevelForKey("DAILY_GOAL_DONE") == 0) {
					dailyTaskCheck.SetActive(false);
					dailyTaskExclam.SetActive(true);
				} else {	//If goal not yet elapsed and done, show checkmark
					dailyTaskCheck.SetActive(true);
					dailyTaskExclam.SetActive(false);
				}
			}
		}

		//Google Quests
		public void DidPressGoogleQuests() {
			PlayGamesPlatform.Instance.Quests.ShowAllQuestsUI (ShowQuestsCallback);
		}



		public void ShowQuestsCallback(QuestUiResult result, IQuest quest, IQuestMilestone milestone) {
			// The two result checks are independent; any other result does nothing.
			if (result == QuestUiResult.UserRequestsQuestAcceptance) {
				// user wants to accept this quest.
				AcceptQuest (quest);
			}

			if (result == QuestUiResult.UserRequestsMilestoneClaiming) {
				// user wants to claim the milestone.
				ClaimMilestone (milestone);
			}
		}

		public void AcceptQuest(IQuest toAccept) {
			PlayGamesPlatform.Instance.Quests.Accept(toAccept, (QuestAcceptStatus status, IQuest quest) => {
			});
		}

		public void ClaimMilestone(IQuestMilestone toClaim) {
			PlayGamesPlatform.Instance.Quests.ClaimMilestone(toClaim, (QuestClaimMilestoneStatus status, IQuest quest, IQuestMilestone milestone) => {
				// On success the milestone's reward bytes are read as UTF-8 text and passed to the
				// reward frame; any other status shows nothing.
				if(status == QuestClaimMilestoneStatus.Success) {
					string serialized = System.Text.Encoding.UTF8.GetString (milestone.CompletionRewardData);

					PPFrameManager.Instance.ShowGoogleQuestReward(serialized);
				}
			});
		}

		void OnApplicationPause(bool pauseStatus) {
			// A pauseStatus of false means the app has resumed. The goal is checked again because
			// time has passed, and one queued popup is shown under the same tutorial and top-frame
			// conditions as TutorialPhaseChange.
			if(!pauseStatus) {
				CheckDailyGoalProgress();
				ShowDailyTaskStatus();

				if(Singleton<TutorialManager>.Instance.currentEvent == null && PPFrameManager.Instance.CurrentFrame.Identifier == "MAPFRAME") {
					TriggerPopUpQueue ();
				}
			}
		}
	}
}
