/*
 * Shows m_Count and m_Count2 on digit quads by moving each quad's texture offset within a 4x4
 * digit atlas. Each frame it redraws only when the two values change.
 */
using UnityEngine;

public class Counter : MonoBehaviour
{
  public float m_Count;
  public float m_Count2;
  public int m_NoFloatDigits;
  
  public GameObject[] m_Digits;
  public GameObject[] m_Digits2;

  int m_Valid = -1;
  // Use this for initialization
  void Start () {
  
  }
  
  // Update is called once per frame
  void Update ()
  {
    // A cheap change key. It redraws only when the tenths of m_Count or the ten-thousandths of
    // m_Count2 change.
    int validCode = Mathf.FloorToInt(m_Count * 10 + m_Count2 * 10000);
    if (validCode == m_Valid)
    {
      return;
    }
    
    m_Valid = validCode;
    
    float powDiv = Mathf.Pow (10 ,m_NoFloatDigits);
    for (int i = 0; i < m_Digits.Length; i++)
    {
      int iValue = (int) Mathf.Floor (m_Count * powDiv);
      int x = 3;
      int y = 3;
      // Digits run from least significant up. With one decimal digit, 42.7 shows 7, 2, 4, and then
      // blank cells for the zeros above it, which use cell (3,3).
      if(iValue > 0 || powDiv > 0.9f)
      {
        iValue = iValue % 10;
        // Digit d uses cell (d % 4, d / 4), so 7 maps to offset (0.75, 0.25).
        x = iValue % 4;
        y = iValue / 4;
      }
      Vector2 uv = new Vector2 (0.25f * x, 0.25f * y);
      
      MeshRenderer rend = m_Digits[i].GetComponent<MeshRenderer>();
      rend.material.SetTextureOffset ("_MainTex", uv);
      powDiv /= 10;

    }
    powDiv = Mathf.Pow (10 ,m_NoFloatDigits);
    for (int i = 0; i < m_Digits2.Length; i++)
    {
      int iValue = (int) Mathf.Floor (m_Count2 * powDiv);
      int x = 3;
      int y = 3;
      if(iValue > 0 || powDiv > 0.9f)
      {
        iValue = iValue % 10;
        x = iValue % 4;
        y = iValue / 4;
      }
      Vector2 uv = new Vector2 (0.25f * x, 0.25f * y);
      
      MeshRenderer rend = m_Digits2[i].GetComponent<MeshRenderer>();
      rend.material.SetTextureOffset ("_MainTex", uv);
      powDiv /= 10;
      
    }
  }

  /// <summary>
  /// Spawns particles at each digit, moving toward the point (0, 1.5, 0) with random spread, scaled
  /// by 0.07.
  /// </summary>
  public void GenerateParticles(Game game, int no_parts = 9)
  {
    for (int i = 0; i < m_Digits.Length; i++)
    {
      Vector3 dir = (Vector3.up * 1.5f - transform.position).normalized;
      game.GenerateParticles(m_Digits[i], no_parts, (Random.onUnitSphere * 0.25f + dir)* 0.07f, 0.03f);
    }
  }
}
