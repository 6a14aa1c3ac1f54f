/*
 * When the player hits this collider, it ends the player's jump through BumpWithHead and tells the
 * nearest SpecialBox on this object or its parents to pop.
 */
using UnityEngine;

public class PopColliderSpecial : MonoBehaviour
{
    private SpecialBox box;

    private void Awake()
    {
        box = GetComponentInParent<SpecialBox>();
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            coll.collider.GetComponent<Player>().BumpWithHead();
            box.PopBox();
        }
    }
}
