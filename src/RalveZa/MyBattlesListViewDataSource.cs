/*
 * Extends the battle data source with four members that the injector fills through their Inject
 * attributes, leaving cell building to the parent.
 */
using UnityEngine;

namespace RalveZa
{
    /// <summary>
    /// Uses the parent's cell building unchanged.
    /// </summary>
    public class MyBattlesListViewDataSource : BattlesListViewDataSource
    {
        [Inject]
        public QuickBattleCellSelected quickBattleCellSelected { get; set; }

        [Inject]
        public CustomMatchSelectedSignal customMatchSelectedSignal { get; set; }

        /// <summary>
        /// The type is an interface, so the injection binding decides which implementation is
        /// supplied.
        /// </summary>
        [Inject]
        public ICurrentMatchService currentMatchService { get; set; }

        [Inject]
        public LoginSignal loginSignal { get; set; }
    }
}
