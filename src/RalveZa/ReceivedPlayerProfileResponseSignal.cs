using RalveZa;
using strange.extensions.signal.impl;


namespace RalveZa
{
    // Signals when we have received the response for our profile request
    public class ReceivedPlayerProfileResponseSignal : Signal<GetPlayerProfileResponseVO>
    {
        
    }
}
