using UnityEngine;

public class Bullet : MonoBehaviour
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
        // velocity is set by the shooter after Awake, so it is applied here in Start.
        rb2d.velocity = velocity * speed;
    }

    /// <summary>
    /// Any collision destroys the bullet; only the player takes damage: a shield in a boss level,
    /// else the hit kills.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            if (GameManager.Instance.levelType == GameManager.LevelType.boss)
            {
                GameManager.Instance.PlayerHitDuringBossLevel();
            }
            else
            {
                GameManager.Instance.PlayerHitHazard();
            }
        }

        Destroy(this.gameObject);
    }
}
