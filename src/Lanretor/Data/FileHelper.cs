/*
 * Reads and writes files under Unity's persistent-data or temporary-cache folder: images as PNG or
 * JPG, and arbitrary objects through BinaryFormatter. Every public method builds its path the same
 * way, trimming slashes from the subfolder and file name and joining them with "/" under the
 * folder that GetPath picks. The save methods and LoadTexture2D create the subfolder if it is
 * missing. LoadBinaryData, DeleteData and FileExists do not create it, and they treat a missing
 * file as null, a no-op or false.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace Lanretor.Data
{

    public static class FileHelper
    {
        /// <summary>
        /// Removes every leading slash, so "//icons/" becomes "icons/"; combined with
        /// TrimTrailingSlashes it yields "icons", so callers can join parts with a single "/".
        /// </summary>
        private static string TrimLeadingSlashes(string text)
        {
            while (text.StartsWith("/"))
            {
                text = text.Substring(1);
            }
            return text;
        }

        private static string TrimTrailingSlashes(string text)
        {
            while (text.EndsWith("/"))
            {
                text = text.Substring(0, text.Length - 1);
            }
            return text;
        }

        /// <summary>
        /// expiryTime is in milliseconds, and 0 means a cached file never expires. width and height
        /// only size the texture before LoadImage, which replaces them with the image's own size.
        /// </summary>
        public static Texture2D LoadTexture2D(DirectoryType directory, string subDirectory, string fileName, int width, int height, double expiryTime = 0d)
        {
            subDirectory = TrimTrailingSlashes(TrimLeadingSlashes(subDirectory));
            fileName = TrimLeadingSlashes(fileName);
            string directoryPath = GetPath(directory) + "/" + subDirectory;
            CreateDirectoryIfNotExistsVoid(directoryPath);
            string filePath = directoryPath + "/" + fileName;

            if (File.Exists(filePath))
            {
                DateTime lastWriteTime = File.GetLastWriteTime(filePath);
                // Example: with expiryTime 60000 and a file written 30 seconds ago, 30000 < 60000,
                // so the file loads; at 90 seconds the method returns null but leaves the file in
                // place.
                if ((DateTime.Now - lastWriteTime).TotalMilliseconds < expiryTime || expiryTime == 0d)
                {
                    byte[] bytes = File.ReadAllBytes(filePath);
                    Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
                    texture.LoadImage(bytes);
                    Print("Found recently cached image: " + filePath);
                    return texture;
                }
                Print("Cached image is too old");
                return null;
            }
            return null;
        }

        public static void SaveTexture2D(DirectoryType directory, string subDirectory, string fileName, Texture2D texture, TextureType textureType)
        {
            subDirectory = TrimTrailingSlashes(TrimLeadingSlashes(subDirectory));
            fileName = TrimLeadingSlashes(fileName);
            string directoryPath = GetPath(directory) + "/" + subDirectory;
            CreateDirectoryIfNotExistsVoid(directoryPath);
            string filePath = directoryPath + "/" + fileName;

            // Any type other than PNG is written as JPG. The extension is added only when missing,
            // so a name already ending in ".png" is not doubled; a caller loading the file back
            // must use the final name.
            if (textureType == TextureType.PNG)
            {
                if (!filePath.EndsWith(".png"))
                {
                    filePath += ".png";
                }
                File.WriteAllBytes(filePath, texture.EncodeToPNG());
            }
            else
            {
                if (!filePath.EndsWith(".jpg"))
                {
                    filePath += ".jpg";
                }
                File.WriteAllBytes(filePath, texture.EncodeToJPG());
            }
        }

        /// <summary>
        /// data must be of a type BinaryFormatter can serialize (marked [Serializable]); otherwise
        /// Serialize throws after the file has been opened.
        /// </summary>
        public static void SaveBinaryData(DirectoryType directory, string subDirectory, string fileName, object data)
        {
            subDirectory = TrimTrailingSlashes(TrimLeadingSlashes(subDirectory));
            fileName = TrimLeadingSlashes(fileName);
            string directoryPath = GetPath(directory) + "/" + subDirectory;
            CreateDirectoryIfNotExistsVoid(directoryPath);
            string filePath = directoryPath + "/" + fileName;

            Print("Saving binary data file: " + filePath);
            using (FileStream stream = File.Open(filePath, FileMode.OpenOrCreate))
            {
                Print("File opened/created");
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Serialize(stream, data);
                Print("File saved");
            }
        }

        public static object LoadBinaryData(DirectoryType directory, string subDirectory, string fileName)
        {
            subDirectory = TrimTrailingSlashes(TrimLeadingSlashes(subDirectory));
            fileName = TrimLeadingSlashes(fileName);
            string directoryPath = GetPath(directory) + "/" + subDirectory;
            string filePath = directoryPath + "/" + fileName;

            Print("Loading binary data file: " + filePath);
            if (File.Exists(filePath))
            {
                // The returned object is untyped; callers cast it to the type that was saved.
                using (FileStream stream = File.Open(filePath, FileMode.Open))
                {
                    Print("File opened");
                    BinaryFormatter formatter = new BinaryFormatter();
                    object data = formatter.Deserialize(stream);
                    Print("File loaded");
                    return data;
                }
            }
            Print("File does not exist");
            return null;
        }

        public static void DeleteData(DirectoryType directory, string subDirectory, string fileName)
        {
            subDirectory = TrimTrailingSlashes(TrimLeadingSlashes(subDirectory));
            fileName = TrimLeadingSlashes(fileName);
            string directoryPath = GetPath(directory) + "/" + subDirectory;
            string filePath = directoryPath + "/" + fileName;

            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        public static bool FileExists(DirectoryType directory, string subDirectory, string fileName)
        {
            subDirectory = TrimTrailingSlashes(TrimLeadingSlashes(subDirectory));
            fileName = TrimLeadingSlashes(fileName);
            string directoryPath = GetPath(directory) + "/" + subDirectory;
            string filePath = directoryPath + "/" + fileName;

            return File.Exists(filePath);
        }

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent folders.
        /// </summary>
        private static void CreateDirectoryIfNotExistsVoid(string directoryPath)
        {
            if (!Directory.Exists(directoryPath))
            {
                Print("Creating directory: " + directoryPath);
                Directory.CreateDirectory(directoryPath);
            }
        }

        /// <summary>
        /// persistentDataPath keeps files between runs, while temporaryCachePath may be cleared by
        /// the system.
        /// </summary>
        private static string GetPath(DirectoryType directoryType)
        {
            switch (directoryType)
            {
                case DirectoryType.PersistentData:
                    return Application.persistentDataPath;
                case DirectoryType.TemporaryCache:
                    return Application.temporaryCachePath;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// GetCurrentMethod here is Print itself, so every message is prefixed with the full name
        /// of the FileHelper type.
        /// </summary>
        public static void Print(string message)
        {
            Debug.Log(MethodBase.GetCurrentMethod().DeclaringType + ": " + message);
        }
    }

}
