/*
 * Binds an injected PlayerView and adds no listeners or behavior.
 */
using UnityEngine;

namespace RalveZa
{
	public class PlayerMediator : ListenerMediator
	{
		[Inject]
		public PlayerView view { get; set; }		
	}
}
