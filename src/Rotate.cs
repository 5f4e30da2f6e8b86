/*
 * Grows the reticule from zero to full scale over 0.3 seconds each time the component is enabled.
 * Every frame it also turns the reticule by a fixed -0.25 degrees about its z axis, so the turn
 * speed depends on the frame rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {
	
	public GameObject reticule;
	
	private const float ROTATE_SPEED = -0.25f;
	private float growtime = 0.3f;
	private float cummutime;
	private bool growingReticle;

	// Use this for initialization
	void Start () {
	}

	public void OnEnable()
	{
		growingReticle = true;
		reticule.transform.localScale = new Vector3(0, 0, 0);
	}

	public void OnDisable()
	{
		// The timer is reset on disable so the next growth starts again from zero.
		cummutime = 0f;
	}

	// Update is called once per frame
	void Update () {
		if (growingReticle)
		{
			GrowReticle();
		}
		RotateReticle();
	}

	private void GrowReticle()
	{
		cummutime += Time.deltaTime;
		if (cummutime < growtime)
		{
			// For example, 0.15 seconds in, the fraction is 0.15 / 0.3 = 0.5, so the scale is half
			// size.
			float percentGrown = cummutime/growtime;
			reticule.transform.localScale = new Vector3(percentGrown, percentGrown, percentGrown);
		}
		else
		{
			growingReticle = false;
			// The scale is set to exactly 1 because the last fraction computed in the grow branch
			// is below 1.
			reticule.transform.localScale = new Vector3(1, 1, 1);
		}
	}

	private void RotateReticle()
	{
		reticule.transform.Rotate(new Vector3(0, 0, ROTATE_SPEED));
	}
}
