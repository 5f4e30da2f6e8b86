/*
 * Sends a customer-support request built from the injected title and details through the network
 * service. On success it calls the caller's onSCSend callback; on failure it shows an error
 * message. The command is not retained, so these callbacks run through the closures after Execute
 * has returned.
 */
namespace RalveZa
{
    using strange.extensions.command.impl;

    public class SendCustomerSupportCommand : Command
    {
        [Inject]
        public IMessageService messageService { get; set; }

        [Inject]
        public INetworkService networkService { get; set; }

        [Inject]
        public CSSignalParams cmdParams { get; set; }


        public override void Execute()
        {
            var request = new SendCustomerSupportRequestVO();
            request.ticket_title = cmdParams.ticketTitle; //payload and response handling is done withing request VO, needs title and details to proceed
            request.ticket_details = cmdParams.ticketDetails;
            request.onSuccess = delegate(SendCustomerSupportResponseVO responseVO)
            {
                cmdParams.onSCSend();
            };
            request.onFailure = (responseVO)=> {
				// The server's return_info is preferred; the error field is shown only when
				// return_info is null.
				var message = (responseVO.return_info != null) ? responseVO.return_info : responseVO.error;
                messageService.ShowError(message, true);
            };
            networkService.ExecuteRequest<SendCustomerSupportResponseVO>(request);
        }
    }

}
