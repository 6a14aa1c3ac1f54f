using UnityEngine;

/// <summary>
/// A box that gives a life when it is popped by a player missile or bumped from below.
/// </summary>
public class LiveBox : MonoBehaviour
{
    bool popped;

    public void PopBox()
    {
        // A missile can touch this box and its pop collider in the same step; it pops once.
        if (popped) return;
        popped = true;
        GameManager.Instance.BoxPopped();
        GameManager.Instance.LifePickedUp();
        Destroy(gameObject);
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.tag == "PlayerMissile")
        {
            PopBox();
        }

    }
}
