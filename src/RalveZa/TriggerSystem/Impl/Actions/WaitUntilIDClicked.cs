/*
 * Wait action that supplies its base class with a target UI ID and an exclusive flag, both read
 * from trigger parameters.
 */
using RalveZa.TriggerSystem.Bridge;

namespace RalveZa.TriggerSystem.Impl.Actions
{
    [TriggerAction("WaitUntilIDClicked", "Wait until ID clicked", "UI", "Wait until ID clicked", "    Wait until UI with ID ({0}) is clicked. Disable all other inputs: ({1}).")]
    public class WaitUntilIDClicked : BaseWaitUntilIDClicked
    {
        [TriggerParam(0, "UI ID")]
        string uiId
        {
            get {return GetParamValue<string>(0); }
        }

        [TriggerParam(1, "EXCLUSIVE")]
        override protected bool exclusive
        {
            get { return GetParamValue<bool>(1); }
        }
            
        /// <summary>
        /// Plain string equality, so the check is case-sensitive and a null uiId matches only a
        /// null id.
        /// </summary>
        override protected bool IsCorrectID(string id)
        {
            return id == uiId;
        }
    }
}
