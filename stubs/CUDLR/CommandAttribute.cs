// Stand-in for CUDLR's [Command] attribute: names a console command and its help text.
using System;

namespace CUDLR
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class CommandAttribute : Attribute
    {
        public readonly string command;
        public readonly string help;

        public CommandAttribute(string command, string help)
        {
            this.command = command;
            this.help = help;
        }
    }
}
