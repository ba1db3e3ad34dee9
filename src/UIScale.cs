using UnityEngine;

public class UIScale : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

		// Sets the scale once before the first frame, so it doesn't start at its default.
		Update ();

	}
	
	// Update is called once per frame
	void Update ()
	{
		
		//  Huge numbers give crap accuracy
		float time = (Time.timeSinceLevelLoad*10) % (2 * Mathf.PI);
		
		// Stays between 0.02 and 0.03, so the X scale varies by at most ±0.09.
		float bounce = Mathf.Max (
			Mathf.PingPong(
				Time.timeSinceLevelLoad*0.05f,
				.06f) - .03f,
			.02f);
		
		Vector2 bounceV = new Vector2(
			1 + Mathf.Cos (time) * bounce*3,
			1 + Mathf.Sin (time) * .01f);
			
		transform.localScale = bounceV;

	}

}
