// Stand-in for CUDLR's Console: keeps the last MAX_LINES log lines and runs the commands that the
// game's static methods declare with [Command]. CUDLR's web page, which would send those commands, is
// not rebuilt (see Server.cs).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace CUDLR
{
    public delegate void CommandCallback(string[] args);

    public static class Console
    {
        public static int MAX_LINES = 100;

        private static readonly List<string> lines = new List<string>();
        private static readonly Dictionary<string, CommandCallback> commands = new Dictionary<string, CommandCallback>();

        public static void Log(string line)
        {
            lines.Add(line);
            if (lines.Count > MAX_LINES)
            {
                lines.RemoveRange(0, lines.Count - Math.Max(MAX_LINES, 0));
            }
        }

        /// <summary>
        /// Registers every static method marked [Command] in the given assembly.
        /// </summary>
        public static void RegisterCommands(Assembly assembly)
        {
            foreach (Type type in assembly.GetTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                {
                    CommandAttribute attribute = method.GetCustomAttribute<CommandAttribute>();
                    if (attribute != null)
                    {
                        commands[attribute.command] = (CommandCallback)Delegate.CreateDelegate(typeof(CommandCallback), method);
                    }
                }
            }
        }

        /// <summary>
        /// Runs a command line such as "logger enabled true": the first word names the command, the
        /// rest are its arguments. An unknown command is logged.
        /// </summary>
        public static void Run(string commandLine)
        {
            string[] words = commandLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            Log("> " + commandLine);
            CommandCallback callback;
            if (!commands.TryGetValue(words[0], out callback))
            {
                Log("Command " + words[0] + " not found");
                return;
            }
            string[] args = new string[words.Length - 1];
            Array.Copy(words, 1, args, 0, args.Length);
            callback(args);
        }
    }
}
