using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using MiniJSON;

using Lanretor.Data;

using PlayFab;
using PlayFab.ClientModels;

using UnityEngine;

namespace Lanretor.PlayFab {
  /// <summary>
  /// Marked Serializable for the SaveData serialization pipeline. The empty callbacks below still
  /// carry the attributes.
  /// </summary>
  [Serializable]
  public class PlayFabData : SaveData, IPlayFabDataSource {
    #region Private variables

    private string                  _playFabId;
    private string                  _facebookId;    
    private uint                    _dataVersion;
    private bool                    _isSynced                 = false;

    #endregion
    
    #region Initialisation methods

    public PlayFabData() : base() { }

    #endregion

    #region Publicly accessible set/gets

    public string PlayFabId {
      get { return _playFabId; }
      set { 
        // Notifies only on a real change, so setting the same value raises no event.
        if (value != _playFabId) {
          _playFabId = value;
          // Inside a setter the method name is "set_PlayFabId". Substring(4) strips "set_" to give
          // the property name.
          NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
        }
      }
    }

    public string FacebookId {
      get { return _facebookId; }
      set { 
        if (value != _facebookId) {
          _facebookId = value;
          NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
        }
      }
    }

    public UInt32 DataVersion {
      get { return _dataVersion; }
      set { 
        if (value != _dataVersion) {
          _dataVersion = value;
          NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
        }
      }
    }

    public Boolean IsSynced {
      get { return _isSynced; }
      set { 
        if (value != _isSynced) {
          _isSynced = value;
          NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
        }
      }
    }
    #endregion

    #region Implementation of IPlayFabDataSource

    /// <summary>
    /// Gets the timestamp of the current device local save data
    /// </summary>
    /// <returns>The local device save data timestamp.</returns>
    public virtual DateTime GetSaveDataTimestamp() {
      return this.DataTimestamp;
    }

    /// <summary>
    /// Gets the current application version.
    /// </summary>
    /// <returns>The current application version.</returns>
    public virtual string GetApplicationVersion() {
      return this.ApplicationVersion;
    }

    /// <summary>
    /// Gets the current data model version.
    /// </summary>
    /// <returns>The current data model version.</returns>
    public virtual string GetDataModelVersion() {
      return this.DataModelVersion;
    }

    /// <summary>
    /// Gets the current data version.
    /// </summary>
    /// <returns>The data version.</returns>
    public virtual uint GetDataVersion() {
      return this.DataVersion;
    }

    /// <summary>
    /// Gets this instances user data to save up to PlayFab
    /// </summary>
    /// <returns>The user data.</returns>
    public virtual Dictionary<string, string> GetUserData() {
      // Metadata
      var metadata_dic = new Dictionary<string, string>();
      // DateTime.ToString uses the current culture, and Convert.ToDateTime on ingest parses with
      // the current culture. The round trip relies on both devices sharing a culture format.
      metadata_dic.Add("Timestamp", DataTimestamp.ToString());
      metadata_dic.Add("AppVersion", ApplicationVersion);
      metadata_dic.Add("DataModelVersion", DataModelVersion);

      // Only metadata goes up, as one JSON string under "Metadata". Ids, DataVersion and IsSynced
      // are not sent.
      return new Dictionary<string, string>()
      {
        {"Metadata", Json.Serialize(metadata_dic)}
      };
    }
    
    /// <summary>
    /// Ingests the user data retrieved from PlayFab into this instance
    /// </summary>
    /// <param name="userData">User data.</param>
    public virtual void IngestUserData(Dictionary<string, UserDataRecord> userData) {
      foreach(KeyValuePair<string, UserDataRecord> kvp in userData) {
        Debug.Log("key: " + kvp.Key + " val: " + kvp.Value.Value);
      }

      // Load the basic values necessary for this  instance's data identification
      UserDataRecord outRecord;
      // A missing "Metadata" record or missing sub-key leaves the existing local value untouched.
      if(userData.TryGetValue("Metadata", out outRecord)) {
        var metadata_dic = Json.Deserialize(outRecord.Value) as Dictionary<string, object>;
        object dato;
        if(metadata_dic.TryGetValue("Timestamp", out dato)) {
          DataTimestamp = Convert.ToDateTime(dato);
        }

        object data_object;
        if(metadata_dic.TryGetValue("AppVersion", out data_object)) {
          ApplicationVersion = Convert.ToString(data_object);
        }

        object data_value;
        if(metadata_dic.TryGetValue("DataModelVersion", out data_value)) {
          DataModelVersion = Convert.ToString(data_value);
        }
      }
    }

    /// <summary>
    /// Tests if the user data passed in is the same as the data managed by this instance
    /// </summary>
    /// <param name="userData">User data.</param>
    public virtual bool Equals(Dictionary<string, UserDataRecord> userData) {
      return false;
    }
    #endregion

    #region Serialization callbacks

    [OnDeserializing]
    protected override void WillDeserialize(StreamingContext sc) { }

    [OnDeserialized]
    protected override void DidDeserialize(StreamingContext sc) { }

    [OnSerializing]
    protected override void WillSerialize(StreamingContext sc) { }

    [OnSerialized]
    protected override void DidSerialize(StreamingContext sContext) { }

    #endregion
  }
}
