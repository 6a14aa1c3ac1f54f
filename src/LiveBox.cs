using UnityEngine;

/// <summary>
/// A box that gives a life when it is popped by a player missile or bumped from below.
/// </summary>
public class LiveBox : MonoBehaviour
{
    public void PopBox()
    {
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
