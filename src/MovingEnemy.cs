/*
 * Patrols an enemy along x between its spawn point and targetPosition.x, flipping the sprite at
 * each end. It uses MovePosition in FixedUpdate. A player missile hit stops the patrol, hands the
 * body to physics, counts a kill in GameManager and removes the object after 6 seconds.
 */
using UnityEngine;

public class MovingEnemy : MonoBehaviour
{
    private enum State
    {
        toTarget,
        toStart,
        dead
    }

    public Vector2 targetPosition;

    public float speed;
    public float power;

    private State currentState;

    private Vector2 startPosition;
    private Rigidbody2D rb2d;
    private Vector2 velocity;
    private SpriteRenderer spR;
   
    private void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
        spR = GetComponent<SpriteRenderer>();

        startPosition = transform.position;
        currentState = State.toTarget;
        // velocity points left, so subtracting it in toTarget moves right and adding it in toStart
        // moves left.
        velocity = Vector3.left;
    }

    private void FixedUpdate()
    {

        switch(currentState)
        {
            case State.toTarget:
                // Turns 0.1 short of each end. Example: start x 0, target x 5, speed 2 and a 0.02
                // s fixed step give 0.04 per step, turning at x 4.9.
                if(transform.position.x < targetPosition.x - 0.1f)
                {
                    rb2d.MovePosition(rb2d.position - velocity*speed*Time.deltaTime);
                }
                else
                {
                    SwitchDirection();
                }
                break;
            case State.toStart:
                if(transform.position.x > startPosition.x + 0.1f)
                {
                    rb2d.MovePosition(rb2d.position + velocity*speed*Time.deltaTime);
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
        switch(currentState)
        {
            case State.toTarget:
                currentState = State.toStart;
                spR.flipX = true;
                break;
            case State.toStart:
                currentState = State.toTarget;
                spR.flipX = false;
                break;
            default:
                break;
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        switch(coll.collider.tag)
        {
            case "PlayerMissile":
                Die();
                break;
            default:
                break;
        }
        
    }

    /// <summary>
    /// The dead state stops the patrol. The Dynamic body lets gravity and the upward push toss the
    /// enemy, and the disabled BoxCollider2D stops its collisions.
    /// </summary>
    public void Die()
    {
        currentState = State.dead;
        spR.flipY = true;
        rb2d.bodyType = RigidbodyType2D.Dynamic;
        rb2d.AddForce(Vector2.up * power);
        GameManager.Instance.enemiesSlain += 1;
        GetComponent<BoxCollider2D>().enabled = false;

        Destroy(this.gameObject, 6f);
    }
}
