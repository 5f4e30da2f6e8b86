using System;

namespace RalveZa
{
    /// <summary>
    /// implementation should be a MonoBehaviour so that it is automatically created
    /// according to our singleton paradigm.
    /// </summary>
    public interface ILocalizationDataProvider
    {
        /// <summary>
        /// Callback reports success and a string result once locale data is ready.
        /// </summary>
        void Init(Action<bool, string> localeDataComplete);
    }
}
