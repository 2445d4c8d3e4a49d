/*
 * Livestream audience levels numbered 0 to 3, Unknown first, each paired with an upper-case
 * Description name.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.ComponentModel;

namespace Oculus.Platform
{
  public enum LivestreamingAudience {
    [Description("UNKNOWN")]
    Unknown = 0,

    [Description("PUBLIC")]
    Public = 1,

    [Description("FRIENDS")]
    Friends = 2,

    [Description("ONLY_ME")]
    OnlyMe = 3,
  }
}
