/*
 * Shows the stars a level earned and, when clicked, passes the level's stored number, pass state,
 * high score and stars on to LevelSelectManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    public int level;
    public bool isLevelPassed;
    public float highScore;
    public int amountOfStarsEarned;

    public List<GameObject> stars;

    void Start()
    {
        // 1 lights the first star, 2 lights all but the last (the first two of three), and 3
        // lights every star. Any other count, such as 0, leaves them all as they were.
        switch (amountOfStarsEarned)
        {
            case 1:
                stars[0].SetActive(true);
                break;
            case 2:
                for (int i = 0; i < stars.Count - 1; i++)
                {
                    stars[i].SetActive(true);
                }
                break;
            case 3:
                for (int i = 0; i < stars.Count; i++)
                {
                    stars[i].SetActive(true);
                }
                break;
        }
    }

    public void Clicked()
    {
        LevelSelectManager.Instance.OpenPanelsAndPreSetupLevelData(level, isLevelPassed, highScore, amountOfStarsEarned);
    }
}
