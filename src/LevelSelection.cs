/*
 * Drives the VR level-select screen, which has 15 level tiles per page, page arrows, a
 * music-volume toggle and a difficulty toggle. Each Update eases every widget back to rest size
 * and raycasts the pointer to enlarge the hovered one. On a fresh trigger press it loads the
 * chosen level, turns the page, or cycles a setting saved in PlayerPrefs. The Refresh methods
 * repaint tiles, counters and toggles from the Game's score arrays and mode flags. SelectLevel
 * instantiates a level prefab from Resources under the Game's platter and passes it to the Game.
 */
using UnityEngine;

public class LevelSelection : MonoBehaviour {
	public GameObject[] m_Levels;
	public Game m_Game;
	public int m_CurrPage;
	public GameObject m_NextPage;
	public GameObject m_PrevPage;
	public GameObject m_Music;
	string m_LastCollider;
    public Material m_HiMusicMat;
	public Material m_LoMusicMat;
	public Material m_NoMusicMat;
	public Material m_NormalMat;
	public Material m_HardMat;
	public Material m_ExpertMat;
	public GameObject m_NormHard;
	public string[] m_LevelNames;
	/// <summary>
	/// Has two meanings. In Update it is the hovered tile's index within the page, or -1 for none.
	/// After SelectLevel it is the absolute level index that RestartGame and NextLevel reuse.
	/// Update resets it to -1 on every run.
	/// </summary>
	public int m_SelectedLevel = -1;
	Vector3 PAGE_SCALE = new Vector3(0.25f, 1.0f, 1.0f);
	Vector3 SEL_PAGE_SCALE = new Vector3(0.3f, 1.2f, 1.0f);
	Vector3 NH_SCALE = new Vector3(1.2f, 0.3f, 1.0f);
	Vector3 SEL_NH_SCALE = new Vector3(1.4f, 0.35f, 1.0f);
	public Counter m_TotalScoreConunter;
	int m_TotalScore;
	/// <summary>
	/// Trigger state from the end of the previous Update, so a held trigger acts only once.
	/// </summary>
	bool m_WasTriggerPressed;
	// Use this for initialization
	void Start () {
		RefreshPage ();
		RefreshMusic ();
		RefreshNormalHard ();
	}

	public void Reset() {
        m_LastCollider = string.Empty;
        RefreshPage ();
		for (int i = 0; i < m_Levels.Length; ++i) {
			// Tiles start slightly larger than the 0.35 rest size, so Update eases them down.
			m_Levels[i].transform.localScale = Vector3.one * 0.4f;
		}
	}

	public void RestartGame() {
		SelectLevel (m_SelectedLevel);
	}

	void SelectLevel(int idx) {
		m_SelectedLevel = idx;
		string levelName = m_LevelNames [idx];
		// The prefab path is Levels/ plus the name at idx, so idx must be a valid index into
		// m_LevelNames.
		BlocksPhysic blocks = Instantiate<BlocksPhysic> (Resources.Load<BlocksPhysic> ("Levels/" + levelName), m_Game.m_Platter.transform);
		m_Game.SelectLevel (blocks);
    }

    // Update is called once per frame
    void Update () {
        for (int i = 0; i < m_Levels.Length; ++i) {
			// Each widget moves 6% of the way back to its rest scale per frame; a hovered widget
			// then moves another 10% toward its larger target.
			m_Levels[i].transform.localScale = Vector3.Lerp (m_Levels [i].transform.localScale, Vector3.one * 0.35f, 0.06f);
        }
		m_NextPage.transform.localScale = Vector3.Lerp (m_NextPage.transform.localScale, PAGE_SCALE, 0.06f);
        m_PrevPage.transform.localScale = Vector3.Lerp(m_PrevPage.transform.localScale, PAGE_SCALE, 0.06f);
        m_Music.transform.localScale = Vector3.Lerp (m_Music.transform.localScale, Vector3.one * 0.4f, 0.06f);
		m_NormHard.transform.localScale = Vector3.Lerp (m_NormHard.transform.localScale, NH_SCALE, 0.06f);

        RaycastHit hit;
		Vector3 dir = m_Game.m_VR.GetPointerDir();
		Vector3 pos = m_Game.m_VR.GetPointerPos();
        m_SelectedLevel = -1;
		bool goPrev = false;
		bool goNext = false;
		bool goMusic = false;
		bool goNormHard = false;
		if (Physics.Raycast (pos, dir, out hit, 5.0f)) {
			bool sel = false;
			for (int i = 0; i < m_Levels.Length; ++i) {
				if (hit.collider.gameObject.name == m_Levels[i].gameObject.name) {
					m_Levels[i].transform.localScale = Vector3.Lerp(m_Levels[i].transform.localScale, Vector3.one * 0.45f, 0.1f);
                    m_SelectedLevel = i;
					sel = true;
				}
			}
			if (hit.collider.gameObject.name == m_PrevPage.gameObject.name) {
				m_PrevPage.transform.localScale = Vector3.Lerp(m_PrevPage.transform.localScale, SEL_PAGE_SCALE, 0.1f);
				goPrev = true;
				sel = true;
			}
			if	(hit.collider.gameObject.name == m_NextPage.gameObject.name) {
				m_NextPage.transform.localScale = Vector3.Lerp(m_NextPage.transform.localScale, SEL_PAGE_SCALE, 0.1f);
				goNext = true;
				sel = true;
			}

			if (hit.collider.gameObject.name == m_Music.gameObject.name) {
				m_Music.transform.localScale = Vector3.Lerp(m_Music.transform.localScale, Vector3.one * 0.5f, 0.1f);
				goMusic = true;
				sel = true;
			}
			if (hit.collider.gameObject.name == m_NormHard.gameObject.name) {
				m_NormHard.transform.localScale = Vector3.Lerp(m_NormHard.transform.localScale, SEL_NH_SCALE, 0.1f);
				goNormHard = true;
				sel = true;
			}
			// Only the tracked widgets count as a selection, and the sound plays once per change
			// of hovered name.
			if (sel && m_LastCollider != hit.collider.gameObject.name) {
				m_Game.m_GameSFX.OnMenuSel ();
				m_LastCollider = hit.collider.gameObject.name;
			}
		}

		if (!m_WasTriggerPressed && m_Game.m_VR.IsTriggerPressed()) {
            if (m_SelectedLevel >= 0 && m_SelectedLevel < 15) {
				// The absolute level index is the page times 15 plus the tile; for example, tile 3
				// on page 2 is level 33.
				if (IsLevelUnlock(m_CurrPage * 15 + m_SelectedLevel )) {
					m_Game.m_GameSFX.OnMenuChoose ();
					SelectLevel(m_CurrPage * 15 + m_SelectedLevel );
				} else {
					m_Game.m_GameSFX.OnMenuLocked();
				}
			}
			if (goNext) {
				m_CurrPage ++;
				// Pages wrap between 0 and 4, giving five pages of 15 levels.
				if (m_CurrPage > 4) {
					m_CurrPage = 0;
				}
				m_Game.m_GameSFX.OnMenuChoose ();
                RefreshPage ();
            }
			if (goPrev) {
				m_CurrPage --;
				if (m_CurrPage < 0) {
					m_CurrPage = 4;
				}
				m_Game.m_GameSFX.OnMenuChoose ();
                RefreshPage();
			}
			if (goMusic) {
				m_Game.m_GameSFX.OnMenuChoose ();
                // Volume cycles 0, 1, 2, 0. It is saved under MM as 2 minus the volume, so high
                // volume is stored as 0.
                m_Game.m_MusicVolume = (m_Game.m_MusicVolume + 1) % 3;
				m_Game.m_MusicManager.OnMenu ();
                PlayerPrefs.SetInt("MM", 2 - m_Game.m_MusicVolume);
                PlayerPrefs.Save();
                RefreshMusic();
			}
			if (goNormHard) {
				m_Game.m_GameSFX.OnMenuChoose ();
				// Difficulty cycles normal, hard, expert, normal. The page is refreshed afterwards
				// because tile scores depend on the mode.
				if (m_Game.m_HardMode) {
					m_Game.m_ExpertMode = true;
					m_Game.m_HardMode = false;
				} else if (m_Game.m_ExpertMode) {
					m_Game.m_ExpertMode = false;
					m_Game.m_HardMode = false;
				} else {
					m_Game.m_ExpertMode = false;
					m_Game.m_HardMode = true;
				}
				PlayerPrefs.SetInt("NH", m_Game.m_HardMode ? 1 : 0);
				PlayerPrefs.SetInt("EX",  m_Game.m_ExpertMode ? 1 : 0);
				PlayerPrefs.Save();
				RefreshNormalHard();
				RefreshPage();
			}
        }
        m_WasTriggerPressed = m_Game.m_VR.IsTriggerPressed();
    }

	public bool IsLevelUnlock(int level) {
		// Test mode unlocks everything. Otherwise level 0 is always open, and any other level
		// opens once the level before it has a positive score on any difficulty; for example,
		// level 16 needs a score above 0 at index 15.
		if (m_Game.m_TestMode) {
			return true;
		}
		if (level < 0 || level > Game.NO_LEVELS) {
			return false;
		}
		level--;
		if (level < 0) {
			return true;
		}
		if (m_Game.m_LevelsScores [level] > 0 || m_Game.m_HardLevelsScores [level] > 0 || m_Game.m_ExpertLevelsScores [level] > 0) {
			return true;
		}
		return false;
	}

	void RefreshNormalHard() {
		MeshRenderer renderer = m_NormHard.GetComponent<MeshRenderer>();
		// Expert is checked first, so it wins over the hard flag.
		if (m_Game.m_ExpertMode) {
			renderer.material = m_ExpertMat;
		} else if (!m_Game.m_HardMode) {
			renderer.material = m_NormalMat;
		} else {
			renderer.material = m_HardMat;
		}
	}

	void RefreshMusic() {
		MeshRenderer renderer = m_Music.GetComponent<MeshRenderer>();
		// A volume outside 0 to 2 leaves the current material in place.
		if (m_Game.m_MusicVolume == 0) {
			renderer.material = m_NoMusicMat;
		}
		if (m_Game.m_MusicVolume == 1) {
			renderer.material = m_LoMusicMat;
		}
		if (m_Game.m_MusicVolume == 2) {
			renderer.material = m_HiMusicMat;
		}
    }

    void RefreshPage() {
        for (int i = 0; i < m_Levels.Length; ++i) {
            Vector2 offset = new Vector2(0.0005f, 0.0005f + (m_CurrPage) * 0.2f);
            MeshRenderer renderer = m_Levels[i].GetComponent<MeshRenderer>();
            renderer.material.SetTextureOffset("_MainTex", offset);
        }
        for (int i = 0; i < m_Levels.Length; ++i) {
			int levelIdx = i + m_CurrPage * 15;
			int starsNo = 15 - i;
			if (!IsLevelUnlock(levelIdx)) {
				starsNo = 0;
			}
			// The vertical offset picks a band per page in steps of 0.2, and the horizontal offset
			// picks a column in steps of 0.0625. Tile i uses column 15 - i, and a locked tile uses
			// column 0.
			Vector2 offset = new Vector2(0.0005f + starsNo * 0.0625f , 0.0005f + (m_CurrPage) * 0.2f);
            MeshRenderer renderer = m_Levels[i].GetComponent<MeshRenderer>();
            renderer.material.SetTextureOffset("_MainTex", offset);
			Counter counter = m_Levels[i].GetComponentInChildren<Counter>();
			// The counter shows the stored score for the current difficulty.
			counter.m_Count = m_Game.m_ExpertMode ? m_Game.m_ExpertLevelsScores[levelIdx] : 
				(m_Game.m_HardMode ? m_Game.m_HardLevelsScores[levelIdx] : m_Game.m_LevelsScores[levelIdx]);
        }
        RefreshTotalScore ();

    }

	public void NextLevel() {
		m_SelectedLevel++;
		// The next index is clamped to the last level, and the page follows from integer division
		// by 15, so index 15 lands on page 1. A locked level is not loaded.
		if (m_SelectedLevel >= Game.NO_LEVELS) {
			m_SelectedLevel = Game.NO_LEVELS - 1;
		}
		m_CurrPage = m_SelectedLevel / 15;
		if (IsLevelUnlock (m_SelectedLevel)) {
			SelectLevel (m_SelectedLevel);
		}

	}

	void RefreshTotalScore() {
		m_TotalScore = 0;
		// Only unlocked levels on the current page add to the total, each with its score for the
		// current difficulty.
		for (int i = 0; i < m_Levels.Length; ++i) {
			int currLevel = i + m_CurrPage * 15;
			if(IsLevelUnlock(currLevel)) {
				m_TotalScore += m_Game.m_ExpertMode ? m_Game.m_ExpertLevelsScores[currLevel] : 
					(m_Game.m_HardMode ? m_Game.m_HardLevelsScores[currLevel] : m_Game.m_LevelsScores[currLevel]);
			}
		}
		m_TotalScoreConunter.m_Count = m_TotalScore;
	}
}
