/*
 * Sets its light to intensity 5, dims it every frame by an amount scaled by the squared start
 * intensity, and destroys the object once the intensity reaches zero.
 */
using UnityEngine;

public class lightScriptLong : MonoBehaviour {

	private bool Impact;
	public float Sqr;

	void Start () {
		Impact = true;
		gameObject.GetComponent<Light>().intensity = 5;
		// With intensity 5, Sqr is 25, the square with its sign kept.
		Sqr = gameObject.GetComponent<Light>().intensity * gameObject.GetComponent<Light>().intensity * (gameObject.GetComponent<Light>().intensity < 0 ? -1 : 1);
	}

	void Update () {
		if(Impact)	{
			gameObject.GetComponent<Light>().intensity -= 1 / Time.deltaTime * Sqr * 0.00005f;
			
			if(gameObject.GetComponent<Light>().intensity <= 0) {
				Destroy (gameObject);
			}
			
		}
	}
	
}
