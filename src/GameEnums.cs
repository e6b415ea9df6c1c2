/*
 * Small enums for ball speed, energy size, hand, player state, paddle specials and power-up kinds,
 * with PowerUpTypes ending in NONE.
 */
using UnityEngine;

public enum BallState
{
    NORMAL,
    FAST
}

public enum EnergyType
{
    SMALL,
    MEDIUM,
    LARGE
}

public enum Hand_Vive
{
    LEFT,
    RIGHT
}

public enum NetPlayerState
{
    IN_GAME,
    MENU
}

public enum PaddleSpecial
{
    POWERSHOT,
    GRAVITY,
    MULTIBALL
}

public enum PlayerState
{
    IN_GAME,
    MENU
}

public enum PowerUpTypes
{
    BigPaddle,
    Rocket,
    GravityGun,
    LaserGun,
    NONE
}
