// Stand-in for the Upsight SDK (analytics and marketing service, not rebuilt): init is accepted and does
// nothing.
public static class Upsight
{
    public static void init()
    {
    }
}
