/*
 * Stops a physics platform from tipping too far by clamping its Rigidbody2D rotation to between
 * -20 and 20 degrees every frame.
 */
using UnityEngine;

public class UnstablePlatform : MonoBehaviour
{
    Rigidbody2D rb2d;

    const float minRot = -20f;
    const float maxRot = 20f;

    void Awake() {
        rb2d = GetComponent<Rigidbody2D>();
    }

    void Update() {
        if(rb2d.rotation != 0.0f)
        rb2d.rotation = Mathf.Clamp(rb2d.rotation, minRot, maxRot);
    }
}
