using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// Save data that can go up to and come back from PlayFab user data.
	/// </summary>
	public interface IPlayFabDataSource
	{
		DateTime GetSaveDataTimestamp();
		string GetApplicationVersion();
		string GetDataModelVersion();
		uint GetDataVersion();
		Dictionary<string, string> GetUserData();
		void IngestUserData(Dictionary<string, UserDataRecord> userData);
		bool Equals(Dictionary<string, UserDataRecord> userData);
	}
}
