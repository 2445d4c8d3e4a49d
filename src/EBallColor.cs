/*
 * Ball color values Blue through Negative, numbered 0 to 4 in declaration order.
 */
using UnityEngine;

public enum EBallColor
{
    Blue = 0,
    Orange,
    Red,
    Positive,
    Negative,
}
