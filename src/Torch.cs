/*
 * A thrown torch that launches upward once, spins steadily, hurts the player, and is caught again
 * by a juggler.
 */
using UnityEngine;

public class Torch : MonoBehaviour
{
    public float power;
    public float rotationSpeed;

    Rigidbody2D rb2d;

    void Awake() {
        rb2d = GetComponent<Rigidbody2D>();
    }

    void Start() {
        // A single upward force in the first physics step, so the initial velocity scales with
        // power.
        rb2d.AddForce(Vector2.up * power);
    }

    void FixedUpdate() {
        // Turns rotationSpeed degrees per physics step rather than per second.
        rb2d.MoveRotation(rb2d.rotation + rotationSpeed);
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "Player") {
            GameManager.Instance.PlayerHitHazard();
        }
        else if (other.tag == "Jugler") {
            // The juggler throws again and this torch is removed, so only the new one stays
            // active.
            other.GetComponent<EnemyJugler>().ThrowTorch();
            Destroy(this.gameObject);
        }
    }
}
