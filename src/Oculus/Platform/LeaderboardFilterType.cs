/*
 * Leaderboard filters None 0, Friends 1 and Unknown 2, with Description attributes holding the
 * upper-case names.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.ComponentModel;

namespace Oculus.Platform
{
  public enum LeaderboardFilterType {
    [Description("NONE")]
    None = 0,

    [Description("FRIENDS")]
    Friends = 1,

    [Description("UNKNOWN")]
    Unknown = 2,
  }
}
