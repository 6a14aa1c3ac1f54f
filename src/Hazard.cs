/*
 * Reports a touch from an object tagged Player to GameManager.Instance.PlayerHitHazard, whether
 * the contact comes through a trigger or through a solid collision.
 */
using UnityEngine;

public class Hazard : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Debug.Log("Collision Happened!");
            GameManager.Instance.PlayerHitHazard();
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.CompareTag("Player"))
        {
            Debug.Log("Collision Happened!");
            GameManager.Instance.PlayerHitHazard();
        }
    }
}
