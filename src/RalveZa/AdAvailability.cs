/*
 * Lists the states an ad can be in, from loading to unavailable.
 */
namespace RalveZa
{
    public enum AdAvailability
    {
        LOADING,
        INACCESSABLE,
        AVAILABLE,
        UNAVAILABLE,
    }
}
