/*
 * Power-up kinds numbered from 0 in declaration order, with DuoBall first and LargeShield last.
 */
using UnityEngine;

public enum PowerUpType
{
    DuoBall = 0,
    Turbo,
    DecTime,
    IncTime,
    ExtraPoints,
    Blackout,
    PowerBall,
    PingPongBall,
    DecLife,
    IncLife,
    SmallShield,
    Bomb,
    SteelBall,
    LargeShield
}
