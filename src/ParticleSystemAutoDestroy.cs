using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour
{
	private ParticleSystem ps;

	// Use this for initialization
    public void Start()
    {
		ps = gameObject.GetComponent<ParticleSystem>();
    }
	
	// Update is called once per frame
    public void Update()
    {
		// The ps check covers objects with no ParticleSystem. Those objects are never destroyed
		// here.
		if (ps && !ps.IsAlive())
			Destroy(gameObject);
	}
}
