/*
 * Builds attachment models from attachment data looked up by id. Each model gets the component
 * factory so it can build its own parts. An unknown id is logged and returns null instead of
 * throwing.
 */
namespace RalveZa
{
    public class AttachmentFactory : IAttachmentFactory
    {
        [Inject] public IAttachmentDataProvider attachmentDataProvider { get; set; }
        [Inject] public IComponentFactory componentFactory { get; set; }
        
        public AttachmentFactory()
        {}
        
        public AttachmentModel CreateAttachment(string attachmentId)
        {
            if (attachmentDataProvider.ContainsKey(attachmentId))
            {
                return new AttachmentModel(attachmentDataProvider[attachmentId], componentFactory);
            }
                        
            BattleCoreLogger.Error("CreateAttachment : could not find attachment for id : " + attachmentId);
            return null;
        }
    }
}
