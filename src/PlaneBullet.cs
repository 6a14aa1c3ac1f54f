/*
 * Destroys this bullet on its first collision, reporting a hazard hit to the game manager first if
 * it struck the player.
 */
using UnityEngine;

public class PlaneBullet : MonoBehaviour
{

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            GameManager.Instance.PlayerHitHazard();
        }

        Destroy(this.gameObject);
    }
}
