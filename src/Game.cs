/*
 * Runs the game's top-level state machine: Update calls a handler for the current GameMode each
 * frame, and SetGameMode switches the menus, pointer raycasts, score counters and Time.timeScale
 * whenever the mode changes. SelectLevel installs a BlocksPhysic level and calls RestartGame,
 * which resets balls, timers, power-ups and particles and enters BricksInit until the bricks
 * report they are initialised, after which Playing begins. Playing ends in GameFail when time runs
 * out or a spawner has no balls left, or in GameSucces when the bricks report the level passed;
 * there, leftover time and balls are counted into the score and a new best score is written to
 * PlayerPrefs. Alongside this it keeps a pool of debris particles, eases Time.timeScale into slow
 * motion, and passes each frame's ball positions and draw order to the level's lighting material.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
    public enum GameMode
    {
        MainMenu,
        LevelSelection,
        BricksInit,
        Playing,
        GameSucces,
        GameFail,
        GamePause,
        RestartGame
    }

    public BlocksPhysic m_Bricks;
    public Platter m_Platter;
    public GameObject m_PartContainer;
    public BallSpawner[] m_BallSpawners;
    public PowerUp[] m_PowerUps;
    /// <summary>
    /// The pool's free objects sit inactive in m_FreeParts[0..m_NoFreeParts) and its live ones in
    /// m_UsedParts[0..m_NoUsedParts), and objects only move between the two, so the two counts
    /// always add up to the number of pooled objects. m_AddPartsSpeed is indexed in step with
    /// m_UsedParts.
    /// </summary>
    GameObject[] m_FreeParts;
    GameObject[] m_UsedParts;
    Vector3[] m_AddPartsSpeed;
    int m_NoUsedParts = 0;
    int m_NoFreeParts = 0;
    /// <summary>
    /// Live particles are pulled toward FAN_POS each frame, and any whose z drops below FAN_Z_POS
    /// is returned to the pool.
    /// </summary>
    Vector3 FAN_POS = new Vector3(0.0f, 2.0f, -10.0f);
    const float FAN_Z_POS = -6.0f;
    public PUTimer m_SteelBall;
    public PUTimer m_PowerBall;
    public PUTimer m_SmallShield;
    public PUTimer m_LargeShield;
    public PUTimer m_Turbo;
    public PUTimer m_PingPongBall;
    public PUTimer m_ExtraPoints;
    public PUTimer m_PUBlackout;
    public Counter m_Timer;
    public Counter m_Progress;
    public Texture m_PowerUpTexture;
    public Texture m_PowerUpIlumiTexture;
    public Camera m_CubeCam;
    public Cubemap m_Cubemap;
    public GameObject m_Counters;
    public GameObject m_FXes;
    public GameObject m_Balls;
    public Material m_WarningMat;

    bool m_InsideCircle = false;
    /// <summary>
    /// While m_Blackout is at least 0, UpdateLightColor advances it by 0.022 per call and sets it
    /// to -1 once it passes 1, which ends the fade; UpdateBackToCircle acts only while it is above
    /// 0.5.
    /// </summary>
    float m_Blackout = 0.0f;

    public int m_Score = 0;
    public Counter m_ScoreCounter;
    public Light m_DirLight;
    public PauseMenu m_PauseMenu;
    public LevelSelection m_LSMenu;
    public GameOver m_GameOverBL;
    public GameOver m_GameOverTO;
    public LevelCompleted m_LevelCompletedMenu;
    public int m_ScoreAnim = 0;
    public MusicManager m_MusicManager;
    public GameSFX m_GameSFX;

    /// <summary>
    /// Best score per level for each difficulty, indexed by m_LSMenu.m_SelectedLevel;
    /// LoadLevelsScores sizes each array to NO_LEVELS.
    /// </summary>
    public int[] m_LevelsScores;
    public int[] m_HardLevelsScores;
    public int[] m_ExpertLevelsScores;

    public bool m_TestMode;
    public bool m_HardMode;
    public bool m_ExpertMode;
    public int m_MusicVolume = 2;
    /// <summary>
    /// Seconds left in the level; counted down only in Playing and reset by RestartGameState.
    /// </summary>
    public float m_GameTime = 150.0f;
    public string m_TestLevelName = "1_colourcube";
    /// <summary>
    /// Target scale that UpdateSlomo builds each frame and eases Time.timeScale toward.
    /// </summary>
    public float m_TimeScale = 1.0f;

    public GameObject m_LevelCompleteFX;
    GameObject m_LevelCompleteEmiter;
    public GameObject m_PortalUpFX;
    public GameObject m_PortalDownFX;
    GameObject m_PortalUpEmiter;
    GameObject m_PortalDownEmiter;
    public GameObject m_Portal;
    public GameObject m_TotalScoreCounter;
    public CommonVR m_VR;
    public Material m_LightingMat;

    /// <summary>
    /// Sets both the size of the score arrays and how many keys per difficulty LoadLevelsScores
    /// reads.
    /// </summary>
    public static int NO_LEVELS = 75;

    Shield m_Shield;

    public QuitMenu m_QuitMenu;

    public void ResumeGame()
    {
        // Anything but GamePause is ignored. A pause taken from GameFail leads back to level
        // selection, one taken from GameSucces reopens the level-completed menu directly, and any
        // other pause returns to the mode that was active before it.
        if (m_GameMod != GameMode.GamePause)
            return;

        if (m_PrevGameMod == GameMode.GameFail)
        {
            SetGameMode(GameMode.LevelSelection);
        }
        else if (m_PrevGameMod == GameMode.GameSucces)
        {
            m_LevelCompletedMenu.gameObject.SetActive(true);
            m_PauseMenu.gameObject.SetActive(false);
        }
        else
        {
            SetGameMode(m_PrevGameMod);
        }

        // SetGameMode sets timeScale to 0 for pause and menus but never restores it, so the
        // restore happens here.
        Time.timeScale = 1.0f;
    }

    float m_FPS = 60;
    void RestartGame()
    {
        for (int i = 0; i < m_BallSpawners.Length; ++i)
        {
            // Hard and expert modes start each spawner with 2 balls and normal mode with 3, and
            // every counter of a spawner shows that spawner's count.
            if (m_HardMode || m_ExpertMode)
                m_BallSpawners[i].m_NoBalls = 2;
            else
                m_BallSpawners[i].m_NoBalls = 3;
            for (int j = 0; j < m_BallSpawners[i].m_Counters.Length; ++j)
                m_BallSpawners[i].m_Counters[j].m_Count = m_BallSpawners[i].m_NoBalls;
        }

        RestartGameState();

        ResetParticles();

        RestartSpawners();

        m_Bricks.Restart();
        m_Bricks.m_Paused = false;
        // Reading .material gives this renderer's own material instance, so the _LPos vectors
        // written in UpdateBallPos reach the level that is actually shown.
        m_LightingMat = m_Bricks.GetComponent<MeshRenderer>().material;
        Time.timeScale = 1.0f;
        // Spawns are staggered: spawner 0 after 0.5 s and spawner 1 after 1.0 s.
        for (int k = 0; k < m_BallSpawners.Length; ++k)
            m_BallSpawners[k].SpawnAfter(k * 0.5f + 0.5f);
        // BricksInit() polls m_Bricks.IsInited() every frame and moves on to Playing once it
        // returns true.
        SetGameMode(GameMode.BricksInit);

        m_MusicManager.OnPlayGame(m_LSMenu.m_SelectedLevel);

        PlayPortalFXes(false);
    }

    void PlayPortalFXes(bool only_up)
    {
        // Earlier portal emitters are destroyed first so repeated calls never stack them. The up
        // effect is spawned at height 3.6 and the down effect at 0.25, unless only_up is set.
        if (m_PortalUpEmiter)
            Destroy(m_PortalUpEmiter);
        if (m_PortalDownEmiter)
            Destroy(m_PortalDownEmiter);

        m_PortalUpEmiter = Instantiate(m_PortalUpFX, Vector3.up * 3.6f, Quaternion.identity);
        if (!only_up)
            m_PortalDownEmiter = Instantiate(m_PortalDownFX, Vector3.up * 0.25f, Quaternion.identity);
        else
            m_PortalDownEmiter = null;
    }

    GameMode m_GameMod = GameMode.MainMenu;
    GameMode m_PrevGameMod = GameMode.GamePause;
    public void SetGameMode(GameMode game_mode)
    {
        // Setting the current mode again does nothing, so m_PrevGameMod always holds the last
        // different mode and a repeated call cannot overwrite it.
        if (game_mode == m_GameMod) return;

        m_PrevGameMod = m_GameMod;
        m_GameMod = game_mode;

        // The VR pointer raycasts are on only in modes that show a menu, and off during BricksInit
        // and Playing.
        if(game_mode == GameMode.GamePause || game_mode == GameMode.LevelSelection || game_mode == GameMode.MainMenu || game_mode == GameMode.GameFail || game_mode == GameMode.GameSucces)
        {
            m_VR.m_RightPointer.m_Raycast.SetActive(true);
            m_VR.m_LeftPointer.m_Raycast.SetActive(true);
        }
        else
        {
            m_VR.m_RightPointer.m_Raycast.SetActive(false);
            m_VR.m_LeftPointer.m_Raycast.SetActive(false);
        }

        if (game_mode == GameMode.LevelSelection || game_mode == GameMode.MainMenu)
        {
            // Entering a menu clears balls, hides power-ups and resets timer and score, and it
            // shows the total score in place of the level score.
            m_MusicManager.OnMenu();
            CleanUp();
            RestartPowerUps();
            RestartGameState();
            m_TotalScoreCounter.SetActive(true);
            m_ScoreCounter.gameObject.SetActive(false);
        }
        else
        {
            m_TotalScoreCounter.SetActive(false);
            m_ScoreCounter.gameObject.SetActive(true);
        }

        if (game_mode == GameMode.GamePause || game_mode == GameMode.LevelSelection || game_mode == GameMode.MainMenu)
            Time.timeScale = 0.0f;

        if (game_mode == GameMode.GamePause)
        {
            m_PauseMenu.gameObject.SetActive(true);
            m_PauseMenu.Reset();
        }
        else
            m_PauseMenu.gameObject.SetActive(false);
        if (game_mode == GameMode.LevelSelection)
        {
            m_LSMenu.gameObject.SetActive(true);
            m_LSMenu.Reset();
        }
        else
            m_LSMenu.gameObject.SetActive(false);

        // The game-over panels are hidden here in every mode except GameFail; Playing activates
        // the right panel itself after switching to GameFail.
        if(game_mode != GameMode.GameFail)
        {
            m_GameOverBL.gameObject.SetActive(false);
            m_GameOverTO.gameObject.SetActive(false);
        }

        if (game_mode == GameMode.GameSucces)
        {
            m_LevelCompletedMenu.gameObject.SetActive(true);
            m_LevelCompletedMenu.Reset();
        }
        else
        {
            // Leaving GameSucces also removes the level-complete effect that Playing spawned.
            m_LevelCompletedMenu.gameObject.SetActive(false);
            Destroy(m_LevelCompleteEmiter);
            m_LevelCompleteEmiter = null;
        }
    }

    void Start()
    {
        m_VR = FindObjectOfType<CommonVR>();
        m_Shield = FindObjectOfType<Shield>();
        // InitParticles has to run before ResetParticles, because it creates the pool arrays that
        // ResetParticles indexes.
        InitParticles();
        RestartGameState();
        ResetParticles();

        UpdateCubemap(0x3F);

        LoadLevelsScores();
    }

    /// <summary>
    /// Ranks the six balls by predicted next z, which is position z plus current speed z. An
    /// inactive ball is given z 1000, so it always ranks last. Rank 0 goes to the smallest value.
    /// For example, with predicted values 2, -1 and 1000 for spawner 0 and the other three
    /// inactive, ball 1 gets order 0, ball 0 gets 1, and the rest get 2 to 5. The code expects two
    /// spawners with at least three balls each.
    /// </summary>
    void UpdateBallsOrder()
    {
        // Each entry holds the sort key in x and the ball's fixed slot 0 to 5 in y, so the sorted
        // position can be traced back to its ball.
        Vector2[] d = new Vector2[6];
        Vector3 pos = m_BallSpawners[0].m_Balls[0].gameObject.activeInHierarchy ? m_BallSpawners[0].m_Balls[0].transform.position : Vector3.one * 1000.0f;
        d[0] = new Vector2(pos.z + m_BallSpawners[0].m_Balls[0].m_CurrSpeed.z, 0.0f);
        pos = m_BallSpawners[0].m_Balls[1].gameObject.activeInHierarchy ? m_BallSpawners[0].m_Balls[1].transform.position : Vector3.one * 1000.0f;
        d[1] = new Vector2(pos.z + m_BallSpawners[0].m_Balls[1].m_CurrSpeed.z, 1.0f);
        pos = m_BallSpawners[0].m_Balls[2].gameObject.activeInHierarchy ? m_BallSpawners[0].m_Balls[2].transform.position : Vector3.one * 1000.0f;
        d[2] = new Vector2(pos.z + m_BallSpawners[0].m_Balls[2].m_CurrSpeed.z, 2.0f);
        pos = m_BallSpawners[1].m_Balls[0].gameObject.activeInHierarchy ? m_BallSpawners[1].m_Balls[0].transform.position : Vector3.one * 1000.0f;
        d[3] = new Vector2(pos.z + m_BallSpawners[1].m_Balls[0].m_CurrSpeed.z, 3.0f);
        pos = m_BallSpawners[1].m_Balls[1].gameObject.activeInHierarchy ? m_BallSpawners[1].m_Balls[1].transform.position : Vector3.one * 1000.0f;
        d[4] = new Vector2(pos.z + m_BallSpawners[1].m_Balls[1].m_CurrSpeed.z, 4.0f);
        pos = m_BallSpawners[1].m_Balls[2].gameObject.activeInHierarchy ? m_BallSpawners[1].m_Balls[2].transform.position : Vector3.one * 1000.0f;
        d[5] = new Vector2(pos.z + m_BallSpawners[1].m_Balls[2].m_CurrSpeed.z, 5.0f);
        // A bubble sort that carries the smallest key to the front on each outer pass, so index i
        // ends up as the rank.
        for (int i = 0; i < 5; ++i)
            for (int j = 4; j >= i; --j)
                if (d[j].x > d[j + 1].x)
                {
                    Vector2 temp = d[j];
                    d[j] = d[j + 1];
                    d[j + 1] = temp;
                }
        for (int i = 0; i < 6; ++i)
            switch ((int)d[i].y)
            {
                case 0: m_BallSpawners[0].m_Balls[0].m_Order = i;break;
                case 1: m_BallSpawners[0].m_Balls[1].m_Order = i;break;
                case 2: m_BallSpawners[0].m_Balls[2].m_Order = i;break;
                case 3: m_BallSpawners[1].m_Balls[0].m_Order = i;break;
                case 4: m_BallSpawners[1].m_Balls[1].m_Order = i;break;
                case 5: m_BallSpawners[1].m_Balls[2].m_Order = i;break;
            }
    }

    /// <summary>
    /// Spawner 0's balls fill the odd slots _LPos1, _LPos3 and _LPos5 and spawner 1's fill the even
    /// ones. An inactive ball is reported at (1000, 1000, 1000), which places it far from the
    /// scene.
    /// </summary>
    void UpdateBallPos()
    {
        Vector3 pos = m_BallSpawners[0].m_Balls[0].gameObject.activeInHierarchy ? m_BallSpawners[0].m_Balls[0].transform.position : Vector3.one * 1000.0f;
        m_LightingMat.SetVector("_LPos1", new Vector4(pos.x, pos.y, pos.z, 0.0f));
        pos = m_BallSpawners[0].m_Balls[1].gameObject.activeInHierarchy ? m_BallSpawners[0].m_Balls[1].transform.position : Vector3.one * 1000.0f;
        m_LightingMat.SetVector("_LPos3", new Vector4(pos.x, pos.y, pos.z, 0.0f));
        pos = m_BallSpawners[0].m_Balls[2].gameObject.activeInHierarchy ? m_BallSpawners[0].m_Balls[2].transform.position : Vector3.one * 1000.0f;
        m_LightingMat.SetVector("_LPos5", new Vector4(pos.x, pos.y, pos.z, 0.0f));
        pos = m_BallSpawners[1].m_Balls[0].gameObject.activeInHierarchy ? m_BallSpawners[1].m_Balls[0].transform.position : Vector3.one * 1000.0f;
        m_LightingMat.SetVector("_LPos2", new Vector4(pos.x, pos.y, pos.z, 0.0f));
        pos = m_BallSpawners[1].m_Balls[1].gameObject.activeInHierarchy ? m_BallSpawners[1].m_Balls[1].transform.position : Vector3.one * 1000.0f;
        m_LightingMat.SetVector("_LPos4", new Vector4(pos.x, pos.y, pos.z, 0.0f));
        pos = m_BallSpawners[1].m_Balls[2].gameObject.activeInHierarchy ? m_BallSpawners[1].m_Balls[2].transform.position : Vector3.one * 1000.0f;
        m_LightingMat.SetVector("_LPos6", new Vector4(pos.x, pos.y, pos.z, 0.0f));
    }

    void UpdateSlomo()
    {
        // Skipped in menus and pause, so the timeScale of 0 that SetGameMode set there is not
        // lerped back up.
        if (m_GameMod == GameMode.LevelSelection || m_GameMod == GameMode.MainMenu || m_GameMod == GameMode.GamePause)
            return;

        m_TimeScale = 1.0f;
        for(int i = 0; i < 2; ++i)
            for(int j = 0; j < m_BallSpawners[i].m_Balls.Length; ++j)
            {
                if (m_BallSpawners[i].m_Balls[j].gameObject.activeSelf == false)
                    continue;
                Vector3 pos = m_BallSpawners[i].m_Balls[j].m_CurrPos;
                // Only balls that are near the player (z at or below -3.75) and not moving away
                // (speed z at or below 0) count toward slow motion.
                if (pos.z > -3.75f)
                    continue;
                Vector3 speed = m_BallSpawners[i].m_Balls[j].m_CurrSpeed;
                if (speed.z > 0.0f)
                    continue;
                // A ball lined up with the shield (within 0.4 in y after a 0.2 offset, and within
                // 0.35 in x) is treated as covered and does not slow time.
                if (Mathf.Abs(pos.y + 0.2f - m_Shield.transform.position.y) < 0.4f)
                    if (Mathf.Abs(pos.x - m_Shield.transform.position.x) < 0.35f)
                        continue;

                // Each uncovered threatening ball multiplies the target by 0.6, so two such balls
                // give 0.36.
                m_TimeScale *= 0.6f;
            }
        // Time.timeScale moves 5% of the way to the target each frame; from 1.0 toward 0.36 the
        // first frame gives 0.968.
        Time.timeScale = Mathf.Lerp(Time.timeScale, m_TimeScale, 0.05f);
    }

    void Update()
    {
        UpdateSlomo();
        UpdateBallPos();
        UpdateBallsOrder();

        // UpdateCamPos returns false, so execution goes on to the mode handler.
        if (UpdateCamPos()) return;

        switch (m_GameMod)
        {
            case GameMode.MainMenu: MainMenu(); break;
            case GameMode.LevelSelection: LevelSelection(); break;
            case GameMode.BricksInit: BricksInit(); break;
            case GameMode.Playing: Playing(); break;
            case GameMode.GameSucces: GameSucces(); break;
            case GameMode.GameFail: GameFail(); break;
            case GameMode.GamePause: GamePause(); break;
        }

        // In any menu, fail, success or pause mode the menu button opens the quit menu and ends
        // the frame, so particles, counters and portal are not updated on that frame.
        if(m_VR.IsMenuPressedNow())
            if(m_GameMod == GameMode.LevelSelection || m_GameMod == GameMode.MainMenu || m_GameMod == GameMode.GameSucces || m_GameMod == GameMode.GameFail || m_GameMod == GameMode.GamePause)
            {
                m_QuitMenu.gameObject.SetActive(true);

                return;
            }

        if (m_Bricks == null) return;

        UpdateGameState();
        UpdateParticles();

        // The platter turns at 20 while the bricks' transform time is 0 or more. While it is
        // negative, the speed rises with its square root; at -4 it is 20 + 20*2 = 60.
        m_Platter.m_RotateSpeed = 20.0f + 20.0f * Mathf.Sqrt(-Mathf.Min(0.0f, m_Bricks.m_TransformTime));

        if (m_VR.IsMenuPressedNow())
        {
            if (m_GameMod == GameMode.LevelSelection)
            {
                SetGameMode(GameMode.MainMenu);
            }
            else if (m_GameMod != GameMode.MainMenu && m_GameMod != GameMode.GameFail && m_GameMod != GameMode.GameSucces)
            {
                // A press that gets this far comes from a mode the earlier check did not list,
                // such as Playing, and pauses the game.
                SetGameMode(GameMode.GamePause);
            }
        }

        if (m_Bricks.m_TransformTime < 0.0f)
        {
            m_Portal.gameObject.SetActive(true);
            // The portal sits at 4.94 and sinks by up to 1 while -m_TransformTime is between 1 and
            // 7. For example, -t = 4 gives clamp01(6 - 0) = 1 and a height of 3.94, while -t = 1
            // gives clamp01(6 - 3*2) = 0 and a height of 4.94. Between 1.5 and 6.5 it stays fully
            // lowered.
            m_Portal.transform.position = Vector3.up * (4.94f - Mathf.Sin(Mathf.Clamp01(6.0f - (Mathf.Abs(-m_Bricks.m_TransformTime - 4.0f)) * 2.0f) * Mathf.PI * 0.5f));
        }
        else
            m_Portal.gameObject.SetActive(false);
    }

    void MainMenu()
    {
        // The main menu has no screen of its own in this loop and goes straight to level
        // selection.
        SetGameMode(GameMode.LevelSelection);
    }

    void LevelSelection()
    {
    }

    void BricksInit()
    {
        if (m_Bricks.IsInited())
            SetGameMode(GameMode.Playing);
    }

    void CleanUp()
    {
        for(int i = 0; i < m_BallSpawners.Length; ++i)
            m_BallSpawners[i].CleanUp();
    }

    void Playing()
    {
        // Checked in order: time-out first, then a spawner out of balls, then a passed level, so a
        // level passed in the same frame that time runs out counts as a fail.
        if (m_GameTime <= 0.0f)
        {
            m_GameTime = 0.0f;
            m_GameSFX.OnGameOver();
            SetGameMode(GameMode.GameFail);
            m_GameOverTO.gameObject.SetActive(true);
            m_GameOverTO.Reset();
            CleanUp();
            RestartPowerUps();
            // Passing false keeps m_GameTime at its clamped 0 while still clearing power-up timers
            // and the score.
            RestartGameState(false);
            m_Bricks.m_FailAnim = true;
            return;
        }

        // If either spawner reaches zero balls, the whole game fails, even when the other spawner
        // still has some.
        for (int i = 0; i < m_BallSpawners.Length; ++i)
        {
            if (m_BallSpawners[i].m_NoBalls <= 0)
            {
                m_GameSFX.OnGameOver();
                SetGameMode(GameMode.GameFail);
                m_GameOverBL.gameObject.SetActive(true);
                m_GameOverBL.Reset();
                CleanUp();
                RestartPowerUps();
                RestartGameState(false);
                m_Bricks.m_FailAnim = true;
                return;
            }
        }

        if (m_Bricks.IsGamePassed())
        {
            m_GameSFX.OnLevelCompleted();

            m_Bricks.m_SucessAnim = true;

            CleanUp();
            RestartPowerUps();

            SetGameMode(GameMode.GameSucces);
            m_LevelCompleteEmiter = Instantiate(m_LevelCompleteFX, Vector3.up * 1.5f, Quaternion.identity);

            // Adds 2 points per whole second left (truncated) and 50 per remaining ball in each
            // spawner; a score of 300 with 45.7 s left and 2 and 1 balls gives 300 + 91 + 100 + 50
            // = 541.
            int new_score = m_Score + (int)(m_GameTime*2.0f) + m_BallSpawners[0].m_NoBalls*50 + m_BallSpawners[1].m_NoBalls*50;
            SaveLevelScore(new_score - 2);
        }
        else
        {
            // Below 20 seconds the warning sound call is made on every Playing frame until the
            // level ends.
            if(m_GameTime < 20.0f)
                m_GameSFX.OnTimeEnd();
        }
    }

    bool SaveLevelScore(int new_score)
    {
        // Expert takes priority over hard, so when both flags are set the expert array and the
        // "EA" keys are used. Each difficulty has its own array and key prefix followed by the
        // level index.
        if(m_ExpertMode)
        {
            // A score is stored only if it is strictly higher than the stored one. An equal score
            // returns false, which GameSucces reads as no new best.
            if (m_ExpertLevelsScores[m_LSMenu.m_SelectedLevel] >= new_score)
                return false;

            m_ExpertLevelsScores[m_LSMenu.m_SelectedLevel] = new_score;
            string key = "EA" + m_LSMenu.m_SelectedLevel;
            PlayerPrefs.SetInt(key, new_score);
            PlayerPrefs.Save();

            return true;
        }
        else
        if (m_HardMode)
        {
            if (m_HardLevelsScores[m_LSMenu.m_SelectedLevel] >= new_score)
                return false;

            m_HardLevelsScores[m_LSMenu.m_SelectedLevel] = new_score;
            string key = "HA" + m_LSMenu.m_SelectedLevel;
            PlayerPrefs.SetInt(key, new_score);
            PlayerPrefs.Save();

            return true;
        }
        else
        {
            if (m_LevelsScores[m_LSMenu.m_SelectedLevel] >= new_score)
                return false;

            m_LevelsScores[m_LSMenu.m_SelectedLevel] = new_score;
            string key = "XA" + m_LSMenu.m_SelectedLevel;
            PlayerPrefs.SetInt(key, new_score);
            PlayerPrefs.Save();

            return true;
        }
    }

    void GameFail()
    {
    }

    void RestartSpawners()
    {
        for (int i = 0; i < m_BallSpawners.Length; ++i)
            m_BallSpawners[i].Restart();
    }

    void InitParticles()
    {
        // GetComponentsInChildren also returns the container's own Transform first, and the loop
        // below skips that entry through the i = -1 start.
        Transform[] parts = m_PartContainer.GetComponentsInChildren<Transform>();

        m_FreeParts = new GameObject[parts.Length];
        m_UsedParts = new GameObject[parts.Length];
        m_AddPartsSpeed = new Vector3[parts.Length];
        m_NoUsedParts = 0;
        // The container itself is not pooled, so one slot in each array stays unused and the free
        // count is Length - 1.
        m_NoFreeParts = parts.Length - 1;

        int i = -1;
        foreach(Transform part in parts)
        {
            if (i >= 0)
            {
                m_FreeParts[i] = part.gameObject;
                m_FreeParts[i].SetActive(false);
                m_UsedParts[i] = null;
                m_AddPartsSpeed[i] = Vector3.zero;
            }
            ++i;
        }
    }

    void ResetParticles()
    {
        // Sends every live particle back to the free stack. m_AddPartsSpeed is left as it is,
        // because GenerateParticles overwrites it when a slot is reused.
        for (int i = 0; i < m_NoUsedParts; ++i)
        {
            m_FreeParts[m_NoFreeParts] = m_UsedParts[i];
            m_FreeParts[m_NoFreeParts].SetActive(false);
            ++m_NoFreeParts;
        }
        m_NoUsedParts = 0;
    }

    void UpdateParticles()
    {
        for(int i = 0; i < m_NoUsedParts;)
        {
            // A particle is recycled once it is past the fan plane, shrunk below 0.01 or below
            // height 0.1. Only the z scale is checked because scaling is uniform.
            if(m_UsedParts[i].transform.position.z < FAN_Z_POS ||
               m_UsedParts[i].transform.localScale.z < 0.01f ||
               m_UsedParts[i].transform.position.y < 0.1f)
            {
                m_FreeParts[m_NoFreeParts] = m_UsedParts[i];
                m_FreeParts[m_NoFreeParts].SetActive(false);
                ++m_NoFreeParts;
                --m_NoUsedParts;
                // Swap-remove: the last live particle moves into slot i, and i is not advanced, so
                // the moved particle is tested on the same pass.
                m_UsedParts[i] = m_UsedParts[m_NoUsedParts];
                m_AddPartsSpeed[i] = m_AddPartsSpeed[m_NoUsedParts];
                m_UsedParts[m_NoUsedParts] = null;
                continue;
            }
            ++i;
        }

        for(int i = 0; i < m_NoUsedParts; ++i)
        {
            // Particles shrink per frame and not per second: by 2.5% in Playing and 1.5%
            // otherwise, so a scale of 0.1 drops under 0.01 after about 91 or 153 frames. Since
            // motion is also per frame, particles keep moving while timeScale is 0.
            if(m_GameMod == GameMode.Playing)
                m_UsedParts[i].transform.localScale *= 0.975f;
            else
                m_UsedParts[i].transform.localScale *= 0.985f;
            Vector3 pos = m_UsedParts[i].transform.position;
           
            pos.x += Mathf.Cos(pos.y * 21.0f) * 0.01f;
            pos.y += Mathf.Cos(pos.z * 3.0f) * 0.01f;
            pos.z += Mathf.Cos(pos.x * 17.0f) * 0.01f;

            // The pull toward FAN_POS is 0.5/(distance + 5) per frame, so a particle 5 units away
            // moves 0.05, and the pull weakens with distance.
            Vector3 delta = FAN_POS - pos;
            pos += 0.5f * delta.normalized / (delta.magnitude + 5.0f);

            // The launch velocity set by GenerateParticles is applied and then decays by 2.5% each
            // frame.
            pos += m_AddPartsSpeed[i];
            m_AddPartsSpeed[i] *= 0.975f;

            m_UsedParts[i].transform.position = pos;
            m_UsedParts[i].transform.rotation = Quaternion.Euler(pos.x/50.0f, pos.y/50.0f, pos.z/50.0f);
        }
    }

    public void GenerateParticles(GameObject emiter, int no_particles, Vector3 add_dir = default(Vector3), float add_speed = 0.0f)
    {
        MeshRenderer meshRenderer = emiter.GetComponent<MeshRenderer>();
        // The matrix times a Vector3 works as a Vector4 with w = 0, so only rotation and scale
        // apply. For a unit cube with no rotation, |(1,1,1)| is about 1.732 and scale_fac about
        // 0.606, which gives particle sizes from about 0.36 to 0.48.
        float scale_fac = (emiter.transform.localToWorldMatrix*Vector3.one).magnitude*0.35f;
        Vector3 scale_dir = emiter.transform.localToWorldMatrix*Vector3.forward;
        Vector3 scale_up = emiter.transform.localToWorldMatrix*Vector3.up;
        Vector3 scale_right = emiter.transform.localToWorldMatrix*Vector3.right;

        // At most 15 particles per call; it stops early if the pool runs dry.
        for(int i = 0; i < 15 && i < no_particles; ++i)
        {
            if (m_NoFreeParts == 0)
                return;

            --m_NoFreeParts;
            m_UsedParts[m_NoUsedParts] = m_FreeParts[m_NoFreeParts];
            m_UsedParts[m_NoUsedParts].transform.localScale = Vector3.one * scale_fac * (3.0f + Random.value) * 0.2f;

            Vector3 pos = emiter.transform.position;
            // Bits 0, 1 and 2 of i pick the signs of ±0.3 offsets along forward, right and up,
            // placing particles near the corners of a box. Indices above 8 are pushed 1.5 times
            // further out. Particle 9 stays at the emitter's centre, so its normalized direction
            // is zero and it gets only add_dir.
            if(i != 9)
            {
                pos += scale_dir * ((i&1) == 0 ? 0.3f : -0.3f) * (i > 8 ? 1.5f : 1.0f);
                pos += scale_right * ((i&2) == 0 ? 0.3f : -0.3f) * (i > 8 ? 1.5f : 1.0f);
                pos += scale_up * ((i&4) == 0 ? 0.3f : -0.3f) * (i > 8 ? 1.5f : 1.0f);
                pos += Random.onUnitSphere * 0.1f;
            }
            m_UsedParts[m_NoUsedParts].transform.position = pos;
            // Each particle flies outward from the emitter centre at add_speed, plus the shared
            // add_dir.
            m_AddPartsSpeed[m_NoUsedParts] = (pos - emiter.transform.position).normalized * add_speed + add_dir;

            MeshRenderer m = m_UsedParts[m_NoUsedParts].GetComponent<MeshRenderer>();
            m.material = meshRenderer.material;

            m_UsedParts[m_NoUsedParts].SetActive(true);
            ++m_NoUsedParts;
        }
    }

    void RestartGameState(bool time_also = true)
    {
        // Level time is 120 s plus 10 s per page, capped at 30: page 0 gives 120, page 2 gives
        // 140, and page 5 or higher gives 150.
        if(time_also)
            m_GameTime = 120.0f + Mathf.Min(30.0f, m_LSMenu.m_CurrPage*10.0f);
        m_SteelBall.m_Time = 0.0f;
        m_PowerBall.m_Time = 0.0f;
        m_SmallShield.m_Time = 0.0f;
        m_Turbo.m_Time = 0.0f;
        m_PingPongBall.m_Time = 0.0f;
        m_ExtraPoints.m_Time = 0.0f;
        m_PUBlackout.m_Time = 0.0f;
        m_LargeShield.m_Time = 0.0f;
        m_Score = 0;
        RestartPowerUps();
    }

    void RestartPowerUps()
    {
        for (int i = 0; i < m_PowerUps.Length; ++i)
            m_PowerUps[i].gameObject.SetActive(false);
    }

    void UpdateGameState()
    {
        if(m_GameMod == GameMode.Playing)
            m_GameTime -= Time.deltaTime;

        // Counters are refreshed every frame, even when the clock is not running. Because the
        // clock uses Time.deltaTime, slow motion and pause slow or stop it as well.
        m_Timer.m_Count = m_GameTime;
        m_Progress.m_Count = m_Bricks.GetPercentToPass();
        m_Progress.m_Count2 = m_Bricks.GetPercentOfDestroyed();

        m_ScoreCounter.m_Count = m_Score;
    }

    public void GeneratePowerUp(Vector3 brick_pos, PowerUpType type)
    {
        // Takes the first inactive power-up slot; if all are active, no power-up is made.
        for(int i = 0; i < m_PowerUps.Length; ++i)
            if(m_PowerUps[i].gameObject.activeSelf == false)
            {
                m_PowerUps[i].gameObject.SetActive(true);
                m_PowerUps[i].transform.position = brick_pos;
                m_PowerUps[i].m_Type = type;
                // When the bricks' m_StoneMode and m_StonePart are both set, a positive type is
                // replaced. With fewer than 3 active balls across both spawners it becomes DuoBall
                // half the time; otherwise it becomes ExtraPoints.
                if (PowerUp.IsPositivePU(type) && m_Bricks.m_StoneMode && m_Bricks.m_StonePart)
                {
                    int no_balls = 0;
                    for (int c = 0; c < 2; ++c)
                        for (int m = 0; m < m_BallSpawners[c].m_Balls.Length; ++m)
                            if (m_BallSpawners[c].m_Balls[m].gameObject.activeSelf)
                                no_balls++;
                    if (no_balls < 3 && Random.value < 0.5f)
                        m_PowerUps[i].m_Type = PowerUpType.DuoBall;
                    else
                        m_PowerUps[i].m_Type = PowerUpType.ExtraPoints;
                }
                // Prepare runs only after the final type has been chosen.
                m_PowerUps[i].Prepare();
                break;
            }
    }

    public void IncLife()
    {
        // Each spawner gains a ball, and each of its counters shows the new count with a burst of
        // 9 particles.
        for (int i = 0; i < m_BallSpawners.Length; ++i)
        {
            ++m_BallSpawners[i].m_NoBalls;
            for (int j = 0; j < m_BallSpawners[i].m_Counters.Length; ++j)
            {
                m_BallSpawners[i].m_Counters[j].GenerateParticles(this, 9);
                m_BallSpawners[i].m_Counters[j].m_Count = m_BallSpawners[i].m_NoBalls;
            }
        }
    }

    public void DecLife()
    {
        // Each spawner loses a ball. A count that reaches 0 ends the game on the next Playing
        // frame.
        for (int i = 0; i < m_BallSpawners.Length; ++i)
        {
            --m_BallSpawners[i].m_NoBalls;
            for (int j = 0; j < m_BallSpawners[i].m_Counters.Length; ++j)
            {
                m_BallSpawners[i].m_Counters[j].GenerateParticles(this, 9);
                m_BallSpawners[i].m_Counters[j].m_Count = m_BallSpawners[i].m_NoBalls;
            }
        }
    }

    public void IncTime()
    {
        m_GameTime += 20.0f;
        m_Timer.GenerateParticles(this, 9);
        m_GameSFX.Clear();
    }

    public void DecTime()
    {
        // The time can go below zero; Playing then clamps it to 0 and fails the level.
        m_GameTime -= 20.0f;
        m_Timer.GenerateParticles(this, 9);
    }

    void UpdateCubemap(int mask)
    {
        m_CubeCam.RenderToCubemap(m_Cubemap, mask);
    }

    bool UpdateCamPos()
    {
        return false;
    }

    void UpdateBackToCircle()
    {
        // Acts only while the blackout fade is past its darkest point (m_Blackout from 0.5 to 1),
        // so the level objects are shown or hidden while the scene is dark.
        if(m_Blackout > 0.5f)
        {
            if (m_InsideCircle)
            {
                m_Bricks.gameObject.SetActive(true);
                m_Platter.gameObject.SetActive(true);
                m_Counters.SetActive(true);
                m_FXes.SetActive(true);
                m_Balls.SetActive(true);
                for (int i = 0; i < m_BallSpawners.Length; ++i)
                    m_BallSpawners[i].gameObject.SetActive(true);
            }
            else
            {
                m_Bricks.gameObject.SetActive(false);
                m_Platter.gameObject.SetActive(false);
                m_Counters.SetActive(false);
                m_FXes.SetActive(false);
                m_Balls.SetActive(false);
                for (int i = 0; i < m_BallSpawners.Length; ++i)
                    m_BallSpawners[i].gameObject.SetActive(false);
            }
        }
    }

    void UpdateWarningColor(float war_color_fac)
    {
        Color warWhiteColor = Color.white;
        Color warRedColor = Color.red;

        // Blends white toward red, and alpha reaches 1 at half the factor. A factor of 0.25 gives
        // (1, 0.75, 0.75) with alpha 0.5.
        Color resColor = warWhiteColor * (1.0f - war_color_fac) + warRedColor * war_color_fac;
        resColor.a = Mathf.Clamp01(war_color_fac * 2.0f);

        m_WarningMat.SetColor("_Color", resColor);
    }

    void UpdateLightColor(float danger_color_fac)
    {
        Color whiteColor = Color.white * 0.75f;
        
        Color dangerRedColor = Color.red;

        // Ambient colour blends from 0.75 grey toward red by the danger factor before the dimming
        // below.
        Color resColor = whiteColor * (1.0f - danger_color_fac) + dangerRedColor * danger_color_fac;

        // An active bomb in either spawner halves the ambient colour and lowers the directional
        // light from 0.6 to 0.3.
        if (m_BallSpawners[0].IsBombActive() || m_BallSpawners[1].IsBombActive())
        {
            resColor *= 0.5f;
            m_DirLight.intensity = 0.3f;
        }
        else
            m_DirLight.intensity = 0.6f;

        if (m_Blackout >= 0.0f)
        {
            m_Blackout = m_Blackout + 0.022f;

            if (m_Blackout > 1.0f)
                m_Blackout = -1.0f;
            // The factor follows a cosine from 1 at m_Blackout 0 down to 0 at 0.5 and back to 1.
            // It takes about 46 calls to pass 1, after which -1 ends the fade.
            float blackout_fac = (Mathf.Cos(m_Blackout * Mathf.PI * 2.0f) + 1.0f) * 0.5f;
            resColor *= blackout_fac;
        }

        RenderSettings.ambientLight = resColor*0.85f;
    }

    void GamePause()
    {
    }

    public void SelectLevel(BlocksPhysic level)
    {
        // The previous level's object is destroyed before the new one takes its place, so only one
        // level exists at a time.
        if (m_Bricks != null)
            Destroy(m_Bricks.gameObject);

        m_Bricks = level;
        m_Bricks.Init();

        m_Bricks.gameObject.SetActive(true);
        m_Bricks.transform.position = Vector3.zero;

        RestartGame();
    }

    void GameSucces()
    {
        // Three seconds into the completion animation, leftover time drains by 2 s per frame at 4
        // points each, which is the same 2 points per second as the estimate in Playing.
        if(m_LevelCompletedMenu.m_AnimTime > 3.0f)
        {
            if (m_GameTime > 0.0f)
            {
                m_GameSFX.OnTimeScore();
                m_GameTime -= 2.0f;
                m_Score+=4;
            }
            if (m_GameTime < 0.0f)
            {
                m_GameTime = 0.0f;
                m_GameSFX.Clear();
            }
        }

        // Ball scoring starts after 5 s and only once time has been clamped to exactly 0.
        if(m_LevelCompletedMenu.m_AnimTime > 5.0f && m_GameTime == 0.0f)
        {
            // The counter drops by 2 per frame while positive and adds 2 points each time. A
            // ball's 50 steps therefore last 25 frames and give 50 points, and the score stops
            // rising at 9999.
            if(m_ScoreAnim > 0 && m_Score < 9999)//SCORE
            {
                m_Score+=2;
                --m_ScoreAnim;
            }
            --m_ScoreAnim;
            // After the counter falls below -10 (about 11 idle frames), the next ball is scored,
            // with spawner 0 emptied before spawner 1.
            if(m_ScoreAnim < -10)
            {
                if(m_BallSpawners[0].m_NoBalls > 0)
                {
                    m_ScoreAnim = 50;
                    m_BallSpawners[0].m_NoBalls--;
                    m_BallSpawners[0].m_Counters[0].m_Count = m_BallSpawners[0].m_NoBalls;
                    m_GameSFX.OnBallScore();
                    m_BallSpawners[0].m_Balls[m_BallSpawners[0].m_NoBalls%3].m_SFX.OnPowerBlockHit();
                    m_BallSpawners[0].PlayPowerHitFX(m_BallSpawners[0].m_Counters[0].transform.position - m_BallSpawners[0].m_Counters[0].transform.forward * 0.05f);
                }
                else if (m_BallSpawners[1].m_NoBalls > 0)
                {
                    m_ScoreAnim = 50;
                    m_BallSpawners[1].m_NoBalls--;
                    m_BallSpawners[1].m_Counters[0].m_Count = m_BallSpawners[1].m_NoBalls;
                    m_GameSFX.OnBallScore();
                    m_BallSpawners[1].m_Balls[m_BallSpawners[1].m_NoBalls%3].m_SFX.OnPowerBlockHit();
                    m_BallSpawners[1].PlayPowerHitFX(m_BallSpawners[1].m_Counters[0].transform.position - m_BallSpawners[1].m_Counters[0].transform.forward * 0.05f);
                }

                // Once every ball has been scored, the final score is saved. A new best shows the
                // badge and both portal effects; otherwise only the up effect plays.
                if(m_BallSpawners[0].m_NoBalls <= 0 && m_BallSpawners[1].m_NoBalls <= 0)
                {
                    if (m_BallSpawners.Length < 3 || m_BallSpawners[2].m_NoBalls <= 0)
                    {
                        //BEST SCORE
                        if (SaveLevelScore(m_Score))
                        {
                            m_GameSFX.OnBestScore();
                            m_LevelCompletedMenu.m_BestScore.SetActive(true);
                            PlayPortalFXes(false);
                        }
                        else
                            PlayPortalFXes(true);
                    }
                }
            }

            // A third spawner that still has balls holds off the explosions until it is empty.
            if (m_BallSpawners[0].m_NoBalls <= 0 && m_BallSpawners[1].m_NoBalls <= 0)
            {
                if (m_BallSpawners.Length >= 3 && m_BallSpawners[2].m_NoBalls > 0)
                    return;
                if (m_ScoreAnim == -35)
                {
                    // The counter restarts somewhere from -12 to -3. It then keeps falling and
                    // fires at -20 and again at -35, so explosions repeat for as long as this mode
                    // lasts; a best score adds a power-hit effect to each one.
                    m_ScoreAnim = (int)(Random.value * 10.0f) - 12;
                    if (m_LevelCompletedMenu.m_BestScore.activeSelf)
                        m_BallSpawners[1].PlayPowerHitFX(m_Bricks.ExplodeRandomFX(true));
                    m_BallSpawners[0].PlayHitFX(m_Bricks.ExplodeRandomFX());
                }
                if (m_ScoreAnim == -20)
                {
                    if (m_LevelCompletedMenu.m_BestScore.activeSelf)
                        m_BallSpawners[0].PlayPowerHitFX(m_Bricks.ExplodeRandomFX(true));
                    m_BallSpawners[1].PlayHitFX(m_Bricks.ExplodeRandomFX());
                }
            }
        }
    }

    void LoadLevelsScores()
    {
        m_LevelsScores = new int[NO_LEVELS];
        m_HardLevelsScores = new int[NO_LEVELS];
        m_ExpertLevelsScores = new int[NO_LEVELS];
        for (int i = 0; i < NO_LEVELS; ++i)
        {
            string key = "XA" + i;
            // PlayerPrefs.GetInt returns 0 for a missing key, so levels never scored start at 0.
            m_LevelsScores[i] = PlayerPrefs.GetInt(key);
            key = "HA" + i;
            m_HardLevelsScores[i] = PlayerPrefs.GetInt(key);
            key = "EA" + i;
            m_ExpertLevelsScores[i] = PlayerPrefs.GetInt(key);
        }

        // A missing "MM" key reads as 0, which gives the default volume of 2.
        m_MusicVolume = 2 - PlayerPrefs.GetInt("MM");
        m_MusicManager.m_Game = this;
        m_MusicManager.OnMenu();

        // Each mode is on only when its stored value is exactly 1.
        m_ExpertMode = PlayerPrefs.GetInt("EX") == 1;
        m_HardMode = PlayerPrefs.GetInt("NH") == 1;
    }
}
