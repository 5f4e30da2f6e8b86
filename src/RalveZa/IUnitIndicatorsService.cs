/*
 * Defines the per-unit indicators shown during a match. It creates and destroys indicator views,
 * then drives them for a given unit model. The displays cover damage and attack previews, attack
 * markers, shield break and regeneration, evasion, ready state, points, damage info, salvo and
 * timers.
 */
using UnityEngine;

namespace RalveZa
{
	public interface IUnitIndicatorsService
	{
		GameObject CreateUnitIndicator( UnitIndicator indicatorView );

		void DestroyUnitIndicator( UnitIndicator indicatorView );
		
		UnitIndicator GetUnitIndicator( UnitModel unitModel );

        /// <summary>
        /// Returns an IEnumerator, so it is meant to be stepped as a coroutine while it updates a
        /// unit's indicators for the given hp.
        /// </summary>
        System.Collections.IEnumerator UpdateAllIndicatorsForUnit( UnitModel unitModel, int unitHp );
		
        void SetDamagePreviewOnUnit( UnitModel unit, int damage, int armorDamage );

        void HideDamagePreviewOnUnit( UnitModel unit );

		void SetAttackIndicatorOnUnit( UnitModel unit, bool active, int damage );

        void RemoveAttackIndicatorOnUnit( UnitModel unit );

        void ShowEffectiveAttackAwesome( UnitModel unit );

        /// <summary>
        /// canCounter defaults to false and both trait counts default to zero, so callers may pass
        /// only the kill and effective flags.
        /// </summary>
        void ShowAttackPreviewIcons( UnitModel unit, bool isKillShot, bool isEffectiveShot, bool canCounter = false, int numGoodTraits = 0, int numBadTraits = 0 );

        void HideAttackPreviewIcons( UnitModel unit );

		void ShowShieldBreak( UnitModel unit, bool isEvade );

        void ShowShieldRegenerating( UnitModel unit );

        void SetShieldHighlightState( UnitModel unit, bool active );

        void TogglePointsPreview( UnitModel unit, bool visible );

		void SetUnitReadyState( UnitModel unit, bool active );

        void HideAllLifebars();

        void SetEvasionState( UnitModel unit, bool evading );

        /// <summary>
        /// isSiege and isUnCountered both default to false.
        /// </summary>
        void ShowDamageInfo(UnitModel unit, int damage, bool isSiege = false, bool isUnCountered = false);

        void ShowSalvoIndicator( UnitModel unit, int attackNumber );
        void SetTimerIndicator( UnitModel unit, int timerNumber, bool visible );
    }
}
