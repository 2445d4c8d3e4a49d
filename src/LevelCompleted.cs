/*
 * Runs the level-completed screen from one clock. Update moves and tilts the score counter toward
 * the viewer and back, lowers the info panel, and grows the best-score badge while it is active.
 * After a delay it shows three spinning buttons, chosen by VR pointer raycast and trigger. Start
 * and Reset rewind the clock, shrink and hide the buttons and badge, and call Update once so the
 * first pose is applied immediately.
 */
using UnityEngine;

public class LevelCompleted : MonoBehaviour {
	enum MenuAction {None, Menu, Restart, Next};
	public float m_AnimTime;
	MenuAction m_MenuAction = MenuAction.None;
	public Game m_Game;
	public GameObject m_Info;
	public GameObject m_MenuButton;
	public GameObject m_RestartButton;
	public GameObject m_NextButton;
	public Counter m_Score;
	public GameObject m_BestScore;
	float m_BestScoreAnimTime;
	string m_LastCollider;
	// Use this for initialization
	void Start () {
		Reset ();
	}

	public void Reset() {
        m_LastCollider = string.Empty;
        m_AnimTime = 0.0f;
		m_BestScoreAnimTime = 0.0f;
		m_MenuButton.transform.localScale = Vector3.one * 0.01f;
		m_RestartButton.transform.localScale = Vector3.one * 0.01f;
		m_NextButton.transform.localScale = Vector3.one * 0.01f;
		m_BestScore.transform.localScale = Vector3.one * 0.01f;
		m_MenuButton.SetActive(false);
		m_RestartButton.SetActive(false);
		m_NextButton.SetActive(false);
		m_BestScore.SetActive(false);
		Update ();
	}

    // Update is called once per frame
    void Update () {
		m_AnimTime += 0.02f;
		// The counter copies the game's score every frame, so it follows any change while the
		// screen is shown.
		m_Score.m_Count = m_Game.m_Score;
		// The clock grows 0.02 per frame; this intro angle reaches PI when the clock is about
		// 1.57, roughly 79 frames.
		float animAngle = Mathf.Min (m_AnimTime * 2.0f, Mathf.PI);
		Vector3 scorePos = new Vector3 (0.0f, 0.0f, -3.5f);
		Vector3 toScorePos = new Vector3 (0.0f, 0.4f, -2.8f);
		float fromScreenAngleX = -90.0f;
		float toScreenAngleX = -45.0f;
		Vector3 fromScoreScale = new Vector3 (1.4f, 0.6f, 1.0f);
		Vector3 toScoreScale = new Vector3 (1.6f, 0.65f, 1.0f);

		// The outro angle stays at PI until the clock reaches 12 - PI/2 (about 10.43), then falls
		// to 0 at 12. Taking the smaller of the two angles makes fromToScoreT ease from 0 to 1,
		// hold there, and then ease back to 0 just as the buttons appear.
		float scoreAnimAngle = Mathf.Max(0.0f, Mathf.Min ((12.0f - m_AnimTime) * 2.0f, Mathf.PI));
		float fromToScoreT = (1.0f - Mathf.Cos(Mathf.Min (scoreAnimAngle, animAngle))) * 0.5f;
		m_Score.transform.rotation = Quaternion.AngleAxis(Mathf.Lerp(fromScreenAngleX, toScreenAngleX, fromToScoreT), Vector3.left);
		m_Score.transform.position = Vector3.Lerp (scorePos, toScorePos, fromToScoreT);
		m_Score.transform.localScale = Vector3.Lerp (fromScoreScale, toScoreScale, fromToScoreT);
		// The info panel slides from y 5.94 down to 3.94 as the intro angle goes from 0 to PI.
		m_Info.transform.position = Vector3.up * (5.94f - (1.0f - Mathf.Cos(animAngle)));
		if (m_BestScore.activeSelf) {
			m_BestScoreAnimTime += 0.06f;
			// Badge scale is 0.9 times t: 0.09 at the start, overshooting to 1.89 at PI, then
			// settling at 0.99 once the angle stops at 1.5 PI.
			float t = 1.1f - Mathf.Cos (Mathf.Min (m_BestScoreAnimTime, Mathf.PI * 1.5f));
			m_BestScore.transform.localScale = Vector3.one * t * 0.9f;
		}
		// Buttons appear only after the clock passes 12, about 600 frames. The trigger uses the
		// previous frame's hover, since m_MenuAction is recomputed after it.
		if(m_AnimTime > 12.0f) {
			m_MenuButton.SetActive(true);
			m_RestartButton.SetActive(true);
			m_NextButton.SetActive(true);
			RaycastHit hit;
			Vector3 dir = m_Game.m_VR.GetPointerDir();
			Vector3 pos = m_Game.m_VR.GetPointerPos ();
			m_MenuButton.transform.localScale = Vector3.Lerp (Vector3.one * 0.35f, m_MenuButton.transform.localScale, 0.92f);
			m_RestartButton.transform.localScale = Vector3.Lerp (Vector3.one * 0.35f, m_RestartButton.transform.localScale, 0.92f);
			m_NextButton.transform.localScale = Vector3.Lerp (Vector3.one * 0.35f, m_NextButton.transform.localScale, 0.92f);
			if (m_Game.m_VR.IsTriggerPressed()) {
				if(m_MenuAction == MenuAction.Next) {
					m_Game.m_LSMenu.NextLevel ();
					m_Game.m_GameSFX.OnMenuChoose ();
				}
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
			// Hover is detected up to 10 units from the pointer, and the hover sound plays only
			// when the name of the hit object changes.
			if (Physics.Raycast (pos, dir, out hit, 10.0f)) {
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
				if (hit.collider.gameObject.name == "next") {
					m_MenuAction = MenuAction.Next;
					m_NextButton.transform.localScale = Vector3.Lerp (Vector3.one * 0.45f, m_NextButton.transform.localScale, 0.86f);
				}
			}
		}
		m_NextButton.transform.Rotate (0.7f, 1.1f, 0.9f);
		m_MenuButton.transform.Rotate (0.9f, 1.1f, 0.7f);
		m_RestartButton.transform.Rotate (0.7f, 0.9f, 1.1f);
	}
}
