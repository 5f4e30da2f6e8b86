/*
 * Bit flags for analytics targets: AllExternal is 14, every flag but the first, and All adds the
 * first to make 15.
 */
namespace RalveZa
{
[System.Flags]
public enum EAnalyticsRecordFilter
{
    Turbo = 1 << 0,
    Tenjin = 1 << 1,
    Facebook = 1 << 2,
    Upsight = 1 << 3,
    
    AllExternal = Tenjin | Facebook | Upsight,
    
    All = Turbo | AllExternal
}
}
