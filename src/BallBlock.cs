using UnityEngine;

/// <summary>
/// Releases a new ball toward the player when it breaks.
/// </summary>
public class BallBlock : Block
{
    private static readonly Vector3 BALL_VELOCITY = new Vector3(0, 0, -20);

    public override void Awake()
    {
        m_BlockType = BlockType.BALL;
    }

    protected override void Break()
    {
        Singleton<AudioManager>.I.PlaySFX(ResourcePath.SFX.Block.BallBlock01);

        GameObject ball = Instantiate(Resources.Load<GameObject>(ResourcePath.InGame.Ball_01), transform.position, Quaternion.identity);
        ball.GetComponent<BallVelocity>().StartVelocity = BALL_VELOCITY;

        // Checked after the new ball exists, so it counts toward the ten-ball achievement.
        if (Singleton<ArcadeModeEndless>.IsValid())
        {
            Singleton<ArcadeModeEndless>.I.BallAchievment();
        }

        base.Break();
    }
}
