/*
 * Enumerations naming which property of a game object, animation state, light or particle emitter
 * a value drives, which controller reading to use, the fade modes, and the plane used for random
 * movement. ControllerSourceValue's Current, Previous and Difference mirror the current, previous
 * and difference arguments passed to the Vis target callbacks.
 */
using UnityEngine;

#region RendererProperty

public enum GameObjectProperty
{
    XPosition,
    YPosition,
    ZPosition,
    XRotation,
    YRotation,
    ZRotation,
    XVelocity,
    YVelocity,
    ZVelocity,
    XAngularVelocity,
    YAngularVelocity,
    ZAngularVelocity,
    UniformScale,
    XScale,
    YScale,
    ZScale
}

public enum AnimationStateProperty
{
    Speed,
    NormalizedTime,
    Weight
}

public enum LightProperty
{
    ColorRed,
    ColorGreen,
    ColorBlue,
    ColorRGB,
    ColorAlpha,
    Intensity,
    Range,
    SpotAngle,
    ShadowBias,
    /// <summary>
    /// The two deprecated members keep their places so later members keep their numeric values:
    /// ShadowStrength stays 11, and removing them would renumber it to 9.
    /// </summary>
    ShadowSoftness_DEPRECATED,
    ShadowSoftnessFade_DEPRECATED,
    ShadowStrength
}

public enum EmitterProperty
{
    AngularVelocity,
    RandomAngularVelocity,
    EmitterVelocityScale,
    MinSize,
    MaxSize,
    MinEnergy,
    MaxEnergy,
    MinEmission,
    MaxEmission
}

public enum ControllerSourceValue
{
    Current,
    Previous,
    Difference
}

#endregion

#region Fader

/// <summary>
/// The state of fade
/// </summary>
public enum FadeInOutStatus
{
    In,
    Out,
    InOut,
    In_OutAfterCollision,
    InAfterCollision,
    OutAfterCollision,
    InOutAfterCollision
}

#endregion

#region RandomMover

/// <summary>
/// To specify which 3D plane is considered for random movement
/// </summary>
public enum RandomMoveCoordinates
{
    None,
    XY,
    XZ,
    YZ,
    XYZ
}

#endregion
