/*
 * Defines a settable dictionary of session data keyed by string.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public interface ISessionDataProvider
	{
		Dictionary<string, object> session_data { get; set; }
    }
}
