/*
 * Bundles one analytics record with the target networks as flags, a force-send choice, and its
 * message kind.
 */
namespace RalveZa
{
public struct AnalyticsRecordMessage
		{
				public AnalyticsRecord analyticsRecord;
				public EAnalyticsRecordFilter filter;
				public bool forceSend;
				public AnalyticsMessageTypeFilter typeFilter;
		}

public enum AnalyticsMessageTypeFilter
{
		LoadEvents,
		Buttons,
		Network,
		Triggers,
		SyncMode,
		Misc,
}
}
