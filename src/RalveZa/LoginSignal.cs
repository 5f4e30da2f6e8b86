/*
 * Strange signal that passes an EnumAuthProvider value to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
   public class LoginSignal : Signal<EnumAuthProvider>  
   {	   	
   }
}
