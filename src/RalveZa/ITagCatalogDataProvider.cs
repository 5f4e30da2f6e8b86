/*
 * Defines an enumerable tag catalog indexed by template id and initialized with a completion
 * callback.
 */
using System;
using System.Collections.Generic;

namespace RalveZa
{
	public interface ITagCatalogDataProvider : IEnumerable<TagVO>
    {
		void Init( Action completeCallback );
        TagVO this[string templateId] { get; }
	}
}
