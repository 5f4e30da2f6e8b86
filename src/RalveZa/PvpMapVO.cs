/*
 * Minimal identifiable record that carries only an id, through IIdentifiable.
 */
namespace RalveZa
{
    public class PvpMapVO : IIdentifiable
    {
        public string id { get; set; }
    }
}
