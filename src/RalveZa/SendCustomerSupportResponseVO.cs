/*
 * Reply type of the support ticket request; it adds no fields.
 */
namespace RalveZa
{
    public class SendCustomerSupportResponseVO : NetworkResponseVO
    {
    }
}
