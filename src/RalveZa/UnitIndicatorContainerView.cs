/*
 * Holds references to a unit's VIP icons, occupancy icon and effective-attack animator, with no
 * behavior of its own.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
	public class UnitIndicatorContainerView : View
	{
		[SerializeField]
		public GameObject vipIconEnemy;
		[SerializeField]
		public GameObject vipIcon;
		[SerializeField]
		public UISprite unitOccupancyIcon;
		[SerializeField]
		public Animator effectiveAttackAnimator;
	}
}
