/*
 * Turns off generic input for the MATCH_INPUT_GROUP group through the input service.
 */
using strange.extensions.command.impl;
using RalveZa;

public class DisableMatchInputCommand : Command
{
    [Inject]
    public IInputService inputService { get; set; }

    public override void Execute()
    {
        inputService.SetInputState(false, InputStateFlags.Generic, "MATCH_INPUT_GROUP");
    }
}
