using UnityEngine;

/**
 * A data structure that defines the data given when the touchpad is clicked.
 **/
public struct ClickedEventArgs
{
    /// <summary>
    /// These arg types are structs passed by value, so a handler's edits reach neither the sender
    /// nor other handlers.
    /// </summary>
    public uint controllerIndex;
    public uint flags;
    public float padX, padY;
}

/**
 * Allows objects to hook into when the controller is clicked.
 **/
public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);

/**
 * A data structure that defines the data given when a pointer's (non-slide) state changes
 **/
public struct PointerEventArgs
{
    public uint controllerIndex;
    public uint flags;
    public float distance;
    public Transform target;
}

/**
 * Allows objects to hook into when the controller's pointer state is changed.
 **/
public delegate void PointerEventHandler(object sender, PointerEventArgs e);

/**
 * A data structure that defines the data given when gaze state changes
 **/
public struct GazeEventArgs
{
    public float distance;
}

/**
 * Allows objects to hook into when gaze state changes
 **/
public delegate void GazeEventHandler(object sender, GazeEventArgs e);
