// Stand-in for BestHTTP's logger (BestHTTP.Logger): failed requests are written to the console at
// Error level and above.
namespace BestHTTP.Logger
{
    public enum Loglevels
    {
        All,
        Information,
        Warning,
        Error,
        Exception,
        None
    }

    public class DefaultLogger
    {
        public Loglevels Level { get; set; }

        public void Error(string division, string message)
        {
            if (Level <= Loglevels.Error)
            {
                System.Console.WriteLine("[BestHTTP] " + division + ": " + message);
            }
        }
    }
}
