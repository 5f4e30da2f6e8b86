// Stand-in for BestHTTP's HTTPResponse: the body of a response that arrived.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public byte[] Data { get; private set; }

        public string DataAsText
        {
            get { return Data == null ? null : Encoding.UTF8.GetString(Data); }
        }

        internal HTTPResponse(byte[] data)
        {
            Data = data;
        }
    }
}
