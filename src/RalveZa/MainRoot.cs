/*
 * On Awake, keeps this root's GameObject across scene loads during play and builds and starts a
 * StrangeIoC MainContext bound to this view.
 */
namespace RalveZa
{
	using strange.extensions.context.impl;
	using UnityEngine;

	public class MainRoot : ContextView
	{
		public ScreenBlurService screenBlurService;

		public UITravelTrailsService travelTrailsService;

		public PlayerColorService playerColorService;

		public FadeToBlackService fadeToBlackService;

		public BrickView brickView;

		private SendAnalyticsRequestVO requestVO = null;

		private void Awake()
		{
			if (Application.isPlaying)
			{
				// Only applied in play mode, so the object survives scene loads.
				DontDestroyOnLoad(base.transform.gameObject);
			}
			base.context = new MainContext(this, true);
			base.context.Start();
		}
	}
}
