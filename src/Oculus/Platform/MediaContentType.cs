/*
 * Media content kinds Unknown 0 and Photo 1, with upper-case Description names.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.ComponentModel;

namespace Oculus.Platform
{
  public enum MediaContentType
  {
    [Description("UNKNOWN")]
    Unknown = 0,

    [Description("PHOTO")]
    Photo = 1,
  }
}
