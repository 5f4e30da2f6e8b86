/*
 * A cloud data service whose Init can take a PlayerPrefsCollection, or none.
 */
using UnityEngine;

namespace RalveZa
{
    public interface ICloudPlayerPrefsService : ICloudDataService
    {
        void Init(PlayerPrefsCollection playerPrefsCollection = null);
    }
}
