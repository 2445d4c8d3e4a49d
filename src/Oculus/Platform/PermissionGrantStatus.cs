/*
 * Permission grant results numbered 0 to 3, Unknown first, each with its upper-case name in a
 * Description attribute.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.ComponentModel;

namespace Oculus.Platform
{
  public enum PermissionGrantStatus {
    [Description("UNKNOWN")]
    Unknown = 0,

    [Description("GRANTED")]
    Granted = 1,

    [Description("DENIED")]
    Denied = 2,

    [Description("BLOCKED")]
    Blocked = 3,
  }
}
