/*
 * Sends a match debug report; the reason, the message and the delay are each optional.
 */
using UnityEngine;

namespace RalveZa
{
		public interface IClientMatchDebuggerService
    {
        void SendDebugReport(DebugReportReason debugReportReason = DebugReportReason.Unknown
				                     , string message = null
                             , bool delaySend = false);
    }
}
