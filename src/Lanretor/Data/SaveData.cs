/*
 * Serves as a base class for save data that BinaryFormatter writes and reads. It carries two
 * version strings and a timestamp, and raises PropertyChanged when any of them changes to a
 * different value. Subclasses hook into serialization by overriding the empty virtual Init, Pre
 * and Post methods, which the attributed callbacks call around each write and read.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel;
using Lanretor.Data;

namespace Lanretor.Data
{
    [System.Serializable]
    public class SaveData : INotifyPropertyChanged
    {
        /// <summary>
        /// Field initializers do not run when BinaryFormatter rebuilds an object, so on load these
        /// values come from the stream instead.
        /// </summary>
        private string _applicationVersion = "0";
        private string _dataModelVersion = "0";
        private DateTime _dataTimestamp = System.DateTime.Now;

        public SaveData()
        {
            Init();
        }

        /// <summary>
        /// Not serialized, so listeners are not written to disk, and a freshly loaded object starts
        /// with none.
        /// </summary>
        [field: System.NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public string ApplicationVersion {
            get {
                return this._applicationVersion;
            }
            set {
                if (value != this._applicationVersion) {
                    this._applicationVersion = value;
                    // Inside the setter the method is named "set_ApplicationVersion", so
                    // Substring(4) yields the property name; the other two setters use the same
                    // approach. Assigning an equal value raises nothing.
                    NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }
        public string DataModelVersion {
            get {
                return this._dataModelVersion;
            }
            set {
                if (value != this._dataModelVersion) {
                    this._dataModelVersion = value;
                    NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }
        public DateTime DataTimestamp {
            get {
                return this._dataTimestamp;
            }
            set {
                if (value != this._dataTimestamp) {
                    this._dataTimestamp = value;
                    NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        protected void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /* Serializatoin Helpers */

        protected virtual void Init() { }
        protected virtual void PreDeserialize() { }
        protected virtual void PostDeserialize() { }
        protected virtual void PreSerialize() { }
        protected virtual void PostSerialize() { }

        /// <summary>
        /// BinaryFormatter skips the constructor, so Init is called here to give subclasses the
        /// same setup before fields are filled from the stream.
        /// </summary>
        [OnDeserializing]
        protected virtual void WillDeserialize(StreamingContext sc)
        {
            Init();
            PreDeserialize();
        }

        [OnDeserialized]
        protected virtual void DidDeserialize(StreamingContext sc)
        {
            PostDeserialize();
        }

        [OnSerializing]
        protected virtual void WillSerialize(StreamingContext sc)
        {
            PreSerialize();
        }

        [OnSerialized]
        protected virtual void DidSerialize(StreamingContext sContext)
        {
            PostSerialize();
        }
    }

}
