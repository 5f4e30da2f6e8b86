// Stand-in for BestHTTP's HTTPUrlEncodedForm (BestHTTP.Forms): fields sent as an
// application/x-www-form-urlencoded body.
using System.Collections.Generic;

namespace BestHTTP.Forms
{
    public class HTTPUrlEncodedForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }
}
