/*
 * Asks the in-app purchase service to load its products and returns without waiting for them.
 */
using strange.extensions.command.impl;

namespace RalveZa
{
    public class InitIAPCommand : Command
    {
        [Inject]
        public IIAPService iapService { get; set; }

        public override void Execute()
        {
            iapService.LoadProducts();
        }
    }
}
