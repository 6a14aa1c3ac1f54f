/*
 * A town marker on the level-select map that grows while it is the current town in town-select
 * state and shrinks back otherwise. Clicking it forwards the selection to LevelSelectManager. On
 * Start it loads its earned star count from GlobalManager.
 */
using UnityEngine;

public class Town : MonoBehaviour {

    public int townNumber;
    public int amountOfStarsEarned;

    Vector2 normalScale = new Vector2(1, 1);
    Vector2 activeScale = new Vector2(1.5f, 1.5f);

    void Start() {
        UpdateAmountOfStarsEarned();
    }

    void FixedUpdate() {
        if (LevelSelectManager.Instance.currentState == LevelSelectManager.State.townSelect &&
            LevelSelectManager.Instance.currentTown == townNumber) {
            // In FixedUpdate, deltaTime is the fixed step, so each step closes a fixed share of
            // the remaining gap. At 0.02 s that share is 10%, which gives an eased rather than
            // linear scale change.
            transform.localScale = Vector2.Lerp(transform.localScale, activeScale, Time.deltaTime * 5f);
        }
        else {
            transform.localScale = Vector2.Lerp(transform.localScale, normalScale, Time.deltaTime * 5f);
        }
    }

    void OnMouseUpAsButton() {
        // A click only confirms the town that is already current; clicks on other towns are
        // ignored.
        if (LevelSelectManager.Instance.currentTown == townNumber) {
            LevelSelectManager.Instance.SelectTown(townNumber);
        }
    }

    // get stars earned from global manager and sets amountOfStarsEarned accordingly
    public void UpdateAmountOfStarsEarned() {
        // Town numbers outside 1 to 3 leave amountOfStarsEarned at its previous value.
        switch (townNumber) {
            case 1:
                amountOfStarsEarned = GlobalManager.Instance.firstTownStars;
                break;

            case 2:
                amountOfStarsEarned = GlobalManager.Instance.secondTownStars;
                break;

            case 3:
                amountOfStarsEarned = GlobalManager.Instance.thirdTownStars;
                break;
        }
    }
}
