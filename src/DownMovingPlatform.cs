/*
 * Moves a Rigidbody2D platform down to targetPosition's height and back up to its start height,
 * over and over. FixedUpdate moves it until the current state's limit is reached, and
 * SwitchDirection then flips the state. Only the y values are used.
 */
using UnityEngine;

public class DownMovingPlatform : MonoBehaviour
{
    public Vector2 targetPosition;
    public float speed;

    State currentState;
    Vector2 startPosition;
    Rigidbody2D rb2d;
    Vector2 velocity;

    private void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
        startPosition = transform.position;
        currentState = State.toTarget;
        // Only the y direction is used: moving down subtracts it and moving up adds it, so the
        // platform never drifts sideways.
        velocity = Vector3.up;
    }

    void FixedUpdate()
    {
        switch (currentState)
        {
            case State.toTarget:
                // The 0.1 margin lets it stop a little short of each end. If targetPosition.y is
                // not below the start, neither branch moves it and the state just flips every
                // step. Time.deltaTime here is the fixed timestep.
                if (transform.position.y > (targetPosition.y + .1f))
                {
                    rb2d.MovePosition(rb2d.position - velocity * speed * Time.deltaTime);
                }
                else
                {
                    SwitchDirection();
                }
                break;
            case State.toStart:
                if (transform.position.y < (startPosition.y - .1f))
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
            default:
                break;
        }

    }


    # region State

    enum State
    {
        toTarget = 0,
        toStart = 1
    }

    #endregion


}
