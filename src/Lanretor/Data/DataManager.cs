/*
 * Manages save slots, each defined by a DataFile descriptor in dataFiles and backed by a SaveData
 * instance at the same index in dataObjects. Loading deserializes each slot's file from persistent
 * storage, or creates a fresh instance of the descriptor's type when none is read, then raises the
 * created or loaded event and any callback. The create and load paths subscribe each instance they
 * store to PropertyChanged, which adds it to a dirty set. The bulk save writes only dirty slots
 * unless forced, while the per-slot save always writes. The dirty set is created in SingleAwake,
 * so a save or property change before that would find it null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Lanretor.Util;

namespace Lanretor.Data {
    [AddComponentMenu("Lanretor/Managers/Data Manager")]
    public class DataManager : SingletonBehaviour<DataManager> {
        public bool loadOnStart = true;

        /// <summary>
        /// Parallel lists: slot i is dataFiles[i] and dataObjects[i]. The bulk load rebuilds
        /// dataObjects to match dataFiles, and SafeInsert keeps per-slot writes at their index.
        /// </summary>
        public List<DataFile> dataFiles = new List<DataFile>();
        public List<SaveData> dataObjects = new List<SaveData>();

        /// <summary>
        /// Cleared at the start of the bulk LoadData and set once every slot has been handled; the
        /// per-slot load leaves it unchanged.
        /// </summary>
        public bool filesLoaded = false;

        /// <summary>
        /// Instances that raised PropertyChanged since they were last saved; a HashSet, so repeated
        /// changes count once.
        /// </summary>
        private HashSet<SaveData> _dirtyObjects;

        public event Action<DataManager, SaveData, DataFile> DataCreated {
            // Same remove-then-add pattern as in AdManager: a handler subscribed twice still runs
            // once per raise.
            add {
                _dataCreated -= value;
                _dataCreated += value;
            }
            remove {
                _dataCreated -= value;
            }
        }
        public event Action<DataManager, SaveData, DataFile> DataLoaded {
            add {
                _dataLoaded -= value;
                _dataLoaded += value;
            }
            remove {
                _dataLoaded -= value;
            }
        }
        public event Action<DataManager, SaveData, DataFile> DataSaved {
            add {
                _dataSaved -= value;
                _dataSaved += value;
            }
            remove {
                _dataSaved -= value;
            }
        }

        private Action<DataManager, SaveData, DataFile> _dataCreated;
        private Action<DataManager, SaveData, DataFile> _dataLoaded;
        private Action<DataManager, SaveData, DataFile> _dataSaved;

        protected override void SingleAwake() {
            base.SingleAwake();

            _dirtyObjects = new HashSet<SaveData>();
        }

        void Start () {
            if (loadOnStart) {
                LoadData();
            }
        }

        public void AddFile(DataFile file) {
            dataFiles.Add(file);
        }

        /// <summary>
        /// IndexOf returns -1 when the item is not in the list.
        /// </summary>
        public int GetSlotNumber(DataFile file) {
            return dataFiles.IndexOf(file);
        }

        public int GetSlotNumber(SaveData data) {
            return dataObjects.IndexOf(data);
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when the slot has not been filled.
        /// </summary>
        public SaveData GetSaveData(int slotNumber) {
            return dataObjects[slotNumber];
        }

        /// <summary>
        /// Builds a new instance of the slot's type but does not set its version, subscribe it,
        /// store it or raise events; CreateData does all of those. Returns null for a missing or
        /// non-SaveData type.
        /// </summary>
        public SaveData CreateSaveData(int slotNumber) {
            DataFile dataFile = dataFiles[slotNumber];

            if (dataFile != null) {
                // Type.GetType resolves a plain type name only in the calling assembly or
                // mscorlib, so types elsewhere need an assembly-qualified name in the descriptor.
                Type t = Type.GetType(dataFile.type);
                if (t == null) {
                    Print("Error: " + dataFile.type + " is not a valid type");

                    return null;
                }
                else if (!(t.IsSubclassOf(typeof(SaveData)) || t == typeof(SaveData))) {
                    Print("Error: " + dataFile.type + " is not a SaveData type");

                    return null;
                }

                Print("Creating new data of type: " + dataFile.type);
                var customData = (SaveData)Activator.CreateInstance(Type.GetType(dataFile.type));

                return customData;
            }

            return null;
        }

        public void ResetData(int slotNumber, Action<DataManager, SaveData, DataFile> callback = null) {
            // Chains creation and an immediate save, so the fresh instance overwrites the slot's
            // file. The callback is forwarded to SaveData and fires after the write. If creation
            // stops on a bad type, the lambda never runs, so nothing is saved and the callback is
            // not called.
            CreateData(slotNumber, (m, saveData, dataFile) => {
                SaveData(slotNumber, callback);
            });
        }

        /// <summary>
        /// Only the file is removed; the slot's entry in dataObjects stays in memory. The callback
        /// runs even when the descriptor is null.
        /// </summary>
        public void DeleteData(int slotNumber, Action<DataManager, DataFile> callback = null) {
            DataFile dataFile = dataFiles[slotNumber];

            if (dataFile != null) {
                FileHelper.DeleteData(DirectoryType.PersistentData, dataFile.directory, dataFile.fileName);
            }

            if (callback != null) {
                callback(this, dataFile);
            }
        }

        /// <summary>
        /// Replaces the slot's in-memory instance with a fresh one of the descriptor's type; the
        /// file on disk stays untouched until a save.
        /// </summary>
        public void CreateData(int slotNumber, Action<DataManager, SaveData, DataFile> createdCallback = null) {
            DataFile dataFile = dataFiles[slotNumber];

            if (dataFile != null) {
                Type t = Type.GetType(dataFile.type);
                if (t == null) {
                    Print("Error: " + dataFile.type + " is not a valid type");

                    return;
                }
                else if (!(t.IsSubclassOf(typeof(SaveData)) || t == typeof(SaveData))) {
                    Print("Error: " + dataFile.type + " is not a SaveData type");

                    return;
                }

                Print("Creating new data of type: " + dataFile.type);
                var customData = (SaveData)Activator.CreateInstance(Type.GetType(dataFile.type));

                if (customData != null) {
                    customData.DataModelVersion = dataFile.version;
                    customData.PropertyChanged += OnPropertyChanged;

                    SafeInsert(slotNumber, customData);

                    if (_dataCreated != null) {
                        _dataCreated(this, customData, dataFile);
                    }

                    if (createdCallback != null) {
                        createdCallback(this, customData, dataFile);
                    }
                } else {
                    Print("Creating encountered an unknown error");
                }
            } else {
                Print("No file descriptor found in slot: " + slotNumber);
            }
        }

        /// <summary>
        /// Rebuilds dataObjects from scratch in dataFiles order. A null descriptor still adds a
        /// null entry, and a missing or non-SaveData type adds a plain SaveData placeholder
        /// reported as created, so later slots keep their indexes. Otherwise the file is read: a
        /// non-null result is reported as loaded, and a null one is replaced by a new instance of
        /// the declared type, reported as created.
        /// </summary>
        public void LoadData(Action<DataManager, SaveData, DataFile> createdCallback = null, Action<DataManager, SaveData, DataFile> loadedCallback = null) {
            filesLoaded = false;
            dataObjects.Clear();
            foreach(var dataFile in dataFiles) {
                if (dataFile == null) {
                    Print("No file descriptor found in slot: " + dataObjects.Count);
                    dataObjects.Add(null);
                    continue;
                }
                Type t = Type.GetType(dataFile.type);
                if (t == null) {
                    Print("Error: " + dataFile.type + " is not a valid type");

                    var newData = new SaveData();
                    newData.PropertyChanged += OnPropertyChanged;
                    dataObjects.Add(newData);

                    if (_dataCreated != null) {
                        _dataCreated(this, newData, dataFile);
                    }

                    if (createdCallback != null) {
                        createdCallback(this, newData, dataFile);
                    }

                    continue;
                }
                else {
                    if (!(t.IsSubclassOf(typeof(SaveData)) || t == typeof(SaveData))) {
                        Print("Error: " + dataFile.type + " is not a SaveData type");

                        var newData = new SaveData();
                        newData.PropertyChanged += OnPropertyChanged;
                        dataObjects.Add(newData);

                        if (_dataCreated != null) {
                            _dataCreated(this, newData, dataFile);
                        }

                        if (createdCallback != null) {
                            createdCallback(this, newData, dataFile);
                        }

                        continue;
                    }
                }

                Print("Loading data of type: " + dataFile.type);

                // The cast throws InvalidCastException if the stored object is not a SaveData.
                SaveData customData = (SaveData)FileHelper.LoadBinaryData(DirectoryType.PersistentData, dataFile.directory, dataFile.fileName);

                if (customData != null) {
                    customData.PropertyChanged += OnPropertyChanged;
                    customData.DataModelVersion = dataFile.version;
                    dataObjects.Add(customData);

                    if (_dataLoaded != null) {
                        _dataLoaded(this, customData, dataFile);
                    }

                    if (loadedCallback != null) {
                        loadedCallback(this, customData, dataFile);
                    }
                    continue;
                } else {
                    Print("Creating new data of type: " + dataFile.type);
                    customData = (SaveData)Activator.CreateInstance(Type.GetType(dataFile.type));
                }

                if (customData != null) {
                    customData.DataModelVersion = dataFile.version;
                    customData.PropertyChanged += OnPropertyChanged;
                    dataObjects.Add(customData);

                    if (_dataCreated != null) {
                        _dataCreated(this, customData, dataFile);
                    }

                    if (createdCallback != null) {
                        createdCallback(this, customData, dataFile);
                    }
                } else {
                    Print("Loading encountered an unknown error");
                }
            }
            filesLoaded = true;
        }

        /// <summary>
        /// Handles the same cases as the bulk load for one slot, but results go through SafeInsert,
        /// so the instance lands at slotNumber even when dataObjects is shorter. "File data does
        /// not exist" is printed only when the descriptor is null or creation yields nothing.
        /// </summary>
        public void LoadData(int slotNumber, Action<DataManager, SaveData, DataFile> createdCallback = null, Action<DataManager, SaveData, DataFile> loadedCallback = null) {
            DataFile dataFile = dataFiles[slotNumber];
            if (dataFile != null) {
                Type t = Type.GetType(dataFile.type);
                if (t == null) {
                    Print("Error: " + dataFile.type + " is not a valid type");

                    var newData = new SaveData();
                    newData.PropertyChanged += OnPropertyChanged;
                    SafeInsert(slotNumber, newData);

                    if (_dataCreated != null) {
                        _dataCreated(this, newData, dataFile);
                    }

                    if (createdCallback != null) {
                        createdCallback(this, newData, dataFile);
                    }

                    return;
                }
                else {
                    if (!(t.IsSubclassOf(typeof(SaveData)) || t == typeof(SaveData))) {
                        Print("Error: " + dataFile.type + " is not a SaveData type");

                        var newData = new SaveData();
                        newData.PropertyChanged += OnPropertyChanged;
                        SafeInsert(slotNumber, newData);

                        if (_dataCreated != null) {
                            _dataCreated(this, newData, dataFile);
                        }

                        if (createdCallback != null) {
                            createdCallback(this, newData, dataFile);
                        }

                        return;
                    }
                }

                Print("Loading data of type: " + dataFile.type);

                SaveData customData = (SaveData)FileHelper.LoadBinaryData(DirectoryType.PersistentData, dataFile.directory, dataFile.fileName);
                if (customData != null) {
                    customData.PropertyChanged += OnPropertyChanged;
                    customData.DataModelVersion = dataFile.version;
                    SafeInsert(slotNumber, customData);

                    if (_dataLoaded != null) {
                        _dataLoaded(this, customData, dataFile);
                    }

                    if (loadedCallback != null) {
                        loadedCallback(this, customData, dataFile);
                    }

                    return;
                }else {
                    Print("Creating new data of type: " + dataFile.type);
                    customData = (SaveData)Activator.CreateInstance(Type.GetType(dataFile.type));
                }

                if (customData != null) {
                    customData.DataModelVersion = dataFile.version;
                    customData.PropertyChanged += OnPropertyChanged;
                    SafeInsert(slotNumber, customData);

                    if (_dataCreated != null) {
                        _dataCreated(this, customData, dataFile);
                    }

                    if (createdCallback != null) {
                        createdCallback(this, customData, dataFile);
                    }

                    return;
                }
            }

            Print("File data does not exist");
        }

        /// <summary>
        /// Always leaves data at index slotNumber. With Count 2 and slot 5, the loop pads indexes 2
        /// to 4 with plain, unsubscribed SaveData and Add puts data at 5. With Count 2 and slot 2,
        /// nothing is padded and Add appends at 2. With Count 5 and slot 1, the existing entry is
        /// overwritten.
        /// </summary>
        void SafeInsert(int slotNumber, SaveData data) {
            bool fixedList = true;
            // We need to do this because these save data instances might be stored because of load order.
            while(dataObjects.Count < slotNumber) {
                fixedList = false;
                dataObjects.Add(new SaveData());
            }

            if (fixedList && slotNumber < dataObjects.Count) {
                dataObjects[slotNumber] = data;
            } else {
                dataObjects.Add(data);
            }
        }

        /// <summary>
        /// Walks dataFiles with a parallel index into dataObjects, so dataObjects needs at least as
        /// many entries as dataFiles or the indexer throws. A slot is written when its instance is
        /// dirty or force is true, after stamping the app version, the current local time and the
        /// descriptor's version. Null instances are skipped. The dirty set is emptied at the end,
        /// including instances that no longer sit in any slot.
        /// </summary>
        public void SaveData(bool force = false, Action<DataManager, SaveData, DataFile> savedCallback = null) {
            int i = 0;
            foreach(var dataFile in dataFiles) {
                SaveData data = dataObjects[i];
                if (data != null) {
                    if (_dirtyObjects.Contains(data) || force) {
                        Print("Saving file: " + dataFile.fileName + " of type: " + data.GetType());
                        data.ApplicationVersion = Application.version;
                        data.DataTimestamp = DateTime.Now;
                        data.DataModelVersion = dataFile.version;

                        FileHelper.SaveBinaryData(DirectoryType.PersistentData, dataFile.directory, dataFile.fileName, data);

                        if (_dataSaved != null) {
                            _dataSaved(this, data, dataFile);
                        }

                        if (savedCallback != null) {
                            savedCallback(this, data, dataFile);
                        }
                    }
                }

                i++;
            }

            _dirtyObjects.Clear();
        }

        /// <summary>
        /// Writes the slot whether it is dirty or not, and removes it from the dirty set so a later
        /// bulk save skips it until it changes again.
        /// </summary>
        public void SaveData(int slotNumber, Action<DataManager, SaveData, DataFile> savedCallback = null) {
            SaveData data = dataObjects[slotNumber];
            DataFile dataFile = dataFiles[slotNumber];

            if (data != null && dataFile != null) {
                data.ApplicationVersion = Application.version;
                data.DataTimestamp = DateTime.Now;
                data.DataModelVersion = dataFile.version;

                FileHelper.SaveBinaryData(DirectoryType.PersistentData, dataFile.directory, dataFile.fileName, data);
                if (_dirtyObjects.Contains(data)) {
                    _dirtyObjects.Remove(data);
                }

                if (_dataSaved != null) {
                    _dataSaved(this, data, dataFile);
                }

                if (savedCallback != null) {
                    savedCallback(this, data, dataFile);
                }
            }
        }

        void OnPropertyChanged(System.Object sender, PropertyChangedEventArgs e) {
            Print("Property changed: " + e.PropertyName + " for object: " + sender);

            // The cast assumes only SaveData instances are subscribed, which holds for every
            // subscription made in this class.
            _dirtyObjects.Add((SaveData)sender);
        }
    }
}
