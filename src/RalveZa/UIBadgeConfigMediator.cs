/*
 * Once configuration is ready, registers the view's badge type with the badges service under this
 * object's transform and refreshes the known badges. If a layer-order component is set, it also
 * applies the view's base sorting order.
 */
using UnityEngine;

namespace RalveZa
{
	public class UIBadgeConfigMediator : ListenerMediator
	{
        [Inject]
        public UIBadgeConfigView view {get;set;}

		[Inject]
		public IBadgesService badgesService { get; set; }

	    protected override void OnConfigReady()
	    {
	        base.OnConfigReady();

            badgesService.AddBadgeToContainer(view.badgeType, transform, view);
            badgesService.UpdateKnownBadges();

            if (view.rendererLayerOrder != null) {
                view.rendererLayerOrder.SetSortingOrder(view.renderLayerOrderBase);
            }
	    }
	}
}
