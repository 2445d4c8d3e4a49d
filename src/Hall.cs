using UnityEngine;

public class Hall : MonoBehaviour {
	public bool m_InitFinished = true;
	// Use this for initialization
	void Start () {
		
	}
}
