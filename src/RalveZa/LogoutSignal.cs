/*
 * Strange signal that passes an EnumAuthProvider value to its listeners.
 */
using strange.extensions.signal.impl;
using RalveZa;

namespace RalveZa
{
   public class LogoutSignal : Signal<EnumAuthProvider>  
   {	   	
   }
}
