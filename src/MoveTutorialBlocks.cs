/*
 * Slides this object toward negative z at MoveSpeed per second.
 */
using UnityEngine;

public class MoveTutorialBlocks : MonoBehaviour
{
    public float MoveSpeed = 0.5f;
    private void Update()
    {
        transform.position -= new Vector3(0, 0, Time.deltaTime * MoveSpeed);
    }
}
