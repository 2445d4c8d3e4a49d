// The VR rig: controllers, haptics, body, hands and interactives (G18 to G22).
using UnityEngine;
using Xunit;
using C = OVRInput.Controller;
using B = OVRInput.Button;

/// <summary>
/// Drives the VR rig through a scripted device and checks what it reads and does. The checks cover
/// which buttons count as menu, trigger and thumbstick input on the Rift and Go setups, when play
/// pauses, which pointers show, and which haptic clips are queued. They also cover where the body
/// and mixed reality camera go, how hands are reparented, and which calls an interactive receives.
/// Each test loads a scene, sets device state through OVRDevice, OVRPlugin or OVRManager, and steps
/// frames with Play.Frames where the checked state is expected after an update. ToGo switches a
/// loaded Rift scene to the Go rig for checks that need it.
/// </summary>
public class RigTests
{
    /// <summary>Holds the button for two frames: true if the menu counted as pressed on the first only.</summary>
    static bool MenuEdge(CommonVR vr, C controller, B button)
    {
        OVRDevice.SetButton(controller, button, true);
        Play.Frames(1);
        // Both queries must agree on the first frame, and a frame is stepped before reading so the
        // press has been seen.
        bool first = vr.IsMenuPressedNow() && vr.IsMenuPressed();
        Play.Frames(1);
        // A second frame with the button still down must read false, so IsMenuPressedNow is
        // expected to report only the frame the press began.
        bool held = vr.IsMenuPressedNow();
        // Releasing and stepping one more frame leaves the button up, so the next MenuEdge call
        // starts from a released state.
        OVRDevice.SetButton(controller, button, false);
        Play.Frames(1);
        return first && !held;
    }

    /// <summary>Makes the loaded scene a Go: its rig active, the Rift one off, the given remotes connected.</summary>
    static void ToGo(CommonVR vr, C remotes)
    {
        // Remotes are set before the Go rig is turned on, so they are already connected when it
        // becomes active.
        OVRDevice.connected = remotes;
        vr.m_Rift.SetActive(false);
        vr.m_Go.SetActive(true);
    }

    [Fact]
    public void G18_MenuIsOneOrStartOnRiftAndBackOnGo()
    {
        CommonVR vr = Play.Load().m_VR;
        // On the Rift, One on the right controller and Start on the left both count as menu, while
        // Back does not; after ToGo only Back does.
        Assert.True(MenuEdge(vr, C.RTouch, B.One));
        Assert.True(MenuEdge(vr, C.LTouch, B.Start));
        Assert.False(MenuEdge(vr, C.RTouch, B.Back));
        ToGo(vr, C.RTrackedRemote);
        Assert.True(MenuEdge(vr, C.RTrackedRemote, B.Back));
        Assert.False(MenuEdge(vr, C.RTrackedRemote, B.One));
    }

    [Fact]
    public void G18_TriggerThumbstickAndPauseOnRift()
    {
        CommonVR vr = Play.Load().m_VR;
        // The trigger threshold is expected to lie between 0.4 and 0.8; both values are read
        // without stepping a frame.
        OVRDevice.SetIndexTrigger(C.RTouch, 0.4f);
        Assert.False(vr.IsTrigger());
        OVRDevice.SetIndexTrigger(C.RTouch, 0.8f);
        Assert.True(vr.IsTrigger());

        B[] sticks = { B.PrimaryThumbstickLeft, B.PrimaryThumbstickRight, B.PrimaryThumbstickUp, B.PrimaryThumbstickDown };
        foreach (B stick in sticks)
        {
            OVRDevice.SetButton(C.LTouch, stick, true);
            // Stick buttons on the left controller must not set any direction flag.
            Assert.False(vr.LeftPressed || vr.RightPressed || vr.UpPressed || vr.DownPressed);
            OVRDevice.SetButton(C.LTouch, stick, false);
            OVRDevice.SetButton(C.RTouch, stick, true);
            // Each right stick button sets exactly its own flag; for PrimaryThumbstickUp the
            // expected row is false, false, true, false.
            Assert.Equal(new[] { stick == sticks[0], stick == sticks[1], stick == sticks[2], stick == sticks[3] },
                new[] { vr.LeftPressed, vr.RightPressed, vr.UpPressed, vr.DownPressed });
            OVRDevice.SetButton(C.RTouch, stick, false);
        }
        OVRDevice.SetAxis(C.RTouch, OVRInput.RawAxis2D.RThumbstick, new Vector2(0.5f, -1.0f));
        Assert.True(vr.ThumbStick == new Vector2(0.5f, -1.0f));

        // Each pause cause is tested alone: Start is released before presence is cleared, and
        // presence is restored before focus is taken away.
        Assert.False(vr.IsPaused());
        OVRDevice.SetButton(C.LTouch, B.Start, true);
        Assert.True(vr.IsPaused());
        OVRDevice.SetButton(C.LTouch, B.Start, false);
        OVRPlugin.userPresent = false;
        Assert.True(vr.IsPaused());
        OVRPlugin.userPresent = true;
        OVRManager.hasVrFocus = false;
        Assert.True(vr.IsPaused());
    }

    [Fact]
    public void G18_GoPointersFollowRemotesAndAskForOneWhenNone()
    {
        CommonVR vr = Play.Load().m_VR;
        ToGo(vr, C.RTrackedRemote);
        Play.Frames(1);
        // With only the right remote connected, only the right pointer shows and the
        // controller-required object stays hidden.
        Assert.True(vr.m_RightPointer.gameObject.activeSelf);
        Assert.False(vr.m_LeftPointer.gameObject.activeSelf || vr.m_ControllerIsRequired.activeSelf);
        OVRDevice.SetIndexTrigger(C.RTrackedRemote, 1.0f);
        Assert.True(vr.IsTrigger());

        // With no remote, both pointers hide and the controller-required object is shown instead.
        OVRDevice.connected = C.None;
        Play.Frames(1);
        Assert.False(vr.m_RightPointer.gameObject.activeSelf || vr.m_LeftPointer.gameObject.activeSelf);
        Assert.True(vr.m_ControllerIsRequired.activeSelf);

        OVRDevice.connected = C.LTrackedRemote;
        Play.Frames(1);
        Assert.True(vr.m_LeftPointer.gameObject.activeSelf);
        Assert.False(vr.m_RightPointer.gameObject.activeSelf || vr.m_ControllerIsRequired.activeSelf);
    }

    [Fact]
    public void G19_ForceFeedbackPutsTheTypesClipOnThatHandsChannel()
    {
        CommonVR vr = Play.Load().m_VR;
        // Shoot on the right hand and Damage on the left must each queue a single clip, whose
        // Count is 64 and 128.
        vr.ForceFeedback(true, CommonVR.FFType.Shoot);
        vr.ForceFeedback(false, CommonVR.FFType.Damage);
        Assert.Equal(64, Assert.Single(OVRHaptics.RightChannel.clips).Count);
        Assert.Equal(128, Assert.Single(OVRHaptics.LeftChannel.clips).Count);

        // The second check runs on a freshly loaded main scene switched to the Go rig.
        Play.Reset();
        vr = MainScene.Load().m_VR;
        ToGo(vr, C.RTrackedRemote);
        Play.Frames(1);
        vr.ForceFeedback(true, CommonVR.FFType.Shoot);  // a Go builds no clips: nothing is played
        Assert.Empty(OVRHaptics.RightChannel.clips);
    }

    [Fact]
    public void G20_BodyFollowsHeadAndHandsAndMixedRealityCameraTheDeviceObject()
    {
        CommonVR vr = Play.Load().m_VR;
        Transform head = vr.m_Camera.transform;
        // The head is moved and both pointers are put 0.4 to its right before a frame is stepped,
        // so the placement below comes from these poses.
        head.localPosition = new Vector3(1.0f, 1.6f, 0.5f);
        vr.m_LeftPointer.transform.position = head.position + new Vector3(0.4f, 0.0f, 0.0f);
        vr.m_RightPointer.transform.position = head.position + new Vector3(0.4f, 0.0f, 0.0f);
        OVRDevice.SetNodePose(OVRPlugin.Node.DeviceObjectZero, new OVRPose { position = new Vector3(1.0f, 2.0f, 3.0f), orientation = Quaternion.Euler(0.0f, 90.0f, 0.0f) });
        Play.Frames(1);

        // The expected body and camera poses are fixed numbers for this head, pointer and device
        // object setup; changing any input above changes them.
        Assert.True(vr.m_BodyHolder.position == new Vector3(1.0f, 1.35f, -4.65f));
        Assert.True(vr.m_BodyHolder.rotation == Quaternion.Euler(0.0f, 45.0f, 0.0f));
        Transform mr = vr.m_MixedRealityCameraTransform.transform;
        Assert.True(mr.position == new Vector3(1.0f, 2.0f, -2.0f));
        Assert.True(mr.rotation == Quaternion.Euler(0.0f, 90.0f, 0.0f));
    }

    [Fact]
    public void G21_RestoreHandsAnimatorsPutsEachHandBackUnderItsPointer()
    {
        CommonVR vr = Play.Load().m_VR;
        Pointer[] pointers = { vr.m_LeftPointer, vr.m_RightPointer };
        foreach (Pointer p in pointers)
        {
            // The hand is the animator's parent; it is moved under the rig root with an arbitrary
            // pose and scale 2 so every local value is off before the restore.
            Transform hand = p.m_HandAnimator.transform.parent;
            hand.parent = vr.transform;
            hand.position = new Vector3(3.0f, 2.0f, 1.0f);
            hand.rotation = Quaternion.Euler(10.0f, 20.0f, 30.0f);
            hand.localScale = Vector3.one * 2.0f;
        }
        vr.RestoreHandsAnimators();
        foreach (Pointer p in pointers)
        {
            Transform hand = p.m_HandAnimator.transform.parent;
            Assert.Same(p.transform, hand.parent);
            // Restore must reparent the hand under its pointer and reset local position, rotation
            // and scale to identity values.
            Assert.True(hand.localPosition == Vector3.zero && hand.localRotation == Quaternion.identity && hand.localScale == Vector3.one);
        }
    }

    /// <summary>
    /// Records each callback as one letter in call order, so a single string check shows both which
    /// calls came and their sequence.
    /// </summary>
    class Probe : Interactive
    {
        public string m_Calls = "";
        public override void OnTrigger() { m_Calls += "T"; }
        public override void OnRelease() { m_Calls += "R"; }
        public override void OnGripTrigger() { m_Calls += "G"; }
        public override void OnGripRelease() { m_Calls += "g"; }
    }

    [Fact]
    public void G22_InteractiveUnderThePointerGetsOneCallPerEdge()
    {
        CommonVR vr = Play.Load().m_VR;
        GameObject go = new GameObject("Probe");
        go.transform.SetParent(vr.m_RightPointer.transform, false);
        Probe probe = go.AddComponent<Probe>();

        // Left controller presses come first and must not reach an interactive under the right
        // pointer.
        OVRDevice.SetIndexTrigger(C.LTouch, 1.0f);
        OVRDevice.SetHandTrigger(C.LTouch, 1.0f);
        Play.Frames(2);
        Assert.Equal("", probe.m_Calls);
        // Each change is followed by two frames, so a call repeated on every frame while held
        // would show as a repeated letter.
        OVRDevice.SetIndexTrigger(C.RTouch, 1.0f);
        Play.Frames(2);
        OVRDevice.SetHandTrigger(C.RTouch, 1.0f);
        Play.Frames(2);
        OVRDevice.SetIndexTrigger(C.RTouch, 0.0f);
        Play.Frames(2);
        OVRDevice.SetHandTrigger(C.RTouch, 0.0f);
        Play.Frames(2);
        // TGRg is trigger press, grip press, trigger release, grip release: one call per edge, in
        // the order the inputs changed.
        Assert.Equal("TGRg", probe.m_Calls);
    }
}
