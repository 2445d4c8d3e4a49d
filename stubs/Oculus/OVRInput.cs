// Stand-in for the Oculus Utilities' input (OVRInput, OVRPlugin, OVRManager, OVRPose): the headset
// and controllers are a device state that the host sets through OVRDevice.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Stand-in only: the one place that holds the device state, set by the host.</summary>
public static class OVRDevice
{
    internal static readonly Dictionary<OVRInput.Controller, HashSet<OVRInput.Button>> s_Buttons = new Dictionary<OVRInput.Controller, HashSet<OVRInput.Button>>();
    internal static readonly Dictionary<(OVRInput.Controller, OVRInput.RawAxis2D), Vector2> s_Axes = new Dictionary<(OVRInput.Controller, OVRInput.RawAxis2D), Vector2>();
    internal static readonly Dictionary<OVRInput.Controller, float> s_IndexTriggers = new Dictionary<OVRInput.Controller, float>();
    internal static readonly Dictionary<OVRInput.Controller, float> s_HandTriggers = new Dictionary<OVRInput.Controller, float>();
    internal static readonly Dictionary<OVRPlugin.Node, OVRPose> s_Poses = new Dictionary<OVRPlugin.Node, OVRPose>();

    public static OVRInput.Controller connected = OVRInput.Controller.LTouch | OVRInput.Controller.RTouch;

    public static void SetButton(OVRInput.Controller controller, OVRInput.Button button, bool down)
    {
        if (!s_Buttons.ContainsKey(controller))
            s_Buttons[controller] = new HashSet<OVRInput.Button>();
        if (down)
            s_Buttons[controller].Add(button);
        else
            s_Buttons[controller].Remove(button);
    }

    public static void SetAxis(OVRInput.Controller controller, OVRInput.RawAxis2D axis, Vector2 value) { s_Axes[(controller, axis)] = value; }
    public static void SetIndexTrigger(OVRInput.Controller controller, float value) { s_IndexTriggers[controller] = value; }
    public static void SetHandTrigger(OVRInput.Controller controller, float value) { s_HandTriggers[controller] = value; }
    public static void SetNodePose(OVRPlugin.Node node, OVRPose pose) { s_Poses[node] = pose; }

    public static void Reset()
    {
        s_Buttons.Clear();
        s_Axes.Clear();
        s_IndexTriggers.Clear();
        s_HandTriggers.Clear();
        s_Poses.Clear();
        connected = OVRInput.Controller.LTouch | OVRInput.Controller.RTouch;
        OVRPlugin.userPresent = true;
        OVRManager.hasVrFocus = true;
    }
}

public static class OVRInput
{
    public enum Button { None, One, Two, Start, Back, PrimaryIndexTrigger, PrimaryHandTrigger, PrimaryThumbstickUp, PrimaryThumbstickDown, PrimaryThumbstickLeft, PrimaryThumbstickRight }

    [Flags]
    public enum Controller
    {
        None = 0,
        LTouch = 0x01,
        RTouch = 0x02,
        Touch = LTouch | RTouch,
        LTrackedRemote = 0x01000000,
        RTrackedRemote = 0x02000000,
        Active = unchecked((int)0x80000000),
    }

    public enum RawAxis2D { None, LThumbstick, RThumbstick }

    /// <summary>
    /// Active here matches every connected controller in the order LTouch, RTouch, LTrackedRemote,
    /// RTrackedRemote, and the first that has a value wins. OVRInput instead reads only the one
    /// active controller.
    /// </summary>
    static IEnumerable<Controller> Resolve(Controller controller)
    {
        foreach (Controller c in new[] { Controller.LTouch, Controller.RTouch, Controller.LTrackedRemote, Controller.RTrackedRemote })
            if ((controller == Controller.Active || (controller & c) != 0) && IsControllerConnected(c))
                yield return c;
    }

    public static bool Get(Button button, Controller controller = Controller.Active)
    {
        foreach (Controller c in Resolve(controller))
        {
            if (button == Button.PrimaryIndexTrigger && OVRDevice.s_IndexTriggers.TryGetValue(c, out float index) && index > 0.5f)
                return true;
            if (button == Button.PrimaryHandTrigger && OVRDevice.s_HandTriggers.TryGetValue(c, out float hand) && hand > 0.5f)
                return true;
            if (OVRDevice.s_Buttons.TryGetValue(c, out HashSet<Button> held) && held.Contains(button))
                return true;
        }
        return false;
    }

    public static Vector2 Get(RawAxis2D axis, Controller controller = Controller.Active)
    {
        foreach (Controller c in Resolve(controller))
            if (OVRDevice.s_Axes.TryGetValue((c, axis), out Vector2 value))
                return value;
        return Vector2.zero;
    }

    internal static float Get1D(Dictionary<Controller, float> axis, Controller controller)
    {
        foreach (Controller c in Resolve(controller))
            if (axis.TryGetValue(c, out float value))
                return value;
        return 0.0f;
    }

    public static bool IsControllerConnected(Controller controller)
    {
        return (OVRDevice.connected & controller) != 0;
    }
}

public static class OVRManager
{
    public static bool hasVrFocus = true;
}

public static class OVRPlugin
{
    public enum Node { None = -1, EyeLeft = 0, EyeRight = 1, EyeCenter = 2, HandLeft = 3, HandRight = 4, Head = 9, DeviceObjectZero = 12 }
    public enum Step { Render = -1, Physics = 0 }

    public struct Posef
    {
        internal OVRPose m_Pose;
        public OVRPose ToOVRPose() { return m_Pose; }
    }

    public static bool userPresent = true;

    /// <summary>
    /// The step argument is ignored here, and a node without a pose set gives the identity pose.
    /// OVRPlugin returns the pose for the requested step.
    /// </summary>
    public static Posef GetNodePose(Node nodeId, Step stepId)
    {
        return new Posef { m_Pose = OVRDevice.s_Poses.TryGetValue(nodeId, out OVRPose pose) ? pose : OVRPose.identity };
    }
}

public struct OVRPose
{
    public Vector3 position;
    public Quaternion orientation;

    public static OVRPose identity { get { return new OVRPose { position = Vector3.zero, orientation = Quaternion.identity }; } }

    /// <summary>Tracking space is the main camera's parent, else the world.</summary>
    public OVRPose ToWorldSpacePose()
    {
        Camera cam = Camera.main;
        Transform space = cam != null ? cam.transform.parent : null;
        if (space == null)
            return this;
        return new OVRPose { position = space.TransformPoint(position), orientation = space.rotation * orientation };
    }
}
