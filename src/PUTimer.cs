/*
 * Counts a power-up effect down and draws it from a 4x4 sprite sheet. Start picks the icon cell
 * once from m_IconIndex; each physics step then lowers m_Time and picks the matching timer cell
 * and tint for the timer quad and the icon. Other code starts or extends the effect by writing
 * m_Time.
 */
using UnityEngine;

public class PUTimer : MonoBehaviour
{
    public float m_Time;
    public bool m_Negative;
    public GameObject m_Icon;
    public int m_IconIndex;
    
    // Start is called before the first frame update
    void Start()
    {
        MeshRenderer mr = m_Icon.GetComponent<MeshRenderer>();
        // Each cell is a quarter of the texture: index 6 gives column 2, row 1, so offset (0.5,
        // 0.25).
        Vector2 offset = new Vector2(0.25f * (m_IconIndex % 4), 0.25f * (m_IconIndex / 4));
        mr.material.SetTextureOffset("_MainTex", offset);
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // The clamp keeps m_Time in 0 to 32, so an expired timer stays at zero instead of going
        // negative.
        m_Time = Mathf.Clamp(m_Time - Time.fixedDeltaTime, 0.0f, 32.0f);
        UpdateTimer();
    }

    void UpdateTimer()
    {
        // One cell per two seconds left: m_Time 20 gives (int)(16 - 10) = 6, so offset (0.5,
        // 0.25); at 0 it gives frame 16, offset (0, 1).
        int frame = Mathf.Min(32 / 2, (int) (16.0 - m_Time * 0.5f));
        int u = frame % 4;
        int v = frame / 4;
        Vector2 offset = new Vector2(0.25f * u , 0.25f * v);
        Color color = Color.gray * 0.5f;
        // Only a running timer gets the red or green tint; at zero both quads stay dim gray.
        if(m_Time > 0.0f)
        {
            if (m_Negative)
            {
                color = Color.red * 0.55f + Color.yellow * 0.15f;
            }
            else
            {
                color = Color.green * 0.55f + Color.yellow * 0.15f;
            }
        }
        MeshRenderer mr = GetComponent<MeshRenderer>();
        mr.material.SetTextureOffset("_MainTex", offset);
        mr.material.SetColor("_TintColor", color);
        mr = m_Icon.GetComponent<MeshRenderer>();
        mr.material.SetColor("_TintColor", color);

        
    }
}
