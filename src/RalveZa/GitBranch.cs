using RalveZa.Utils;

namespace RalveZa
{
    /// <summary>
    /// The branch this build was made from, read once from the .git folder. name has its slashes
    /// turned into dashes, as the data and bundle folders are named; it reads "HEAD" when no
    /// branch can be read.
    /// </summary>
    public static class GitBranch
    {
        public static readonly string nameRaw = GitUtil.GetGitBranchRaw();
        public static readonly string name = GitUtil.GetGitBranch();
    }
}
