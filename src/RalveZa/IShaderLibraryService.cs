/*
 * Defines shader lookup by name, plus an overload with a flag that also searches in resources.
 */
using UnityEngine;

namespace RalveZa
{
	public interface IShaderLibraryService
	{
		Shader GetShader( string name );
        Shader GetShader( string name, bool alsoSearchInResources );
	}
}
