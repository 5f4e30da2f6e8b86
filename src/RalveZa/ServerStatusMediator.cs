/*
 * Pairs a server status view (an image plus headline and text labels) with a mediator whose
 * config-ready callback is empty, so nothing here fills the view.
 */
using strange.extensions.mediation.impl;
using RalveZa;

namespace RalveZa
{
	public class ServerStatusMediator : ListenerMediator
	{
		#region Injects

		[Inject]
		public ServerStatusView view {get; set;}
		#endregion

		#region Private members
		#endregion

		#region Listener callbacks
		
		protected override void OnConfigReady()
		{

		}

		#endregion
	}

	public class ServerStatusView : View
	{
		#region Inspector
		public UITexture image;
		public LocalizedLabel headlineLabel;
		public LocalizedLabel textLabel;
		#endregion
	}
}
