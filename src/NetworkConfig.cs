using UnityEngine;

public class NetworkConfig : Singleton<NetworkConfig>
{
    /// <summary>
    /// Smoothing rates scale how quickly remote positions move towards received values.
    /// </summary>
    public float NormalLerpRate = 1.5f;             // Standard spring value for all requests
    public float RecoverLerpRate = 1.5f;            // Spring value for catchup case of sudden large distance only
    /// <summary>
    /// Gaps under this distance use the normal rate; larger jumps use the recover rate.
    /// </summary>
    public float DistanceThreshold = 2f;            // Distance below which the received values are treated differently
    public float MaxCooldown = 0.5f;                // Max time after no received values to follow local position
    public float ServerMaxCooldown = 0.5f;          // Lower delay to quit chasing, because client clock running faster than server

    // Show avatars already in place at time avatar connects
    public float AvatarLerpRate = 8.5f;             // Speed avatar can move within bounding box
    /// <summary>
    /// LAN rate is kept separate from the internet rate because the delay and send rate differ.
    /// </summary>
    public float AvatarLANLerpRate = 8.5f;          // Speed with minimum delay, for LAN connections. Germane to both data send rate and smoothing
}
