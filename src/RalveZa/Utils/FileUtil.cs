/*
 * Walks directory trees to gather matching file paths or to delete empty folders from the bottom
 * up.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RalveZa.Utils
{
	public class FileUtil {
		public static List<string> GetFilesRecursive(string path, string searchPattern, List<string> files = null) {
			// Only the outermost call lists the files in path itself. Nested calls receive the
			// list and rely on their parent having pushed their files.
			files = (files != null) ? files : new List<string>(Directory.GetFiles(path, searchPattern));

			try {
				foreach (string it in Directory.GetDirectories(path)) {
					foreach (string file in Directory.GetFiles(it, searchPattern)) {
						files.Push(file);
					}
					GetFilesRecursive(it, searchPattern, files);
				}
			} catch (Exception e) {
				Logger.Error(e.Message);
			}

			return files;
		}

		public static void DeleteEmptyDirectoriesRecursive(string path) {
			foreach (string it in Directory.GetDirectories(path)) {
				DeleteEmptyDirectoriesRecursive (it);
				if (Directory.GetFiles (it).Length == 0 && Directory.GetDirectories (it).Length == 0) {
					Directory.Delete(it, false);
					// The folder's sibling .meta file is removed together with the folder.
					File.Delete (it + ".meta");
				}
			}
		}
	}
}
