using System;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// Decides which copy survives when the local save and the cloud save both changed. The answer
	/// goes to the resolution callback, which may be called later, e.g. after the player chose.
	/// </summary>
	public interface IPlayFabSyncDelegate
	{
		void ResolveConflict(PlayFabData localData, PlayFabData cloudData, Action<PlayFabSyncResolution> resolution);
	}
}
