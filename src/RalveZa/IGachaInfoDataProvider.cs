/*
 * Supplies gacha info entries, loaded by Init through either a callback or a promise.
 */
using System;
using System.Collections.Generic;
using strange.extensions.promise.impl;

namespace RalveZa
{
public interface IGachaInfoDataProvider
{      
        void Init(Action completeCallback);

        List<GachaInfoVO> gachaData { get; }

        Promise<List<GachaInfoVO>> Init(); 
}
}
