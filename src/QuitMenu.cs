/*
 * Shows a two-button VR prompt to continue or quit. OnEnable hides m_Menu and clears hover
 * tracking. Each frame buttons ease back to rest size; a trigger press acts on the previous
 * frame's choice, where Continue hides this prompt and shows m_Menu, and Quit closes the
 * application. A 4-unit ray from the pointer then picks the hovered button.
 */
using UnityEngine;

public class QuitMenu : MonoBehaviour
{
    public Game m_Game;
    public GameObject m_ContinueButton;
    public GameObject m_QuitButton;
    public GameObject m_Menu;

    MenuAction m_MenuAction = MenuAction.None;
    string m_LastCollider;

    enum MenuAction
    {
        None, Continue, Quit
    };

    void Start()
    {
        
    }

    public void OnEnable()
    {
        m_Menu.SetActive(false);
        m_LastCollider = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pointer_dir = m_Game.m_VR.GetPointerDir();
        Vector3 pointer_pos = m_Game.m_VR.GetPointerPos();
        // Rest size is 1 by 0.25 by 0.02; each frame moves 8% toward it.
        m_ContinueButton.transform.localScale = Vector3.Lerp(new Vector3(1.0f,0.25f,0.02f), m_ContinueButton.transform.localScale, 0.92f);
        m_QuitButton.transform.localScale = Vector3.Lerp(new Vector3(1.0f, 0.25f, 0.02f), m_QuitButton.transform.localScale, 0.92f);
        if (m_Game.m_VR.IsTriggerPressed())
        {            
            if (m_MenuAction == MenuAction.Continue)
            {
                gameObject.SetActive(false);
                m_Menu.SetActive(true);
                // Returning skips the raycast, since this prompt is now inactive.
                return;
            }   
            if (m_MenuAction == MenuAction.Quit)
            {
                Application.Quit();
                return;
            }                
        }
        // Cleared every frame, so the trigger only acts if the ray hit a button on the frame
        // before.
        m_MenuAction = MenuAction.None;
        RaycastHit hit;
        if (Physics.Raycast(pointer_pos, pointer_dir, out hit, 4.0f))
        {
            if (m_LastCollider != hit.collider.gameObject.name)
            {
                m_Game.m_GameSFX.OnMenuSel();
                m_LastCollider = hit.collider.gameObject.name;
            }
            if (hit.collider.gameObject.name == "continue")
            {
                m_MenuAction = MenuAction.Continue;
                // Hovering moves 14% toward 1.2 by 0.3 after the ease-back.
                m_ContinueButton.transform.localScale = Vector3.Lerp(new Vector3(1.2f, 0.3f, 0.02f), m_ContinueButton.transform.localScale, 0.86f);
            }
            if (hit.collider.gameObject.name == "quit")
            {
                m_MenuAction = MenuAction.Quit;
                m_QuitButton.transform.localScale = Vector3.Lerp(new Vector3(1.2f, 0.3f, 0.02f), m_QuitButton.transform.localScale, 0.86f);
            }
        }
    }
}
