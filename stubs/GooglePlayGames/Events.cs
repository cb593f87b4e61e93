// Stand-in for Google Play Games events: increments are recorded (for tests to read) and printed.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEventsClient
	{
		void IncrementEvent(string eventId, uint stepsToIncrement);
	}

	public sealed class EventsClient : IEventsClient
	{
		/// <summary>Event id to its count so far.</summary>
		public static readonly Dictionary<string, ulong> Counts = new Dictionary<string, ulong>();

		public void IncrementEvent(string eventId, uint stepsToIncrement) {
			Counts.TryGetValue(eventId, out ulong count);
			Counts[eventId] = count + stepsToIncrement;
			Console.WriteLine("Google Play: event " + eventId + " +" + stepsToIncrement);
		}
	}
}
