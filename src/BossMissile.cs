using UnityEngine;

public class BossMissile : MonoBehaviour
{
    public float speed;

    [HideInInspector]
    public Vector2 velocity;

    private Rigidbody2D rb2d;

    private void Awake()
    {
        rb2d = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        // velocity is set by the boss after Awake, so it is applied here in Start.
        rb2d.velocity = velocity * speed;
    }

    /// <summary>
    /// Any collision destroys the missile; a hit on the player costs a shield.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            GameManager.Instance.PlayerHitDuringBossLevel();
        }

        Destroy(this.gameObject);
    }
}
