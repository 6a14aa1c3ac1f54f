/*
 * Runs the day boss fight as a timed phase cycle: start, then shootPlayer, airBombSpawnTNT and
 * TNTBlow repeating. Update adds frame time to timePassed and moves on once it reaches the
 * phaseDuration chosen by SwitchPhase. SwitchPhase resets that timer and fires the phase's label,
 * animation and attacks. TNT boxes live in six nitro slots that SpawnTNT fills and DetonateTNT
 * sets off. Player missiles cut bossHealth until BossKilled sets the dead phase, which Update has
 * no branch for, so the cycle stops there.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DayBoss : MonoBehaviour
{
    /// <summary>
    /// A stunned phase returns to previousPhase once stunnedDuration has passed.
    /// </summary>
    public Phase currentPhase;
    public Phase previousPhase;

    public GameObject airBombZone;

    [Header("Prefabs")]
    public GameObject TNTBoxPrefab;

    public List<GameObject> phaseLabels = new List<GameObject>();

    [Header("Phases Duration")]
    public float startDuration;
    public float shootPlayerDuration;
    public float airBombSpawnTNTDuration;
    public float TNTBlowDuration;
    public float stunnedDuration;

    public float bossHealth;

    //Others
    float phaseDuration;
    /// <summary>
    /// Seconds since the last SwitchPhase, checked against phaseDuration every frame.
    /// </summary>
    float timePassed;
    Animator animator;
    GameObject player;
    bool bossIsShooting;

    /// <summary>
    /// One slot per TNT point index 0 to 5. A slot is refilled only while it holds no live box, so
    /// these slots never hold more than six boxes.
    /// </summary>
    public GameObject nitro1, nitro2, nitro3, nitro4, nitro5, nitro6;

    /// <summary>
    /// Only the first six points get boxes; indices from 6 on fall to the default case.
    /// </summary>
    public List<Transform> TNTPoints = new List<Transform>();
    /// <summary>
    /// Their BoxCollider2Ds are enabled only for the first 3 s of each shootPlayer phase.
    /// </summary>
    public List<GameObject> shooterList = new List<GameObject>();

    //Animations
    private static readonly int anim_Shoot = Animator.StringToHash("Shoot");
    private static readonly int anim_Boom = Animator.StringToHash("Boom");
    private static readonly int anim_Spawn = Animator.StringToHash("Spawn");
    private static readonly int anim_Hit = Animator.StringToHash("isHit");

    private void Awake()
    {
        // The start phase only sets phaseDuration, so this call works before animator is fetched
        // on the next line.
        SwitchPhase(Phase.start);
        animator = GetComponent<Animator>();
    }

    void Start()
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
                SwitchPhase(Phase.airBombSpawnTNT);
            }
        } else if(currentPhase == Phase.airBombSpawnTNT)
        {
            if (timePassed >= phaseDuration)
            {
                SwitchPhase(Phase.TNTBlow);
				// Clears the camera's "camIsShaking" flag as the TNT phase begins.
				Camera.main.GetComponent<Animator>().SetBool("camIsShaking", false);
            }
        } else if(currentPhase == Phase.TNTBlow)
        {
            if(timePassed >= phaseDuration)
            {
                SwitchPhase(Phase.shootPlayer);
            }
        } else if(currentPhase == Phase.stunned)
        {
            if(timePassed >= phaseDuration)
            {
                // Resumes whichever phase is stored in previousPhase.
                SwitchPhase(previousPhase);
            }
        }
        else if (currentPhase == Phase.start)
        {
            if(timePassed >= phaseDuration)
            {
                SwitchPhase(Phase.shootPlayer);
            }
        }   
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "PlayerMissile")
        {
            // The missile is destroyed even after the boss is dead; in that case only the damage
            // is skipped.
            Destroy(other.gameObject);
            HitByProjectile();
        }
    }

    void SwitchPhase(Phase phase)
    {
        // Zeroed first so the new phase's duration counts from this moment.
        timePassed = 0;

        currentPhase = phase;

        switch (phase)
        {
            case Phase.shootPlayer:
                phaseDuration = shootPlayerDuration;
                // phaseLabels needs at least three entries: indices 0, 1 and 2 pop for
                // shootPlayer, airBombSpawnTNT and TNTBlow.
                phaseLabels[0].GetComponent<Animator>().SetTrigger("textPop");

                animator.SetTrigger(anim_Shoot);
                // ShootersOff turns the colliders off after 3 s whatever shootPlayerDuration is.
                // If that duration is under 3 s, they stay on into the next phase.
                Invoke("ShootersOff", 3f);
                foreach (GameObject shooter in shooterList)
                {
                    shooter.GetComponent<BoxCollider2D>().enabled = true;
                }
                break;
            case Phase.airBombSpawnTNT:
				phaseDuration = airBombSpawnTNTDuration;
                phaseLabels[1].GetComponent<Animator>().SetTrigger("textPop");

				airBombZone.GetComponent<BoxCollider2D>().enabled = true;
                animator.SetTrigger(anim_Spawn);
                StartCoroutine("SpawnTNT");
                // SpawnTNT keeps its one-second pace after this phase ends. For example, six
                // points put the last box at 5 s, so with airBombSpawnTNTDuration 4 that box
                // appears after TNTBlow has already detonated.
                Invoke("AirBombZoneOff", 3f);
                break;
			case Phase.TNTBlow:
				phaseLabels[2].GetComponent<Animator>().SetTrigger("textPop");
				phaseDuration = TNTBlowDuration;
				animator.SetTrigger(anim_Boom);
                // Sets off only the boxes SpawnTNT has placed in their slots so far.
                DetonateTNT();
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

    IEnumerator SpawnTNT()
    {

        for (int i = 0; i < TNTPoints.Count; i++)
        {
            switch (i)
            {
                case 0:
                    if (nitro1 == null)
                    {
                        // Created as a child of the point to take its placement, then detached
                        // from it.
                        nitro1 = Instantiate(TNTBoxPrefab, TNTPoints[i]);
                        nitro1.transform.SetParent(null);
                    }
                    break;
                case 1:
                    if (nitro2 == null)
                    {
                        nitro2 = Instantiate(TNTBoxPrefab, TNTPoints[i]);
                        nitro2.transform.SetParent(null);
                    }
                    break;
                case 2:
                    if (nitro3 == null)
                    {
                        nitro3 = Instantiate(TNTBoxPrefab, TNTPoints[i]);
                        nitro3.transform.SetParent(null);
                    }
                    break;
                case 3:
                    if (nitro4 == null)
                    {
                        nitro4 = Instantiate(TNTBoxPrefab, TNTPoints[i]);
                        nitro4.transform.SetParent(null);
                    }
                    break;
                case 4:
                    if (nitro5 == null)
                    {
                        nitro5 = Instantiate(TNTBoxPrefab, TNTPoints[i]);
                        nitro5.transform.SetParent(null);
                    }
                    break;
                case 5:
                    if (nitro6 == null)
                    {
                        nitro6 = Instantiate(TNTBoxPrefab, TNTPoints[i]);
                        nitro6.transform.SetParent(null);
                    }
                    break;
                default:
                    break;
            }
            // The wait runs for every index, including those past 5 that spawn nothing.
            yield return new WaitForSeconds(1f);
        }

    }

    void DetonateTNT ()
    {
        // Bounded by TNTPoints.Count like SpawnTNT, so with fewer than six points the higher slots
        // are not checked.
        for (int i = 0; i < TNTPoints.Count; i++)
        {
            switch (i)
            {
                case 0:
                    if (nitro1 != null)
                    {
                        nitro1.GetComponent<TNTBox>().Detonate();
                    }
                    break;
                case 1:
                    if (nitro2 != null)
                    {
                        nitro2.GetComponent<TNTBox>().Detonate();
                    }
                    break;
                case 2:
                    if (nitro3 != null)
                    {
                        nitro3.GetComponent<TNTBox>().Detonate();
                    }
                    break;
                case 3:
                    if (nitro4 != null)
                    {
                        nitro4.GetComponent<TNTBox>().Detonate();
                    }
                    break;
                case 4:
                    if (nitro5 != null)
                    {
                        nitro5.GetComponent<TNTBox>().Detonate();
                    }
                    break;
                case 5:
                    if (nitro6 != null)
                    {
                        nitro6.GetComponent<TNTBox>().Detonate();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    void ShootersOff()
    {
        foreach (GameObject shooter in shooterList)
        {
            shooter.GetComponent<BoxCollider2D>().enabled = false;
        }
    }

	void AirBombZoneOff()
	{
		airBombZone.GetComponent<BoxCollider2D>().enabled = false;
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
        // Set without SwitchPhase, so pending Invokes and coroutines still run out.
        currentPhase = Phase.dead;
        GameManager.Instance.GameWon();
    }

    #region Enum
    public enum Phase
    {
        start = 0,
        shootPlayer = 1,
        airBombSpawnTNT = 2,
        TNTBlow = 3,
        stunned = 4,
        dead = 5
    }
    #endregion

}
