/*
 * An enemy that triggers its juggling animation and throws one torch when it starts; each
 * ThrowTorch call repeats both steps. Colliding with the player reports a hazard hit to
 * GameManager.
 */
using UnityEngine;

public class EnemyJugler : MonoBehaviour
{
    public GameObject torchPrefab;

    private static readonly int anim_Jugling = Animator.StringToHash("isJugling");

    Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    void Start()
    {
        ThrowTorch();
    }
    public void ThrowTorch()
    {
        animator.SetTrigger(anim_Jugling);
        GameObject torch = Instantiate(torchPrefab, this.transform);
        // Detached, so the torch no longer follows the juggler's transform.
        torch.transform.SetParent(null);
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.collider.tag == "Player")
        {
            GameManager.Instance.PlayerHitHazard();
        }
    }
}
