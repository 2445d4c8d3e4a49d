/*
 * Cloud storage update outcomes numbered 0 to 3, Unknown first, each carrying its upper-case name
 * in a Description attribute.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.ComponentModel;

namespace Oculus.Platform
{
  public enum CloudStorageUpdateStatus {
    [Description("UNKNOWN")]
    Unknown = 0,

    [Description("OK")]
    Ok = 1,

    [Description("BETTER_VERSION_STORED")]
    BetterVersionStored = 2,

    [Description("MANUAL_MERGE_REQUIRED")]
    ManualMergeRequired = 3,
  }
}
