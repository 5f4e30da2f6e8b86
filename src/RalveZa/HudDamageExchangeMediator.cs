/*
 * Opens and closes the damage exchange HUD in response to show and hide signals. The show handler
 * activates the panel and fills the attacker row and the defender row from the signal parameters.
 * Each row gets its own attack model, new HP, effectiveness flag and armor damage. The handler
 * then opens the view with animation, and the hide handler closes it.
 */
using UnityEngine;

namespace RalveZa
{
    public class HudDamageExchangeMediator : ListenerMediator
    {
        [Inject] public HudDamageExchangeView view { get; set; }

        [Inject] public ShowUnitDamageExchangeSignal showUnitDamageExchangeSignal { get; set; }
        [Inject] public HideUnitDamageExchangeSignal hideUnitDamageExchangeSignal { get; set; }

        // avatar
        [Inject] public IBundledTexturesLibrary bundledTextureLibrary { get; set; }

        // traits icons
        [Inject] public IUnitTraitService unitTraitService { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener<SetDamageExchangeSignalParams>(showUnitDamageExchangeSignal, OnShowDamageExchange);
            RegisterListener(hideUnitDamageExchangeSignal, OnHideDamageExchange);
        }

        private void OnShowDamageExchange(SetDamageExchangeSignalParams damageParams)
        {
            view.presentable.gameObject.SetActive(true);
            UnitModel attacker = damageParams.attackerUnit;
            AttackComponentModel attackModel = damageParams.attackModelForAttackAgainstAttacker;
            UnitModel defender = damageParams.defenderUnit;
            AttackComponentModel counterAttackModel = damageParams.attackModelForAttackAgainstDefender;

            // The attacker row takes attackModelForAttackAgainstAttacker, newAttackerHp and
            // armorDamageToAttacker, and the defender row takes the matching defender fields.
            view.attackerInfoView.SetUnit(attacker, attackModel, damageParams.newAttackerHp, damageParams.isAttackEffective, damageParams.armorDamageToAttacker);
            view.defenderInfoView.SetUnit(defender, counterAttackModel, damageParams.newDefenderHp, damageParams.isCounterAttackEffective, damageParams.armorDamageToDefender);

            view.Open();
        }

        private void OnHideDamageExchange()
        {
            view.Close();
        }
    }
}
