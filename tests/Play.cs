// Test helpers: load the scene behind the entitlement check and act as a player would.
using System.Linq;
using Oculus.Platform;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    /// <summary>A fresh engine and device, the entitlement answered as entitled (test code only).</summary>
    public static void Reset(bool entitled = true)
    {
        Player.Reset();
        OVRDevice.Reset();
        OVRHaptics.LeftChannel.Clear();
        OVRHaptics.RightChannel.Clear();
        Entitlements.EntitledForTests = entitled;
    }

    public static Game Load(int frames = 3)
    {
        Reset();
        Game game = MainScene.Load();
        Frames(frames);
        return game;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Player.Frame();
    }

    public static void Seconds(float seconds)
    {
        Frames((int)(seconds * 60));
    }

    /// <summary>The active scene object with that name (the first found).</summary>
    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    /// <summary>Turns the right pointer so that its ray goes through the object's centre.</summary>
    public static void AimAt(Game game, GameObject target)
    {
        Transform pointer = game.m_VR.m_RightPointer.transform;
        pointer.rotation = Quaternion.LookRotation(target.transform.position - pointer.position) * Quaternion.Euler(90.0f, 0.0f, 0.0f);
    }

    /// <summary>Aims at the named object, waits a frame, then pulls the trigger for one frame.</summary>
    public static void Click(Game game, string name)
    {
        AimAt(game, Find(name));
        Frames(2);
        OVRDevice.SetIndexTrigger(OVRInput.Controller.RTouch, 1.0f);
        Frames(1);
        OVRDevice.SetIndexTrigger(OVRInput.Controller.RTouch, 0.0f);
        Frames(1);
    }

    /// <summary>Presses the menu button (One) for one frame.</summary>
    public static void Menu()
    {
        OVRDevice.SetButton(OVRInput.Controller.RTouch, OVRInput.Button.One, true);
        Frames(1);
        OVRDevice.SetButton(OVRInput.Controller.RTouch, OVRInput.Button.One, false);
        Frames(1);
    }
}
