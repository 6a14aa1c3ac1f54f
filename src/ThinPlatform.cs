/*
 * A platform that resets to its start position and replays its appear animation 3 s after the
 * player first lands on it.
 */
using UnityEngine;

public class ThinPlatform : MonoBehaviour {

    Vector2 startPosition;
    bool isCollided;

    void Start() {
        startPosition = transform.position;
    }
    void OnCollisionEnter2D(Collision2D coll) {
        // The flag stops later contacts from queuing more resets until the current one finishes.
        if (coll.collider.tag == "Player" && !isCollided) {
            isCollided = true;
            Invoke("ResetPosition", 3f);
        }
    }

    void ResetPosition() {
        // Velocity is zeroed before teleporting back, so any fall does not carry over past the
        // reset.
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        GetComponent<Animator>().SetTrigger("thinAppear");
        transform.position = startPosition;

        isCollided = false;
    }
}
