/*
 * Holds the redeem state of a subscription purchase as plain fields, with no behaviour.
 */
namespace RalveZa
{
    public class SubscriptionIAPVO
    {
        public string product_entry_id;

        public int redeems_left;

        public long redeem_wait_time;

        public long last_redeemed;
    }
}
