using UnityEngine;

// Instantiate a WallHitFX prefab at the position where wall is hit
public class WallHitEffectScript : MonoBehaviour 
{
	public GameObject wallHitEffect; // wall hit effect object
    const int FX_MAX = 3;  // max number of allowed fx on screen

	void OnCollisionEnter(Collision other)
	{
        if (other.gameObject.tag == "Level") // Only If the wall is hit
        {
            // The cap counts objects by tag, so the effect prefab must carry the WallHitFX tag.
            if (GameObject.FindGameObjectsWithTag("WallHitFX").Length >= FX_MAX)
                return; // At most 3 fx will be instantiated at a time.

            // Only the first contact point is used.
            ContactPoint contact = other.contacts[0];
            Vector3 pos = contact.point;
            Vector3 norm = contact.normal;

            // Only hits whose normals match an axis direction spawn an effect; any other normal,
            // such as a front-wall hit, spawns nothing.
            if (norm == Vector3.right) // If HIT the RIGHT wall side
            {
                GameObject hitEffect = Instantiate(wallHitEffect, pos, Quaternion.LookRotation(Vector3.forward,Vector3.up));
                hitEffect.name = "LeftWallHitEffect";
            }
            else if (norm == Vector3.left) // If HIT the LEFT wall side
            {
                GameObject hitEffect = Instantiate(wallHitEffect, pos, Quaternion.LookRotation(Vector3.back, Vector3.up));
                hitEffect.name = "RightWallHitEffect";
            }
            else if (norm == Vector3.back) // If HIT the BACK wall side
            {
                GameObject hitEffect = Instantiate(wallHitEffect, pos, Quaternion.LookRotation(Vector3.right, Vector3.up));
                hitEffect.name = "BackWallHitEffect";
            }
            else if (norm.ToString() == Vector3.down.ToString()) // If HIT the FLOOR
            {
                GameObject hitEffect = Instantiate(wallHitEffect, pos, Quaternion.LookRotation(Vector3.left, Vector3.forward));
                hitEffect.name = "UpWallHitEffect";
            }
            else if (norm.ToString() == Vector3.up.ToString()) // If HIT the CEILING
            {
                GameObject hitEffect = Instantiate(wallHitEffect, pos, Quaternion.LookRotation(Vector3.right, Vector3.forward));
                hitEffect.name = "DownWallHitEffect";
            }
        }
    }
}
