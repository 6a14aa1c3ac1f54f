/*
 * Passes hits on this collider to the parent LiveBox. A Player contact bumps the player's head and
 * pops the box, while a PlayerMissile contact only pops it.
 */
using UnityEngine;

public class LivePopCollider : MonoBehaviour
{
    LiveBox box;

    void Awake()
    {
        box = GetComponentInParent<LiveBox>();
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        switch(coll.collider.tag)
        {
            case "Player":
                coll.collider.GetComponent<Player>().BumpWithHead();
                box.PopBox();
                break;

            case "PlayerMissile":
                box.PopBox();
                break;
            default:
                break;
        }
    }
}
