/*
 * Requests activation of an item by id and answers through a handler.
 */
namespace RalveZa
{
    public interface IActivateService
    {
        void RequestActivateItem(string itemId, ActivateResponseHandler onActivateResponseHandler);
    }
}
