using UnityEngine;

// this is data structed for quicker storing and serialization
[System.Serializable]
public class Brick 
{
    public Vector3      m_Position;   // brick position
    public Quaternion   m_Rotation;   // brick rotation
    public Vector3      m_Scale;      // brick scale ( size )
    public Vector2      m_UV;         // not used...

    public bool         m_PowerUp;    // does the brick release a power-up?

    public Brick()
    {
    }
}
