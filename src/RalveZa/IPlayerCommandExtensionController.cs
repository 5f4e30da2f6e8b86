/*
 * Sets up extensions from a string-keyed object map for a match.
 */
using System.Collections.Generic;

namespace RalveZa
{
	public interface IPlayerCommandExtensionController
	{
		void Setup(Dictionary<string, object> extensions, MatchModel match);
		void CleanUp();
	}
}
