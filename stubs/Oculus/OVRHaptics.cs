// Stand-in for the Oculus Utilities' haptics (OVRHaptics, OVRHapticsClip): channels queue the clips
// that a controller would play, and the host can read them back.
using System.Collections.Generic;
using UnityEngine;

public static class OVRHaptics
{
    public class OVRHapticsChannel
    {
        readonly List<OVRHapticsClip> m_Clips = new List<OVRHapticsClip>();

        /// <summary>Stand-in only: the clips mixed into this channel.</summary>
        public IReadOnlyList<OVRHapticsClip> clips { get { return m_Clips; } }

        public void Mix(OVRHapticsClip clip) { m_Clips.Add(clip); }
        public void Clear() { m_Clips.Clear(); }
    }

    public static readonly OVRHapticsChannel LeftChannel = new OVRHapticsChannel();
    public static readonly OVRHapticsChannel RightChannel = new OVRHapticsChannel();
}

public class OVRHapticsClip
{
    const int SampleRateHz = 320;

    /// <summary>One haptics sample per 1/320 s of the audio clip.</summary>
    public int Count { get; private set; }

    public OVRHapticsClip(AudioClip audioClip)
    {
        Count = (int)(audioClip.length * SampleRateHz);
    }
}
