/*
 * Drives a 3D scene of tier planets in which the camera, its look target and each planet follow
 * damped springs toward destination points every frame, and tier lines fade toward a target alpha.
 * DiveIntoPlanet moves the camera to one planet and pushes the others away, while ReturnFromPlanet
 * restores the home layout. OnEnable snaps everything back to that layout without animation, and
 * posOfTier maps a planet onto the UI camera.
 */
namespace RalveZa {
  using strange.extensions.mediation.impl;
  using UnityEngine;
  using Klak.VectorMath;

  public class ProgressionSceneView : View {
    //Services
    [Inject]
    public IShaderLibraryService shaderLib { get; set; }
    
    public bool isVisible {get; private set;}

    #pragma warning disable 649 // disable "never assigned to" warning - fields are assigned in the Inspector

    public Camera progressionSceneCamera;
    public Transform cameraTarget;
    public Transform cameraPos;

    public Transform linesParent;
    public Transform[] tierLines;
    public Transform[] tierObjects;
    /// <summary>
    /// Indexed like tierObjects; each entry is added to that planet's position to give the camera
    /// target on a dive.
    /// </summary>
    public Vector3[] cameraOffsets;

    public MeshRenderer[] planetRenderers;
    [Range(0,1)]
    public float lockedPlanetShading = 0;
    /// <summary>
    /// These arrays and planetFX are sized to tierObjects in Awake and share its indices.
    /// </summary>
    private Vector3[] tierObjectInitialPositions;
    private Vector3[] tierObjectDestinations;
    private DTweenVector3[] tierObjectPositions;

    private PlanetFXController[] planetFX;

    public int testPlanetIndex = 0;

    private bool shadersInitialized = false;

    #pragma warning restore 649

    [Range(0f,10f)]
    public float cameraSpringOmega = 6f;

    [Range(0f,10f)]
    public float cameraTargetSpringOmega = 10f;

    [Range(0f,10f)]
    public float planetSpringOmega = 8f;

    [Range(0f,10f)]
    public float lineFadeOmega = 8f;

    private Vector3 cameraInitialPos;
    private Vector3 cameraTargetInitialPos;

    public float cameraDistance = 0.5f;
    private Vector3 cameraDestination;
    private Vector3 cameraTargetDestination;
    private DTweenVector3 cameraSpring;
    private DTweenVector3 cameraTargetSpring;

    private float lineTargetAlpha;
    private DTween lineAlpha;

    protected override void Awake() {
      base.Awake();

      // Initial transforms are captured once here and serve as both the first destinations and the
      // home positions restored later.
      cameraDestination = cameraInitialPos = cameraPos.position;
      cameraTargetDestination = cameraTargetInitialPos = cameraTarget.position;

      cameraSpring = new DTweenVector3(cameraDestination, cameraSpringOmega);
      cameraTargetSpring = new DTweenVector3(cameraTargetDestination, cameraTargetSpringOmega);

      tierObjectInitialPositions = new Vector3[tierObjects.Length];
      tierObjectDestinations = new Vector3[tierObjects.Length];
      tierObjectPositions = new DTweenVector3[tierObjects.Length];
      planetFX = new PlanetFXController[tierObjects.Length];
      for(int i = 0; i < tierObjects.Length; i ++) {
        tierObjectDestinations[i] = tierObjectInitialPositions[i] = tierObjects[i].position;
        tierObjectPositions[i] = new DTweenVector3(tierObjects[i].position, planetSpringOmega);
        planetFX[i] = tierObjects[i].GetComponentInChildren<PlanetFXController>();
      }

      lineTargetAlpha = 0.5f;
      lineAlpha = new DTween(0, lineFadeOmega);
    }

    void OnEnable() {
      isVisible=true;
      if(!shadersInitialized) {
        BundledPrefabMaterialSettings bundleMatSettings = GetComponent<BundledPrefabMaterialSettings>();
        if( bundleMatSettings!=null ){
          bundleMatSettings.ApplyMaterialSettings(shaderLib);
        }
        // With the debug menu on, the flag stays false, so the material settings are reapplied on
        // every enable.
        if(!GameProperties.debugSettingsMenu) { //if settings menu debug toggle is on, keep updating the shader config in case we change it on the fly
          shadersInitialized = true;
        }
      }

      // Snapping position and zeroing velocity restarts the scene in its home layout with no
      // spring motion left over from an earlier dive.
      cameraSpring.position = cameraDestination = cameraInitialPos;
      cameraSpring.velocity = Vector3.zero;
      
      cameraTargetSpring.position = cameraTargetDestination = cameraTargetInitialPos;
      cameraTargetSpring.velocity = Vector3.zero;

      for(int i = 0; i < tierObjects.Length; i ++) {
        tierObjectPositions[i].position = tierObjectDestinations[i] = tierObjectInitialPositions[i];
        tierObjectPositions[i].velocity = Vector3.zero;
      }
    }

    void Update() {
      // Omegas are copied each frame so inspector changes take effect while running.
      cameraSpring.omega = cameraSpringOmega;
      cameraTargetSpring.omega = cameraTargetSpringOmega;

      cameraSpring.Step(cameraDestination, Time.deltaTime);
      cameraTargetSpring.Step(cameraTargetDestination, Time.deltaTime);

      cameraPos.position = cameraSpring;
      cameraTarget.position = cameraTargetSpring;

      lineAlpha.omega = lineFadeOmega;
      lineAlpha.Step(lineTargetAlpha, Time.deltaTime);

      for(int i = 0; i < tierObjects.Length; i ++) {
        tierObjectPositions[i].omega = planetSpringOmega;
        tierObjectPositions[i].Step(tierObjectDestinations[i], Time.deltaTime);
        tierObjects[i].position = tierObjectPositions[i];

        // tierLines may be shorter than tierObjects, so only matching indices get a line color.
        if(i < tierLines.Length) {
          Color c = Color.white;

          c.a = lineAlpha;

          tierLines[i].GetComponent<LineRenderer>().SetColors(c, c);
        }
      }
    }
    /// <summary>
    /// Projects the planet into the progression camera's viewport, then back out through the UI
    /// camera at the same viewport depth, giving a UI world point over the planet.
    /// </summary>
    public Vector3 posOfTier(int index) {
        Camera cam = UISceneRoot.instance.uiCamera.GetComponent<Camera>();

        Vector3 clipSpaceProgressPos = progressionSceneCamera.WorldToViewportPoint(tierObjects[index].position);
        Vector3 	worldSpaceProgressPos = cam.GetComponent<Camera>().ViewportToWorldPoint(clipSpaceProgressPos);

    	return worldSpaceProgressPos;
    }

    public void ShowLinesUpToIndex(int index) {
      lineTargetAlpha = 0.5f;

      for(int i = 0; i < tierLines.Length; i ++) {
        if(tierLines[i] != null ){
          tierLines[i].gameObject.SetActive(i < index);
        }
      }

      for(int i = 0; i < planetRenderers.Length; i ++) {
        for(int j = 0; j < planetRenderers[i].materials.Length; j ++) {
          planetRenderers[i].materials[j].SetFloat("_ColorStrength", i <= index ? 1 : lockedPlanetShading);
        }
      }
    }
    
    [ContextMenu("Test Dive Into Planet")]
    public void TestDiveIntoPlanet() {
      DiveIntoPlanet(testPlanetIndex);
    }

    [ContextMenu("Test Return From Planet")]
    public void TestReturnFromPlanet() {
      ReturnFromPlanet();
    }

    public void DiveIntoPlanet(int index) {
      cameraTargetDestination = tierObjects[index].position + cameraOffsets[index];
      // Camera sits cameraDistance along world +z from its look target, 0.5 units by default.
      cameraDestination = cameraTargetDestination + new Vector3(0, 0, cameraDistance);

      planetFX[index].SetSelection(true);

      for(int i = 0; i < tierObjects.Length; i ++) {
        if(i == index) {
          continue;
        }

        Vector3 dir = tierObjects[i].position - tierObjects[index].position;

        // Each other planet is pushed 2 units from its home position along its direction from the
        // chosen one, measured from current positions, e.g. a planet at (3,4,0) relative to one at
        // the origin gets (1.2,1.6,0) added.
        tierObjectDestinations[i] = tierObjectInitialPositions[i] + dir.normalized * 2;
      }

      // Lines fade out during a dive and back to 0.5 on return.
      lineTargetAlpha = 0.0f;
    }

    public void ReturnFromPlanet() {
      cameraTargetDestination = cameraTargetInitialPos;
      cameraDestination = cameraInitialPos;

      for(int i = 0; i < tierObjects.Length; i ++) {
        tierObjectDestinations[i] = tierObjectInitialPositions[i];

        planetFX[i].SetSelection(false);
      }

      lineTargetAlpha = 0.5f;
    }
  }
}
