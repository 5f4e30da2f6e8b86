/*
 * Identifies each analytics network a record can be sent to.
 */
namespace RalveZa
{
public enum EAnalyticsNetworkService
		{
				Turbo,
				Upsight,
				Tenjin,
				Facebook
		}
}
