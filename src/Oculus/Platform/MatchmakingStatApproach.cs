/*
 * Stat approaches Unknown 0, Trailing 1 and Swingy 2, each tagged with an upper-case Description
 * name.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.ComponentModel;

namespace Oculus.Platform
{
  public enum MatchmakingStatApproach {
    [Description("UNKNOWN")]
    Unknown = 0,

    [Description("TRAILING")]
    Trailing = 1,

    [Description("SWINGY")]
    Swingy = 2,
  }
}
