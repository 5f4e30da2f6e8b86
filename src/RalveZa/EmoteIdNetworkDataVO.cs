/*
 * Holds one message string, set by the constructor and publicly writable.
 */
namespace RalveZa
{
    public class EmoteIdNetworkDataVO
    {
        public string message;
        
        public EmoteIdNetworkDataVO(string message)
        {
            this.message = message;
        }
    }
}
