/*
 * Fills in missing local PlayerPrefs from cloud storage. After a successful cloud init, each
 * default key in the supplied collection that is absent locally is recorded by its type and
 * requested from the cloud. When a value for a recorded key arrives, it is written to PlayerPrefs
 * with the matching type and then dispatched through the base class. Init must run before either
 * callback, because the tracking lists are created there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalveZa
{
    public class CloudPlayerPrefsService : CloudDataService, ICloudPlayerPrefsService
    {
        PlayerPrefsCollection prefsCollection;
        List<PlayerPrefsString> strings;
        List<PlayerPrefsInt> ints;
        List<PlayerPrefsFloat> floats;

        /// <summary>
        /// A null collection means nothing is requested. Calling Init again discards any keys still
        /// being waited on.
        /// </summary>
        public void Init(PlayerPrefsCollection prefsCollection = null)
        {
            this.prefsCollection = prefsCollection;
            strings = new List<PlayerPrefsString>();
            ints = new List<PlayerPrefsInt>();
            floats = new List<PlayerPrefsFloat>();
            base.Init();
        }

        protected override void OnCloudInitAction(SA.Common.Models.Result result)
        {
            base.OnCloudInitAction(result);
            // Keys already present locally are neither tracked nor requested, so existing local
            // values are left alone in this pass.
            if (result.IsSucceeded && prefsCollection != null)
            {
                foreach (var prefString in prefsCollection.strings)
                {
                    if (!PlayerPrefs.HasKey(prefString.key))
                    {
                        strings.Add(prefString);
                        RequestValue(prefString.key);
                    }
                }
                foreach (var prefInt in prefsCollection.ints)
                {
                    if (!PlayerPrefs.HasKey(prefInt.key))
                    {
                        ints.Add(prefInt);
                        RequestValue(prefInt.key);
                    }
                }
                foreach (var prefFloat in prefsCollection.floats)
                {
                    if (!PlayerPrefs.HasKey(prefFloat.key))
                    {
                        floats.Add(prefFloat);
                        RequestValue(prefFloat.key);
                    }
                }
            }
        }

        protected override void OnCloudDataReceivedAction(iCloudData data)
        {
            if (!data.IsEmpty)
            {
                // Lists are searched in the order strings, ints, floats; the first match decides
                // the type and ends the search. Data for untracked keys is ignored and not
                // dispatched.
                foreach (var prefString in strings)
                {
                    if (data.key == prefString.key)
                    {
                        PlayerPrefs.SetString(data.key, data.stringValue);
                        base.OnCloudDataReceivedAction(data);
                        return;
                    }
                }
                foreach (var prefInt in ints)
                {
                    if (data.key == prefInt.key)
                    {
                        // Cloud numbers arrive as floats and are truncated toward zero, so 3.9
                        // becomes 3.
                        PlayerPrefs.SetInt(data.key, (int)data.floatValue);
                        base.OnCloudDataReceivedAction(data);
                        return;
                    }
                }
                foreach (var prefFloat in floats)
                {
                    if (data.key == prefFloat.key)
                    {
                        PlayerPrefs.SetFloat(data.key, data.floatValue);
                        base.OnCloudDataReceivedAction(data);
                        return;
                    }
                }
            }
        }
    }
}
