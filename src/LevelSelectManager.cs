/*
 * Drives the level select scene in two states. In the town carousel, horizontal swipes move
 * townSelectObject between three stored positions. In the per-town level grid, a detail panel
 * shows one level. Start copies saved level data from GlobalManager into the LevelButton list,
 * locks each level whose predecessor is unpassed, snaps the carousel to the town being progressed
 * and shows the town canvas. Update eases the carousel toward targetPoint and refreshes the lives,
 * timer and star labels. levelToLoad is shared by the detail panel, the level arrows and Play, and
 * level numbers map to towns in blocks of ten.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class LevelSelectManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake to the first instance; a duplicate component destroys its own GameObject.
    /// </summary>
    public static LevelSelectManager Instance;

    public enum State
    {
        townSelect,
        levelSelect
    }

    public State currentState;

    /// <summary>
    /// 1-based town number, 1 to 3 in the switches below, used as townsList[currentTown - 1] and
    /// cities[currentTown - 1].
    /// </summary>
    public int currentTown;

    public Camera mainCamera;

    public Canvas townSelectCanvas;
    public Canvas levelSelectCanvas;
    public GameObject blackout;
    public GameObject levelPanel;
    public Text livesLabel;
    public Text levelNameLabel;
    public GameObject firstStar;
    public GameObject secondStar;
    public GameObject thirdStar;
    public GameObject highscorePanel;
    public Text recordLabel;
    public GameObject townSelectObject;
    public Text amountOfStarsLabel;

    public Button nextTownBtn;
    public Button previousTownBtn;
    public Button nextLevelBtn;
    public Button previousLevelBtn;

    public GameObject AdPanel;
    public GameObject comingSoonPanel;
    public Button playButton;

    public Text timeRemainingLabel;

    /// <summary>
    /// Level buttons in level order: index i holds level i + 1, matching
    /// GlobalManager.levelsDataList.
    /// </summary>
    public List<LevelButton> levelsList;
    public List<GameObject> cities = new List<GameObject>();
    public List<GameObject> townsList;
    /// <summary>
    /// 1-based number of the level shown in the detail panel and loaded by Play.
    /// </summary>
    protected int levelToLoad;
    protected float highScore;

    //TownSelect ScreenSlider
    public Vector2 firstTownPostion;
    /// <summary>
    /// Together with firstTownPostion and thirdTownPostion, this is a carousel position that the
    /// swipe and town setup methods assign to targetPoint.
    /// </summary>
    public Vector2 secondTownPostion;
    public Vector2 thirdTownPostion;

    private Vector2 fingerStartPos = Vector2.zero;
    /// <summary>
    /// The finger must travel more than 50 pixels in under 0.5 seconds between Began and Ended to
    /// count as a swipe.
    /// </summary>
    private float minSwipeDist = 50f;
    private float maxSwipeTime = 0.5f;
    private float fingerStartTime;
    private bool isSwipe;
    /// <summary>
    /// The point Update eases townSelectObject toward; it is set by swipes and the town setup
    /// methods.
    /// </summary>
    private Vector2 targetPoint;
    void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
        else if(Instance != this)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        if(GlobalManager.Instance.levelsDataListSetUp == false)
        {
            // The shared list is built from these buttons only when GlobalManager reports it is
            // not set up; otherwise the stored list is reused.
            GlobalManager.Instance.MakeLevelDataList(levelsList);
        }
        SetUpLevelData(GlobalManager.Instance.levelsDataList);

        // Each unpassed level locks the button after it: that button stops being interactable and
        // its child at index 7 is shown. Stopping at Count - 1 keeps i + 1 in range. Example: with
        // levels 1 to 3 passed and 4 not, level 5 is locked.
        for (int i = 0; i < levelsList.Count - 1; i++)
        {
            if(levelsList[i].isLevelPassed == false)
            {
                levelsList[i + 1].gameObject.GetComponent<Button>().interactable = false;
                levelsList[i + 1].transform.GetChild(7).gameObject.SetActive(true);
            }
        }

        // The scene always opens on the carousel, positioned on the town GlobalManager reports as
        // being progressed.
        currentState = State.townSelect;
        SetUpTownSelectOnLevelLoad();
        ChooseUi();

        //Setting lives value
        AdsHandler.Instance.RequestRewardBasedVideo();
        int lives = GlobalManager.Instance.lives;
        livesLabel.text = lives.ToString() + "/10";

        LivesCheck();
    }

    /// <summary>
    /// Each frame moves townSelectObject by a Time.deltaTime fraction of the remaining gap, so it
    /// eases in, about 1/60 per frame at 60 fps. targetPoint converts to a Vector3 with z = 0, so z
    /// also eases to 0.
    /// </summary>
    void Update()
    {
        //TownSelect ScreenSlider
        townSelectObject.transform.position = Vector3.Lerp(townSelectObject.transform.position, targetPoint, Time.deltaTime);

        if (Input.touchCount > 0 && currentState == State.townSelect)
        {
            foreach (Touch touch in Input.touches)
            {
                switch (touch.phase)
                {
                    // Began starts a candidate swipe, Canceled drops it, and Ended judges it by
                    // duration and distance.
                    case TouchPhase.Began:
                        isSwipe = true;
                        fingerStartTime = Time.time;
                        fingerStartPos = touch.position;
                        break;
                    case TouchPhase.Canceled:
                        isSwipe = false;
                        break;
                    case TouchPhase.Ended:
                        float gestureTime = Time.time - fingerStartTime;
                        float gestureDist = (touch.position - fingerStartPos).magnitude;

                        if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist)
                        {
                            Vector2 direction = touch.position - fingerStartPos;
                            Vector2 swipeType = Vector2.zero;

                            // The larger axis decides the swipe, and vertical swipes leave
                            // swipeType.x at 0 and are ignored. Example: start (100, 200) and end
                            // (300, 220) give direction (200, 20), a rightward swipe.
                            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
                            {
                                swipeType = Vector2.right * Mathf.Sign(direction.x);
                            }
                            else
                            {
                                swipeType = Vector2.up * Mathf.Sign(direction.y);
                            }

                            if (swipeType.x != 0.0f)
                            {
                                // A rightward finger movement calls SwipeLeft, which steps back a
                                // town; a leftward one calls SwipeRight.
                                if (swipeType.x > 0.0f)
                                {
                                    //Right swipe
                                    SwipeLeft();
                                }
                                else
                                {
                                    //Left Swipe
                                    SwipeRight();
                                }
                            }
                        }
                        break;
                }
            }
        }

        // Lives are redrawn every frame, so changes made elsewhere appear without a call from
        // here.
        livesLabel.text = GlobalManager.Instance.lives.ToString() + "/10";
        if (currentState == State.townSelect)
        {
            if (GlobalManager.Instance.lives < 10)
            {
                timeRemainingLabel.gameObject.SetActive(true);
                // Hours come from TotalHours cast to int, so they don't wrap at a day: 1 day 2 h 5
                // min 3 s shows 26:05:03.
                timeRemainingLabel.text = string.Format("{0:00}:{1:00}:{2:00}", (int)GlobalManager.Instance.timeRemaining.TotalHours, GlobalManager.Instance.timeRemaining.Minutes, GlobalManager.Instance.timeRemaining.Seconds);
            }
            else
            {
                if(timeRemainingLabel.gameObject.activeSelf)
                {
                    timeRemainingLabel.gameObject.SetActive(false);
                }
            }
        }

        if(currentState == State.townSelect)
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Copies each saved Level into the LevelButton at the same index, so levelsList needs at least
    /// as many entries as levelsDataList.
    /// </summary>
    public void SetUpLevelData(List<Level> levelsDataList)
    {
        for(int i = 0; i < levelsDataList.Count; i++)
        {
            levelsList[i].level = levelsDataList[i].Number;
            levelsList[i].isLevelPassed = levelsDataList[i].IsLevelPassed;
            levelsList[i].highScore = levelsDataList[i].highScore;
            levelsList[i].amountOfStarsEarned = levelsDataList[i].AmountOfStars;
        }
    }

    /// <summary>
    /// Fills the detail panel for one level and shows both level arrows; Play is disabled at zero
    /// lives. Previous is enabled except on level 1, and Next only for a passed level that is not
    /// the last.
    /// </summary>
    public void OpenPanelsAndPreSetupLevelData(int g_level, bool g_isLevelPassed, float g_highScore, int g_amountOfStars)
    {
        previousLevelBtn.gameObject.SetActive(true);
        nextLevelBtn.gameObject.SetActive(true);

        levelPanel.SetActive(true);
        if(GlobalManager.Instance.lives == 0)
        {
            playButton.interactable = false;
        }
        else
        {
            playButton.interactable = true;
        }

        levelToLoad = g_level;
        // The label comes from the localization key level_N, for example level_7.
        levelNameLabel.GetComponent<LocalizedText>().key = "level_" + levelToLoad.ToString();
        levelNameLabel.GetComponent<LocalizedText>().SetText();
        highScore = g_highScore;

        previousLevelBtn.interactable = levelToLoad != 1;

        if (levelToLoad == levelsList.Count)
        {
            nextLevelBtn.interactable = false;
        }


        // Passing a level enables Next, but never on the last level.
        if (g_isLevelPassed == true)
        {
            nextLevelBtn.interactable = levelToLoad != levelsList.Count;
            

            highscorePanel.SetActive(true);
            recordLabel.text = g_highScore.ToString();
            switch(g_amountOfStars)
            {
                case 1:
                    firstStar.SetActive(true);
                    secondStar.SetActive(false);
                    thirdStar.SetActive(false);
                    break;
                case 2:
                    firstStar.SetActive(true);
                    secondStar.SetActive(true);
                    thirdStar.SetActive(false);
                    break;
                case 3:
                    firstStar.SetActive(true);
                    secondStar.SetActive(true);
                    thirdStar.SetActive(true);
                    break;
                // Star counts outside 1 to 3 show no stars.
                default:
                    firstStar.SetActive(false);
                    secondStar.SetActive(false);
                    thirdStar.SetActive(false);
                    break;

            }
        }
        else
        {
            firstStar.SetActive(false);
            secondStar.SetActive(false);
            thirdStar.SetActive(false);

            highscorePanel.SetActive(false);
            nextLevelBtn.interactable = false;
        }
    }

    /// <summary>
    /// Redraws the detail panel for levelToLoad from GlobalManager's list at index levelToLoad - 1,
    /// so levelToLoad must already hold the new level. It only disables Previous on level 1;
    /// NextLevel re-enables it when leaving level 1.
    /// </summary>
    void SwitchLevel()
    {
        Level toBe = GlobalManager.Instance.levelsDataList[levelToLoad-1];
        levelNameLabel.GetComponent<LocalizedText>().key = "level_" + levelToLoad.ToString();
        levelNameLabel.GetComponent<LocalizedText>().SetText();
        highScore = toBe.highScore;

        if (levelToLoad == 1)
        {
            previousLevelBtn.interactable = false;
        }

        if (levelToLoad == levelsList.Count)
        {
            nextLevelBtn.interactable = false;
        }


        if (toBe.IsLevelPassed == true)
        {
            nextLevelBtn.interactable = levelToLoad != levelsList.Count;


            highscorePanel.SetActive(true);
            recordLabel.text = toBe.highScore.ToString();
            switch (toBe.AmountOfStars)
            {
                case 1:
                    firstStar.SetActive(true);
                    secondStar.SetActive(false);
                    thirdStar.SetActive(false);
                    break;
                case 2:
                    firstStar.SetActive(true);
                    secondStar.SetActive(true);
                    thirdStar.SetActive(false);
                    break;
                case 3:
                    firstStar.SetActive(true);
                    secondStar.SetActive(true);
                    thirdStar.SetActive(true);
                    break;
                default:
                    firstStar.SetActive(false);
                    secondStar.SetActive(false);
                    thirdStar.SetActive(false);
                    break;

            }
        }
        else
        {
            firstStar.SetActive(false);
            secondStar.SetActive(false);
            thirdStar.SetActive(false);

            highscorePanel.SetActive(false);
            nextLevelBtn.interactable = false;
        }
    }

    /// <summary>
    /// Snaps the carousel straight to the progressed town with no easing and scales that town's
    /// entry to 1.7; town 3 also shows the coming-soon panel. Values outside 1 to 3 leave the
    /// carousel where it is.
    /// </summary>
    void SetUpTownSelectOnLevelLoad()
    {
        currentTown = GlobalManager.Instance.currentTownProgressing;

        switch (currentTown)
        {
            case 1:
                townSelectObject.transform.position = firstTownPostion;
                targetPoint = firstTownPostion;
                townsList[currentTown - 1].transform.localScale = new Vector2(1.7f, 1.7f);
                break;
            case 2:
                townSelectObject.transform.position = secondTownPostion;
                targetPoint = secondTownPostion;
                townsList[currentTown - 1].transform.localScale = new Vector2(1.7f, 1.7f);
                break;
            case 3:
                townSelectObject.transform.position = thirdTownPostion;
                targetPoint = thirdTownPostion;
                townsList[currentTown - 1].transform.localScale = new Vector2(1.7f, 1.7f);
                comingSoonPanel.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// The same snap for the stored currentTown, used when returning from the grid; the coming-soon
    /// panel is shown only for town 3 and hidden otherwise.
    /// </summary>
    void MoveCameraToCurrentTown()
    {
        comingSoonPanel.SetActive(currentTown == 3);
        switch (currentTown)
        {
            case 1:
                townSelectObject.transform.position = firstTownPostion;
                targetPoint = firstTownPostion;
                townsList[currentTown - 1].transform.localScale = new Vector2(1.7f, 1.7f);
                break;
            case 2:
                townSelectObject.transform.position = secondTownPostion;
                targetPoint = secondTownPostion;
                townsList[currentTown - 1].transform.localScale = new Vector2(1.7f, 1.7f);
                break;
            case 3:
                townSelectObject.transform.position = thirdTownPostion;
                targetPoint = thirdTownPostion;
                townsList[currentTown - 1].transform.localScale = new Vector2(1.7f, 1.7f);
                break;
        }
    }

    void UpdateUI()
    {
        // Shows the current town's star total out of 30, for example 12/30.
        amountOfStarsLabel.text = townsList[currentTown - 1].GetComponent<Town>().amountOfStarsEarned.ToString() + "/30";
    }

    /// <summary>
    /// Steps back one town, not below 1, by changing targetPoint for Update to ease toward. Leaving
    /// town 3 hides the coming-soon panel.
    /// </summary>
    public void SwipeLeft()
    {
        switch(currentTown)
        {
            case 1:
                break;

            case 2:
                currentTown--;
                targetPoint = firstTownPostion;
                break;
            case 3:
                currentTown--;
                targetPoint = secondTownPostion;
                comingSoonPanel.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Steps forward one town, not above 3. Reaching town 3 opens the coming-soon panel after 1
    /// second; OpenComingSoon rechecks currentTown, so swiping back within that second keeps the
    /// panel hidden.
    /// </summary>
    public void SwipeRight()
    {
        switch(currentTown)
        {
            case 1:
                currentTown++;
                targetPoint = secondTownPostion;
                break;
            case 2:
                currentTown++;
                targetPoint = thirdTownPostion;
                Invoke("OpenComingSoon",1f);
                break;
            case 3:
                break;
        }
    }

    /// <summary>
    /// Shows the canvas for currentState and hides the other one.
    /// </summary>
    private void ChooseUi()
    {
        switch (currentState)
        {
            case State.townSelect:
                LoadTownSelectUI();
                break;

            case State.levelSelect:
                LoadLevelSelectUI();
                break;
            default:
                break;
        }
    }

    private void LoadTownSelectUI()
    {
        if(levelSelectCanvas.gameObject.activeSelf)
        {
            levelSelectCanvas.gameObject.SetActive(false);
        }
        townSelectCanvas.gameObject.SetActive(true);
    }

    private void LoadLevelSelectUI()
    {
        if(townSelectCanvas.gameObject.activeSelf)
        {
            townSelectCanvas.gameObject.SetActive(false);
        }
        levelSelectCanvas.gameObject.SetActive(true);
    }

    /// <summary>
    /// Switches to the grid and activates cities[townNumber - 1], setting the town arrows from its
    /// position: town 1 disables Previous and the last town disables Next. currentTown itself is
    /// left unchanged.
    /// </summary>
    public void SelectTown(int townNumber)
    {
        currentState = State.levelSelect;
        ChooseUi();

        cities[townNumber-1].SetActive(true);
        if(townNumber == 1)
        {
            previousTownBtn.interactable = false;
            nextTownBtn.interactable = true;
        }
        else if(townNumber == cities.Count)
        {
            previousTownBtn.interactable = true;
            nextTownBtn.interactable = false;
        }
        else
        {
            previousTownBtn.interactable = true;
            nextTownBtn.interactable = true;
        }
    }

    /// <summary>
    /// Shows the ad offer while lives are below 10; at 10 or more the panel is left as it is.
    /// </summary>
    private void LivesCheck()
    {
        int lives = GlobalManager.Instance.lives;

        if(lives < 10)
        {
            AdPanel.SetActive(true);
        }
        else
        {
            return;
        }

    }

    public void GetMoreLives()
    {

        //show the ad, wait in a coroutine till it is finished, then add 3 lives if it was watched entirely,
        //and request a new video afterwards
        AdsHandler.Instance.ShowRewardBasedVideo();

        StartCoroutine("checkForAdCompletion");

    }

    /// <summary>
    /// Polls AdsHandler.adFinished once per frame, then waits 1 more second before calling
    /// GiveLivesReward.
    /// </summary>
    IEnumerator checkForAdCompletion()
    {
        while(AdsHandler.Instance.adFinished == false)
        {
            yield return null;
        }

        Invoke("GiveLivesReward", 1);
        


    }

    /// <summary>
    /// Grants 3 lives only when AdsHandler reports the reward was earned. It then clears that flag
    /// so one view pays once, and hides the ad panel. A new video is requested either way.
    /// </summary>
    void GiveLivesReward()
    {
        if(AdsHandler.Instance.rewardEarned == true)
        {
            GlobalManager.Instance.lives += 3;
            GlobalManager.Instance.LivesCapCheck();
            livesLabel.text = GlobalManager.Instance.lives.ToString() + "/10";
            AdsHandler.Instance.rewardEarned = false;
            AdPanel.SetActive(false);
            AdsHandler.Instance.RequestRewardBasedVideo();
        }
        else
        {
            AdsHandler.Instance.RequestRewardBasedVideo();
        }
    }

    /// <summary>
    /// Steps the grid back one town and leaves exactly one city active, cities[currentTown - 1].
    /// Don't call it at town 1; its arrow is disabled there.
    /// </summary>
    public void PreviousTown()
    {
        if (currentTown == cities.Count)
        {
            nextLevelBtn.interactable = true;
        }

        currentTown--;
        if (currentTown == 1)
        {
            previousTownBtn.interactable = false;
        }
        else if (currentTown == 2)
        {
            previousTownBtn.interactable = true;
            nextTownBtn.interactable = true;
        }


        for (int i = 0; i < cities.Count; i++)
        {
            if (i != currentTown - 1)
            {
                cities[i].SetActive(false);
            }
            else
            {
                cities[i].SetActive(true);
            }
        }
        Debug.Log(currentTown);
    }

    /// <summary>
    /// Mirrors PreviousTown: steps forward, disables Next at the last city and shows only that
    /// city.
    /// </summary>
    public void NextTown()
    {
        if (currentTown == 1)
        {
            previousTownBtn.interactable = true;
        }

        currentTown++;
        if (currentTown == cities.Count)
        {
            nextTownBtn.interactable = false;
        }
        else if (currentTown == 2)
        {
            previousTownBtn.interactable = true;
            nextTownBtn.interactable = true;
        }


        for (int i = 0; i < cities.Count; i++)
        {
            if (i != currentTown - 1)
            {
                cities[i].SetActive(false);
            }
            else
            {
                cities[i].SetActive(true);
            }
        }
        Debug.Log(currentTown);
    }

    /// <summary>
    /// Each town holds ten levels in this arithmetic. Going back from level 11, (11 - 1) % 10 == 0,
    /// first switches the grid to the previous town, then shows level 10.
    /// </summary>
    public void PreviousLevel()
    {
        if((levelToLoad-1) %10 == 0)
        {
            PreviousTown();
        }

        if(levelToLoad == levelsList.Count)
        {
            nextLevelBtn.interactable = true;
        }

        levelToLoad--;
        if(levelToLoad == 1)
        {
            previousLevelBtn.interactable = false;
        }
        

        SwitchLevel();
    }

    /// <summary>
    /// From a multiple of ten the grid moves on a town: at level 10, 10 % 10 == 0, so NextTown runs
    /// and level 11 is shown.
    /// </summary>
    public void NextLevel()
    {
        if((levelToLoad) %10 == 0)
        {
            NextTown();
        }

        if(levelToLoad == 1)
        {
            previousLevelBtn.interactable = true;
        }

        levelToLoad++;
        if(levelToLoad == levelsList.Count)
        {
            nextLevelBtn.interactable = false;
        }

        SwitchLevel();
    }

    void OpenComingSoon()
    {
        comingSoonPanel.SetActive(currentTown == 3);
    }

    /// <summary>
    /// Registers the level with GlobalManager first. While playerKnowledge is 0, level 1 fades to
    /// the Intro scene instead; all other cases load the level scene.
    /// </summary>
    public void Play()
    {
        GlobalManager.Instance.SetUpSelectedLevelData(levelToLoad);
        if (levelToLoad == 1)
        {
            if (GlobalManager.Instance.playerKnowledge == 0)
            {
                Initiate.Fade("Intro", Color.black, 1);
            }
            else
            {
                LoadLevel(levelToLoad);
            }
        }
        else
        {
            LoadLevel(levelToLoad);
        }
    }

    /// <summary>
    /// Closes the banner ad and switches music to the game clip before fading to Level_N, for
    /// example Level_12.
    /// </summary>
    public void LoadLevel(int level)
    {
        AdsHandler.Instance.CloseBanner();
        SoundManager.Instance.SwitchClip("game");

        Initiate.Fade("Level_" + level.ToString(), Color.black, 1);
    }

    public void GoBackToMenu()
    {
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// Hides the detail panel and its arrows; OpenPanelsAndPreSetupLevelData shows them again.
    /// </summary>
    public void GoBackToLevelSelect()
    {
        levelPanel.SetActive(false);
        nextLevelBtn.gameObject.SetActive(false);
        previousLevelBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns to the carousel: hides every city, swaps canvases and snaps to currentTown.
    /// </summary>
    public void GoBackToTownList()
    {
        currentState = State.townSelect;
        foreach (GameObject city in cities)
        {
            city.SetActive(false);
        }

        ChooseUi();
        MoveCameraToCurrentTown();
    }

    /// <summary>
    /// The additive load keeps this scene underneath the shop.
    /// </summary>
    public void OpenShop()
    {
        SceneManager.LoadScene("shop", LoadSceneMode.Additive);
    }
}
