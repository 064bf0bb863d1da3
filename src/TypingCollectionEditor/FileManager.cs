using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace TypingCollectionEditor
{
    /// <summary>
    /// Reads and writes the mods' JSON files. A file that is missing or does not parse is
    /// reported through isRead, never by an exception.
    /// </summary>
    public class FileManager
    {
        /// <summary>
        /// The files that the last LoadFiles found.
        /// </summary>
        public FileInfo[] fileInfos = new FileInfo[0];

        /// <summary>
        /// A folder that does not exist gives no files, so a mod need not have every folder.
        /// </summary>
        public int LoadFiles(string path, string extension, SearchOption option)
        {
            DirectoryInfo directory = new DirectoryInfo(path);
            fileInfos = directory.Exists ? directory.GetFiles($"*.{extension}", option) : new FileInfo[0];

            return fileInfos.Length;
        }

        public T[] GetObjectsFromFiles<T>()
        {
            List<T> objects = new List<T>();

            for (int j = 0; j < fileInfos.Length; j++)
            {
                T obj = GetObjectFromFileInfo<T>(fileInfos[j], out bool isRead);

                if (isRead)
                {
                    objects.Add(obj);
                }
            }

            return objects.ToArray();
        }

        public T GetObjectFromFileInfo<T>(FileInfo file, out bool isRead)
        {
            return GetObjectFromPath<T>(file.FullName, out isRead);
        }

        public T GetObjectFromPath<T>(string path)
        {
            return GetObjectFromPath<T>(path, out bool isRead);
        }

        public T GetObjectFromPath<T>(string path, out bool isRead)
        {
            try
            {
                T obj = JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
                isRead = obj != null;

                return obj;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
            {
                isRead = false;

                return default(T);
            }
        }

        public string[] GetSubDirectories(string path)
        {
            return Directory.GetDirectories(path);
        }

        public bool DoesFileExist(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// Writes directory/fileName.json, creating the folder when it is missing.
        /// </summary>
        public void SaveToJson(object obj, string directory, string fileName, bool isIndented)
        {
            Directory.CreateDirectory(directory);
            SaveToJson(obj, Path.Combine(directory, fileName + ".json"), isIndented);
        }

        public void SaveToJson(object obj, string fullPath, bool isIndented)
        {
            File.WriteAllText(fullPath, JsonConvert.SerializeObject(obj, isIndented ? Formatting.Indented : Formatting.None));
        }
    }
}
