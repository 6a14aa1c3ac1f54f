/*
 * Moves a short-lived player shot at a fixed speed in the direction its spawner sets; it is
 * removed after half a second or on its first collision.
 */
using UnityEngine;

public class PlayerBullet : MonoBehaviour
{
    public float speed;

    [HideInInspector]
    public Vector2 velocity;

    [HideInInspector]
    public SpriteRenderer sprRend;

    private Rigidbody2D rb2d;

    private void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
        // The sprite renderer is fetched in Awake, which Instantiate runs at once, so the spawner
        // can flip it right after creating the bullet.
        sprRend = GetComponent<SpriteRenderer>();
        Destroy(this.gameObject, 0.5f);
    }

    private void Start()
    {
        if(velocity == Vector2.left)
        {
            sprRend.flipX = true;
        }
        // Velocity is read here, not in Awake, because the spawner assigns it between the two.
        rb2d.velocity = velocity * speed;
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        Destroy(this.gameObject);
    }
}
