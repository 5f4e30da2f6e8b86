/*
 * Mediator that only receives the injected UnitMoreInfoHandlerView.
 */
namespace RalveZa
{
	using UnityEngine;

	public class UnitMoreInfoHandlerMediator : ListenerMediator
	{
		[Inject]
		public UnitMoreInfoHandlerView view { get; set; }
	}
}
