/*
 * Makes an enemy fire bursts of aimed bullets while the player is inside its trigger zone.
 * Entering the zone starts a burst at once. Update times each spray window and starts the next
 * burst when the window ends, if the player is still in range. Leaving the zone only clears the
 * range flag, so a running burst finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShootingEnemy : MonoBehaviour
{
    public float sprayLength = 5f;
    private float sprayingTimer;

    private bool enemyIsInRange;
    private bool sprayingIsInProcess;


    public GameObject bulletPrefab;


    private GameObject player;

    private Animator animator;
    private static readonly int anim_Shooting = Animator.StringToHash("isShooting");

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }


    private void Start()
    {
        player = GameManager.Instance.player;
    }

    private void Update()
    {
        if (sprayingIsInProcess)
        {
            sprayingTimer += Time.deltaTime;

            // With the default sprayLength of 5, a window closes about when a burst ends: 10 shots
            // 0.5 s apart, with the last wait ending at 5 s.
            if (sprayingTimer >= sprayLength)
            {
                sprayingIsInProcess = false;
                sprayingTimer = 0f;
                animator.SetBool(anim_Shooting, false);
            }
        }

        // Runs on the same frame a window closes, so a player still in range gets back-to-back
        // bursts.
        if (!sprayingIsInProcess && enemyIsInRange)
        {
            sprayingIsInProcess = true;
            animator.SetBool(anim_Shooting, true);
            StartCoroutine("ShootAtPlayer");
        }
    }

    private IEnumerator ShootAtPlayer()
    {
        if (player != null)
        {
            for (int i = 0; i < 10; i++)
            {
                GameObject bullet = Instantiate(bulletPrefab, this.transform);
                bullet.transform.SetParent(null);

                // Aim is recomputed for each bullet, so the burst tracks the player as it moves.
                Vector2 target = player.transform.position - this.transform.position;

                bullet.GetComponent<Rigidbody2D>().MoveRotation(Vector2.SignedAngle(Vector2.right, target)); // SignedAngle is perfect here as it goes -180 -> 180

                bullet.GetComponent<Bullet>().velocity = target.normalized;

                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    // Trigger Detector

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            enemyIsInRange = true;

            // Starting here rather than waiting for Update begins the first burst on the frame the
            // player enters.
            if (!sprayingIsInProcess)
            {
                sprayingIsInProcess = true;
                animator.SetBool(anim_Shooting, true);
                StartCoroutine("ShootAtPlayer");
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            Debug.Log("Enemy left zone of sight");
            enemyIsInRange = false;
        }
    }
}
