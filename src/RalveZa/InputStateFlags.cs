/*
 * Gives each input state a distinct bit value; All ORs the five together into 31.
 */
namespace RalveZa
{
    public enum InputStateFlags
    {
        None = 0,
        Ftue = 1,
        Generic = 2,
        Navigation = 4,
        PlayerController = 8,
        Animation = 16,
        All = Ftue | Generic | Navigation | PlayerController | Animation,
    }
}
