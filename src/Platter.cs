using UnityEngine;

public class Platter : MonoBehaviour
{
    public float m_RotateSpeed = 5.0f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.up, Time.deltaTime * m_RotateSpeed);
    }
}
