/*
 * Checks that a build without entitlement stops after one frame and that Platter rotation follows
 * scaled time.
 */
using Oculus.Platform;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void G1_NotEntitledQuitsOnTheFirstFrame()
    {
        Play.Reset(entitled: false);
        MainScene.Load();
        // Core must already be initialized even though the run ends on its first frame.
        Player.Run();
        Assert.True(Core.IsInitialized());
        Assert.Equal(1, Time.frameCount);
    }

    [Fact]
    public void T8_PlatterTurnsWithTimeAndStopsWhenTimeStops()
    {
        Play.Reset();
        Platter platter = new GameObject("Platter").AddComponent<Platter>();
        platter.m_RotateSpeed = 30.0f;
        Play.Frames(60);
        Assert.Equal(30.0f, platter.transform.rotation.eulerAngles.y, 1);
        // With timeScale at zero the angle must stay at 30.
        Time.timeScale = 0.0f;
        Play.Frames(60);
        Assert.Equal(30.0f, platter.transform.rotation.eulerAngles.y, 1);
    }
}
