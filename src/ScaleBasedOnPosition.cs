using UnityEngine;

public class ScaleBasedOnPosition : MonoBehaviour 
{
    public float midPoint;

    public bool yBased;

    public float scaleMult = 800;
    
    public float maxDist = 1.35f;

    public float maxScale = 1.2f;

    public float minScale = 0.3f;

    void LateUpdate()
    {
        //look at x (or y) position and base scale on its distance from the mid point
        float relevantAxisValue = 0;
        if( yBased )
        {
            relevantAxisValue = transform.position.y;
        }
        else
        {
            relevantAxisValue = transform.position.x;
        }

        Scale(relevantAxisValue);
    }

    void Scale(float relevantAxisValue)
    {
        // Scale falls off with the square of the distance, e.g. midway to maxDist gives maxScale
        // minus a quarter of the range, then times scaleMult.
        float absoluteOffFromTarget = Mathf.Abs(relevantAxisValue - midPoint);
        if( absoluteOffFromTarget < maxDist )
        {
            float newScale =  (maxScale - (maxScale - minScale) * Mathf.Pow( absoluteOffFromTarget/maxDist, 2f)) * scaleMult;
            transform.localScale = new Vector3(newScale,newScale,newScale);
        }
        else
        {
            // Beyond maxDist the scale is minScale times scaleMult.
            float farScale = minScale * scaleMult;
            transform.localScale = new Vector3(farScale, farScale, farScale);
        }
    }

}
