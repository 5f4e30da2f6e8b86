using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace RalveZa {
/*
 * This service provides an api for accessing the set of shaders in the shader_library AssetBundle.
 * 
 * The intended usage is so that the assets can all be colocated in the same bundle, and to avoid the default
 * behavior of the global Shader.Find() function which will only return a shader that is linked to a currently
 * loaded material.
 */
public class ShaderLibraryService : IShaderLibraryService
{
	#region dependencies

	[Inject]
	public IBundleService bundleService { get; set; }

	[Inject]
	public BundleServiceReadySignal bundleServiceReadySignal { get; set; }

	[Inject]
	public BundleManifestReloadedSignal bundleManifestReloadedSignal { get; set; }

	#endregion


	private Dictionary<string, Shader> shaders;
	/// <summary>
	/// This stays true after a manifest reload has cleared the dictionary, so GetShader gives no
	/// warning during a reload.
	/// </summary>
	private bool loadCompleted = false;

	[PostConstruct]
	public void PostConstruct()
	{
		shaders = new Dictionary<string, Shader>();

		if(bundleService.isReady) {
			LoadShadersFromBundle();
		} else {
			// If the bundle service is not ready yet, loading waits for its ready signal.
			bundleServiceReadySignal.AddListener(LoadShadersFromBundle);
		}

		bundleManifestReloadedSignal.AddListener(OnBundleManifestReloaded);

	}

	private void LoadShadersFromBundle()
	{
		bundleService.LoadBundle<ShaderLibraryBundle>(
			"shader_library",
			false,
			(name, shaderLib) => {
				// Distinct removes repeated references, but two different shaders with the same
				// name would still make ToDictionary throw.
				shaders = shaderLib.shaders.Where(s => s != null).Distinct().ToDictionary(s => s.name, s => s);
				loadCompleted = true;

				string shadersLoaded = string.Join("\n", shaderLib.shaders.Where(s => s != null).Select(s => s.name).ToArray());

				Logger.Debug("ShaderLibrary bundle loaded: \n" + shadersLoaded);
			},
			null);
	}

	private void OnBundleManifestReloaded()
	{
		Logger.Debug("ShaderLibraryService.OnBundleManifestReloaded");
		shaders.Clear();
		LoadShadersFromBundle();
	}

	public Shader GetShader(string name)
	{
		if(!loadCompleted) {
			Logger.Warn("Trying to find shader with ShaderLibraryService but the bundle wasn't loaded yet");
		}

		return GetShader(name, false);
	}

	public Shader GetShader(string name, bool alsoSearchInResources)
	{
		if (!loadCompleted) {
			Logger.Warn ("Trying to find shader with ShaderLibraryService but the bundle wasn't loaded yet");
		}

		Shader shader = null;
		
		// A miss falls back to Shader.Find, which only finds shaders already linked to a loaded
		// material. The alsoSearchInResources flag is not read.
		if (shaders.TryGetValue (name, out shader))
			return shader;

		shader = Shader.Find (name);
		return shader;
	}
}
}
