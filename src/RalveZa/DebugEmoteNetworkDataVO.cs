/*
 * Holds one message string, set by the constructor and publicly writable.
 */
namespace RalveZa
{
    public class DebugEmoteNetworkDataVO
    {

        public string message;
    
        public DebugEmoteNetworkDataVO(string message)
        {
            this.message = message;
        }
    }
}
