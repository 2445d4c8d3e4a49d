using UnityEngine;

// this class controls camera movements and is attached to its empty parent object
public class BallCamera : MonoBehaviour 
{
    public GameObject[] m_Targets;

    public BallCamera()
    {
    }
	
	void Start () 
    {
	}
	
	void Update () 
    {
        Vector3 tg_dir = Vector3.zero;
        for ( int i = 0; i < m_Targets.Length; ++i ) // find a middle point between balls and targets all cameras to it
        {
            tg_dir += m_Targets[i].transform.position - transform.position;
        }

        tg_dir.Normalize();
        tg_dir += Vector3.forward * 1.5f;
        tg_dir.Normalize();

        Quaternion look = Quaternion.LookRotation( tg_dir, Vector3.up  ); // needs quaternions for this operation

        transform.rotation = Quaternion.Lerp( transform.rotation, look, 0.5f * Time.deltaTime ); // slowly smooth rotation
	}
}
