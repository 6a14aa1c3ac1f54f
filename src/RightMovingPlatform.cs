/*
 * Moves a kinematic platform back and forth along x between its spawn point and a target to its
 * right, reversing at each end within a 0.1 margin.
 */
using UnityEngine;

public class RightMovingPlatform : MonoBehaviour
{
    public Vector2 targetPosition;
    public float speed;

    private enum State
    {
        toTarget,
        toStart
    }

    private State currentState;

    private Vector2 startPosition;
    private Rigidbody2D rb2d;
    private Vector2 velocity;

    

    private void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();

        startPosition = this.transform.position;

        currentState = State.toTarget;

        // The vector points left, so toTarget subtracts it to move right and toStart adds it to
        // move back, which puts the target to the right of the start.
        velocity = Vector3.left;
    }

    private void FixedUpdate()
    {
        switch (currentState)
        {
            case State.toTarget:
                // Only x is tested, so the motion stays horizontal. Example: start x 0, target x 4
                // and speed 1 with 0.02 s steps move 0.02 per step, turning once x reaches 3.9.
                if (transform.position.x < targetPosition.x - 0.1f)
                {
                    rb2d.MovePosition(rb2d.position - velocity * speed * Time.deltaTime);
                }
                else
                {
                    SwitchDirection();
                }
                break;

            case State.toStart:
                if (transform.position.x > startPosition.x + 0.1f)
                {
                    rb2d.MovePosition(rb2d.position + velocity * speed * Time.deltaTime);
                }
                else
                {
                    SwitchDirection();
                }
                break;

            default:
                break;
        }
    }

    private void SwitchDirection()
    {
        switch (currentState)
        {
            case State.toTarget:
                currentState = State.toStart;
                break;

            case State.toStart:
                currentState = State.toTarget;
                break;

            default:
                break;
        }
    }
}
