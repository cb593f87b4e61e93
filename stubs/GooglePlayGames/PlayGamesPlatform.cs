// Stand-in for Google Play Games: the platform object with its quests and events clients.
using GooglePlayGames.BasicApi.Events;
using GooglePlayGames.BasicApi.Quests;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

		public static PlayGamesPlatform Instance { get { return instance; } }

		public IQuestsClient Quests { get; } = new QuestsClient();
		public IEventsClient Events { get; } = new EventsClient();
	}
}
