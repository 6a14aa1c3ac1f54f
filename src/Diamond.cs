/*
 * On contact with an object tagged Player, reports a diamond pickup to GameManager and destroys
 * itself.
 */
using UnityEngine;

public class Diamond : MonoBehaviour
{

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            PickedUp();
        }
    }

    void PickedUp()
    {
        GameManager.Instance.DiamondPickedUp();
        Destroy(this.gameObject);
    }
}
