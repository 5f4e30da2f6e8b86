/*
 * Signal carrying a unit model and a bool flag.
 */
namespace RalveZa
{
    public class UnitFinishedAllMovesSignal : strange.extensions.signal.impl.Signal<UnitModel, bool>
    {
    }
}
