/*
 * Turns a planet object toward a camera each frame and eases the _Visibility value of a shadow
 * quad and a corona quad toward targets set by SetSelection. Selecting shows the corona and fades
 * the shadow, and OnEnable resets to unselected.
 */
namespace RalveZa {
  using UnityEngine;

  public class PlanetFXController : MonoBehaviour {
    #pragma warning disable 649 // disable "never assigned to" warning - fields are assigned in the Inspector
    [SerializeField]
    private MeshRenderer shadowQuad;

    [SerializeField]
    private MeshRenderer coronaQuad;

    [SerializeField]
    private Transform cameraTransform;

    private Transform thisTransform;

    private float shadowVis;

    private float coronaVis;

    [SerializeField]
    private float fadeSpeed = 5.0f;
    #pragma warning restore 649

    public void SetSelection(bool selected) {
      shadowVis = selected ? 0.0f : 1.0f;
      coronaVis = selected ? 1.0f : 0.0f;
    }

    void OnEnable() {
      thisTransform = GetComponent<Transform>();

      SetSelection(false);
    }

    void LateUpdate() {
      Vector3 lookDir = (cameraTransform.position - thisTransform.position).normalized;

      thisTransform.rotation = Quaternion.LookRotation(lookDir);

      if(shadowQuad != null) {
        float vis = shadowQuad.material.GetFloat("_Visibility");

        // Moves a fraction of the remaining gap each frame, e.g. fadeSpeed 5 at 60 fps closes
        // about 8% per frame, so the value eases toward the target rather than reaching it at a
        // fixed time.
        vis = Mathf.Lerp(vis, shadowVis, Time.deltaTime * fadeSpeed);

        shadowQuad.material.SetFloat("_Visibility", vis);
      }

      if(coronaQuad != null) {
        float vis = coronaQuad.material.GetFloat("_Visibility");

        vis = Mathf.Lerp(vis, coronaVis, Time.deltaTime * fadeSpeed);

        coronaQuad.material.SetFloat("_Visibility", vis);
      }
    }
  }
}
