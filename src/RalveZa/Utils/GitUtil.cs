/*
 * Reads the current branch, its commit checksum and fetched branch names from files in a .git
 * folder under an optional root path. The slash-free variants replace slashes with dashes.
 */
using System;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;

namespace RalveZa.Utils {
    /// <summary>
    /// Reads branch and checksum information from a .git folder.
    /// </summary>
    public static class GitUtil {
        //Read git info from .git folder
        public static string GetGitBranch(string path = null) {
            return GetGitBranchRaw(path).Replace('/', '-');
        }
        
        public static string GetGitBranchRaw(string path = null) {
            try {
                path = GetPathRoot(path);
                var head = File.ReadAllText(path + ".git/HEAD");
                var headsIndex = head.IndexOf("/heads/");
                if (headsIndex < 0) {
                    return "HEAD";
                }
                // With HEAD as "ref: refs/heads/feature/x", this skips the 7 characters of
                // "/heads/" and returns "feature/x", which GetGitBranch turns into "feature-x"; a
                // detached HEAD has no "/heads/" and gives "HEAD".
                return head.Substring(headsIndex + 7).Trim(new [] { '\n', '\t', ' ' });
            } catch (Exception) {
                return "HEAD"; //Error.  Not a valid git branch or no .git folder found.
            }
        }

        public static string GetGitChecksum(string path = null) {
            try {
                path = GetPathRoot(path);
                // Substring(5) drops the "ref: " prefix and leaves a path such as refs/heads/main.
                // The first line of that file is the commit hash. A detached HEAD or a missing
                // file throws, and the method then returns "0".
                var refsHead = File.ReadAllText(path + ".git/HEAD").Trim(new [] { '\n', '\t', ' ' }).Substring(5);
                var refsFile = File.ReadAllLines(path + ".git/" + refsHead);
                return refsFile[0];
            } catch (Exception) {
                return "0";
            }
        }

		//Convert all forward slashes for dashes.  S3 dependant. 
		public static string[] GetAllGitBranches(string path = null) {
			return GetAllGitBranchesRaw(path).Select(s => s.Replace('/', '-')).ToArray();
		}

		public static string[] GetAllGitBranchesRaw(string path = null) {
			var re = new Regex("'(.*?)'");
			path = GetPathRoot(path);
			// Takes the first single-quoted text on each FETCH_HEAD line, and a line without
			// quotes gives an empty string. There is no catch here, so a missing file throws to
			// the caller.
			return File.ReadAllLines(path + ".git/FETCH_HEAD").Select(l => re.Match(l).Groups[1].Value).ToArray();
		}

        private static string GetPathRoot(string path) {
            // Null means the working directory (""); otherwise trailing slashes collapse to one,
            // so "repo//" becomes "repo/".
            return (path == null ? string.Empty : path.TrimEnd(new char[] { '/' }) + "/");
        }
    }
}
