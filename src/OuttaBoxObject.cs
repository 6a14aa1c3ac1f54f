/*
 * Launches a spawned object upward with a small random sideways tilt once, on Start; for example,
 * a power of 300 gives a force between (-60, 300) and (60, 300).
 */
using UnityEngine;

public class OuttaBoxObject : MonoBehaviour
{
    private Rigidbody2D rb;
    public float power;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        rb.AddForce(new Vector2(Random.Range(-0.2f, 0.2f), 1) * power);
    }
}
