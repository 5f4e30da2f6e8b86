/*
 * Marks the shop scene visible on enable and applies its bundled material settings through the
 * shader library once. While the debug settings menu is on, they are reapplied on every enable.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace RalveZa
{
    public class ShopSceneView : View
    {
    	[Inject]
    	public IShaderLibraryService shaderLib { get; set; }

    	public bool isVisible { get; private set; }

    	private void OnEnable()
    	{
    		isVisible = true;

    		if (!shadersInitialized)
    		{
    			var goodShaders = GetComponent<BundledPrefabMaterialSettings>();
    			if (goodShaders != null)
    			{
    				goodShaders.ApplyMaterialSettings(shaderLib);
    			}

    			if (GameProperties.debugSettingsMenu != true)
    			{
    				shadersInitialized = true;
    			}
    		}
    	}

    	private bool shadersInitialized;
    }
}
