using RalveZa.TriggerSystem;

namespace RalveZa
{
    /// <summary>
    /// One action of a trigger script: the action's id, its parameter values by slot, and its
    /// depth; an action deeper than the logic action before it is in that action's block.
    /// </summary>
    public class SwfTriggerActionVO
    {
        public string action;
        public TriggerValueVO[] @params;
        public int depth;
    }
}
