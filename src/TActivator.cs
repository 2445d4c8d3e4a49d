/*
 * On start, sets every object in m_Objects active.
 */
using UnityEngine;

public class TActivator : MonoBehaviour {

    public GameObject[] m_Objects;
    // Use this for initialization
    void Start () {
		for(int i = 0; i < m_Objects.Length; i++)
		{
			m_Objects[i].SetActive(true);
		}
    }
}
