/*
 * Strange signal that passes a single bool flag to its listeners.
 */
using strange.extensions.signal.impl;

namespace RalveZa
{
   public class LoginProcessSignal: Signal<bool>  
   {	   	
   }
}
