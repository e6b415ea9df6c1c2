/*
 * Ball that shows a paddle hit effect when it touches an object tagged Paddle, and plays one of
 * four random wall sounds when it hits the Level layer.
 */
using UnityEngine;
using System.Collections;

public class Ball : MonoBehaviour 
{
	[SerializeField] GameObject m_PaddleHitEffect;
	[SerializeField] AudioClip m_LevelHitSFX;
	[SerializeField] AudioClip m_BlockHitSFX;

	public bool GameBall;
	

	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag == "Paddle")
		{
			StartCoroutine("DoPaddleHit");
		}

		if (other.gameObject.layer == LayerMask.NameToLayer("Level"))
		{
			// The upper bound of the integer Random.Range is exclusive, so this yields 1 to 4, one
			// per case.
			int randomSFX = Random.Range(1, 5);
			switch(randomSFX)
			{
			case 1:
				Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicLo_01");
				break;
			case 2:
				Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicLo_02");
				break;
			case 3:
				Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicLo_03");
				break;
			case 4:
				Singleton<AudioManager>.I.PlaySFX("Audio/Sfx/DorreZa/CP_SFX_WallHit_ClassicLo_04");
				break;
			}
		}
	}
		
	IEnumerator DoPaddleHit()
	{
		if (m_PaddleHitEffect != null) 
		{
			m_PaddleHitEffect.SetActive (true);
			// The effect stays on for its particle system's duration, so the effect object must
			// carry a ParticleSystem.
			yield return new WaitForSeconds (m_PaddleHitEffect.GetComponent<ParticleSystem> ().duration);
            m_PaddleHitEffect.SetActive(false);
		} 
		else 
		{
			yield return new WaitForSeconds (0f);
		}
	}

}
