/*
 * Holds the home menu's scene references. The mediator listens to presentableView's presented and
 * hiding events, writes tierLabel, moves the brick to playButtonBrickPosition and hides the listed
 * entry views. Both component getters look their component up on first use and cache it.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using System.Collections.Generic;

namespace RalveZa 
{

    [RequireComponent(typeof(UIWidget))]
    [RequireComponent(typeof(BasePresentableView))]
    public class HQMenuView : View 
	{

        private BasePresentableView _presentableView;
        public BasePresentableView presentableView 
        { 
            get 
            {
                if (_presentableView == null)
                {
                    _presentableView = GetComponent<BasePresentableView>();
                }
                return _presentableView;
            } 
        }
		
        private UIWidget _widget;
        public UIWidget widget 
        { 
            get 
            {
                if (_widget == null)
                {
                    _widget = GetComponent<UIWidget>();
                }
                return _widget;
            } 
        }

        public TriggerIDComponent playButtonBrickPosition;

		public LocalizedLabel credLabel;
        public LocalizedLabel tierLabel;

        /// <summary>
        /// On config ready each entry is hidden and then deactivated, so a view listed here starts
        /// off on entry.
        /// </summary>
        public List<BasePresentableView> viewsToHideOnEntry;
    }
}
