using UnityEngine;

/// <summary>
/// Breaks every other block within its radius when it breaks; exploding blocks in reach set off
/// their own explosions in turn.
/// </summary>
public class ExplodeBlock : Block
{
    /// <summary>
    /// About one grid cell of the block generator.
    /// </summary>
    private const float CELL_SIZE = 3f;

    private const int BLOCKS_AT_ONCE = 40;

    private float m_Radius = CELL_SIZE;
    private static int s_Depth, s_Reached;

    public override void Awake()
    {
        m_BlockType = BlockType.EXPLODING;
    }

    /// <summary>
    /// Width and height in grid cells; the radius grows with the larger of the two.
    /// </summary>
    public void SetExplosionRadius(int width, int height)
    {
        m_Radius = Mathf.Max(width, height) * CELL_SIZE;
    }

    protected override void Break()
    {
        Singleton<AudioManager>.I.PlaySFX(ResourcePath.SFX.Block.ExplosionBlock01);
        Instantiate(Resources.Load<GameObject>(ResourcePath.InGame.BlockExplosionLarge), transform.position, Quaternion.identity);

        // isHit is set here first, so a chained explosion cannot come back to this block.
        base.Break();

        s_Depth++;
        foreach (Block block in FindObjectsOfType<Block>())
        {
            if (block != this && !block.isHit && Vector3.Distance(block.transform.position, transform.position) <= m_Radius)
            {
                s_Reached++;
                block.HitByExplosion();
            }
        }

        // The first explosion of a chain counts every block the chain reached, for the forty-block
        // achievement.
        if (--s_Depth == 0)
        {
            if (s_Reached >= BLOCKS_AT_ONCE && Singleton<ArcadeModeEndless>.IsValid())
            {
                Singleton<ArcadeModeEndless>.I.DemoAchievment();
            }
            s_Reached = 0;
        }
    }
}
