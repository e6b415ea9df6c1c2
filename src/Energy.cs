/*
 * Launches an energy orb once with an impulse along MoveVector scaled by MEDIUM_ENERGY, and
 * explodes it once it is more than 100 units from where it woke. Explode swaps the orb visual for
 * the explosion object and destroys the orb after m_DestroyTime seconds; EnergyController also
 * calls Explode when a hand collects the orb.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Energy : MonoBehaviour
{
    #region Variables

    //Constants
    public const float SMALL_ENERGY = 10;
    public const float MEDIUM_ENERGY = 20;
    public const float LARGE_ENERGY = 30;
    public float m_DestroyTime = 4;

    public GameObject m_BallEffect;
    public GameObject m_Explosion;

    //Private
    private Vector3 m_StartPos;
    private float m_DistanceToDestroy;

    //Changeable
    public
    Vector3 MoveVector = new Vector3(0, 0, -1);
    public float MoveSpeed = 20;

    public EnergyType m_EnergyType;
    public EnergyType EnergyType
    {
        get
        {
            return m_EnergyType;
        }
        set
        {
            m_EnergyType = value;
        }
    }
    #endregion

    #region Built-in Methods
    // Use this for initialization
    void Awake ()
    {
        // Read only here, so MoveVector must be set before the orb wakes, and a Rigidbody must be
        // on the same object.
        this.GetComponent<Rigidbody>().AddForce(MoveVector * MEDIUM_ENERGY, ForceMode.Impulse);
        m_StartPos = this.transform.position;    
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Mathf.Abs(Vector3.Distance(m_StartPos, this.transform.position)) > 100)
        {
            Explode();
        }
	}
    #endregion

    public void Explode()
    {
        if(m_BallEffect)
        {
            m_BallEffect.SetActive(false);
        }
        if(m_Explosion)
        {
            m_Explosion.SetActive(true);
        }
        Destroy(this.gameObject, m_DestroyTime);
    }
}
