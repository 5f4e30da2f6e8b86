/*
 * Declares StrangeIoC signals about experience and two payload classes with public fields, which
 * senders may fill directly or through constructors. The visual payload holds a GameObject. The
 * data payload holds an optional callback taking a long, an optional item list and an XP amount.
 */
using System.Collections.Generic;
using strange.extensions.signal.impl;
using UnityEngine;


namespace RalveZa {
    public class UpdateExperienceVisualParam
    {
        public UpdateExperienceVisualParam() { }

        public UpdateExperienceVisualParam(GameObject source)
        {
            this.source = source;
        }

        public GameObject source;
    }

    public class UpdateExperienceDataParam
    {
        public UpdateExperienceDataParam() { }

        /// <summary>
        /// Every argument is optional. With none given, the handler and items are null and
        /// xpToGrant is 0, the same as with the parameterless constructor.
        /// </summary>
        public UpdateExperienceDataParam(System.Action<long> onCompleteHandler = null, List<ItemVO> items = null, long xpToGrant = 0)
        {
            this.onCompleteHandler = onCompleteHandler;
            this.items = items;
            this.xpToGrant = xpToGrant;
        }

        public System.Action<long> onCompleteHandler;
        public List<ItemVO> items;
        public long xpToGrant;
    }


    public class UpdateExperienceVisualSignal : Signal<UpdateExperienceVisualParam> { }

    public class UpdateExperienceProgressSignal : Signal<long> { }

    public class UpdateLevelProgressSignal : Signal<long> { }
}
