using UnityEngine;

public class UISelfDeactivate : MonoBehaviour
{
    void OnEnable()
    {
        // The 5 s timer counts from each activation.
        CancelInvoke("SelfDeactivate");
        Invoke("SelfDeactivate", 5f);
    }

    void SelfDeactivate() {
        gameObject.SetActive(false);
    }
}
