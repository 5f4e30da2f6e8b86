/*
 * Asks for the MATCH scene to be loaded additively by dispatching it on the load signal.
 */
using strange.extensions.command.impl;
using RalveZa;

public class LoadMatchSceneCommand : Command
{
    [Inject]
    public LoadSceneAdditiveSignal loadSceneAdditiveSignal { get; set; }

    public override void Execute()
    {
        loadSceneAdditiveSignal.Dispatch(GameScene.MATCH);
    }
}
