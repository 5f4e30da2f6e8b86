/*
 * Cloud key-value store: initialize it, check ready, set string, float or byte values, and request
 * a value.
 */
using UnityEngine;

namespace RalveZa
{
    public interface ICloudDataService
    {
        bool ready { get; }
        
        void Init();

		void SetString(string key, string value);

		void SetFloat (string key, float value);

		void SetBytes (string key, byte[] value);

		void RequestValue(string key);
    }
}
