/*
 * Supplies tier data, loaded by Init through either a callback or a promise.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using strange.extensions.promise.impl;

namespace RalveZa
{
public interface ICredDataProvider
{      
        void Init(Action completeCallback);

        List<TierVO> tierData { get; }

        Promise Init(); 
}
}
