/*
 * When a player missile hits the box, or PopBox is called directly, the box reports the pop to
 * GameManager and is replaced by a destroy effect and a coin.
 */
using UnityEngine;

public class Box : MonoBehaviour
{
    public GameObject coinPrefab;

    public GameObject destroyPS;

    void OnCollisionEnter2D(Collision2D coll) {
        if (coll.collider.tag == "PlayerMissile") {
            PopBox();
        }
    }

    public void PopBox() {
        GameManager.Instance.BoxPopped();

        GameObject ps = Instantiate(destroyPS, transform);
        // The effect and the coin are unparented so that destroying the box does not destroy them
        // with it.
        ps.transform.SetParent(null);

        // The coin is launched out of the box by its OuttaBoxObject.
        GameObject coin = Instantiate(coinPrefab, transform);
        coin.transform.SetParent(null);

        Destroy(this.gameObject);
    }
}
