using UnityEngine;

/// <summary>
/// A player's goal in the multiplayer stage. m_GoalNum is 0-based (player ID minus one); a ball
/// entering it asks the goal's owner to have the ball destroyed and the goal counted. In the solo
/// prototype any ball entering it is counted by SinglePlayerGameManager.AddPoint.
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
        else if (FindObjectOfType<SinglePlayerGameManager>() != null)
        {
            // The solo prototype counts its goals itself.
            FindObjectOfType<SinglePlayerGameManager>().AddPoint(m_GoalNum);
        }
    }
}
