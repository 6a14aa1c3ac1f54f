/*
 * When an object tagged Player enters this trigger, this object becomes GameManager's current
 * spawn point.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Player")
        {
            GameManager.Instance.currentSpawnPoint = this.gameObject.transform;
        }
    }

}
