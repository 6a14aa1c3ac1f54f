using UnityEngine;

/// <summary>
/// While its phase is active the water rises to targetPosition.y, then sinks back to its start and
/// ends the phase. Only the y values are used.
/// </summary>
public class BossWater : MonoBehaviour
{
    public bool phaseActive;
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
        velocity = Vector3.up;
    }

    void FixedUpdate() {
        if (!phaseActive) {
            return;
        }

        switch (currentState) {
            case State.toTarget:
                if (transform.position.y < targetPosition.y - 0.1f) {
                    rb2d.MovePosition(rb2d.position + velocity * speed * Time.deltaTime);
                } else {
                    currentState = State.toStart;
                }
                break;
            case State.toStart:
                if (transform.position.y > startPosition.y + 0.1f) {
                    rb2d.MovePosition(rb2d.position - velocity * speed * Time.deltaTime);
                } else {
                    currentState = State.toTarget;
                    phaseActive = false;
                }
                break;
        }
    }

    void OnTriggerEnter2D(Collider2D other) {
        // A player the water reaches loses a shield, as from a missile.
        if (other.tag == "Player") {
            GameManager.Instance.PlayerHitDuringBossLevel();
        }
    }
}
