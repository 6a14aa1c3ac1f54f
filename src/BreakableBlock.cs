using UnityEngine;

public class BreakableBlock : MonoBehaviour
{
    public GameObject fracturedBlockPrefab;

    public void PopBlock() {
        // The pieces replace the block where it stood.
        GameObject pieces = Instantiate(fracturedBlockPrefab, transform);
        pieces.transform.SetParent(null);

        Destroy(this.gameObject);
    }
}
