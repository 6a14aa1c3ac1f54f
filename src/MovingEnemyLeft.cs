/*
 * Patrols an enemy sideways between its spawn point and a target to its left, and plays a one-way
 * death when a player missile hits it. FixedUpdate moves the body each physics step according to
 * the state, and SwitchDirection flips the state and the sprite at each end. Die sets the dead
 * state, which FixedUpdate ignores, so physics takes over from there.
 */
using UnityEngine;

public class MovingEnemyLeft : MonoBehaviour
{
    public Vector2 targetPosition;
    public float speed;
    public float power;

    private enum State
    {
        toTarget,
        toStart,
        dead
    }

    private State currentState;

    private Vector2 startPosition;
    private Rigidbody2D rb2d;
    private Vector2 velocity;

    private SpriteRenderer spR;


    private void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
        spR = GetComponent<SpriteRenderer>();

        startPosition = this.transform.position;

        currentState = State.toTarget;

        // Vector3.left converts to (-1, 0). toTarget adds it and toStart subtracts it, so the
        // target must lie left of the start.
        velocity = Vector3.left;
    }

    private void FixedUpdate()
    {
        switch (currentState)
        {
            case State.toTarget:
                // Only x is compared, so the motion is purely horizontal. Example: start x 5,
                // target x 0, speed 2 and 0.02 s steps move 0.04 per step, and the enemy turns
                // once x is at or below 0.1.
                if (transform.position.x > targetPosition.x + 0.1f)
                {
                    rb2d.MovePosition(rb2d.position + velocity * speed * Time.deltaTime);
                }
                else
                {
                    SwitchDirection();
                }
                break;

            case State.toStart:
                if (transform.position.x < startPosition.x - 0.1f)
                {
                    rb2d.MovePosition(rb2d.position - velocity * speed * Time.deltaTime);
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
                spR.flipX = false;
                break;

            case State.toStart:
                currentState = State.toTarget;
                spR.flipX = true;
                break;

            default:
                break;
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.tag == "PlayerMissile")
        {
            Die();
        }
    }


    public void Die()
    {
        currentState = State.dead;
        spR.flipY = true;
        // A dynamic body falls under gravity and the upward force pops it. With its box collider
        // disabled it drops through the level until it is destroyed six seconds later.
        rb2d.bodyType = RigidbodyType2D.Dynamic;
        rb2d.AddForce(Vector2.up * power);

        GameManager.Instance.enemiesSlain++;
        GetComponent<BoxCollider2D>().enabled = false;

        Destroy(this.gameObject, 6f);
    }
}
