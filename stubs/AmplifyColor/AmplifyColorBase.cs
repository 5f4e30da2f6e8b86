// Stand-in for Amplify Color's camera effect (AmplifyColorBase): it holds the colour-grading
// look-up texture set on it and draws nothing.
using UnityEngine;

public class AmplifyColorBase : MonoBehaviour
{
    public Texture LutTexture;
}
