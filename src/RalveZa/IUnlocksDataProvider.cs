/*
 * Defines feature unlock data lookup by tag, initialized with a completion callback.
 */
using System;

namespace RalveZa
{
	public interface IUnlocksDataProvider
	{
		FeatureUnlocksVO this[ string tag ] { get; }
		void Init( Action completeCallback );
	}
}
