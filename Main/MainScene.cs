// The start: builds the objects that the game's Unity scene would hold (engine scenes are not
// written here) and wires their public fields as the inspector would. Clips, materials and
// textures are blank placeholders.
using UnityEngine;

public static class MainScene
{
    /// <summary>
    /// Creates a named object under parent at the given local position and adds the listed
    /// components in argument order.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 localPosition, params System.Type[] components)
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false the object keeps its local transform, so the localPosition
        // set next is measured from the parent. Components are added only after this, so they join
        // an object that already sits in the parent's hierarchy, inactive if that is.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        foreach (System.Type type in components)
            go.AddComponent(type);
        return go;
    }

    static Material Mat(string name)
    {
        // A plain Standard-shader material whose name is its only distinguishing state.
        return new Material(Shader.Find("Standard")) { name = name };
    }

    static AudioClip Clip(string name, float seconds = 0.5f)
    {
        // A silent mono clip at 44100 Hz with seconds × 44100 samples, truncated: the default 0.5
        // s gives 22050 samples and 180 s gives 7,938,000. The audio stub's length divides these
        // back to 0.5 and 180 s.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static GameObject Button(string name, Transform parent, Vector3 localPosition, Vector3 scale)
    {
        // The box collider has unit size, so the scale set next sizes the renderer and the
        // collider alike.
        GameObject go = Make(name, parent, localPosition, typeof(MeshRenderer), typeof(BoxCollider));
        go.transform.localScale = scale;
        return go;
    }

    static Counter MakeCounter(string name, Transform parent, Vector3 localPosition, int digits, int digits2 = 0)
    {
        // Digits are placed right to left, digit i at x = -0.1 × i, so three digits sit at 0, -0.1
        // and -0.2. The optional second row sits 0.15 lower.
        Counter counter = Make(name, parent, localPosition, typeof(Counter)).GetComponent<Counter>();
        counter.m_Digits = new GameObject[digits];
        for (int i = 0; i < digits; i++)
            counter.m_Digits[i] = Make("digit" + i, counter.transform, Vector3.right * -0.1f * i, typeof(MeshRenderer));
        // With digits2 left at 0 this is an empty array, not null; only Progress asks for a second
        // row.
        counter.m_Digits2 = new GameObject[digits2];
        for (int i = 0; i < digits2; i++)
            counter.m_Digits2[i] = Make("digit2_" + i, counter.transform, new Vector3(-0.1f * i, -0.15f, 0.0f), typeof(MeshRenderer));
        return counter;
    }

    static PUTimer MakeTimer(Transform parent, PowerUpType type, bool negative)
    {
        // The x position is -1.5 + 0.2 × the enum value, so each type gets its own column 0.2
        // apart (value 0 at -1.5, value 5 at -0.5), all at height 3.0 and z 1.0.
        PUTimer timer = Make(type.ToString(), parent, new Vector3(-1.5f + 0.2f * (int)type, 3.0f, 1.0f), typeof(MeshRenderer), typeof(PUTimer)).GetComponent<PUTimer>();
        timer.m_Icon = Make("icon", timer.transform, Vector3.zero, typeof(MeshRenderer));
        // The icon index is the enum value itself.
        timer.m_IconIndex = (int)type;
        timer.m_Negative = negative;
        return timer;
    }

    static Ball MakeBall(string name, Transform parent, Vector3 localPosition)
    {
        // Each ball gets its own seven 0.5 s clips; the Ball is then handed the HitBallSFX
        // component added here.
        GameObject go = Make(name, parent, localPosition, typeof(MeshRenderer), typeof(Rigidbody), typeof(SphereCollider), typeof(TrailRenderer), typeof(HitBallSFX), typeof(Ball));
        HitBallSFX sfx = go.GetComponent<HitBallSFX>();
        sfx.m_BlockSFX = Clip("block");
        sfx.m_PowerBlockSFX = Clip("power_block");
        sfx.m_ShieldSFX = Clip("shield");
        sfx.m_PowerUpSFX = Clip("power_up");
        sfx.m_BallLostSFX = Clip("ball_lost");
        sfx.m_ExplodeSFX = Clip("explode");
        sfx.m_BallLostVoice = Clip("ball_lost_voice");
        Ball ball = go.GetComponent<Ball>();
        ball.m_SFX = sfx;
        // The light, box, steel and power children all sit at the ball's centre; only the light
        // carries a component.
        ball.m_Light = Make("light", go.transform, Vector3.zero, typeof(Light)).GetComponent<Light>();
        ball.m_Box = Make("box", go.transform, Vector3.zero);
        ball.m_Steel = Make("steel", go.transform, Vector3.zero);
        ball.m_PowerBall = Make("power", go.transform, Vector3.zero);
        return ball;
    }

    static Pointer MakePointer(string name, Transform parent, bool left)
    {
        // The left and right pointers sit 0.2 either side of centre at height 1.3 and z -4.7, 0.3
        // ahead of the head at z -5.
        Pointer pointer = Make(name, parent, new Vector3(left ? -0.2f : 0.2f, 1.3f, -4.7f), typeof(Pointer)).GetComponent<Pointer>();
        // The pointer aims along its up axis; the raycast object sits 2.75 along it.
        pointer.transform.localRotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
        // Euler(90, 0, 0) turns local up onto +z, so the Raycast child ends at z -4.7 + 2.75 =
        // -1.95, ahead of the player.
        pointer.m_Raycast = Make("Raycast", pointer.transform, Vector3.up * 2.75f);
        pointer.m_Left = left;
        pointer.m_Handedness = left ? OVRInput.Controller.LTouch : OVRInput.Controller.RTouch;
        GameObject hand = Make("hand", pointer.transform, Vector3.zero);
        pointer.m_HandAnimator = Make("animator", hand.transform, Vector3.zero, typeof(Animator)).GetComponent<Animator>();
        return pointer;
    }

    /// <summary>Builds the scene under one root, activates it last, and returns the Game.</summary>
    public static Game Load()
    {
        // The root is made inactive before anything is added, so every object below is created
        // inactive in hierarchy and the tree comes alive together at the end of Load.
        GameObject root = new GameObject("Scene");
        root.SetActive(false);
        Transform r = root.transform;

        // Prefabs is switched off on its own, so the ball prefab and effect templates under it
        // stay inactive even after the root is activated.
        GameObject prefabs = Make("Prefabs", r, Vector3.zero);
        prefabs.SetActive(false);

        // VR rig: the Rift rig is active, as on a Rift; the head is at (0, 1.5, -5) looking along +z.
        CommonVR vr = Make("CommonVR", r, Vector3.zero, typeof(CommonVR)).GetComponent<CommonVR>();
        vr.m_Rift = Make("Rift", vr.transform, Vector3.zero);
        // The camera sits at local (0, 1.5, 0) under a TrackingSpace at z -5, so it stands at (0,
        // 1.5, -5). When it is Camera.main, OVRPose.ToWorldSpacePose treats that TrackingSpace as
        // tracking space, shifting device poses by the same -5 in z.
        vr.m_RiftCamera = Make("Camera", Make("TrackingSpace", vr.m_Rift.transform, new Vector3(0.0f, 0.0f, -5.0f)).transform, Vector3.up * 1.5f, typeof(Camera)).GetComponent<Camera>();
        vr.m_RiftCamera.gameObject.tag = "MainCamera";
        vr.m_Go = Make("Go", vr.transform, Vector3.zero);
        vr.m_GoCamera = Make("Camera", Make("TrackingSpace", vr.m_Go.transform, new Vector3(0.0f, 0.0f, -5.0f)).transform, Vector3.up * 1.5f, typeof(Camera)).GetComponent<Camera>();
        // Both rig cameras are tagged MainCamera; the Go rig is switched off next, so only the
        // Rift camera lies in an active hierarchy.
        vr.m_GoCamera.gameObject.tag = "MainCamera";
        vr.m_Go.SetActive(false);
        vr.m_LeftPointer = MakePointer("LeftPointer", vr.transform, true);
        vr.m_RightPointer = MakePointer("RightPointer", vr.transform, false);
        // BodyHolder sits 0.25 below and 0.15 behind the head position.
        vr.m_BodyHolder = Make("BodyHolder", vr.transform, new Vector3(0.0f, 1.25f, -5.15f)).transform;
        vr.m_MixedRealityCameraTransform = Make("MixedRealityCamera", vr.transform, Vector3.zero);
        // Two units in front of the head, and hidden.
        vr.m_ControllerIsRequired = Make("ControllerIsRequired", vr.transform, new Vector3(0.0f, 1.5f, -3.0f));
        vr.m_ControllerIsRequired.SetActive(false);
        // Four clips of distinct lengths, 0.1, 0.2, 0.3 and 0.4 s.
        vr.m_FFClips = new AudioClip[] { Clip("ff_reload", 0.1f), Clip("ff_shoot", 0.2f), Clip("ff_reloaded", 0.3f), Clip("ff_damage", 0.4f) };
        // An empty array rather than null.
        vr.m_Markers = new GameObject[0];

        Game game = Make("Game", r, Vector3.zero, typeof(Game)).GetComponent<Game>();
        game.m_VR = vr;
        game.m_Platter = Make("Platter", r, Vector3.zero, typeof(Platter)).GetComponent<Platter>();
        game.m_LightingMat = Mat("Lighting");
        game.m_Portal = Make("Portal", r, Vector3.up * 4.94f, typeof(MeshRenderer));
        game.m_CubeCam = Make("CubeCam", r, Vector3.up * 1.5f, typeof(Camera)).GetComponent<Camera>();
        // A 16×16 RGB24 cubemap without mipmaps, alongside the cube camera at head height.
        game.m_Cubemap = new Cubemap(16, TextureFormat.RGB24, false) { name = "Cubemap" };
        // These effect templates sit under the inactive Prefabs holder.
        game.m_LevelCompleteFX = Make("LevelCompleteFX", prefabs.transform, Vector3.zero);
        game.m_PortalUpFX = Make("PortalUpFX", prefabs.transform, Vector3.zero);
        game.m_PortalDownFX = Make("PortalDownFX", prefabs.transform, Vector3.zero);

        game.m_PartContainer = Make("Particles", r, Vector3.zero);
        // 45 particle objects, each scaled to 0.05 and placed at the container's origin.
        for (int i = 0; i < 45; i++)
            Make("part" + i, game.m_PartContainer.transform, Vector3.zero, typeof(MeshRenderer)).transform.localScale = Vector3.one * 0.05f;

        // Counters and power-up timers.
        Transform counters = Make("Counters", r, Vector3.zero).transform;
        // Timer has 3 digits, Progress 3 plus a second row of 3, Score 4 and TotalScore 5.
        game.m_Timer = MakeCounter("Timer", counters, new Vector3(-0.5f, 3.5f, 1.0f), 3);
        game.m_Progress = MakeCounter("Progress", counters, new Vector3(0.5f, 3.5f, 1.0f), 3, 3);
        game.m_ScoreCounter = MakeCounter("Score", counters, new Vector3(0.0f, 3.8f, 1.0f), 4);
        // TotalScore shares Score's position; Game keeps it as a GameObject, and LevelSelection
        // takes its Counter back below.
        game.m_TotalScoreCounter = MakeCounter("TotalScore", counters, new Vector3(0.0f, 3.8f, 1.0f), 5).gameObject;
        // One timer per listed type; the last argument is true for SmallShield, Turbo,
        // PingPongBall and Blackout only.
        game.m_SteelBall = MakeTimer(counters, PowerUpType.SteelBall, false);
        game.m_PowerBall = MakeTimer(counters, PowerUpType.PowerBall, false);
        game.m_SmallShield = MakeTimer(counters, PowerUpType.SmallShield, true);
        game.m_LargeShield = MakeTimer(counters, PowerUpType.LargeShield, false);
        game.m_Turbo = MakeTimer(counters, PowerUpType.Turbo, true);
        game.m_PingPongBall = MakeTimer(counters, PowerUpType.PingPongBall, true);
        game.m_ExtraPoints = MakeTimer(counters, PowerUpType.ExtraPoints, false);
        game.m_PUBlackout = MakeTimer(counters, PowerUpType.Blackout, true);

        // Ball spawners, each with three balls, and the ball prefab.
        Ball ballPrefab = MakeBall("Ball", prefabs.transform, Vector3.zero);
        // These three effect templates are shared by both spawners.
        GameObject hitFX = Make("HitFX", prefabs.transform, Vector3.zero);
        GameObject explodeFX = Make("ExplodeFX", prefabs.transform, Vector3.zero);
        GameObject powerBallFX = Make("PowerBallFX", prefabs.transform, Vector3.zero);
        game.m_BallSpawners = new BallSpawner[2];
        for (int s = 0; s < 2; s++)
        {
            // Spawner 0 sits at x -0.8 and spawner 1 at x 0.8, both at height 0.3 and z 1.5.
            BallSpawner spawner = Make("BallSpawner" + s, r, new Vector3(s == 0 ? -0.8f : 0.8f, 0.3f, 1.5f), typeof(BallSpawner)).GetComponent<BallSpawner>();
            spawner.m_Game = game;
            spawner.m_BallPrefab = ballPrefab;
            // 0 for the first spawner and π for the second, half a turn apart.
            spawner.m_InitOffset = s * Mathf.PI;
            spawner.m_HitFX = hitFX;
            spawner.m_ExplodeFX = explodeFX;
            spawner.m_PowerBallFX = powerBallFX;
            spawner.m_Dummy = Make("Dummy", spawner.transform, Vector3.zero);
            // One single-digit counter per spawner, at x -1.0 or 1.0 on the counters' row at
            // height 3.5.
            spawner.m_Counters = new Counter[] { MakeCounter("Balls" + s, counters, new Vector3(s == 0 ? -1.0f : 1.0f, 3.5f, 1.0f), 1) };
            spawner.m_Balls = new Ball[3];
            for (int b = 0; b < 3; b++)
            {
                // Three balls stacked at local heights 0, 0.4 and 0.8 inside the spawner, each
                // linked back to it.
                spawner.m_Balls[b] = MakeBall("Ball", spawner.transform, Vector3.up * 0.4f * b);
                spawner.m_Balls[b].m_Spawner = spawner;
            }
            game.m_BallSpawners[s] = spawner;
        }

        // Power-ups: solid and trigger spheres, with timer and icon children.
        game.m_PowerUps = new PowerUp[4];
        // These four materials are shared by every power-up.
        Material puMat = Mat("PowerUp"), puIconMat = Mat("PowerUpIcon"), puGrayMat = Mat("PowerUpGray"), puGrayIconMat = Mat("PowerUpGrayIcon");
        for (int i = 0; i < game.m_PowerUps.Length; i++)
        {
            // Two SphereColliders are added in this order; index 1 below relies on GetComponents
            // returning them in that order, so the second becomes the trigger and the first stays
            // solid.
            GameObject go = Make("PowerUp" + i, r, Vector3.zero, typeof(MeshRenderer), typeof(SphereCollider), typeof(SphereCollider), typeof(PowerUp));
            go.tag = "power_up";
            go.transform.localScale = Vector3.one * 0.3f;
            go.GetComponents<SphereCollider>()[1].isTrigger = true;
            PowerUp pu = go.GetComponent<PowerUp>();
            pu.m_Game = game;
            pu.m_Mat = puMat;
            pu.m_IconMat = puIconMat;
            pu.m_GrayMat = puGrayMat;
            pu.m_GrayIconMat = puGrayIconMat;
            pu.m_Timer = Make("timer", go.transform, Vector3.zero, typeof(MeshRenderer));
            pu.m_Icon = Make("icon", go.transform, Vector3.zero, typeof(MeshRenderer));
            // Each power-up starts inactive and stays so when the root is activated.
            go.SetActive(false);
            game.m_PowerUps[i] = pu;
        }

        // The shield with its rocket, and the fan behind the player that takes lost balls.
        Shield shield = Make("Shield", r, new Vector3(0.2f, 1.55f, -5.35f), typeof(Shield)).GetComponent<Shield>();
        GameObject rocket = Make("Rocket", shield.transform, Vector3.zero, typeof(Rocket), typeof(BoxCollider), typeof(Rigidbody));
        rocket.tag = "rocket";
        rocket.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.1f);
        // Kinematic, so the rocket follows its parent instead of being moved by physics.
        rocket.GetComponent<Rigidbody>().isKinematic = true;
        shield.m_Rocket = rocket.GetComponent<Rocket>();
        // A 20×20 box, 1 thick, centred 2.5 behind the head; it spans z -8.0 to -7.0, where the
        // tunnel walls end.
        Make("fan", r, new Vector3(0.0f, 1.0f, -7.5f), typeof(BoxCollider)).GetComponent<BoxCollider>().size = new Vector3(20.0f, 20.0f, 1.0f);

        // The tunnel: blank walls (floor, ceiling, sides, back) from z +3.3 to the fan's end, open at the player's end.
        Vector3[] walls = { new Vector3(0.0f, -0.5f, -2.35f), new Vector3(8.6f, 1.0f, 11.3f), new Vector3(0.0f, 3.8f, -2.35f), new Vector3(8.6f, 1.0f, 11.3f),
            new Vector3(-3.8f, 1.65f, -2.35f), new Vector3(1.0f, 3.3f, 11.3f), new Vector3(3.8f, 1.65f, -2.35f), new Vector3(1.0f, 3.3f, 11.3f),
            new Vector3(0.0f, 1.65f, 3.8f), new Vector3(6.6f, 3.3f, 1.0f) };
        // walls holds pairs of centre and size. The floor tops out at y 0, the ceiling starts at
        // 3.3 and the side walls' inner faces are at x ±3.3; each is 11.3 long around z -2.35, so
        // it runs from -8.0 to 3.3. The back wall spans z 3.3 to 4.3 and fills the 6.6 × 3.3
        // opening. i steps by 2, and i / 2 numbers them wall0 to wall4.
        for (int i = 0; i < walls.Length; i += 2)
        {
            GameObject wall = Make("wall" + i / 2, r, walls[i], typeof(BoxCollider));
            wall.tag = "normal_wall";
            // The collider size carries the extent; the transform scale stays 1.
            wall.GetComponent<BoxCollider>().size = walls[i + 1];
        }

        // Music and sound effects.
        game.m_MusicManager = Make("MusicManager", r, Vector3.zero, typeof(AudioSource), typeof(MusicManager)).GetComponent<MusicManager>();
        game.m_MusicManager.m_Game = game;
        game.m_MusicManager.m_MenuMusic = Clip("menu_music", 180.0f);
        game.m_MusicManager.m_GameMusics = new AudioClip[] { Clip("game_music0", 180.0f), Clip("game_music1", 180.0f), Clip("game_music2", 180.0f) };
        // GameSFX sits at the head position (0, 1.5, -5).
        GameSFX sfx = Make("GameSFX", r, new Vector3(0.0f, 1.5f, -5.0f), typeof(AudioSource), typeof(GameSFX)).GetComponent<GameSFX>();
        sfx.m_TimeEnding = Clip("time_ending");
        sfx.m_GameOver = Clip("game_over");
        sfx.m_LevelCompleted = Clip("level_completed");
        sfx.m_TimeScore = Clip("time_score");
        sfx.m_BallScore = Clip("ball_score");
        sfx.m_BestScore = Clip("best_score");
        sfx.m_GoodPowerUp = Clip("good_power_up");
        sfx.m_BadPowerUp = Clip("bad_power_up");
        sfx.m_MenuSelX = Clip("menu_sel");
        sfx.m_MenuChoose = Clip("menu_choose");
        sfx.m_MenuLocked = Clip("menu_locked");
        sfx.m_GrayShaked = Clip("gray_shaked");
        // Fourteen clips, one for each index 0 to 13, each named by casting the index to
        // PowerUpType.
        sfx.m_PowerUps = new AudioClip[14];
        for (int i = 0; i < 14; i++)
            sfx.m_PowerUps[i] = Clip("power_up_" + (PowerUpType)i);
        game.m_GameSFX = sfx;

        // Menus, all under one holder that the quit menu hides; their buttons lie within 4 units of the pointer.
        GameObject menus = Make("Menus", r, new Vector3(0.0f, 0.0f, -4.5f));

        // Level selection ends up at z -1.0.
        LevelSelection ls = Make("LevelSelection", menus.transform, Vector3.forward * 3.5f, typeof(LevelSelection)).GetComponent<LevelSelection>();
        ls.m_Game = game;
        ls.m_Levels = new GameObject[15];
        for (int i = 0; i < 15; i++)
        {
            // Fifteen buttons in five columns and three rows, 0.5 apart: button i sits at x = -1 +
            // 0.5 × (i % 5), y = 2 - 0.5 × (i / 5), so button 7 is at (0, 1.5).
            ls.m_Levels[i] = Button("level" + i, ls.transform, new Vector3(-1.0f + 0.5f * (i % 5), 2.0f - 0.5f * (i / 5), 0.0f), Vector3.one * 0.4f);
            // Each button carries a 4-digit score counter 0.6 below it, kept only as a child.
            MakeCounter("score", ls.m_Levels[i].transform, Vector3.down * 0.6f, 4);
        }
        // Narrow paging buttons at x ±1.6, at the height of the middle row.
        ls.m_PrevPage = Button("prev", ls.transform, new Vector3(-1.6f, 1.5f, 0.0f), new Vector3(0.25f, 1.0f, 1.0f));
        ls.m_NextPage = Button("next", ls.transform, new Vector3(1.6f, 1.5f, 0.0f), new Vector3(0.25f, 1.0f, 1.0f));
        ls.m_Music = Button("music", ls.transform, new Vector3(-0.6f, 0.4f, 0.0f), Vector3.one * 0.4f);
        ls.m_NormHard = Button("difficulty", ls.transform, new Vector3(0.6f, 0.4f, 0.0f), new Vector3(1.2f, 0.3f, 1.0f));
        ls.m_HiMusicMat = Mat("HiMusic");
        ls.m_LoMusicMat = Mat("LoMusic");
        ls.m_NoMusicMat = Mat("NoMusic");
        ls.m_NormalMat = Mat("Normal");
        ls.m_HardMat = Mat("Hard");
        ls.m_ExpertMat = Mat("Expert");
        // The same Counter object that Game holds as m_TotalScoreCounter.
        ls.m_TotalScoreConunter = game.m_TotalScoreCounter.GetComponent<Counter>();
        // Every level name names a placeholder level: the second the stone level, the others the cube.
        ls.m_LevelNames = new string[Game.NO_LEVELS];
        for (int i = 0; i < Game.NO_LEVELS; i++)
            ls.m_LevelNames[i] = i == 1 ? "2_stonecube" : "1_colourcube";
        // Each menu starts inactive, so activating the root does not show it.
        ls.gameObject.SetActive(false);
        game.m_LSMenu = ls;

        // The pause menu sits at z -1.5, with its three buttons 0.6 apart.
        PauseMenu pause = Make("PauseMenu", menus.transform, Vector3.forward * 3.0f, typeof(PauseMenu)).GetComponent<PauseMenu>();
        pause.m_Game = game;
        pause.m_ResumeButton = Button("resume", pause.transform, new Vector3(-0.6f, 1.5f, 0.0f), Vector3.one * 0.35f);
        pause.m_RestartButton = Button("restart", pause.transform, new Vector3(0.0f, 1.5f, 0.0f), Vector3.one * 0.35f);
        pause.m_MenuButton = Button("menu", pause.transform, new Vector3(0.6f, 1.5f, 0.0f), Vector3.one * 0.35f);
        pause.gameObject.SetActive(false);
        game.m_PauseMenu = pause;

        // Index 0 is GameOverBalls and index 1 GameOverTime, matching the Game fields set below;
        // both sit at the holder's own z of -4.5.
        GameOver[] gameOvers = new GameOver[2];
        for (int i = 0; i < 2; i++)
        {
            GameOver over = Make(i == 0 ? "GameOverBalls" : "GameOverTime", menus.transform, Vector3.zero, typeof(GameOver)).GetComponent<GameOver>();
            over.m_Game = game;
            over.m_MenuButton = Button("menu", over.transform, new Vector3(-0.5f, 0.0f, 0.0f), Vector3.one * 0.35f);
            over.m_RestartButton = Button("restart", over.transform, new Vector3(0.5f, 0.0f, 0.0f), Vector3.one * 0.35f);
            over.gameObject.SetActive(false);
            gameOvers[i] = over;
        }
        game.m_GameOverBL = gameOvers[0];
        game.m_GameOverTO = gameOvers[1];

        // The level-completed menu sits at z -2.0, with BestScore 2 units above its Score counter.
        LevelCompleted completed = Make("LevelCompleted", menus.transform, Vector3.forward * 2.5f, typeof(LevelCompleted)).GetComponent<LevelCompleted>();
        completed.m_Game = game;
        completed.m_Info = Make("Info", completed.transform, Vector3.zero);
        completed.m_BestScore = Make("BestScore", completed.transform, Vector3.up * 2.0f);
        completed.m_Score = MakeCounter("Score", completed.transform, Vector3.zero, 4);
        completed.m_MenuButton = Button("menu", completed.transform, new Vector3(-0.6f, 1.2f, 0.0f), Vector3.one * 0.35f);
        completed.m_RestartButton = Button("restart", completed.transform, new Vector3(0.0f, 1.2f, 0.0f), Vector3.one * 0.35f);
        completed.m_NextButton = Button("next", completed.transform, new Vector3(0.6f, 1.2f, 0.0f), Vector3.one * 0.35f);
        completed.gameObject.SetActive(false);
        game.m_LevelCompletedMenu = completed;

        // The quit menu hangs from the root, not from Menus, so hiding the Menus holder through
        // m_Menu leaves it in place; it stands at z -1.5.
        QuitMenu quit = Make("QuitMenu", r, new Vector3(0.0f, 0.0f, -1.5f), typeof(QuitMenu)).GetComponent<QuitMenu>();
        quit.m_Game = game;
        quit.m_Menu = menus;
        quit.m_ContinueButton = Button("continue", quit.transform, new Vector3(0.0f, 1.7f, 0.0f), new Vector3(1.0f, 0.25f, 0.02f));
        quit.m_QuitButton = Button("quit", quit.transform, new Vector3(0.0f, 1.2f, 0.0f), new Vector3(1.0f, 0.25f, 0.02f));
        quit.gameObject.SetActive(false);
        game.m_QuitMenu = quit;

        // Activating the root enables every object created active; those switched off one by one
        // (Prefabs, the Go rig, ControllerIsRequired, the power-ups and the menus) stay off.
        root.SetActive(true);
        return game;
    }
}
