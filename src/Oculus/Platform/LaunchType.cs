/*
 * Launch kinds numbered 0 to 4, Unknown first, each tagged by a Description attribute holding its
 * upper-case name.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.ComponentModel;

namespace Oculus.Platform
{
  public enum LaunchType {
    [Description("UNKNOWN")]
    Unknown = 0,

    [Description("NORMAL")]
    Normal = 1,

    [Description("INVITE")]
    Invite = 2,

    [Description("COORDINATED")]
    Coordinated = 3,

    [Description("DEEPLINK")]
    Deeplink = 4,
  }
}
