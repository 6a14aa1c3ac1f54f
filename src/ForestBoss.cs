/*
 * Runs the forest boss fight as a timed phase cycle: start, then shootPlayer, earthshake and
 * spawnCreatures repeating, with a stunned phase that returns to previousPhase. Update advances
 * timePassed against the phaseDuration set by SwitchPhase. SwitchPhase also pops the phase label,
 * raises an animator bool that a 3 s Invoke lowers again, and starts the phase's coroutine. The
 * coroutines fire five aimed missiles, drop ten stones and fill six creature slots. Each player
 * missile costs 5 health until BossKilled sets the dead phase and ends the cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForestBoss : MonoBehaviour
{
    public Phase currentPhase;
    public Phase previousPhase;

    /// <summary>
    /// Creatures appear here and each then gets a random target x on its own side.
    /// </summary>
    public Transform ejSpawnPoint;

    [Header("Prefabs")]
    public GameObject fireMissilePrefab;
    public GameObject fireEjPrefab;
    public GameObject fireEjLeftPrefab;
    public GameObject stonePrefab;

    public List<GameObject> phaseLabels = new List<GameObject>();

    [Header("Phases Duration")]
    public float startDuration;
    public float shootPlayerDuration;
    public float earthShakeDuration;
    public float spawnCreaturesDuration;
    public float stunnedDuration;

    public float bossHealth;

    //Others
    float phaseDuration;
    float timePassed;
    Animator animator;
    GameObject player;
    bool bossIsShooting;

    /// <summary>
    /// A new creature only fills a slot whose previous occupant is gone, so this boss never has
    /// more than six of them alive.
    /// </summary>
    GameObject ej1, ej2, ej3, ej4, ej5, ej6;

    //Animations
    private static readonly int anim_Shooting = Animator.StringToHash("isShooting");
    private static readonly int anim_Shaking = Animator.StringToHash("isShaking");
    private static readonly int anim_Spawning = Animator.StringToHash("isSpawning");
    private static readonly int anim_Hit = Animator.StringToHash("isHit");

    private void Awake()
    {
        // The start phase touches only phaseDuration, so it needs no animator yet.
        SwitchPhase(Phase.start);
        animator = GetComponent<Animator>();
    }

    private void Update()
    {
        // Re-read every frame, so ShootAtPlayer aims at whatever GameManager currently holds.
        player = GameManager.Instance.player;
        timePassed += Time.deltaTime;

        if (currentPhase == Phase.shootPlayer)
        {
            if (timePassed >= phaseDuration)
            {
                SwitchPhase(Phase.earthshake);
            }
        } else if (currentPhase == Phase.earthshake)
        {
            if (timePassed >= phaseDuration)
            {
                SwitchPhase(Phase.spawnCreatures);
                // Stops the camera shake that began with earthshake.
                Camera.main.GetComponent<Animator>().SetBool("camIsShaking", false);
            }
        } else if (currentPhase == Phase.spawnCreatures)
        {
            if (timePassed >= phaseDuration)
            {
                SwitchPhase(Phase.shootPlayer);
            }
        } else if (currentPhase == Phase.stunned)
        {
            if (timePassed >= phaseDuration)
            {
                // Resumes whichever phase is stored in previousPhase.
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

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "PlayerMissile")
        {
            // The missile is destroyed even after the boss is dead; only the damage is skipped
            // then.
            Destroy(other.gameObject);
            HitByProjectile();
        }
    }

    void SwitchPhase(Phase phase)
    {
        // Zeroed first so the new phase's duration counts from now.
        timePassed = 0;
        
        currentPhase = phase;

        switch (phase)
        {
            case Phase.shootPlayer:
                phaseDuration = shootPlayerDuration;
                // phaseLabels needs at least three entries, one per attacking phase in order.
                phaseLabels[0].GetComponent<Animator>().SetTrigger("textPop");

                animator.SetBool(anim_Shooting, true);
                // The shooting bool stays true for 3 s regardless of shootPlayerDuration.
                Invoke("StopShooting", 3f);
                StartCoroutine("ShootAtPlayer");
                break;
            case Phase.earthshake:
                phaseDuration = earthShakeDuration; 
                phaseLabels[1].GetComponent<Animator>().SetTrigger("textPop");

                animator.SetBool(anim_Shaking, true);
                Invoke("StopShaking", 3f);
                // The shake lasts the whole earthshake phase. It is cleared in Update when the
                // phase ends, or by BossKilled.
                Camera.main.GetComponent<Animator>().SetBool("camIsShaking", true);
                StartCoroutine("Avalanche");
                break;
            case Phase.spawnCreatures:
                phaseLabels[2].GetComponent<Animator>().SetTrigger("textPop");

                // spawnCreaturesDuration decides when shootPlayer returns; the six spawn steps use
                // about 1.8 s of it.
                phaseDuration = spawnCreaturesDuration;
                animator.SetBool(anim_Spawning, true);
                Invoke("StopSpawning", 3f);
                StartCoroutine("SpawnEnemies");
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

    IEnumerator ShootAtPlayer()
    {
        
        // Checked once, when the coroutine starts. Past this check all five missiles are fired,
        // one per second, even if the phase changes.
        if (currentPhase == Phase.shootPlayer && player != null)
        {

            for(int i = 0; i < 5; i++)
            {
                GameObject bossMissile = Instantiate(fireMissilePrefab, this.transform);
                bossMissile.transform.SetParent(null);

                // Recomputed for each missile, toward the player's position at that moment.
                Vector2 target = player.transform.position - this.transform.position;
                // Rotated to the aim angle plus 90; a player straight above gives 90 + 90 = 180
                // degrees.
                bossMissile.GetComponent<Rigidbody2D>().MoveRotation(Vector2.SignedAngle(Vector2.right, target) + 90);

                // Normalized, so velocity is a unit vector whatever the distance to the player.
                bossMissile.GetComponent<BossMissile>().velocity = target.normalized;

                yield return new WaitForSeconds(1f);
            }

        }

    }

    IEnumerator Avalanche()
    {
        if (currentPhase == Phase.earthshake)
        {
            for (int i = 0; i < 10; i++)
            {
                // Stones start at the boss's first child; ten stones 0.3 s apart take 2.7 s.
                GameObject stone = Instantiate(stonePrefab, transform.GetChild(0));
                stone.transform.SetParent(null);
                yield return new WaitForSeconds(.3f);
            }
        }
    }

    IEnumerator SpawnEnemies()
    {
        if (currentPhase == Phase.spawnCreatures)
        {
            
            for (int i = 0; i < 6; i++)
            {
                switch (i)
                {
                    case 0:
                        if (ej1 == null)
                        {
                            ej1 = Instantiate(fireEjPrefab, ejSpawnPoint);
                            ej1.transform.SetParent(null);
                            // Even slots use fireEjPrefab with a MovingEnemy target x between 27
                            // and 34. Odd slots use fireEjLeftPrefab with a MovingEnemyLeft target
                            // between -1 and 7. Each keeps its spawn height as y.
                            ej1.GetComponent<MovingEnemy>().targetPosition = new Vector2(Random.Range(27f, 34f), ej1.transform.position.y);
                        }
                        break;
                    case 1:
                        if (ej2 == null)
                        {
                            ej2 = Instantiate(fireEjLeftPrefab, ejSpawnPoint);
                            ej2.transform.SetParent(null);
                            ej2.GetComponent<MovingEnemyLeft>().targetPosition = new Vector2(Random.Range(-1f, 7f), ej2.transform.position.y);
                        }
                        break;
                    case 2:
                        if (ej3 == null)
                        {
                            ej3 = Instantiate(fireEjPrefab, ejSpawnPoint);
                            ej3.transform.SetParent(null);
                            ej3.GetComponent<MovingEnemy>().targetPosition = new Vector2(Random.Range(27f, 34f), ej3.transform.position.y);
                        }
                        break;
                    case 3:
                        if (ej4 == null)
                        {
                            ej4 = Instantiate(fireEjLeftPrefab, ejSpawnPoint);
                            ej4.transform.SetParent(null);
                            ej4.GetComponent<MovingEnemyLeft>().targetPosition = new Vector2(Random.Range(-1f, 7f), ej4.transform.position.y);
                        }
                        break;
                    case 4:
                        if (ej5 == null)
                        {
                            ej5 = Instantiate(fireEjPrefab, ejSpawnPoint);
                            ej5.transform.SetParent(null);
                            ej5.GetComponent<MovingEnemy>().targetPosition = new Vector2(Random.Range(27f, 34f), ej5.transform.position.y);
                        }
                        break;
                    case 5:
                        if (ej6 == null)
                        {
                            ej6 = Instantiate(fireEjLeftPrefab, ejSpawnPoint);
                            ej6.transform.SetParent(null);
                            ej6.GetComponent<MovingEnemyLeft>().targetPosition = new Vector2(Random.Range(-1f, 7f), ej6.transform.position.y);
                        }
                        break;
                    default:
                        break;
                }
                // The wait also runs for slots that are still filled, so one pass always takes
                // about 1.8 s.
                yield return new WaitForSeconds(0.3f);
            }
        }
    }

    void HitByProjectile()
    {
        if (currentPhase != Phase.dead)
        {
            animator.SetTrigger(anim_Hit);

            // Each hit removes 5, so 100 health falls on the 20th hit. GameManager receives the
            // new value first, even when it is 0 or below.
            bossHealth -= 5f;
            GameManager.Instance.UpdateBossHealth(bossHealth);
            if (bossHealth <= 0)
            {
                BossKilled();
            }
        }
    }

    void BossKilled()
    {
        currentPhase = Phase.dead;
        // Clears the shake in case the boss dies during earthshake, since that phase's Update
        // branch will not run again.
        Camera.main.GetComponent<Animator>().SetBool("camIsShaking", false);
        GameManager.Instance.GameWon();
    }

    void StopShooting()
    {
        // Called by the Invoke made 3 s after shootPlayer begins.
        animator.SetBool(anim_Shooting, false);
    }

    void StopShaking()
    {
        animator.SetBool(anim_Shaking, false);
    }

    void StopSpawning()
    {
        animator.SetBool(anim_Spawning, false);
    }

    #region Enum
    public enum Phase
    {
        start = 0,
        shootPlayer = 1,
        earthshake = 2,
        spawnCreatures = 3,
        stunned = 4,
        dead = 5,

    }
    #endregion
}
