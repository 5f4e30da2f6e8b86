/*
 * Reasons a debug report gives; Unknown is IClientMatchDebuggerService's default.
 */
using UnityEngine;

namespace RalveZa
{
public enum DebugReportReason
{
		GotoResyncState,
		VisualSoftlock,
		IncommingResyncData,
		CrachedOnAICommand,
		CrachedOnAICalculateWeight,
		Unknown
}
}
