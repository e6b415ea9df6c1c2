using UnityEngine;

/// <summary>
/// Releases an energy orb when it breaks; the orb flies toward the player to be collected.
/// </summary>
public class EnergyBlock : Block
{
    public override void Awake()
    {
        m_BlockType = BlockType.ENERGY;
    }

    protected override void Break()
    {
        Singleton<AudioManager>.I.PlaySFX(ResourcePath.SFX.Block.EnergyBlock01);
        Instantiate(Resources.Load<GameObject>(ResourcePath.InGame.Energy.Medium), transform.position, Quaternion.identity);

        base.Break();
    }
}
