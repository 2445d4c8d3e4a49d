/*
 * Value kinds for key-value pairs: String 0, Int 1, Double 2, with Unknown last at 3; each has an
 * upper-case Description name.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System;
using System.ComponentModel;

namespace Oculus.Platform
{
  public enum KeyValuePairType {
    [Description("STRING")]
    String = 0,

    [Description("INTEGER")]
    Int = 1,

    [Description("DOUBLE")]
    Double = 2,

    [Description("UNKNOWN")]
    Unknown = 3,
  }
}
