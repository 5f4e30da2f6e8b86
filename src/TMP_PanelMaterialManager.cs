/*
 * This keeps one Instantiate'd copy of each source material for the panel it sits on. Start
 * creates copies up front for materialsUsedInPanel, and GetMaterialInstance returns the existing
 * copy or makes and stores a new one.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class TMP_PanelMaterialManager : MonoBehaviour {

    public List<Material> materialsUsedInPanel;
    public Dictionary<Material, Material> instancedMaterials = new Dictionary<Material, Material>();

	// Use this for initialization
    public void Start () {
		for(int i = 0; i < materialsUsedInPanel.Count; i++) {
            Material mat = materialsUsedInPanel[i];
            GetMaterialInstance(mat);
        }
	}
	
	public Material GetMaterialInstance (Material sourceMaterial) {
        Material instance = null;
        if(instancedMaterials.ContainsKey(sourceMaterial)) {
            instance = instancedMaterials[sourceMaterial];
        } else {
            // The first request for a source material clones it; later requests return that same
            // clone.
            instance = Instantiate(sourceMaterial);
            instancedMaterials.Add(sourceMaterial, instance);
	    }
        return instance;
	
    }
}
