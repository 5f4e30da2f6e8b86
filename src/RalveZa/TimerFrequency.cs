/*
 * Timer units stored as a byte: seconds, minutes or hours.
 */
namespace RalveZa
{
    public enum TimerFrequency : byte
    {
        Seconds,
        Minutes,
        Hours
    }
}
