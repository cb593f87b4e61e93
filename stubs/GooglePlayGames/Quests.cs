// Stand-in for Google Play Games quests: the quest server holds only the quests a test adds, in a
// file under the data folder (GAME_DATA_DIR/googleplay/quests.json). The quests UI closes at once,
// or, when a quest has a completed milestone not yet claimed, the player asks to claim it;
// claiming succeeds once. Answers come on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIns;

namespace GooglePlayGames.BasicApi.Quests
{
	public enum QuestUiResult { UserRequestsQuestAcceptance, UserRequestsMilestoneClaiming, BadInput, InternalError, UserCanceled, Timeout, UiBusy }
	public enum QuestAcceptStatus { Success, BadInput, InternalError, NotAuthorized, Timeout, QuestNoLongerAvailable, QuestNotStarted }
	public enum QuestClaimMilestoneStatus { Success, BadInput, InternalError, NotAuthorized, Timeout, MilestoneAlreadyClaimed, MilestoneClaimFailed }

	public interface IQuest
	{
		string Id { get; }
	}

	public interface IQuestMilestone
	{
		string Id { get; }
		byte[] CompletionRewardData { get; }
	}

	public interface IQuestsClient
	{
		void ShowAllQuestsUI(Action<QuestUiResult, IQuest, IQuestMilestone> callback);
		void Accept(IQuest quest, Action<QuestAcceptStatus, IQuest> callback);
		void ClaimMilestone(IQuestMilestone milestone, Action<QuestClaimMilestoneStatus, IQuest, IQuestMilestone> callback);
	}

	public sealed class QuestsClient : IQuestsClient
	{
		sealed class Quest : IQuest, IQuestMilestone
		{
			public string Id { get; set; }
			public byte[] CompletionRewardData { get; set; }
			public bool accepted, claimed;
		}

		static string FilePath { get { return Path.Combine(Settings.Folder("googleplay"), "quests.json"); } }

		static List<Quest> Read() { return Settings.ReadJson<List<Quest>>(FilePath); }

		static void Write(List<Quest> quests) { Settings.WriteJson(FilePath, quests); }

		/// <summary>For tests: a quest whose milestone is completed and carries this reward data.</summary>
		public static void AddCompletedQuest(string id, byte[] rewardData) {
			List<Quest> quests = Read();
			quests.RemoveAll(q => q.Id == id);
			quests.Add(new Quest { Id = id, CompletionRewardData = rewardData, accepted = true });
			Write(quests);
		}

		public void ShowAllQuestsUI(Action<QuestUiResult, IQuest, IQuestMilestone> callback) {
			Quest open = Read().FirstOrDefault(q => q.accepted && !q.claimed);
			Console.WriteLine("Google Play: quests UI " + (open == null ? "closed" : "claims quest " + open.Id));
			NextFrame.Call(() => {
				if (open == null) callback(QuestUiResult.UserCanceled, null, null);
				else callback(QuestUiResult.UserRequestsMilestoneClaiming, open, open);
			});
		}

		public void Accept(IQuest quest, Action<QuestAcceptStatus, IQuest> callback) {
			List<Quest> quests = Read();
			Quest known = quests.FirstOrDefault(q => q.Id == quest?.Id);
			if (known != null) {
				known.accepted = true;
				Write(quests);
			}
			NextFrame.Call(() => callback(known == null ? QuestAcceptStatus.QuestNoLongerAvailable : QuestAcceptStatus.Success, quest));
		}

		public void ClaimMilestone(IQuestMilestone milestone, Action<QuestClaimMilestoneStatus, IQuest, IQuestMilestone> callback) {
			List<Quest> quests = Read();
			Quest known = quests.FirstOrDefault(q => q.Id == milestone?.Id);
			QuestClaimMilestoneStatus status = known == null ? QuestClaimMilestoneStatus.BadInput
				: known.claimed ? QuestClaimMilestoneStatus.MilestoneAlreadyClaimed : QuestClaimMilestoneStatus.Success;
			if (status == QuestClaimMilestoneStatus.Success) {
				known.claimed = true;
				Write(quests);
			}
			Console.WriteLine("Google Play: claim milestone " + milestone?.Id + ": " + status);
			NextFrame.Call(() => callback(status, known, milestone));
		}
	}
}
