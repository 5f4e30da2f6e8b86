/*
 * Stores the HUD player container passed to Init; the property stays null until Init runs.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class PlayerView : View 
	{
		public HudPlayerContainerView hudPlayerView { get; private set; }

		public void Init(HudPlayerContainerView hudPlayerView)
		{
			this.hudPlayerView = hudPlayerView;
		}
	}
}
