using System.Collections.Generic;

namespace RalveZa
{
    /// <summary>
    /// A catalog of the game data: its entries, in the order of the data file (a JSON array).
    /// </summary>
    public class CatalogVO<T> : List<T>
    {
    }
}
