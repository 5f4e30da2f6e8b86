using UnityEngine;

/**
 * AnimatedMaterial
 * Simplest example of a material being controlled by a UITexture
 */
[RequireComponent(typeof(UITexture))]
[ExecuteInEditMode]
public class AnimatedMaterial : MonoBehaviour
{
    public bool useUniqueMaterialInstance = true;
    public Material sharedMaterial;

    [SerializeField, HideInInspector]
    private string[] floatPropNames;
    [SerializeField, HideInInspector]
    private string[] vectorPropNames;

    //===

    public UITexture uiTexture { get; private set; }
    private Material uniqueMaterial;

    // Use this for initialization
    void Awake()
    {
		// Copies the float and vector properties named in floatPropNames and vectorPropNames from
		// the hidden Renderer's property block onto the UITexture's draw-call material.
		uiTexture = GetComponent<UITexture>();

        // this is a shared material and can cause us to explode since we have lots of instances. 
        if (sharedMaterial == null)
            sharedMaterial = uiTexture.material;

		// A Renderer is required as the source of that property block. It is kept disabled so only
		// the UITexture draws.
		if (GetComponent<Renderer>() == null)
		{
			this.gameObject.AddComponent<MeshRenderer>();
		}
		GetComponent<Renderer>().enabled = false;
		GetComponent<Renderer>().hideFlags = HideFlags.NotEditable;
		GetComponent<Renderer>().sharedMaterial = sharedMaterial;

        UpdateMaterial();
    }

    void OnEnable()
    {
        // Delay until OnEnable since the parentSprite etc may be changed after initial instantiation
        // This is required for skins to be changed at runtime
        if (useUniqueMaterialInstance)
        {
            if (uniqueMaterial == null)
            {
                // One copy per component, so per-instance values do not reach other users of
                // sharedMaterial. It is reused across enables until OnDisable destroys it.
                uniqueMaterial = new Material(sharedMaterial);
                uniqueMaterial.name += " (Instance)";
            }

            // Keywords are copied again on every enable to follow the shared material.
            uniqueMaterial.shaderKeywords = sharedMaterial.shaderKeywords;
            uiTexture.material = uniqueMaterial;
            GetComponent<Renderer>().sharedMaterial = uniqueMaterial;
        }
        else
        {
            uiTexture.material = sharedMaterial;
            GetComponent<Renderer>().sharedMaterial = sharedMaterial;
        }
        uiTexture.enabled = true;
        GetComponent<Renderer>().enabled = false;
        GetComponent<Renderer>().hideFlags = HideFlags.NotEditable;
    }

    void Start()
    {
        GetComponent<Renderer>().enabled = false;
        GetComponent<Renderer>().hideFlags = HideFlags.NotEditable;

        UpdateMaterial();
    }

    void OnDisable()
    {
        uiTexture.enabled = false;
        // Released before the instance below is destroyed.
        uiTexture.material = null;
        

        GetComponent<Renderer>().enabled = false;
        if (uniqueMaterial != null)
        {
            GetComponent<Renderer>().sharedMaterial = sharedMaterial;
            // In edit mode the instance is only dropped, not destroyed.
            if (Application.isPlaying)
            {
                DestroyImmediate(uniqueMaterial);
            }
            uniqueMaterial = null;
        }     
    }
    
    // Update is called once per frame
    void Update()
    {
        UpdateMaterial(); 
    }

    private void UpdateMaterial ()
    {
        // drawCall is null until NGUI has built one, so there is nothing to write to yet.
        if (!uiTexture.enabled || uiTexture.drawCall == null)
            return;

        UpdateMaterialFromCurrentRendererMaterial(uiTexture.drawCall.dynamicMaterial);
    }

	// only uses the renderers so the range is associated with the texture?
    public void UpdateMaterialFromCurrentRendererMaterial(Material targetToUpdate)
    {
        MaterialPropertyBlock propertyBlock = new MaterialPropertyBlock();

        GetComponent<Renderer>().GetPropertyBlock(propertyBlock);


        foreach (var propName in this.floatPropNames)
        {
            targetToUpdate.SetFloat(propName, propertyBlock.GetFloat(propName));
        }

        foreach (var propName in this.vectorPropNames)
        {
            targetToUpdate.SetVector(propName, propertyBlock.GetVector(propName));
        }
    }
}
