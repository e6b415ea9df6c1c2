using UnityEngine;

/// <summary>
/// A player's goal in the multiplayer stage. m_GoalNum is 0-based (player ID minus one); a ball
/// entering it asks the goal's owner to have the ball destroyed and the goal counted.
/// </summary>
public class Goal : MonoBehaviour
{
    public int m_GoalNum;

    void OnTriggerEnter(Collider other)
    {
        BallVelocityNet ball = other.gameObject.GetComponent<BallVelocityNet>();
        if (ball != null)
        {
            ball.DestroyBall(gameObject);
        }
    }
}
