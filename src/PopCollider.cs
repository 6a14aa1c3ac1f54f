/*
 * When the player hits this collider, it ends the player's jump through BumpWithHead and tells the
 * nearest Box on this object or its parents to pop.
 */
using UnityEngine;

public class PopCollider : MonoBehaviour
{
    private Box box;

    private void Awake()
    {
        box = GetComponentInParent<Box>();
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
