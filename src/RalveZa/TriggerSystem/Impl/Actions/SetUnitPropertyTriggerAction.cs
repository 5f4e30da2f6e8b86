/*
 * Overwrites one numeric field of a unit with a value supplied as text. Armor writes
 * defenseCombatFactor and HP writes hp. The text is parsed as an int. If parsing fails, an error
 * is logged and the unit stays unchanged.
 */
using System.Collections;
using RalveZa;
using RalveZa.TriggerSystem.Bridge;
using RalveZa.TriggerSystem.Impl.Actions;

namespace RalveZa.TriggerSystem.Impl.Actions {

[TriggerAction("SetUnitProperty", "Set unit property", "Unit", "Set unit property.",
    "    Set property ({1}) for({0}) unit to: ({2})")]
public class SetUnitPropertyTriggerAction : TriggerAction
{
    [TriggerParam(0, "Unit")]
    private UnitModel unitModel
    {
        get { return GetParamValue<UnitModel>(0); }
    }

    [TriggerParam(1, "property?")]
    private UnitProperty property
    {
        get { return GetParamValue<UnitProperty>(1); }
    }

    [TriggerParam(2, "value?")]
    private string newValue
    {
        get { return GetParamValue<string>(2); }
    }

    [Inject]
    public IGameObjectService<UnitModel> unitGameObjectService { get; set; }

    /// <summary>
    /// IsIntValueOk and GetIntValue both use this field. IsIntValueOk must run first, because
    /// GetIntValue only returns what the last parse stored.
    /// </summary>
    private int intNewValue;

    public override IEnumerator Execute()
    {
        // Unknown, or any value not listed in a case, matches nothing, so nothing is written and
        // nothing is logged.
        switch (property)
        {
            case UnitProperty.Armor:
                if (IsIntValueOk())
                    unitModel.defenseCombatFactor = GetIntValue();
                break;

            case UnitProperty.HP:
                if (IsIntValueOk()) 
                    unitModel.hp = GetIntValue();
                break;
        }

        yield break;
    }

    private bool IsIntValueOk()
    {
        // For example, "12" stores 12 and returns true, while "12.5" or "abc" returns false and
        // leaves the unit as it was.
        if(int.TryParse(newValue, out intNewValue)) {
            return true;
        } else {
            Logger.Error("SetUnitProperty: Parse error, can't read value");
            return false;
        }
    }

    private int GetIntValue()
    {
        return intNewValue;
    }

    public enum UnitProperty
    {
        Unknown = 0,
        Armor = 1,
        HP = 2,
    }
}

}
