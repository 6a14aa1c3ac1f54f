using UnityEngine;

/// <summary>
/// The blast area of a TNT or nitro box, on a child of the box; it remembers whether the player is
/// inside it.
/// </summary>
public class BoxHitBox : MonoBehaviour
{
    private TNTBox box;
    private bool playerInBlast;

    private void Awake()
    {
        box = GetComponentInParent<TNTBox>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            playerInBlast = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            playerInBlast = false;
        }
    }

    public void BlowUp()
    {
        // In a boss level the blast costs a shield, as a missile does; elsewhere it kills.
        if (playerInBlast)
        {
            if (GameManager.Instance.levelType == GameManager.LevelType.boss)
            {
                GameManager.Instance.PlayerHitDuringBossLevel();
            }
            else
            {
                GameManager.Instance.PlayerHitHazard();
            }
        }

        box.Boom();
    }
}
