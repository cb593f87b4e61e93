/*
 * Serializable descriptor of one save slot: file name, directory, data type name and version.
 */
using UnityEngine;

namespace Lanretor.Data {
    [System.Serializable]
    public class DataFile {
        public string fileName;
        public string directory;
        public string type;
        public string version;
    }
}
