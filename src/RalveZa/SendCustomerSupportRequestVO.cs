/*
 * Request for the support/ticket endpoint; the constructor takes no arguments, so callers fill the
 * title and details afterwards.
 */
namespace RalveZa
{
    /// <summary>
    /// Opens a support ticket.
    /// </summary>
    public class SendCustomerSupportRequestVO : NetworkRequestVO<SendCustomerSupportResponseVO>
    {
        public string ticket_title;
        public string ticket_details;

        public SendCustomerSupportRequestVO()
            : base("support/ticket")
        {
        }
    }
}
