/*
 * Checks the level-selection menu, its page buttons and the music, difficulty and quit controls.
 * Most tests start from Play.Load: it resets the engine and device, loads the main scene and runs
 * three frames. The tests then act through Play.Click, which aims the right pointer at a named
 * object and pulls the trigger over four frames. They judge the result from game fields,
 * PlayerPrefs keys, AudioSource clips and texture offsets.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reads the horizontal offset of the main texture on the named object's material; the tests
    /// use it to tell which picture a level tile shows.
    /// </summary>
    static float OffsetX(string name)
    {
        return Play.Find(name).GetComponent<MeshRenderer>().material.GetTextureOffset("_MainTex").x;
    }

    [Fact]
    public void G2_LevelSelectionShowsLocksAndSavedScores()
    {
        Play.Reset();
        // The score is saved before MainScene.Load so that the menu finds it while it is being
        // built; Reset alone does not load the scene.
        PlayerPrefs.SetInt("XA0", 120);
        PlayerPrefs.Save();
        Game game = MainScene.Load();
        Play.Frames(3);

        Assert.True(game.m_LSMenu.gameObject.activeInHierarchy);
        Assert.Equal(0.0f, Time.timeScale);
        Assert.Equal(0, game.m_LSMenu.m_CurrPage);
        // With a tolerance of 4 decimals, level0 must show 0.0005 + 15 × 0.0625 = 0.938, level1
        // must show 0.8755, and level2, which the locked-level test clicks, must show 0.0005.
        Assert.Equal(0.0005f + 15 * 0.0625f, OffsetX("level0"), 4);
        Assert.Equal(0.0005f + 14 * 0.0625f, OffsetX("level1"), 4);
        Assert.Equal(0.0005f, OffsetX("level2"), 4);
        Assert.Equal(120.0f, game.m_LSMenu.m_Levels[0].GetComponentInChildren<Counter>().m_Count);
        Assert.Equal(120.0f, game.m_LSMenu.m_TotalScoreConunter.m_Count);
    }

    [Fact]
    public void G3_ChoosingLevelOneLoadsItAndPlays()
    {
        Game game = Play.Load();
        Play.Click(game, "level0");

        Assert.Same(game.m_Platter.transform, game.m_Bricks.transform.parent);
        Assert.Equal(game.m_MusicManager.m_GameMusics[0], game.m_MusicManager.GetComponent<AudioSource>().clip);
        // Play.Seconds(2) runs 120 frames, and the clock must still read 120 after them; only
        // within the next 420 frames must it fall.
        Play.Seconds(2);
        Assert.Equal(120.0f, game.m_GameTime);
        Play.Seconds(7);
        Assert.True(game.m_GameTime < 120.0f);
    }

    [Fact]
    public void G3_LockedLevelOnlyPlaysTheLockedSound()
    {
        Game game = Play.Load();
        Play.Click(game, "level2");

        Assert.Null(game.m_Bricks);
        Assert.True(game.m_LSMenu.gameObject.activeInHierarchy);
        // The locked clip only has to sit on some AudioSource in the scene; no bricks are built
        // and the menu stays up.
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip == game.m_GameSFX.m_MenuLocked);
    }

    [Fact]
    public void G4_PagesWrapAndRefresh()
    {
        Game game = Play.Load();
        Play.Click(game, "next");
        Assert.Equal(1, game.m_LSMenu.m_CurrPage);
        // After one press of next, page 1 gives the first tile a vertical offset of 0.2005. Two
        // presses of prev then go from page 1 to 0 and wrap to 4, giving 0.8005, so each page adds
        // 0.2 to the vertical offset.
        Assert.Equal(0.2005f, game.m_LSMenu.m_Levels[0].GetComponent<MeshRenderer>().material.GetTextureOffset("_MainTex").y, 4);
        Assert.Equal(0.0005f, OffsetX("level0"), 4);

        Play.Click(game, "prev");
        Play.Click(game, "prev");
        Assert.Equal(4, game.m_LSMenu.m_CurrPage);
        Assert.Equal(0.8005f, game.m_LSMenu.m_Levels[0].GetComponent<MeshRenderer>().material.GetTextureOffset("_MainTex").y, 4);
    }

    [Fact]
    public void G5_MusicVolumeCyclesAndIsSaved()
    {
        Game game = Play.Load();
        AudioSource music = game.m_MusicManager.GetComponent<AudioSource>();
        // The volume starts at 0.2. The first click wraps it to step 0, and the clicks then give
        // steps 0, 1 and 2 with volumes 0, 0.075 and 0.2. Each step is saved under MM as 2 minus
        // the step, which is 2, 1 and 0.
        Assert.Equal(0.2f, music.volume);
        int[] volumes = { 0, 1, 2 };
        float[] levels = { 0.0f, 0.075f, 0.2f };
        for (int i = 0; i < 3; i++)
        {
            Play.Click(game, "music");
            Assert.Equal(volumes[i], game.m_MusicVolume);
            Assert.Equal(2 - volumes[i], PlayerPrefs.GetInt("MM"));
            Assert.Equal(levels[i], music.volume);
        }
    }

    [Fact]
    public void G6_DifficultyCyclesAndSetsBallsAndSizes()
    {
        Game game = Play.Load();
        Play.Click(game, "difficulty");
        Play.Click(game, "difficulty");
        Assert.True(game.m_ExpertMode);
        // Difficulty is saved as two flags: expert writes NH 0 and EX 1, hard writes NH 1 and EX
        // 0.
        Assert.Equal(new[] { 0, 1 }, new[] { PlayerPrefs.GetInt("NH"), PlayerPrefs.GetInt("EX") });
        Play.Click(game, "difficulty");
        Assert.False(game.m_ExpertMode || game.m_HardMode);
        Play.Click(game, "difficulty");
        Assert.True(game.m_HardMode);
        Assert.Equal(new[] { 1, 0 }, new[] { PlayerPrefs.GetInt("NH"), PlayerPrefs.GetInt("EX") });

        Play.Click(game, "level0");
        Play.Seconds(2);
        // In hard mode the first spawner holds 2 balls, a ball has scale 0.11, and the shield has
        // scale 1.25 × 0.85 = 1.0625, checked to 2 decimals.
        Assert.Equal(2, game.m_BallSpawners[0].m_NoBalls);
        Assert.Equal(0.11f, game.m_BallSpawners[0].m_Balls[0].transform.localScale.x, 3);
        Assert.Equal(1.25f * 0.85f, Object.FindObjectOfType<Shield>().transform.localScale.x, 2);
    }

    [Fact]
    public void G15_QuitMenuHidesMenusContinuesAndQuits()
    {
        Game game = Play.Load();
        // The menu button swaps the level menu for the quit menu, and continue swaps them back.
        Play.Menu();
        Assert.True(game.m_QuitMenu.gameObject.activeSelf);
        Assert.False(game.m_LSMenu.gameObject.activeInHierarchy);

        Play.Click(game, "continue");
        Assert.False(game.m_QuitMenu.gameObject.activeSelf);
        Assert.True(game.m_LSMenu.gameObject.activeInHierarchy);

        Play.Menu();
        Play.Click(game, "quit");
        int frame = Time.frameCount;
        // After quit, Player.Run must return without running a frame, so Time.frameCount stays
        // where it was.
        Player.Run();
        Assert.Equal(frame, Time.frameCount);
    }
}
