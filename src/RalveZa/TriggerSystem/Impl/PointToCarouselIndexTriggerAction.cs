/*
 * Scrolls a UI carousel to an index. The carousel's game object is found by its trigger UI id,
 * then the tutorial service sets its scroller to the index parameter, all in one step.
 */
using System;
using System.Collections;
using RalveZa.TriggerSystem.Bridge;
using UnityEngine;

namespace RalveZa.TriggerSystem.Impl
{
	[ TriggerActionAttribute ( "FocusCarouselOnIndex", "Focus carousel on index", "UI", "Focuses a carousel to a specific index.", "    Focus on index ({1}) in ({0}) carousel." ) ]
	public class PointToCarouselIndexTriggerAction : TriggerAction
	{
		public PointToCarouselIndexTriggerAction() :
			base() { }
		
		[ Inject ] public IUITutorialService tutorialService { get; set; } 
		
		[ Inject ] public ITriggerIDService triggerIDService { get; set; }
		
		/// <summary>
		/// Both parameters are read from actionParameters directly, not through the GetParamValue
		/// helper that the other actions call.
		/// </summary>
		[ TriggerParam ( 0, "Carousel UI ID" ) ] private string carouselId { get { return actionParameters.GetParamValue <string> ( 0 ); } }
				
		[ TriggerParam ( 1, "Index" ) ] private int index { get { return actionParameters.GetParamValue <int> ( 1 ); } }
		
		public override IEnumerator Execute()
		{
			GameObject carouselObj = triggerIDService.GetWidgetByID ( carouselId );
			tutorialService.SetScrollerToIndex ( carouselObj, index );
			yield break;
		}

	}
}
