/*
 * A breakable box that pays out either coins or a diamond when a player missile hits it or PopBox
 * is called directly.
 */
using UnityEngine;

public class SpecialBox : MonoBehaviour
{
    public GameObject coinPrefab;
    public GameObject diamondPrefab;

    public GameObject destroyPS;

    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.collider.tag == "PlayerMissile") {
            PopBox();
        }
    }

    public void PopBox() {
        // Reports the pop to GameManager before spawning anything.
        GameManager.Instance.BoxPopped();

        // Spawning as a child places the effect at the box, and detaching it lets it outlive the
        // box's Destroy.
        GameObject ps = Instantiate(destroyPS, transform);
        ps.transform.SetParent(null);

        // The integer Range excludes its maximum, so r is between 0 and 8. Values 0 to 4 (5 of 9)
        // drop five coins, and values 5 to 8 take the else branch and drop one diamond.
        int r = Random.Range(0, 9);

        if (r <= 4) {
            for(int i = 0; i < 5; i++) {
                GameObject coin = Instantiate(coinPrefab, transform);
                coin.transform.SetParent(null);
            }
        } else if(r <= 9) {
            GameObject dd = Instantiate(diamondPrefab, transform);
            dd.transform.SetParent(null);
        }

        Destroy(this.gameObject);
    }
}
