/*
 * Defines upgrade lookup by id and two ways to initialize: one returns a promise, the other takes
 * a callback.
 */
using System;
using System.Collections.Generic;
using strange.extensions.promise.impl;

namespace RalveZa
{
	public interface IUpgradeDataProvider
	{
		UpgradeVO this[ string id ] { get; }
        Promise<List<UpgradeVO>> Init();
        void Init( Action completeCallback );
    }
}
