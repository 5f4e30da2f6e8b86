/*
 * Once configuration is ready, activates one of two quest panels: the checklist panel if the quest
 * service returns a checklist quest, otherwise the daily panel.
 */
using UnityEngine;

namespace RalveZa
{
	public class QuestPanelSelectorMediator : ListenerMediator
	{
		[Inject]
		public QuestPanelSelectorView view { get; set; }
		[Inject]
		public IQuestService questService { get; set; }

		public QuestPanelSelectorMediator()
		{
		}

		protected override void OnConfigReady()
		{
			base.OnConfigReady();

			SelectQuestPanel();
		}

		private void SelectQuestPanel()
		{
			// Only activates a panel; neither panel is deactivated here.
			var hasChecklist = questService.GetChecklistQuest() != null;
			if (hasChecklist)
			{
				view.checklistQuestPanel.gameObject.SetActive(true);
			}
			else
			{
				view.dailyQuestPanel.gameObject.SetActive(true);
			}
		}
	}
}
