/*
 * Asks the atlas replacement service to replace all atlases.
 */
namespace RalveZa
{
    using strange.extensions.command.impl;

    public class ReplaceAllAtlasesCommand : Command
    {
        [Inject]
        public IAtlasReplacementService atlasReplacementService { get; set; }

        public override void Execute()
        {
            atlasReplacementService.ReplaceAllAtlases();
        }
    }
}
