using UnityEngine;

public class RotatePreloader : MonoBehaviour {
    public Material mat;
    public float rotatespeed = 8f;
    public float flickerspeed = 30;
    public float flickeramount = 0.2f;
    // Use this for initialization
    void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        
        // Degrees per frame, not per second, so the spin rate follows the frame rate.
        this.transform.Rotate(new Vector3(0, 0, rotatespeed));
        if (mat)
        {
        // strength oscillates between 1 - 2*flickeramount and 1. With 0.2 that is 0.6 to 1.0.
        mat.SetFloat("strength", 1-flickeramount+flickeramount * Mathf.Sin(Time.time * flickerspeed));
    }
    }
}
