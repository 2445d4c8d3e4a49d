/*
 * Each Update, scrolls the _MainTex offset of m_Material by m_Speed times the accumulated time,
 * wrapping both components into [0, 1).
 */
using UnityEngine;

[ExecuteInEditMode]
public class UVAnimator : MonoBehaviour {



    public Material m_Material;
    public Vector2 m_Speed;

    private float time = 0;
    // Update is called once per frame
    void Update () {

        // Advances a fixed 0.02 per Update rather than Time.deltaTime, so the scroll rate follows
        // the update rate.
        time += 0.02f;

        Vector2 val = m_Speed * time;
        val.x -= Mathf.Floor(val.x);
        val.y -= Mathf.Floor(val.y);
        m_Material.SetTextureOffset("_MainTex", val);
    }
}
