/*
 * Reply type of the analytics request, adding nothing to the base response.
 */
namespace RalveZa
{
    public class SendAnalyticsResponseVO : NetworkResponseVO
    {
    }
}
