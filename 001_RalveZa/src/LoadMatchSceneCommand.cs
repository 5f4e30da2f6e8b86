using strange.extensions.command.impl;
using TRTDUtils;

public class LoadMatchSceneCommand : Command
{
    [Inject]
    public LoadSceneAdditiveSignal loadSceneAdditiveSignal { get; set; }

    public override void Execute()
    {
        loadSceneAdditiveSignal.Dispatch(GameScene.MATCH);
    }
}
