using UnityEngine;

public class DestroyWhenNoChildren : MonoBehaviour {
    void Update() {
        // Polled every frame, so an object that starts childless is destroyed on its first Update.
        if (transform.childCount == 0) {
            Destroy(gameObject);
        }
    }
}
