using UnityEngine;

public class UISelfDeactivate : MonoBehaviour
{
    void Awake()
    {
        // Awake runs once per object, so the 5 s timer counts only from the first activation.
        Invoke("SelfDeactivate", 5f);
    }

    void SelfDeactivate() {
        gameObject.SetActive(false);
    }
}
