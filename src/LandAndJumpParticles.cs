/*
 * Removes the object it is attached to one second after it starts.
 */
using UnityEngine;

public class LandAndJumpParticles : MonoBehaviour
{
    void Start()
    {
        Destroy(gameObject, 1f);
    }
}
