/*
 * Sets its light to intensity 7, dims it every frame by an amount scaled by the squared start
 * intensity, and destroys the object once the intensity reaches zero.
 */
using UnityEngine;

public class lightScript : MonoBehaviour {

	private bool Impact;
	public float Sqr;

	void Start () {
		Impact = true;
		gameObject.GetComponent<Light>().intensity = 7;
		// With intensity 7, Sqr is 49, the square with its sign kept.
		Sqr = gameObject.GetComponent<Light>().intensity * gameObject.GetComponent<Light>().intensity * (gameObject.GetComponent<Light>().intensity < 0 ? -1 : 1);
	}

	void Update () {
		if(Impact)	{
			gameObject.GetComponent<Light>().intensity -= 1 / Time.deltaTime * Sqr * 0.0001f;

			if(gameObject.GetComponent<Light>().intensity <= 0) {
				Destroy (gameObject);
			}

		}
	}
	
}
