/*
 * Moves a kinematic-style platform up and down between its starting height and a target height.
 * FixedUpdate moves it toward the current goal, and when it gets there SwitchDirection flips the
 * state. Only the y axis is checked; the target's x value is ignored.
 */
using UnityEngine;

public class UpMovingPlatform : MonoBehaviour {

    public Vector2 targetPosition;
    public float speed;

    enum State { toTarget, toStart }
    State currentState;

    Vector2 startPosition;
    Rigidbody2D rb2d;
    Vector2 velocity;

    void Awake() {
        rb2d = GetComponent<Rigidbody2D>();

        startPosition = transform.position;
        currentState = State.toTarget;

        // A unit vector, so speed is measured in world units per second. For example, going from y
        // 0 to a target y of 5 at speed 2 takes about 2.5 s each way.
        velocity = Vector3.up;
    }

    void FixedUpdate() {
        switch (currentState) {
            case State.toTarget:
                // The 0.1 tolerance stops the platform overshooting back and forth around the
                // target.
                if (transform.position.y < targetPosition.y - 0.1f) {
                    rb2d.MovePosition(rb2d.position + velocity * speed * Time.deltaTime);
                } else {
                    // The step that switches direction does not move the platform, so there is a
                    // one-step pause at each end.
                    SwitchDirection();
                }
                break;
            case State.toStart:
                if (transform.position.y > startPosition.y + 0.1f) {
                    rb2d.MovePosition(rb2d.position - velocity * speed * Time.deltaTime);
                } else {
                    SwitchDirection();
                }
                break;
        }
    } 


    void SwitchDirection() {
        switch (currentState) {
            case State.toTarget:
                currentState = State.toStart;
                break;

            case State.toStart:
                currentState = State.toTarget;
                break;
        }
    }
}
