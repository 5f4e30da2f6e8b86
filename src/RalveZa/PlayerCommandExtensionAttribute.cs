/*
 * Tags an extension class with the config key that activates it; several classes may share one id.
 */
using System;

namespace RalveZa
{
    public class PlayerCommandExtensionAttribute : Attribute, INamedAttribute
    {
        public PlayerCommandExtensionAttribute(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }
}
