using System.Collections.Generic;
using ZeroFormatter;

namespace RalveZa
{
    /// <summary>
    /// The product catalog as one serialized object.
    /// </summary>
    [ZeroFormattable]
    public class ProductVOList
    {
        [Index(0)]
        public virtual List<ProductVO> productList { get; set; }
    }
}
