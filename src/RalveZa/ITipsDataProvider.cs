/*
 * Defines tip lookup by tab tag, after initialization with a completion callback.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public interface ITipsDataProvider
    {
		List<TipVO> GetTipsWithTab( string tag );
		void Init( Action completeCallback );
	}
}
