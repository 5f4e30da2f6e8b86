/*
 * On Awake, anchors this widget to the container content view's game object, keeping its current
 * absolute anchor offsets, before the base View's Awake runs.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	[RequireComponent(typeof(UIWidget))]
	public class BattleTypeMenuView : View
	{
		public MultiplayerBattleButtonView multiplayerBattleButton;
		
		protected override void Awake()
		{
			var widget = GetComponent<UIWidget>();
			var gobj = UIPrefabDataBase.ViewByViewId(ViewId.CONTAINER_CONTENT).view.gameObject;
			
			widget.SetAnchor(gobj, widget.leftAnchor.absolute, widget.bottomAnchor.absolute,
				widget.rightAnchor.absolute, widget.topAnchor.absolute);
			base.Awake();
		}
	}
}
