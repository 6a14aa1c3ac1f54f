/*
 * A coin pickup: when it touches the player it plays the player's "coin" sound, leaves a particle
 * effect, reports to GameManager and destroys itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    public GameObject coinPSPrefab;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<Player>().PlaySound("coin");
            PickedUp();
        }
    }

    void PickedUp()
    {
        GameObject particle = Instantiate(coinPSPrefab, this.transform);
        // Detached so the effect outlives the coin destroyed two lines below.
        particle.transform.SetParent(null);
        GameManager.Instance.CoinPickedUp();
        Destroy(this.gameObject);
    }
}
