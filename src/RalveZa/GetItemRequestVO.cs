using System;
using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// Asks for the inventory items with the given ids, the items carrying the given tags, and the
    /// results of the given server commands (such as the currency balance).
    /// </summary>
    public class GetItemRequestVO : NetworkRequestVO<ItemResponseVO>
    {
        public List<string> item_ids;
        public List<string> tag_ids;
        public List<string> cmds;
        /// <summary>
        /// What the server should know of the client to pick what it returns, such as the data
        /// branch the manifests are asked for.
        /// </summary>
        public Dictionary<string, object> session_data = new Dictionary<string, object>();

        public GetItemRequestVO(List<string> itemIds = null, List<string> tagIds = null, List<string> cmdList = null, Action<ItemResponseVO> onSuccess = null, Action<ItemResponseVO> onFailure = null)
            : base("item/get")
        {
            item_ids = itemIds;
            tag_ids = tagIds;
            cmds = cmdList;
            this.onSuccess = onSuccess;
            this.onFailure = onFailure;
        }
    }
}
