/*
 * Defines profile data access by id or as a full list, with a key check. Initialization takes a
 * completion callback.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
    public interface ISparkProfileDataProvider
	{
        List<SparkProfileVO> GetListData();
        void Init( Action completeCallback );
        SparkProfileVO this[ string profileId ] { get; }
		bool ContainsKey( string profileId );
    }
}
