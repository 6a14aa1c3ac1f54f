/*
 * Runs a boss fight as a timed phase loop: start, then shootPlayer, raiseWater and spawnNitro in
 * turn, repeating until health runs out. Update adds frame time to timePassed and calls
 * SwitchPhase once the current phaseDuration is reached. SwitchPhase resets the timer, sets the
 * new duration and starts that phase's effects: animator flags, label pops, coroutines and delayed
 * Invoke calls. Player missiles that enter the trigger cost 5 health each, and reaching zero sets
 * the dead phase, which Update has no branch for, so phases stop changing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NightCityBoss : MonoBehaviour
{
    public enum Phase
    {
        start,
        shootPlayer,
        raiseWater,
        spawnNitro,
        stunned, dead
    }
    public Phase currentPhase;
    public Phase previousPhase;

    public GameObject water;

    [Header("Prefabs")]
    public GameObject fireMissilePrefab;
    public GameObject nitroBoxPrefab;

    [Header("Phases Duration")]
    public float startDuration;
    public float shootPlayerDuration;
    public float raiseWaterDuration;
    public float spawnNitroDuration;
    public float stunnedDuration;

    public float bossHealth;

    private float phaseDuration;
    private float timePassed;
    private static readonly int anim_Shooting = Animator.StringToHash("isShooting");
    private Animator animator;
    private static readonly int anim_waterRising = Animator.StringToHash("waterRising");
    private static readonly int anim_waterLowering = Animator.StringToHash("waterLowering");
    private GameObject player;
    private bool bossIsShooting;

    private static readonly int anim_nitroSpawning = Animator.StringToHash("nitroSpawning");
    private static readonly int anim_Hit = Animator.StringToHash("isHit");

    /// <summary>
    /// Indices 0, 1 and 2 are read for the shootPlayer, raiseWater and spawnNitro labels, so the
    /// list needs at least three entries, each with an Animator.
    /// </summary>
    public List<GameObject> phaseLabels = new List<GameObject>();

    /// <summary>
    /// One slot per nitro spawn point. SpawnNitro refills a slot only when its box is gone; a
    /// destroyed Unity object compares equal to null.
    /// </summary>
    private GameObject nitro1, nitro2, nitro3, nitro4, nitro5, nitro6;

    public List<Transform> nitroPoints = new List<Transform>();
    
    
    void Awake()
    {
        // SwitchPhase runs before the animator is fetched, which works because the start case only
        // sets phaseDuration.
        SwitchPhase(Phase.start);
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        player = GameManager.Instance.player;
    }

    private void Update()
    {
        timePassed += Time.deltaTime;

        if (currentPhase == Phase.shootPlayer)
        {
            if (timePassed >= phaseDuration)
            {
                SwitchPhase(Phase.raiseWater);
            }
        } else if (currentPhase == Phase.raiseWater)
        {
            if (timePassed >= phaseDuration)
            {
                SwitchPhase(Phase.spawnNitro);
                // Leaving the water phase clears the main camera's shake flag, so the main camera
                // must carry an Animator.
                Camera.main.GetComponent<Animator>().SetBool("camIsShaking", false);
            }
        } else if (currentPhase == Phase.spawnNitro)
        {
            if (timePassed >= phaseDuration)
            {
                SwitchPhase(Phase.shootPlayer);
            }
        }
        else if (currentPhase == Phase.stunned)
        {
            if (timePassed >= phaseDuration)
            {
                // Stunned lasts stunnedDuration and then resumes whichever phase previousPhase
                // holds.
                SwitchPhase(previousPhase);
            }
        }
        else if (currentPhase == Phase.start)
        {
            if (timePassed >= phaseDuration)
            {
                SwitchPhase(Phase.shootPlayer);
            }
        }
        

    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        // The missile is destroyed here before the damage is applied, so each missile counts as at
        // most one hit.
        if (other.tag == "PlayerMissile")
        {
            Destroy(other.gameObject);
            HitByProjectile();
        }
    }

    private void SwitchPhase(Phase phase)
    {

        timePassed = 0f;
        currentPhase = phase;

        switch (phase)
        {
            case Phase.shootPlayer:
                phaseDuration = shootPlayerDuration;
                phaseLabels[0].GetComponent<Animator>().SetTrigger("textPop");
                animator.SetBool(anim_Shooting, true);


                // The coroutine fires five missiles one second apart. The shooting animation flag
                // is cleared by a separate timer after 5 s, whatever the phase length.
                StartCoroutine("ShootAtPlayer");
                Invoke("StopShooting", 5f);

                break;
            case Phase.raiseWater:
                phaseDuration = raiseWaterDuration;
                phaseLabels[1].GetComponent<Animator>().SetTrigger("textPop");
                animator.SetTrigger(anim_waterRising);
                // The mask comes off 3 s into the phase through TakeOffMask, which triggers the
                // water-lowering animation.
                water.GetComponent<BossWater>().phaseActive = true;

                Invoke("TakeOffMask", 3f);
                break;

            case Phase.spawnNitro:
                phaseLabels[2].GetComponent<Animator>().SetTrigger("textPop");
                phaseDuration = spawnNitroDuration;
                animator.SetTrigger(anim_nitroSpawning);

                StartCoroutine("SpawnNitro");

                break;
            case Phase.stunned:
                phaseDuration = stunnedDuration;
                break;
            case Phase.start:
                phaseDuration = startDuration;
                break;

            default:
                break;
        }
    }


    private IEnumerator ShootAtPlayer()
    {
        // The phase is checked once, when the coroutine starts; the loop keeps firing even if the
        // phase changes mid-burst.
        if (currentPhase == Phase.shootPlayer)
        {
            if (player != null)
            {
                for (int i = 0; i < 5; i++)
                {
                    // Spawning under the boss places the missile at the boss. Unparenting it right
                    // away lets it fly independently of the boss's later movement.
                    GameObject bossMissile = Instantiate(fireMissilePrefab, this.transform);
                    bossMissile.transform.SetParent(null);

                    // The aim is recomputed for every missile, so each shot tracks where the
                    // player is at that moment.
                    Vector2 target = player.transform.position - this.transform.position;

                    // Example: the player up and to the left at (-1, 1) gives 135 degrees, and
                    // straight below gives -90.
                    bossMissile.GetComponent<Rigidbody2D>().MoveRotation(Vector2.SignedAngle(Vector2.right, target)); // SignedAngle is perfect here as it goes -180 -> 180

                    bossMissile.GetComponent<BossMissile>().velocity = target.normalized;

                    yield return new WaitForSeconds(1f);
                }
            }
        }
    }

    private void StopShooting()
    {
        animator.SetBool(anim_Shooting, false);
    }

    private IEnumerator SpawnNitro()
    {

        // The loop waits one second per spawn point. Points beyond the sixth hit the default case
        // and spawn nothing, but still add to the wait.
        for (int i = 0; i < nitroPoints.Count; i++)
        {
            switch (i)
            {
                case 0:
                    if (nitro1 == null)
                    {
                        nitro1 = Instantiate(nitroBoxPrefab, nitroPoints[i]);
                        nitro1.transform.SetParent(null);
                    }
                    break;
                case 1:
                    if (nitro2 == null)
                    {
                        nitro2 = Instantiate(nitroBoxPrefab, nitroPoints[i]);
                        nitro2.transform.SetParent(null);
                    }
                    break;
                case 2:
                    if (nitro3 == null)
                    {
                        nitro3 = Instantiate(nitroBoxPrefab, nitroPoints[i]);
                        nitro3.transform.SetParent(null);
                    }
                    break;
                case 3:
                    if (nitro4 == null)
                    {
                        nitro4 = Instantiate(nitroBoxPrefab, nitroPoints[i]);
                        nitro4.transform.SetParent(null);
                    }
                    break;
                case 4:
                    if (nitro5 == null)
                    {
                        nitro5 = Instantiate(nitroBoxPrefab, nitroPoints[i]);
                        nitro5.transform.SetParent(null);
                    }
                    break;
                case 5:
                    if (nitro6 == null)
                    {
                        nitro6 = Instantiate(nitroBoxPrefab, nitroPoints[i]);
                        nitro6.transform.SetParent(null);
                    }
                    break;
                default:
                    break;
            }

            yield return new WaitForSeconds(1f);
        }
    }


    private void TakeOffMask()
    {
        animator.SetTrigger(anim_waterLowering);
    }

    private void HitByProjectile()
    {
        if (currentPhase != Phase.dead)
        {

            animator.SetTrigger(anim_Hit);
            // Each hit removes a fixed 5, so for example 100 starting health takes 20 hits. Once
            // in the dead phase, further hits are ignored.
            bossHealth -= 5f;
            
            GameManager.Instance.UpdateBossHealth(bossHealth);

            if (bossHealth <= 0f)
            {
                BossKilled();
            }
        }
    }

    private void BossKilled()
    {
        currentPhase = Phase.dead;
        GameManager.Instance.GameWon();
    }
}
