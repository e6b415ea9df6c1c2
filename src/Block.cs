/*
 * Base breakable block. A hit by an object carrying BallVelocity or Laser plays one of two random
 * sounds, spawns a break effect and destroys the block, and explosions reach the same path through
 * HitByExplosion. Subclasses override the virtual steps and set m_BlockType.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[ExecuteInEditMode]


public class Block : MonoBehaviour 
{
    public enum BlockType 
    {
	    NORMAL,
	    EXPLODING,
	    HARD,
	    BALL,
		ENERGY,
    }


    [HideInInspector]
    public bool isHit;
	public bool IsInPlayArea = false;
	
	protected BlockType m_BlockType;


    #region STANDARD_FUNCTIONS
    
    public virtual void Awake()
    {
        m_BlockType = BlockType.NORMAL;
    }


    public virtual void OnDestroy()
    {
		// Also destroys a wrapping parent whose name contains ID, together with the block.
		if(transform.parent != null && transform.parent.name.Contains("ID"))
		{
            Destroy(transform.parent.gameObject);
		}
    }
	

    protected virtual void OnCollisionEnter(Collision other)
    {
        var ball = other.gameObject.GetComponent<BallVelocity>();
        if (ball != null)
        {
            BlockHit();
        }
            

		if(other.gameObject.GetComponent<Laser>())
		{
			BlockHit();
		}
    }

    #endregion


    protected virtual void BlockHit()
    {
		// Gives 1 or 2 because the upper bound is exclusive, and default shares the first sound.
		int randomSFX = Random.Range(1, 3);
		switch(randomSFX)
		{
		case 1:
		default:
			Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_BlockHit_C_01");
			break;
		case 2:
			Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_BlockHit_C_02");
			break;
		}

        Break();
    }


    protected virtual void Break()
    {
        isHit = true;

        Instantiate(Resources.Load("InGame/boxbreakeffect"), transform.position, Quaternion.identity);
        Destroy(gameObject);
    }


    public virtual void HitByExplosion()
    {
        if (!isHit)
        {
            // isHit is set before BlockHit, so repeated explosion calls on the same block do
            // nothing.
            isHit = true;
            BlockHit();
        }
    }
	
}
