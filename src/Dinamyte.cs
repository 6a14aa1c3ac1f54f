/*
 * On contact with an object tagged Player, reports the pickup to GameManager and then destroys
 * itself.
 */
using UnityEngine;

public class Dinamyte : MonoBehaviour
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
        GameManager.Instance.DinamytePickedUp();
        Destroy(this.gameObject);
    }
}
