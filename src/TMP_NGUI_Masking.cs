/*
 * This applies an NGUI panel's clip rectangle as a soft mask on a TextMeshPro material. A static
 * library gives every component one shared material instance per material name and panel, with a
 * use count. On Start, TMP_NGUI_Masking turns the panel clip into world-space mask values,
 * registers with the library, which swaps the renderer onto the shared instance, and then writes
 * the mask keywords and values into that instance. OnDestroy unregisters, and the library drops an
 * entry when its count reaches zero. TMP_MaterialInstanced supplies the renderer, library id,
 * registration flag and instance key the library works with.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

[RequireComponent(typeof(TextMeshPro))]
public class TMP_NGUI_Masking : TMP_MaterialInstanced {

    private UIPanel m_parentUIPanel;
	private Transform m_transform;

    void Start() {

        // Without a parent panel nothing is registered and the renderer keeps its material.
        m_parentUIPanel = gameObject.GetComponentInParent<UIPanel>();
		m_transform = transform;
		m_sharedMaterial = TMPRenderer.sharedMaterial;

        if (m_parentUIPanel == null) {
            return;
        }

		// lossyScale converts panel-space sizes into world units.
		Vector3 lossyScale = m_transform.lossyScale;
        Vector3 panelWorldPosition = m_parentUIPanel.transform.position;
        // Only the size of baseClipRegion is halved before scaling; the centre offset is kept.
        Vector4 panelClipRegion = Vector4.Scale(m_parentUIPanel.baseClipRegion, new Vector4(1f, 1f, 0.5f, 0.5f));
        
        // The centre offset is scaled and moved by the panel's world position; the half-size is
        // only scaled. Example: clip (10, 0, 200, 100), scale 0.01, panel at (1, 2) gives (1.1, 2,
        // 1, 0.5).
        Vector4 maskCoord = new Vector4(panelClipRegion.x * lossyScale.x + panelWorldPosition.x, panelClipRegion.y * lossyScale.y + panelWorldPosition.y, panelClipRegion.z * lossyScale.x, panelClipRegion.w * lossyScale.y);
        
        Debug.Log("Clip Region: " + maskCoord);
        // Softness goes through the same panel-to-world scaling as the mask size.
        float softX = m_parentUIPanel.clipSoftness.x * lossyScale.x;
        float softY = m_parentUIPanel.clipSoftness.y * lossyScale.y;

        // Registration hands the renderer an instanced copy shared by every component whose
        // material has the same name and whose parent panel is the same.
        TMP_SceneMaterialInstanceLibrary.RegisterMaterial(this);
        // Read again because registration replaced the renderer's material with the shared
        // instance.
        m_sharedMaterial = TMPRenderer.sharedMaterial;

        // Materials whose shader has no mask coordinates are left unmasked but are still
        // registered above.
        if (m_sharedMaterial.HasProperty(ShaderUtilities.ID_MaskCoord)) {

            // Soft masking is turned on and the other two mask modes are turned off.
            m_sharedMaterial.EnableKeyword("MASK_SOFT");

            m_sharedMaterial.DisableKeyword("MASK_HARD");
            m_sharedMaterial.DisableKeyword("MASK_OFF");

            // This writes into the shared instance, so every renderer registered under the same
            // key sees these values.
            m_sharedMaterial.SetVector(ShaderUtilities.ID_MaskCoord, maskCoord);
            m_sharedMaterial.SetFloat(ShaderUtilities.ID_MaskSoftnessX, softX);
            m_sharedMaterial.SetFloat(ShaderUtilities.ID_MaskSoftnessY, softY);
        }


    }

    private void OnDestroy() {
        // Only components that completed registration hold a use count to release.
        if (instancedRegistered) {
            TMP_SceneMaterialInstanceLibrary.UnregisterMaterial(this);
        }
    }

    /// <summary>
    /// Returns a key for the parent panel, so instances under the same panel report the same key.
    /// </summary>
    public override string GetInstanceKey() {
        // The key relies on m_parentUIPanel, which Start checks for null before registering.
        return TMP_MaterialConstants.PANEL + m_parentUIPanel.GetInstanceID();
    }
}

public abstract class TMP_MaterialInstanced : MonoBehaviour {

    protected Renderer m_renderer;

    /// <summary>
    /// The renderer is looked up on first access and cached.
    /// </summary>
    public Renderer TMPRenderer {
        get {
            if (m_renderer == null) {
                m_renderer = GetComponent<Renderer>();
            }
            return m_renderer;
        }
    }

    protected Material m_sharedMaterial;

    /// <summary>
    /// Set at registration and used at unregistration to find the library entry.
    /// </summary>
    public string libraryId;
    public bool instancedRegistered;

    public abstract string GetInstanceKey();
}

public class TMP_MaterialConstants {
    public const string SCENE = "_Scene";
    public const string PANEL = "_Panel";
}


public class TMP_SceneMaterialInstanceLibrary {
    /// <summary>
    /// Keyed by material name, instance key and suffix, so all renderers using same-named materials
    /// with the same instance key share one instance and a use count.
    /// </summary>
    private static Dictionary<string, MaterialsUseCountPair> materialsInUse = new Dictionary<string, MaterialsUseCountPair>();
    private const string MATERIAL_INSTANCE_SUFFIX = " (Instanced)";

    private class MaterialsUseCountPair {
        public int useCount;
        public Material material;
    }

    public static void RegisterMaterial(TMP_MaterialInstanced tmpMaskedComponent) {
        // A component that is already registered is not counted twice.
        if (tmpMaskedComponent != null && tmpMaskedComponent.instancedRegistered) {
            return;
        }
        Renderer renderer = tmpMaskedComponent.TMPRenderer;
        Debug.Log("Processing material with name: " + renderer.sharedMaterial.name + " on GameObject: " + tmpMaskedComponent.gameObject);
        // Example: material "Font SDF" under panel id 1234 gives the key "Font SDF_Panel1234
        // (Instanced)".
        string materialInstanceName = renderer.sharedMaterial.name + tmpMaskedComponent.GetInstanceKey() + MATERIAL_INSTANCE_SUFFIX;
        if (materialsInUse.ContainsKey(materialInstanceName)) {
            MaterialsUseCountPair useCount = materialsInUse[materialInstanceName];
            if (useCount.material == null) {
                // If the stored instance has been destroyed, reading renderer.material makes a
                // fresh copy for this renderer, and that copy becomes the shared instance.
                Material materialInstance = useCount.material = renderer.material;
                renderer.material = materialInstance;
            }
            else {
                Material materialInstance = useCount.material;
                // Puts this renderer on the instance already shared under this key.
                renderer.material = materialInstance;
            }
            useCount.useCount++;
            tmpMaskedComponent.libraryId = materialInstanceName;
        }
        else {
            // The first registrant's own copy of the material becomes the shared instance, with a
            // count of 1.
            MaterialsUseCountPair useCount = new MaterialsUseCountPair();
            useCount.useCount = 1;
            useCount.material = renderer.material;
            Debug.Log("Adding material with name : " + renderer.sharedMaterial.name);
            materialsInUse.Add(materialInstanceName, useCount);
            renderer.material = useCount.material;
            tmpMaskedComponent.libraryId = materialInstanceName;
        }
        tmpMaskedComponent.instancedRegistered = true;
    }


    public static void UnregisterMaterial(TMP_NGUI_Masking tmpMaskedComponent) {
        if (tmpMaskedComponent == null || (tmpMaskedComponent != null && !tmpMaskedComponent.instancedRegistered)) {
            return;
        }
        MaterialsUseCountPair useCount = null;
        string materialName = tmpMaskedComponent.libraryId;
        if (materialsInUse.TryGetValue(materialName, out useCount)) {
            // At zero only the dictionary entry is removed, so the next registrant creates a new
            // instance.
            useCount.useCount--;
            if (useCount.useCount == 0) {
                materialsInUse.Remove(materialName);
            }
        }
    }
}
