using UnityEngine;

/// <summary>
/// Carries no state or behaviour; Start and Update are empty.
/// </summary>
public class Projectile : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
