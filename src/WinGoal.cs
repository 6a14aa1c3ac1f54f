/*
 * Reports a win to GameManager when an object tagged Player enters this trigger.
 */
using UnityEngine;

public class WinGoal : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player")) {
            GameManager.Instance.GameWon();
        }
    }
}
