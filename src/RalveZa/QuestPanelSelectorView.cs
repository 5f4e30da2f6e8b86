/*
 * Holds the two quest panel objects that the selector mediator chooses between.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace RalveZa
{
	public class QuestPanelSelectorView : View
	{
		public GameObject dailyQuestPanel;
		public GameObject checklistQuestPanel;
	}
}
