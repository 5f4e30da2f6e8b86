using System;
using UnityEngine;

namespace RalveZa
{
	//used to store meta information about ui views in the UINavigationController
	//	 this is an analogous flow to the IPopUp/PopUpMetaData Concept
    [System.Serializable]
	public class UIViewControllerMetaData
	{
		public string name;

        public string route;
		public Component view;
        public BasePresentableView presentable;
        public Transform viewPrefab;

		public EBackButtonFunc backButtonFunc;
        public EBackButtonFunc androidBackButtonFunc;

		public UITargetContext targetContext;
		public bool isPersistent = false;

	    public string backButtonKey = "BACK";

        public bool presentImmediately = true;

        [EnumFlags]
        public InfoBarVisibilityFlags infoBarVisibility = (InfoBarVisibilityFlags)(-1);

        [EnumFlags]
        public InfoBarButtonFlags infoBarEnabledButtons = (InfoBarButtonFlags)(-1);
    }
}
