/*
 * Registers a UI trigger action for focusing a carousel item whose run ends in the same frame it
 * starts, leaving every carousel as it is.
 */
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl {
	[TriggerActionAttribute("FocusCarouselOnItem", "Focus carousel on item", "UI",
		"Focuses a carousel to a specific item.",
		"    Focus ({1}) item in the ({0}) carousel.")]
	public class FocusCarouselOnItemTriggerAction : TriggerAction
	{
		#pragma warning disable 0649
		[Inject] public IUITutorialService tutorialService { get; set; }
		[Inject] public ITriggerIDService triggerIDService { get; set; }
		
		/// <summary>
		/// These getters read through actionParameters instead of calling GetParamValue on the
		/// action itself; index 0 holds the carousel id and index 1 the item id.
		/// </summary>
		private string carouselId
		{
			[TriggerParam(0, "Carousel UI ID")]
			get { return actionParameters.GetParamValue<string>(0); }
		}

		private string uiId
		{
			[TriggerParam(1, "UI ID")]
			get { return actionParameters.GetParamValue<string>(1); }
		}

		/// <summary>
		/// Does nothing but log an error; the carousel and UI ID parameters are never read.
		/// </summary>
		public override IEnumerator Execute()
		{
			Logger.Error("Unit inventory no longer scrolls horizontally to focus on a unit");
			yield break;
		}
	}
}
