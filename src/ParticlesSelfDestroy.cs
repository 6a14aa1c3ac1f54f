/*
 * Destroys its game object a configurable number of seconds after it starts.
 */
using UnityEngine;

public class ParticlesSelfDestroy : MonoBehaviour
{

    public float time;

    private void Start()
    {

        Destroy(this.gameObject, time);
    }
}
