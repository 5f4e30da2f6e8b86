/*
 * Plain data for a visual notification: type, headline and text, progress values and a tracking
 * event id.
 */
using UnityEngine;

namespace RalveZa
{
	public class VisualNotificationInfo
	{
		public VisualNotificationType type;
		public string headline;
		public string text;
		public int progress;
		public int maxProgress;
		public string trackEventId;
		public int oldProgress = -1;
	}
}
