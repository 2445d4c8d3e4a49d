/*
 * Peer connection states numbered 0 to 3, Unknown first, each with its upper-case name in a
 * Description attribute.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.ComponentModel;

namespace Oculus.Platform
{
  public enum PeerConnectionState {
    [Description("UNKNOWN")]
    Unknown = 0,

    [Description("CONNECTED")]
    Connected = 1,

    [Description("TIMEOUT")]
    Timeout = 2,

    [Description("CLOSED")]
    Closed = 3,
  }
}
