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

    private float m_Radius = CELL_SIZE;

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

        foreach (Block block in FindObjectsOfType<Block>())
        {
            if (block != this && Vector3.Distance(block.transform.position, transform.position) <= m_Radius)
            {
                block.HitByExplosion();
            }
        }
    }
}
