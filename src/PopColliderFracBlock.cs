/*
 * When the player hits this collider, it ends the player's jump through BumpWithHead and tells the
 * nearest BreakableBlock on this object or its parents to pop.
 */
using UnityEngine;

public class PopColliderFracBlock : MonoBehaviour
{
    private BreakableBlock bb;

    private void Awake()
    {
        bb = GetComponentInParent<BreakableBlock>();
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            coll.collider.GetComponent<Player>().BumpWithHead();
            
            bb.PopBlock();
        }
    }
}
