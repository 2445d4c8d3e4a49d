/*
 * Empty component with a constructor that does nothing; it holds no state.
 */
using UnityEngine;

public class BricksMesh : MonoBehaviour {
	public BricksMesh () {				
	}
}
