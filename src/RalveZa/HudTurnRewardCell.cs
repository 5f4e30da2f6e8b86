/*
 * Holds a label and a presentable view for one turn reward cell, with no behaviour of its own.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	[RequireComponent(typeof(UIWidget))]
	public class HudTurnRewardCell : View 
	{
		public LocalizedLabel label;
		public BasePresentableView presentable;
	}
}
