/*
 * Reads JSON files into typed objects, writes text files (creating missing folders), and lists
 * files under a directory tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using RalveZa.BattleCore;

namespace RalveZa
{
    class FileUtil
    {
        public FileUtil()
        {
        }

        public static T LoadFile<T>(string path)
        {
            string js_file = File.ReadAllText(path);
            return JsonConvert.DeserializeObject<T>(js_file);
        }

        public static void StoreDataFile(string data, string path)
        {
            var directory = Path.GetDirectoryName(path);
            // A bare file name has no directory part, so nothing is created for it.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.WriteAllText(path, data);
        }

         public static List<string> GetFilesRecursive(string path, string searchPattern = "*", List<string> files = null)
        {
            // Only the top-level call lists the root's own files; that call sits outside the try,
            // so a missing root throws.
            files = files != null ? files : new List<string>(Directory.GetFiles(path, searchPattern));
            try
            {
                foreach (var dir in Directory.GetDirectories(path))
                {
                    foreach (var file in Directory.GetFiles(dir, searchPattern))
                    {
                        // Each subdirectory's files are added here by its parent, so the recursive
                        // call adds only deeper levels and nothing is listed twice.
                        files.Add(file);
                    }
                    GetFilesRecursive(dir, searchPattern, files);
                }
            }
            catch (Exception) { }

            return files;
        }
    }
}
