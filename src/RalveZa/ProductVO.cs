/*
 * Holds one catalog product for ZeroFormatter, which lays out each property by its Index number
 * rather than by its name, while JSON reading matches the property names instead.
 */
using System.Collections.Generic;
using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// A product of the catalog. Read from the catalog data as JSON or ZeroFormatter; the generated
    /// formatters override every indexed property.
    /// </summary>
    [ZeroFormattable]
    public class ProductVO
    {
        /// <summary>
        /// Index numbers must stay fixed once data is written, as renumbering or reusing one makes
        /// older binary data read into the wrong property.
        /// </summary>
        [Index(0)]
        public virtual string id { get; set; }

        [Index(1)]
        public virtual string name { get; set; }

        [Index(2)]
        public virtual string description { get; set; }

        [Index(3)]
        public virtual string image_url { get; set; }

        [Index(4)]
        public virtual List<string> tag_ids { get; set; }

        [Index(5)]
        public virtual bool deleted { get; set; }

        [Index(6)]
        public virtual List<string> related_product_ids { get; set; }

        [Index(7)]
        public virtual int pack_quantity { get; set; }

        [Index(8)]
        public virtual string conditions { get; set; }

        [Index(9)]
        public virtual string shop_entry_id { get; set; }

        [Index(10)]
        public virtual long date_created { get; set; }

        [Index(11)]
        public virtual long date_updated { get; set; }

        [Index(12)]
        public virtual long experience { get; set; }
    }
}
