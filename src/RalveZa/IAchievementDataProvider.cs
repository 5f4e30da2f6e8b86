/*
 * Provides achievements as an enumerable, loaded by Init through either a callback or a promise.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.promise.impl;

namespace RalveZa
{
    public interface IAchievementDataProvider : IEnumerable<AchievementVO>
    {      
        void Init(Action completeCallback);

        Promise<List<AchievementVO>> Init();
    }
}
