/*
 * Moves a Rigidbody2D back and forth along x between its starting x and targetPosition.x, at speed
 * units per second, switching direction when it comes within 0.1 of either end. Only the x of
 * targetPosition is used, and it must lie to the left of the start.
 */
using UnityEngine;

public class LeftMovingPlatform : MonoBehaviour
{
    enum State
    {
        toTarget,
        toStart
    }

    public Vector2 targetPosition;
    public float speed;

    State currentState;

    Vector2 startPosition;

    Rigidbody2D rb2d;

    Vector2 velocity;

    // Use this for initialization
    void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
        startPosition = transform.position;
        currentState = State.toTarget;

        // Vector3.left becomes (−1, 0) as a Vector2, so adding it moves left and subtracting it
        // moves right.
        velocity = Vector3.left;
    }

    void FixedUpdate()
    {
        switch(currentState)
        {
            case State.toTarget:
                // For example, with start x 5 and target x 0, the platform moves left until x is
                // at most 0.1, then right until x is at least 4.9.
                if(transform.position.x > targetPosition.x + 0.1f)
                {
                    rb2d.MovePosition(rb2d.position + velocity * speed * Time.deltaTime);
                }
                else
                {
                    // The platform does not move on the frame it switches; movement resumes on the
                    // next physics step.
                    SwitchDirection();
                }
                break;
            case State.toStart:
                if(transform.position.x < startPosition.x - 0.1f)
                {
                    rb2d.MovePosition(rb2d.position - velocity * speed * Time.deltaTime);
                }
                else
                {
                    SwitchDirection();
                }
                break;
        }
    }

    void SwitchDirection()
    {
        switch (currentState)
        {
            case State.toTarget:
                currentState = State.toStart;
                break;
            case State.toStart:
                currentState = State.toTarget;
                break;
        }
    }
}
