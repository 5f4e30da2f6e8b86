// Stand-in for BestHTTP's HTTPProxy: the address of the proxy that HTTPManager sends through.
using System;

namespace BestHTTP
{
    public class HTTPProxy
    {
        public Uri Address { get; private set; }

        public HTTPProxy(Uri address)
        {
            Address = address;
        }
    }
}
