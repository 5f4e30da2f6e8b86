/*
 * Serializable death settings: the death effect, its cutoff time, and the unit's fade-out timing
 * and speed.
 */
using System;

namespace RalveZa
{
	[Serializable]
	public class UnitDeathSettingsVO
	{
		public FxInfoVO  	deathFX;			
		public float 		deathFxCutoffTime;			
		public float 		unitFadeoutTimeBeforeDeathAnimEnds = .5f;
		public float 		unitFadeoutSpeed = 1f;		
	}
}
