using strange.extensions.signal.impl;

namespace RalveZa
{
		// Signal has no parameters
    public class ProfileDetailCloseSignal : Signal
    {
        
    }
}
