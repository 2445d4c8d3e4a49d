/*
 * Shows the game-over panel. Update first animates the panel rising toward the viewer and growing
 * to full size. It then eases its two spinning buttons and raycasts the VR pointer to find a
 * hovered button. On trigger it either restarts the level through the level selection menu or
 * returns to level selection. Reset restarts the animation and the button state for the next
 * showing.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {
	enum MenuAction {None, Menu, Restart };
	public float m_AnimTime;
	MenuAction m_MenuAction = MenuAction.None;
	public Game m_Game;
	public GameObject m_MenuButton;
	public GameObject m_RestartButton;
	/// <summary>
	/// Name of the last object the pointer ray hit; the hover sound plays only when this changes,
	/// and the name is kept while the ray misses.
	/// </summary>
	string m_LastCollider;
	// Use this for initialization
	void Start () {
		
	}

	public void Reset() {
		m_AnimTime = 0.0f;
		m_MenuButton.transform.localScale = Vector3.one * 0.35f;
        m_RestartButton.transform.localScale = Vector3.one * 0.35f;
        m_LastCollider = string.Empty;
    }
	
	// Update is called once per frame
	void Update () {
		// The animation clock grows 0.04 per frame and stops at PI, about 79 frames; at PI the
		// panel sits at z 2.5 and y 1.8 with scale 1.
		m_AnimTime += 0.04f;
		m_AnimTime = Mathf.Min (m_AnimTime, Mathf.PI);
		Vector3 startPos = Vector3.zero;
		startPos.z = 5.0f - Mathf.Sin (m_AnimTime * 0.5f) * 2.5f;
		startPos.y = (1.0f - Mathf.Cos (m_AnimTime)) * 1.8f * 0.5f;
		transform.localPosition = startPos;
		transform.localScale = Vector3.one * m_AnimTime / Mathf.PI;
			
		RaycastHit hit;
		Vector3 dir = m_Game.m_VR.GetPointerDir();
		Vector3 pos = m_Game.m_VR.GetPointerPos ();
		// Each frame a button moves 8% of the way back to its 0.35 rest scale; a hovered button
		// then moves 14% toward 0.45, so from 0.35 it reaches about 0.364.
		m_MenuButton.transform.localScale = Vector3.Lerp (Vector3.one * 0.35f, m_MenuButton.transform.localScale, 0.92f);
		m_RestartButton.transform.localScale = Vector3.Lerp (Vector3.one * 0.35f, m_RestartButton.transform.localScale, 0.92f);
		// The trigger acts on the button found by the previous frame's raycast, because
		// m_MenuAction is cleared and recomputed only below.
		if (m_Game.m_VR.IsTriggerPressed()) {
			if(m_MenuAction == MenuAction.Restart) {
				m_Game.m_LSMenu.RestartGame ();
				m_Game.m_GameSFX.OnMenuChoose ();
			}
			if(m_MenuAction == MenuAction.Menu) {
				m_Game.SetGameMode(Game.GameMode.LevelSelection);
				m_Game.m_GameSFX.OnMenuChoose ();
			}
		}

		m_MenuAction = MenuAction.None;
		if (Physics.Raycast (pos, dir, out hit, 4.0f)) {
			if (m_LastCollider != hit.collider.gameObject.name) {
				m_Game.m_GameSFX.OnMenuSel ();
				m_LastCollider = hit.collider.gameObject.name;
			}
			if (hit.collider.gameObject.name == "menu") {
				m_MenuAction = MenuAction.Menu;
				m_MenuButton.transform.localScale = Vector3.Lerp (Vector3.one * 0.45f, m_MenuButton.transform.localScale, 0.86f);
			}
			if (hit.collider.gameObject.name == "restart") {
				m_MenuAction = MenuAction.Restart;
				m_RestartButton.transform.localScale = Vector3.Lerp (Vector3.one * 0.45f, m_RestartButton.transform.localScale, 0.86f);
			}
		}

		m_MenuButton.transform.Rotate (0.9f, 1.1f, 0.7f);
		m_RestartButton.transform.Rotate (0.7f, 0.9f, 1.1f);
	}
}
