/*
 * Achievement kinds with fixed values 0 to 3, each tagged by a Description attribute holding its
 * upper-case name.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.ComponentModel;

namespace Oculus.Platform
{
  public enum AchievementType {
    [Description("UNKNOWN")]
    Unknown = 0,

    [Description("SIMPLE")]
    Simple = 1,

    [Description("BITFIELD")]
    Bitfield = 2,

    [Description("COUNT")]
    Count = 3,
  }
}
