/*
 * Plays levels through the Play helpers and checks scoring, lives, power-ups, time-outs, the end
 * menus, pause, stone levels and bomb balls. Playing loads the scene with a fixed random seed,
 * clicks a level and waits until the clock starts. The other helpers then find a flying ball
 * (Flying), place it (Throw), steer the right pointer that carries the shield (Hand) or force the
 * clock out (TimeOut). Tests also call game methods directly, such as BlocksPhysic.OnHit with a
 * brick index and GeneratePowerUp. Play.Seconds(s) runs (int)(s × 60) frames, so 0.6 seconds is 36
 * frames.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>The level chosen by pointer (a score saved on the level before opens its lock), then
    /// frames until its time runs (BricksInit over, Playing).</summary>
    static Game Playing(bool hard = false, int level = 0)
    {
        // Seeds Random with 1 before anything loads, so each run draws the same random sequence.
        Random.InitState(1);
        Play.Reset();
        if (level > 0)
            PlayerPrefs.SetInt("XA" + (level - 1), 100);
        Game game = MainScene.Load();
        Play.Frames(3);
        // Set after the load but before the click, so the level starts in hard mode without
        // pressing the difficulty button.
        game.m_HardMode = hard;
        Play.Click(game, "level" + level);
        // Waits at most 600 frames (10 seconds) for the clock to drop below 120 and returns the
        // game even if it never does.
        for (int i = 0; i < 600 && game.m_GameTime >= 120.0f; i++)
            Play.Frames(1);
        return game;
    }

    /// <summary>Frames until a ball is in flight.</summary>
    static Ball Flying(Game game)
    {
        // Play.Frames runs in the loop's step, so a ball already in flight is returned with no
        // frame run; after 900 frames with none, the result is null.
        for (int i = 0; i < 900; i++, Play.Frames(1))
            foreach (BallSpawner spawner in game.m_BallSpawners)
                foreach (Ball ball in spawner.m_Balls)
                    if (ball.gameObject.activeSelf && !ball.m_Paused)
                        return ball;
        return null;
    }

    static void Throw(Ball ball, Vector3 position, Vector3 velocity)
    {
        // The ball's own speed estimate follows, so that the move is no jump.
        ball.transform.position = ball.m_PrevPos = ball.m_CurrPos = position;
        // The rigidbody velocity and the ball's own m_CurrSpeed are set together, so both readings
        // agree.
        ball.m_CurrSpeed = ball.GetComponent<Rigidbody>().velocity = velocity;
    }

    static bool Heard(string clip)
    {
        // Matches by clip name on every AudioSource present, so a sound counts as heard only while
        // some source still holds its clip.
        return Object.FindObjectsOfType<AudioSource>().Any(a => a.clip != null && a.clip.name == clip);
    }

    static int Lives(Game game)
    {
        // Lives are the balls left across all spawners, m_NoBalls summed.
        return game.m_BallSpawners.Sum(s => s.m_NoBalls);
    }

    /// <summary>Plays with the hand alone for up to that many seconds, or until the game ends: the right
    /// pointer follows the nearest incoming ball so that the shield meets it, or rests aside.</summary>
    static void Hand(Game game, float seconds, bool aside = false)
    {
        Transform pointer = game.m_VR.m_RightPointer.transform;
        // Runs seconds × 60 frames at most and stops early once the level-completed or game-over
        // (BL) menu shows.
        for (int i = 0; i < seconds * 60 && !game.m_LevelCompletedMenu.gameObject.activeSelf && !game.m_GameOverBL.gameObject.activeSelf; i++)
        {
            // The target is the active, unpaused ball moving toward negative z with the lowest z.
            // The pointer keeps its own z and sits 0.25 below the ball, where the shield meets it.
            Ball ball = game.m_BallSpawners.SelectMany(s => s.m_Balls).Where(b => b.gameObject.activeSelf && !b.m_Paused && b.GetComponent<Rigidbody>().velocity.z < 0.0f)
                .OrderBy(b => b.transform.position.z).FirstOrDefault();
            if (aside)
                pointer.position = new Vector3(-2.8f, 0.2f, -4.7f);
            else if (ball != null)
                pointer.position = new Vector3(ball.transform.position.x, ball.transform.position.y - 0.25f, pointer.position.z);
            Play.Frames(1);
        }
    }

    [Fact]
    public void G7_LevelPlayedWithTheHandAloneBreaksBricksForScore()
    {
        Game game = Playing();
        int lives = Lives(game);
        Hand(game, 40.0f);
        Assert.True(game.m_Score > 0);
        // G16 and G17 treat a broken brick as its 36 triangle indices all set to 0, so at least 36
        // zeros stands for at least one brick gone.
        Assert.True(game.m_Bricks.GetComponent<MeshFilter>().mesh.triangles.Count(t => t == 0) >= 36);
        Assert.True(game.m_ScoreCounter.m_Count > 0 && game.m_Progress.m_Count2 > 0 && game.m_Timer.m_Count < 120.0f);
        Assert.InRange(Lives(game), 1, lives);
    }

    [Fact]
    public void G8_BallMeetingTheShieldIsThrownBackAtTheBricks()
    {
        Game game = Playing();
        Ball ball = Flying(game);
        Transform rocket = Object.FindObjectOfType<Rocket>().transform;
        // The ball is put 0.3 in front of the rocket at 3 units per second toward it. Six frames
        // later its z velocity must exceed 8, which means it was sent back faster.
        Throw(ball, rocket.position + Vector3.forward * 0.3f, Vector3.back * 3.0f);
        Play.Frames(6);
        Assert.True(ball.GetComponent<Rigidbody>().velocity.z > 8.0f);
        Assert.True(Heard("shield"));
    }

    [Fact]
    public void G9_PowerUpBrickReleasesPowerUpThatTheShieldCatches()
    {
        Game game = Playing();
        Ball ball = Flying(game);
        // The ball is placed at (0, 0.7, 0) moving up at 6 units per second; within 10 frames some
        // power-up must be active.
        Throw(ball, new Vector3(0.0f, 0.7f, 0.0f), Vector3.up * 6.0f);
        Play.Frames(10);
        PowerUp pu = game.m_PowerUps.First(p => p.gameObject.activeSelf);
        Transform pointer = game.m_VR.m_RightPointer.transform;
        for (int i = 0; i < 300 && pu.gameObject.activeSelf; i++)
        {
            // Keeps the pointer 0.25 below the falling power-up at z −2.35 for up to 300 frames,
            // or until the power-up is gone.
            pointer.position = new Vector3(pu.transform.position.x, pu.transform.position.y - 0.25f, -2.35f);
            Play.Frames(1);
        }
        // The clip name is power_up_ followed by the enum name of the power-up's type.
        Assert.True(Heard("power_up_" + pu.m_Type));
        Assert.True(Object.FindObjectOfType<Rocket>().m_ForceFeedback > 0.0f);
    }

    [Fact]
    public void G9_EachPowerUpTypeTakesItsEffect()
    {
        Game game = Playing();
        game.m_BallSpawners[0].CleanUp();
        game.m_BallSpawners[1].CleanUp();
        // Each row gives a type, a probe that reads the affected state, and the change expected
        // once the power-up is taken. Timed effects gain their duration, the clock moves by ±20,
        // the lives on the first counters move by ±2, and DuoBall adds two active balls.
        var effects = new (PowerUpType type, System.Func<float> probe, float change)[]
        {
            (PowerUpType.SteelBall, () => game.m_SteelBall.m_Time, 20.0f),
            (PowerUpType.PowerBall, () => game.m_PowerBall.m_Time, 20.0f),
            (PowerUpType.SmallShield, () => game.m_SmallShield.m_Time, 20.0f),
            (PowerUpType.LargeShield, () => game.m_LargeShield.m_Time, 20.0f),
            (PowerUpType.Turbo, () => game.m_Turbo.m_Time, 15.0f),
            (PowerUpType.PingPongBall, () => game.m_PingPongBall.m_Time, 20.0f),
            (PowerUpType.ExtraPoints, () => game.m_ExtraPoints.m_Time, 25.0f),
            (PowerUpType.Blackout, () => game.m_PUBlackout.m_Time, 7.0f),
            (PowerUpType.IncTime, () => game.m_GameTime, 20.0f),
            (PowerUpType.DecTime, () => game.m_GameTime, -20.0f),
            (PowerUpType.IncLife, () => game.m_BallSpawners.Sum(s => s.m_Counters[0].m_Count), 2.0f),
            (PowerUpType.DecLife, () => game.m_BallSpawners.Sum(s => s.m_Counters[0].m_Count), -2.0f),
            (PowerUpType.DuoBall, () => game.m_BallSpawners.Sum(s => s.m_Balls.Count(b => b.gameObject.activeSelf)), 2.0f),
        };
        foreach (var (type, probe, change) in effects)
        {
            // Assumes GeneratePowerUp takes the first inactive power-up in list order, so pu is
            // the one just made.
            PowerUp pu = game.m_PowerUps.First(p => !p.gameObject.activeSelf);
            game.GeneratePowerUp(Vector3.up * 3.0f, type);
            float before = probe();
            pu.OnHit();
            Assert.Equal(before, probe()); // too fresh to be taken
            // After 36 frames the same power-up can be taken, so the second hit counts.
            Play.Seconds(0.6f);
            before = probe();
            pu.OnHit();
            // DuoBall gets 66 frames for its balls to appear; every other type is checked at once,
            // since Seconds(0) runs no frame.
            Play.Seconds(type == PowerUpType.DuoBall ? 1.1f : 0.0f);
            Assert.False(pu.gameObject.activeSelf);
            Assert.Equal(change, probe() - before, 3);
        }
    }

    [Fact]
    public void G10_LostBallCostsALifeAndTheLastEndsTheGame()
    {
        Game game = Playing();
        int lives = Lives(game);
        // Runs one frame at a time with the pointer aside, for up to 3600 frames, and stops as
        // soon as a ball is lost.
        for (int i = 0; i < 60 * 60 && Lives(game) == lives; i++)
            Hand(game, 1.0f / 60.0f, aside: true);
        Assert.True(Heard("ball_lost"));
        Assert.Equal(lives - 1, game.m_BallSpawners.Sum(s => s.m_Counters[0].m_Count));
        Assert.False(game.m_GameOverBL.gameObject.activeSelf);
        // Keeping the pointer aside for 60 more seconds must lose the rest. The game-over (BL)
        // menu then shows, and some spawner has no balls left.
        Hand(game, 60.0f, aside: true);
        Assert.True(game.m_GameOverBL.gameObject.activeSelf);
        Assert.Contains(game.m_BallSpawners, s => s.m_NoBalls == 0);
    }

    static void TimeOut(Game game)
    {
        // With 0.5 seconds left and 60 frames run, the clock must run out; G11 expects it to stop
        // at exactly 0 with every ball inactive.
        game.m_GameTime = 0.5f;
        Play.Seconds(1.0f);
    }

    [Fact]
    public void G11_TimeOutEndsTheGame()
    {
        Game game = Playing();
        TimeOut(game);
        Assert.True(game.m_GameOverTO.gameObject.activeSelf);
        Assert.Equal(0.0f, game.m_GameTime);
        Assert.True(game.m_BallSpawners.All(s => s.m_Balls.All(b => !b.gameObject.activeSelf)));
    }

    [Fact]
    public void G12_GameOverMenuRestartsAndGoesBackToTheMenu()
    {
        Game game = Playing();
        BlocksPhysic level = game.m_Bricks;
        TimeOut(game);
        Play.Seconds(2.0f);
        Play.Click(game, "restart");
        Assert.False(game.m_GameOverTO.gameObject.activeSelf);
        // Restart must build a new BlocksPhysic rather than reuse the old one, and set the clock
        // back to 120.
        Assert.NotSame(level, game.m_Bricks);
        Assert.Equal(120.0f, game.m_GameTime);
        Play.Seconds(8.0f);
        TimeOut(game);
        Play.Seconds(2.0f);
        Play.Click(game, "menu");
        Assert.True(game.m_LSMenu.gameObject.activeSelf);
        Assert.False(game.m_GameOverTO.gameObject.activeSelf);
    }

    [Fact]
    public void G13_LevelCompletedAt85PercentCountsSavesUnlocksAndGoesNext()
    {
        Game game = Playing(hard: true);
        BlocksPhysic level = game.m_Bricks;
        // Twenty-two hits with a large force leave the level open, and the twenty-third completes
        // it.
        for (int j = 0; j < 22; j++)
            level.OnHit(j, Vector3.one * 100.0f, 0.0f);
        Play.Frames(2);
        Assert.False(game.m_LevelCompletedMenu.gameObject.activeSelf);
        level.OnHit(22, Vector3.one * 100.0f, 0.0f);
        Play.Frames(2);
        Assert.True(game.m_LevelCompletedMenu.gameObject.activeSelf);
        int score = game.m_Score;
        Play.Seconds(11.0f);
        // Within 11 seconds the score must grow by more than 200 beyond its value at completion. A
        // hard-mode score is saved under HA0, while XA0 stays 0.
        Assert.True(game.m_Score > score + 200);
        Assert.Equal(game.m_Score, PlayerPrefs.GetInt("HA0"));
        Assert.Equal(0, PlayerPrefs.GetInt("XA0"));
        Assert.True(game.m_LevelCompletedMenu.m_BestScore.activeSelf);
        Play.Click(game, "next");
        // The next button selects level index 1 and builds that level.
        Assert.Equal(1, game.m_LSMenu.m_SelectedLevel);
        Assert.NotSame(level, game.m_Bricks);
        Assert.False(game.m_LevelCompletedMenu.gameObject.activeSelf);
    }

    [Fact]
    public void G14_PauseResumeRestartAndMenu()
    {
        Game game = Playing();
        Play.Menu();
        Assert.True(game.m_PauseMenu.gameObject.activeSelf);
        // While paused, 60 frames must leave the clock unchanged; after resume, 60 frames must
        // lower it.
        float time = game.m_GameTime;
        Play.Seconds(1.0f);
        Assert.Equal(time, game.m_GameTime);
        Play.Click(game, "resume");
        Play.Seconds(1.0f);
        Assert.False(game.m_PauseMenu.gameObject.activeSelf);
        Assert.True(game.m_GameTime < time);
        BlocksPhysic level = game.m_Bricks;
        Play.Menu();
        Play.Click(game, "restart");
        Assert.NotSame(level, game.m_Bricks);
        Assert.Equal(120.0f, game.m_GameTime);
        Play.Menu();
        Play.Click(game, "menu");
        Assert.True(game.m_LSMenu.gameObject.activeSelf);
        // Going back to the menu sets timeScale to 0, as the menu test also expects after loading.
        Assert.Equal(0.0f, Time.timeScale);
    }

    [Fact]
    public void G16_StoneLevelShakesAtItsPercentAndItsPowerUpsTurnGood()
    {
        Game game = Playing(level: 1);
        BlocksPhysic level = game.m_Bricks;
        Assert.True(level.m_StoneMode);
        // Before the shake, a requested IncLife comes out as DuoBall or ExtraPoints, while DecLife
        // is kept.
        game.GeneratePowerUp(Vector3.up * 3.0f, PowerUpType.IncLife);
        game.GeneratePowerUp(Vector3.up * 3.0f, PowerUpType.DecLife);
        Assert.Contains(game.m_PowerUps[0].m_Type, new[] { PowerUpType.DuoBall, PowerUpType.ExtraPoints });
        Assert.Equal(PowerUpType.DecLife, game.m_PowerUps[1].m_Type);
        Mesh mesh = level.GetComponent<MeshFilter>().mesh;
        int[] triangles = (int[])mesh.triangles.Clone();
        // Ten hits on this stone level, skipping bricks 4 and 10, leave every triangle index as it
        // was and bring progress to 40. The eleventh hit, on brick 12, must play gray_shaked,
        // bring progress to 85 and reset m_Count2 to 0.
        foreach (int j in new[] { 0, 1, 2, 3, 5, 6, 7, 8, 9, 11 })
            level.OnHit(j, Vector3.one * 100.0f, 0.0f);
        Play.Frames(1);
        Assert.Equal(triangles, mesh.triangles);
        Assert.Equal(40.0f, game.m_Progress.m_Count);
        level.OnHit(12, Vector3.one * 100.0f, 0.0f);
        Play.Frames(1);
        Assert.True(Heard("gray_shaked"));
        Assert.Equal(85.0f, game.m_Progress.m_Count);
        Assert.Equal(0.0f, game.m_Progress.m_Count2);
        // After the shake, IncLife is kept as requested.
        game.GeneratePowerUp(Vector3.up * 3.0f, PowerUpType.IncLife);
        Assert.Equal(PowerUpType.IncLife, game.m_PowerUps[2].m_Type);
        level.OnHit(0, Vector3.one * 100.0f, 0.0f);
        // The hit on brick 0 now breaks it, zeroing its 36 indices.
        Assert.Equal(36, mesh.triangles.Take(36).Count(t => t == 0));
    }

    [Fact]
    public void G17_BombBallExplodesBreakingTheBricksAroundAndRespawns()
    {
        Game game = Playing();
        Ball ball = Flying(game);
        game.GeneratePowerUp(Vector3.up * 3.0f, PowerUpType.Bomb);
        Play.Seconds(0.6f);
        game.m_PowerUps[0].OnHit();
        // The test treats 10 or more as no bomb running, so taking the bomb must start the flying
        // ball's countdown below 10.
        Assert.True(ball.m_TimeToExplode < 10.0f);
        Vector3 at = Vector3.zero;
        float time = 10.0f;
        // Follows the ball for up to 900 frames while it stays active, keeping its last position
        // as the blast point.
        for (int i = 0; i < 900 && ball.gameObject.activeSelf; i++, Play.Frames(1))
        {
            at = ball.transform.position;
            // For example, a previous time of −0.1 followed by 2.0 fails here, while −0.1 followed
            // by 10 or more passes.
            Assert.False(time < 0.0f && ball.m_TimeToExplode > time && ball.m_TimeToExplode < 10.0f);  // no brick hit restarts a running blast
            time = ball.m_TimeToExplode;
        }
        BlocksPhysic level = game.m_Bricks;
        // The ball must vanish within 1.5 units of brick 13's world position.
        Assert.True((at - level.transform.TransformPoint(level.m_BricksData[13].m_Position)).magnitude < 1.5f);
        int[] triangles = level.GetComponent<MeshFilter>().mesh.triangles;
        // Every brick whose world position lies within 1.0 of the blast point must have all 36 of
        // its indices at 0.
        for (int j = 0; j < level.m_BricksData.Length; j++)
            if ((level.transform.TransformPoint(level.m_BricksData[j].m_Position) - at).magnitude < 1.0f)
                Assert.Equal(0, triangles.Skip(36 * j).Take(36).Max());
        Play.Seconds(0.5f);
        // Thirty frames later the ball's spawner must hold an active, paused ball waiting to be
        // launched.
        Assert.Contains(ball.m_Spawner.m_Balls, b => b.gameObject.activeSelf && b.m_Paused);
    }
}
