/*
 * Abstract base for action components. ToString prints id, type, name and value in brackets.
 */
namespace RalveZa
{
    public abstract class ActionComponentVO : ComponentVO
    {
        protected ActionComponentVO()
        {
        }

        public override string ToString()
        {
            return "[" + id + " : " + type + " : " + name + " : " + value + "]";
        }
    }
}
