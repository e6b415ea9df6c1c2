using UnityEngine;

/// <summary>
/// Takes three hits: the first two crack it, the third breaks it.
/// </summary>
public class HardBlock : Block
{
    private const int HITS_TO_BREAK = 3;

    private int m_Hits;

    public override void Awake()
    {
        m_BlockType = BlockType.HARD;
    }

    protected override void BlockHit()
    {
        if (++m_Hits >= HITS_TO_BREAK)
        {
            base.BlockHit();
            return;
        }

        Singleton<AudioManager>.I.PlaySFX(m_Hits == 1 ? ResourcePath.SFX.Block.HardBlock01 : ResourcePath.SFX.Block.HardBlock02);
        GetComponent<MeshRenderer>().material = Resources.Load<Material>(m_Hits == 1 ? ResourcePath.Blocks.HardBlockBreak_1 : ResourcePath.Blocks.HardBlockBreak_2);
    }
}
