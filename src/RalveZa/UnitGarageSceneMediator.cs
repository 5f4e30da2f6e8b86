
/*
 * Keeps the garage unit pads' team colors current by recoloring every pad when config becomes
 * ready and again on each user color change signal; it does nothing while the view has no pad
 * list.
 */
namespace RalveZa
{
    public class UnitGarageSceneMediator : ListenerMediator
    {
        [Inject]
        public UnitGarageSceneView view { get; set; }

        [Inject]
        public UserColorChangedSignal userColorChangedSignal { get; set; }

        protected override void RegisterListeners()
        {
            base.RegisterListeners();
            RegisterListener(userColorChangedSignal, OnUserColorChanged);
        }

        protected override void OnConfigReady()
        {
            base.OnConfigReady();
            OnUserColorChanged();
        }

        private void OnUserColorChanged()
        {
            if (view.unitPads != null)
            {
                foreach (UnitGarageUnitPadView unitPad in view.unitPads)
                {
                    unitPad.UpdateUnitTeamColor();
                }
            }
        }
    }
}
