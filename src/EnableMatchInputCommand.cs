/*
 * Turns generic input back on for the MATCH_INPUT_GROUP group, the same group that
 * DisableMatchInputCommand turns off.
 */
using strange.extensions.command.impl;
using RalveZa;

public class EnableMatchInputCommand : Command
{
    [Inject]
    public IInputService inputService { get; set; }

    public override void Execute()
    {
        inputService.SetInputState(true, InputStateFlags.Generic, "MATCH_INPUT_GROUP");
    }
}
