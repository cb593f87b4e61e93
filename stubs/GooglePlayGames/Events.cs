// Stand-in for Google Play Games events: increments are printed.
using System;

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEventsClient
	{
		void IncrementEvent(string eventId, uint stepsToIncrement);
	}

	public sealed class EventsClient : IEventsClient
	{
		public void IncrementEvent(string eventId, uint stepsToIncrement) {
			Console.WriteLine("Google Play: event " + eventId + " +" + stepsToIncrement);
		}
	}
}
