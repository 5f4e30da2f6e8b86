// Stand-in for the Tapdaq SDK's settings asset (TDSettings, loaded from Resources/Tapdaq) and its
// placement tags, one a type of ad. None is configured here.
using System.Collections.Generic;
using UnityEngine;

namespace Tapdaq
{
    public class TDSettings : ScriptableObject
    {
        public TDAdTags tags = new TDAdTags();
    }

    public class TDAdTags
    {
        public List<string> tags = new List<string>();
        readonly Dictionary<TDAdType, string> tagsByType = new Dictionary<TDAdType, string>();

        public Dictionary<TDAdType, string> GetTags()
        {
            return tagsByType;
        }
    }
}
