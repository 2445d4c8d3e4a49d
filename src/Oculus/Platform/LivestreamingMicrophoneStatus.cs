/*
 * Livestream microphone states Unknown 0, MicrophoneOn 1 and MicrophoneOff 2, each with an
 * upper-case Description name.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.ComponentModel;

namespace Oculus.Platform
{
  public enum LivestreamingMicrophoneStatus {
    [Description("UNKNOWN")]
    Unknown = 0,

    [Description("MICROPHONE_ON")]
    MicrophoneOn = 1,

    [Description("MICROPHONE_OFF")]
    MicrophoneOff = 2,
  }
}
