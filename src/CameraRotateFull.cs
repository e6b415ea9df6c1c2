using UnityEngine;

public class CameraRotateFull : MonoBehaviour {

    public float rotateSpeed = 0.15f;

	// Update is called once per frame
	void Update () {
        // Turns a fixed amount per frame, so the turn rate follows the frame rate.
        transform.localEulerAngles += new Vector3(0, rotateSpeed, 0);
	}
}
