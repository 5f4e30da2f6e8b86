/*
 * Serializable lists of generic, start and critical-damage effects, each list starting empty
 * rather than null.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
	[Serializable]
	public class UnitEffectSettingsVO
	{
		public List<FxInfoVO> genericEffects = new	List<FxInfoVO>();
		public List<FxInfoVO> startEffects = new List<FxInfoVO>();
		public List<DamageFxInfoVO> criticalDamagedEffects = new List<DamageFxInfoVO>();
	}
}
