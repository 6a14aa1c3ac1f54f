/*
 * An explosive box that blows up after a delay or at once, depending on its type and what hit it.
 * Every path calls BlowUp, which sets isBlown and passes the blast on to a BoxHitBox in its
 * children. Boom spawns the matching explosion prefab, removes the box, and plays a sound.
 */
using UnityEngine;

public class TNTBox : MonoBehaviour {

    public GameObject boomPrefab;
    public GameObject greenBoomPrefab;
    public bool isBlown;

    public enum Type { tnt, nitro}
    public Type typeOfExplosive;

    Animator anim;

    void Awake() {
        anim = GetComponent<Animator>();
    }

    /// <summary>
    /// When the player touches it, TNT arms with an animation and waits 3 s, while nitro goes off
    /// at once. A player missile sets off either type at once.
    /// </summary>
    void OnCollisionEnter2D(Collision2D coll) {
        if(coll.collider.tag == "Player") {
            if (typeOfExplosive == Type.tnt) {
                BlowUpInThree();
            }
            else {
                BlowUp();
            }
        }
        else if (coll.collider.tag == "PlayerMissile") {
            BlowUp();
        }
    }

    public void Detonate() {
        // A 0.5 s delay, which lets one explosion set off others in a chain instead of all in the
        // same frame.
        Invoke("BlowUp", 0.5f);
    }

    public void BlowUpInThree() {
        anim.SetBool("boutToBlow", true);
        Invoke("BlowUp", 3f);
    }

    /// <summary>
    /// Runs through Invoke by name, so renaming it would silently break the delayed calls.
    /// </summary>
    void BlowUp() {
        isBlown = true;
        GetComponentInChildren<BoxHitBox>().BlowUp();
    }

    public void Boom() {
        if (typeOfExplosive == Type.tnt) {
            GameObject gb = Instantiate(boomPrefab, transform);
            gb.transform.SetParent(null);

            // Destroy is deferred to the end of the frame, so the PlaySound call below still runs.
            Destroy(this.gameObject);
        } else {
            GameObject gb = Instantiate(greenBoomPrefab, transform);
            gb.transform.SetParent(null);

            Destroy(this.gameObject);
        }
        

        GameManager.Instance.PlaySound("boom");
    }
}
