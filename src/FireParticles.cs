/*
 * Runs a repeating fire hazard: every five seconds the particles replay and the trigger collider
 * turns on for two seconds. An object tagged Player entering the trigger while it is on is
 * reported to the game manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireParticles : MonoBehaviour
{
    private ParticleSystem ps;
    private BoxCollider2D coll;

    private void Awake()
    {
        ps = GetComponent<ParticleSystem>();
        coll = GetComponent<BoxCollider2D>();
    }

    // Use this for initialization
    void Start()
    {
        StartCoroutine("EmitFire");
    }

    private IEnumerator EmitFire()
    {
        while (true)
        {
            ps.Play();
            coll.enabled = true;
            // Leaves the collider active for 2 of each 5 second cycle, so the hazard only hurts
            // while that window is open.
            Invoke("TurnOffCollider", 2f);
            yield return new WaitForSeconds(5f);
        }
    }

    private void TurnOffCollider()
    {
        coll.enabled = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player") {
            GameManager.Instance.PlayerHitHazard();
        }
    }
}
