/*
 * An enemy plane that dives in, drops four bullets and flies off. Awake schedules Bomb after 1.1
 * s. Bomb spawns a bullet every 0.7 s under the "AirBombZone" object and then switches to flee.
 * FixedUpdate sets the velocity on every physics step from the state and the height.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyPlane : MonoBehaviour
{
    public GameObject planeBulletPrefab;

    Rigidbody2D rb2d;
    Transform bombParent;
    FlyState currentState;

    public float downSpeed = 6f;
    public float speed = 2f;

    int amountOfShootsToMake = 4;

    void Awake()
    {
        currentState = FlyState.attack;

        // An active object named "AirBombZone" must be in the scene when the plane is created.
        bombParent = GameObject.Find("AirBombZone").transform;
        rb2d = GetComponent<Rigidbody2D>();
        Invoke("StartBombing", 1.1f);
    }

    void FixedUpdate()
    {
        // While attacking above y 8 it dives down-right; downSpeed 6 gives (6, -6). At or below 8
        // it cruises right at speed. When fleeing it climbs up-right at downSpeed.
        if (currentState == FlyState.attack && transform.position.y > 8f)
        {
            rb2d.velocity = new Vector2(1, -1) * downSpeed;
        }
        else if (currentState == FlyState.flee)
        {
            rb2d.velocity = new Vector2(1, 1) * downSpeed;
        }
        else
            rb2d.velocity = Vector2.right * speed;
    }

    void StartBombing()
    {
        StartCoroutine("Bomb");
    }

    IEnumerator Bomb()
    {
        for (int i = 0; i < amountOfShootsToMake; i++) {
            GameObject bullet = Instantiate(planeBulletPrefab, this.transform);
            bullet.transform.SetParent(bombParent);
            yield return new WaitForSeconds(.7f);
        }

        // The last bullet comes 2.1 s into Bomb and the switch follows 0.7 s later, about 3.9 s
        // after Awake. The plane is destroyed 2 s after that.
        FlyUpAndDisappear();
    }

    void FlyUpAndDisappear()
    {
        currentState = FlyState.flee;
        Destroy(this.gameObject, 2f);
    }

    private enum FlyState
    {
        attack,
        flee
    }
}
