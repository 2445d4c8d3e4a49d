/*
 * Runs a VR pause menu of three buttons chosen with a pointer ray. Each frame it fades the buttons
 * in, eases their scale back to rest, and acts on a trigger press using the choice found by the
 * previous frame's raycast. It then casts a new ray to set the choice, enlarge the hovered button
 * and play a selection sound when the hit object changes. Reset restarts the fade and the hover
 * tracking.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public Game m_Game;
    public GameObject m_MenuButton;
    public GameObject m_ResumeButton;
    public GameObject m_RestartButton;
    /// <summary>
    /// Fade-in progress from 0 to 1, used as the buttons' alpha.
    /// </summary>
    public float m_InitTime;

    MenuAction m_MenuAction = MenuAction.None;
    /// <summary>
    /// Name of the last object hit, so the selection sound plays once per change of target.
    /// </summary>
    string m_LastCollider;

    enum MenuAction
    {
        None, Menu, Resume, Restart
    };

    void Start()
    {
        
    }

    /// <summary>
    /// Puts the buttons back at rest scale and fully transparent so the next Update fades them in
    /// again.
    /// </summary>
    public void Reset()
    {
        m_LastCollider = string.Empty;
        m_InitTime = 0.0f;
        m_ResumeButton.transform.localScale = Vector3.one * 0.35f;
        m_MenuButton.transform.localScale = Vector3.one * 0.35f;
        m_RestartButton.transform.localScale = Vector3.one * 0.35f;
        Color c = Color.white;
        c.a = 0.0f;
        m_ResumeButton.GetComponent<MeshRenderer>().material.SetColor("_Color", c);
        m_MenuButton.GetComponent<MeshRenderer>().material.SetColor("_Color", c);
        m_RestartButton.GetComponent<MeshRenderer>().material.SetColor("_Color", c);
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pointer_dir = m_Game.m_VR.GetPointerDir();
        Vector3 pointer_pos = m_Game.m_VR.GetPointerPos();
        // Keeps 92% of the current scale and moves 8% toward 0.35 each frame, so 0.45 becomes
        // 0.442.
        m_ResumeButton.transform.localScale = Vector3.Lerp(Vector3.one * 0.35f, m_ResumeButton.transform.localScale, 0.92f);
        m_MenuButton.transform.localScale = Vector3.Lerp(Vector3.one * 0.35f, m_MenuButton.transform.localScale, 0.92f);
        m_RestartButton.transform.localScale = Vector3.Lerp(Vector3.one * 0.35f, m_RestartButton.transform.localScale, 0.92f);
        Color init_color = Color.white;
        // Adds 0.04 per frame, so the menu is fully opaque after 25 frames whatever the frame
        // time.
        m_InitTime = Mathf.Clamp01(m_InitTime + 0.04f);
        init_color.a = m_InitTime;
        m_ResumeButton.GetComponent<MeshRenderer>().material.SetColor("_Color", init_color);
        m_MenuButton.GetComponent<MeshRenderer>().material.SetColor("_Color", init_color);
        m_RestartButton.GetComponent<MeshRenderer>().material.SetColor("_Color", init_color);
        // The press runs before this frame's raycast, so it applies to the button hovered last
        // frame.
        if (m_Game.m_VR.IsTriggerPressed())
        {
            if (m_MenuAction == MenuAction.Resume)
            {
                m_Game.ResumeGame();
                m_Game.m_GameSFX.OnMenuChoose();
            }
            if (m_MenuAction == MenuAction.Restart)
            {                
                m_Game.m_LSMenu.RestartGame();
                m_Game.m_GameSFX.OnMenuChoose();
            }
            if (m_MenuAction == MenuAction.Menu)
            {
                m_Game.SetGameMode(Game.GameMode.LevelSelection);
                m_Game.m_GameSFX.OnMenuChoose();
            }                                  
        }
        // Cleared every frame, so a choice lasts only while the ray keeps hitting a button.
        m_MenuAction = MenuAction.None;
        RaycastHit hit;
        if (Physics.Raycast(pointer_pos, pointer_dir, out hit, 4.0f))
        {
            // m_LastCollider is not cleared when the ray misses, so leaving a button and coming
            // back to it plays no sound.
            if(m_LastCollider != hit.collider.gameObject.name)
            {
                m_Game.m_GameSFX.OnMenuSel();
                m_LastCollider = hit.collider.gameObject.name;
            }
            if (hit.collider.gameObject.name == "resume")
            {
                m_MenuAction = MenuAction.Resume;
                // Combined with the ease-back above, a steadily hovered button settles near scale
                // 0.417.
                m_ResumeButton.transform.localScale = Vector3.Lerp(Vector3.one * 0.45f, m_ResumeButton.transform.localScale, 0.86f);
            }
            if (hit.collider.gameObject.name == "menu")
            {
                m_MenuAction = MenuAction.Menu;
                m_MenuButton.transform.localScale = Vector3.Lerp(Vector3.one * 0.45f, m_MenuButton.transform.localScale, 0.86f);
            }
            if (hit.collider.gameObject.name == "restart")
            {
                m_MenuAction = MenuAction.Restart;
                m_RestartButton.transform.localScale = Vector3.Lerp(Vector3.one * 0.45f, m_RestartButton.transform.localScale, 0.86f);
            }

        }
        // Each button spins a fixed amount per frame on all three axes.
        m_ResumeButton.transform.Rotate(0.7f, 1.1f, 0.9f);
        m_MenuButton.transform.Rotate(0.9f, 1.1f, 0.7f);
        m_RestartButton.transform.Rotate(0.7f, 0.9f, 1.1f);
    }
}
