// Stand-in for the Tenjin SDK (install attribution). Attribution is not rebuilt: the calls are
// accepted and do nothing.
public class Tenjin
{
    static readonly Tenjin instance = new Tenjin();

    public static Tenjin getInstance(string apiKey)
    {
        return instance;
    }

    public void Connect()
    {
    }
}
