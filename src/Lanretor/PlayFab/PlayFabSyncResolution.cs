namespace Lanretor.PlayFab
{
	/// <summary>
	/// The answer to a save conflict. Keeping local data and overwriting the cloud is using local
	/// data, so both names stand for the same value.
	/// </summary>
	public enum PlayFabSyncResolution
	{
		UsingLocalData,
		OverwriteLocalAndKeepCloud,
		KeepLocalAndOverwriteCloud = UsingLocalData
	}
}
