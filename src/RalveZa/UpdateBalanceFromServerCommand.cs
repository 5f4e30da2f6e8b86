/*
 * Requests the currency balance from the server. On a successful response with at least one item,
 * it dispatches UpdateBalanceSignal with those items and false as the second argument. A failure
 * is only logged.
 */
using System.Collections.Generic;
using strange.extensions.command.impl;

namespace RalveZa
{
    public class UpdateBalanceFromServerCommand : Command
    {
        [Inject]
        public INetworkService networkService { get; set; }
        [Inject]
        public UpdateBalanceSignal updateBalanceSignal { get; set; }

        /// <summary>
        /// Static command list shared by every instance; it names the currency-balance request.
        /// </summary>
        private static List<string> currencyBallanceCmd = new List<string> { "currency-balance" };

        public override void Execute()
        {

            GetItemRequestVO req = new GetItemRequestVO(cmdList: currencyBallanceCmd);
            req.onSuccess = delegate (ItemResponseVO responseVO)
            {
                // A null or empty item list is ignored, so the current balances stay as they are.
                if (responseVO.items != null && responseVO.items.Count > 0)
                {
                    updateBalanceSignal.Dispatch(responseVO.items, false);
                }
            };
            req.onFailure = delegate (ItemResponseVO responseVO)
            {
                Logger.Error("ERROR: Could not UpdateBalanceFromServer!");
            };

            networkService.ExecuteRequest(req);
        }
    }
}
