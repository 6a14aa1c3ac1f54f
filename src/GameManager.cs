/*
 * Runs one level's session: it spawns the chosen character, tallies pickups, handles deaths,
 * resurrections, winning and game over, and drives the matching UI, sounds and ads. Other scripts
 * reach it through the static Instance to report events such as CoinPickedUp, BoxPopped or
 * PlayerHitHazard. Most sequences are chained with Invoke and coroutines on fixed delays; for
 * example, a death offers resurrection 2 seconds later, and a win shows the stats 2 seconds later.
 * Only PauseWithFreeze sets Time.timeScale to 0, so timed steps keep running during the other
 * pauses. Persistent totals such as coins, gems, lives, stars and level results are kept in
 * GlobalManager and saved from here.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class GameManager : MonoBehaviour {
    
    /// <summary>
    /// Claimed by the first instance to run Awake; a later instance destroys its own GameObject.
    /// </summary>
    public static GameManager Instance = null;
    
    [Header("Connections")]
    public GameObject player;
    public GameObject boss;
    public Transform playerSpawnPoint;
    public Transform currentSpawnPoint;
    
    [Header("GameStates")]
    public bool gameIsOver = false;
    public bool gameIsWon = false;
    public bool gameIsPaused = false;
    
    [Header("LevelData")]
    public int coinsThisLevel = 0;
    /// <summary>
    /// Counts deaths for OfferRessurectionAfterHazardHit, which allows resurrection for the first
    /// three deaths and ends the game on the fourth.
    /// </summary>
    private int timesDiedThisLevel = 0;
    private int dinamitesFound = 0;
    private int highScore = 0;
    private int boxesPopped = 0;
    
    public int enemiesSlain = 0;
    
    /// <summary>
    /// Boss-level hit points. Each hit takes one away, reaching 0 kills the player, and whatever is
    /// left at the end becomes the star count and part of the score.
    /// </summary>
    private int amountOfShields = 3;
    private int amountOfStars;
    
    /// <summary>
    /// Weights for CalculateHighscore. With 30 coins, 2 dynamites and 4 enemies in a normal level,
    /// the score is 12000 + 20000 + 2800 = 34800.
    /// </summary>
    private const int coinsMultiplier = 400;
    private const int timeMultiplier = 500;
    private const int enemiesSMultiplier = 700;
    private const int dinamyteMultiplier = 10000;
    private const int livesMultiplier = 12000;
    
    private int highScoreToShow = 0;
    /// <summary>
    /// Starts at 0, so the first resurrection offer shows a disabled button until a rewarded video
    /// grants 3.
    /// </summary>
    private int ressurectionsAvailable = 0;
    
    public enum LevelType { normal, boss }
    
    public LevelType levelType;
    
    [Header("UI HOOKUPS")]
    public GameObject blackout;
    public GameObject gameOverPanel;
    public Button   GORestartButton;
    public GameObject GOGetMoreResPanel;
    public Text GOLivesLabel;
    public GameObject gameWonPanel;
    public GameObject ressurectForAdPanel;
    public Button ressurectButton;
    public GameObject getMoreResPanel;
    public Text resAvailableLabel;
    public Text coinsLabel;
    
    public GameObject diamondsPanel;
    public Text diamondsLabel;
    
    public GameObject livesPanel;
    public Text livesLabel;
    
    public GameObject screenFrac;
    public Text highScoreChangable;
    public Text highScoreLabel;
    public Text coinsGWLabel;
    public Text boxesPoppedGWLabel;
    public Text enemiesSlainedGWLabel;
    
    public Slider bossHealthBar;
    public Text shieldsLabel;

    public Slider masterSlider;
    public Slider musicSlider;
    
    public GameObject gameDinamytePanel;
    public Image gameDinamyte1;
    public Image gameDinamyte2;
    public Image gameDinamyte3;
    
    public Button nextLevelButton;
    public GameObject controlCanvas;
    public GameObject pauseButton;
    public GameObject doubleCoinsPanel;
    
    public GameObject gameWinText;
    public GameObject pausePanel;
    
    
    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip buttonClickedClip;
    public AudioClip dinamyteClip;
    public AudioClip popClip;
    public AudioClip GOboomClip;
    public AudioClip GOtrumpetClip;
    public AudioClip headPopClip;
    public AudioClip winClip;
    public AudioClip boomClip;
    
    [Header("Prefabs")]
    public GameObject boomPSPrefab;
    public GameObject bigBoomPSPrefab;
    public GameObject screenBoomPrefab;
    public GameObject gameWonPSPrefab;
    public GameObject gameWonTextPSPrefab;
    public GameObject UIBoomPrefab;
    
    /// <summary>
    /// Each point gets one explosion, 0.1 seconds apart, during GameOver.
    /// </summary>
    public List<Transform> boomPSPoints = new List<Transform>();
    /// <summary>
    /// Indexed in parallel with starsList by the win coroutines, so each list needs at least as
    /// many entries as the maximum star count.
    /// </summary>
    public List<GameObject> dinamyteList = new List<GameObject>();
    public List<GameObject> starsList = new List<GameObject>();
    public List<GameObject> normalCharsList = new List<GameObject>();

    void Awake() {
        
        // singleton code
        if (Instance == null) {
            Instance = this;
        } else if (Instance != this) {
            Destroy(gameObject);
        }
        
        // Volume sliders are set from the values SoundManager remembered, so the settings carry
        // across scenes.
        AdsHandler.Instance.CloseBanner();

        // set sliders
        masterSlider.value = SoundManager.Instance.masterLvl;
        musicSlider.value = SoundManager.Instance.musicLvl;
        
        // Spawns the character chosen in GlobalManager, indexed into normalCharsList. This has to
        // happen in Awake, because Start's PauseGame and every later handler reach the Player
        // component through this field.
        player = Instantiate(normalCharsList[GlobalManager.Instance.charSelected], playerSpawnPoint);
        // Detaching keeps the world position but stops the player from moving with the spawn
        // point.
        player.transform.SetParent(null);
        
        if (levelType == LevelType.normal) {
            gameDinamytePanel.SetActive(true);
        } else if (levelType == LevelType.boss) {
            amountOfShields = 3;
        }
    }

    void Start() {
        
        // Input and movement stay blocked for the first 3 seconds; no timeScale change is
        // involved, so the Invoke runs on time.
        PauseGame();
        Invoke("UnPauseGame", 3);
        
        // Ads are requested here so that one is loaded by the time a win, death or reward button
        // needs it.
        AdsHandler.Instance.RequestInterstitial();
        AdsHandler.Instance.RequestRewardBasedVideo();
    }
    
    
    
    /// GAMEPLAY STUFF
    
    // PICKUPS
    public void CoinPickedUp() {
        coinsThisLevel += 1;
        coinsLabel.text = coinsThisLevel.ToString();
    }
    
    public void BoxPopped() {
        boxesPopped += 1;
        PlaySound("pop");
    }
    
    /// <summary>
    /// Gems go straight into the global total. The lives panel is hidden so that only one fading
    /// panel shows at a time.
    /// </summary>
    public void DiamondPickedUp() {
        GlobalManager.Instance.gems += 1;
        diamondsLabel.text = GlobalManager.Instance.gems.ToString();
        if (livesPanel.activeSelf) {
            livesPanel.SetActive(false);
        }
        diamondsPanel.GetComponent<GemsPanel>().StartFade();
        PlaySound("dinamyte");
    }
    
    /// <summary>
    /// The first three pickups light the matching icon. Any count above two lights the third icon
    /// again.
    /// </summary>
    public void DinamytePickedUp() {
        dinamitesFound += 1;
        if (dinamitesFound == 1) {
            gameDinamyte1.color = Color.white;
        } else if (dinamitesFound == 2) {
            gameDinamyte2.color = Color.white;
        } else {
            gameDinamyte3.color = Color.white;
        }
        PlaySound("dinamyte");
    }
    
    /// <summary>
    /// The label assumes a maximum of 10 lives, the same cap GiveLivesReward's check enforces.
    /// </summary>
    public void LifePickedUp() {
        GlobalManager.Instance.IncrementLives();
        livesLabel.text = GlobalManager.Instance.lives.ToString() + "/10";
        if (diamondsPanel.activeSelf) {
            diamondsPanel.SetActive(false);
        }
        livesPanel.GetComponent<GemsPanel>().StartFade();
        PlaySound("dinamyte");
    }
    
    // PLAYER DEATH
    public void PlayerHitHazard() {
        player.GetComponent<Player>().PlaySound("boom");
        PauseGame();
        player.GetComponent<CapsuleCollider2D>().enabled = false;
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        player.GetComponent<SpriteRenderer>().enabled = false;
        // The explosion is created at the player and then detached, so it stays where the death
        // happened.
        GameObject explosion = Instantiate(boomPSPrefab, player.transform);
        explosion.transform.SetParent(null);
        timesDiedThisLevel += 1;
        Invoke("OfferRessurectionAfterHazardHit", 2);
    }
    
    /// <summary>
    /// With 3 shields, the first two hits only play the hit animation and the third runs the death
    /// sequence.
    /// </summary>
    public void PlayerHitDuringBossLevel() {
        amountOfShields -= 1;
        shieldsLabel.text = amountOfShields.ToString();
        if (amountOfShields == 0) {
            PlayerDiedDuringBossLevel();
        } else {
            player.GetComponent<Animator>().SetTrigger("isHit");
        }
    }
    
    void PlayerDiedDuringBossLevel() {
        PauseGame();
        player.GetComponent<CapsuleCollider2D>().enabled = false;
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        player.GetComponent<SpriteRenderer>().enabled = false;
        GameObject explosion = Instantiate(boomPSPrefab, player.transform);
        explosion.transform.SetParent(null);
        timesDiedThisLevel += 1;
        Invoke("OfferRessurectionAfterHazardHit", 2);
    }
    
    
    // GAME OVER OR NOT
    public void OfferRessurectionAfterHazardHit() {
        if (timesDiedThisLevel < 4) {
            ShowRessurectionUIForGemsOrAd();
        } else if (timesDiedThisLevel == 4) {
            GameOver();
        }
    }
    
    public void ShowRessurectionUIForGemsOrAd() {
        blackout.SetActive(true);
        ressurectForAdPanel.SetActive(true);
        // The localization key is built from the count, so 3 resurrections look up "3_label" and 0
        // looks up "0_label".
        resAvailableLabel.GetComponent<LocalizedText>().key = ressurectionsAvailable.ToString() + "_label";
        resAvailableLabel.GetComponent<LocalizedText>().SetText();
        
        if (ressurectionsAvailable == 0) {
            ressurectButton.interactable = false;
            getMoreResPanel.SetActive(true);
        }
    }
    
    /// <summary>
    /// Shows a rewarded video and waits for it. The reward is applied only if AdsHandler reports it
    /// earned.
    /// </summary>
    public void GetMoreRes() {
        AdsHandler.Instance.ShowRewardBasedVideo();
        StartCoroutine("checkForAdCompletion");
    }
    
    /// <summary>
    /// Polls AdsHandler's finished flag once per frame, then waits 1 more second before checking
    /// whether the reward was earned.
    /// </summary>
    IEnumerator checkForAdCompletion() {
        while (!AdsHandler.Instance.adFinished) {
            yield return null;
        }
        Invoke("GiveResReward", 1);
    }
    
    void GiveResReward() {
        if (AdsHandler.Instance.rewardEarned) {
            // Sets the count to 3 rather than adding to it, then clears the earned flag so this
            // reward is not granted again.
            ressurectionsAvailable = 3;
            getMoreResPanel.SetActive(false);
            ressurectButton.interactable = true;
            AdsHandler.Instance.rewardEarned = false;
            resAvailableLabel.GetComponent<LocalizedText>().key = ressurectionsAvailable.ToString() + "_label";
            resAvailableLabel.GetComponent<LocalizedText>().SetText();
            AdsHandler.Instance.RequestRewardBasedVideo();
            
        } else {
            AdsHandler.Instance.RequestRewardBasedVideo();
        }
    }
    
    public void GameOverAfterRessurectionDeclined() {
        blackout.SetActive(false);
        ressurectForAdPanel.SetActive(false);
        GameOver();
    }
    
    /// <summary>
    /// Reverses the hazard-death changes: collider on, gravity back to 2, sprite shown. The player
    /// then reappears at currentSpawnPoint. A boss level resumes with a single shield.
    /// </summary>
    public void RessurectViaGamesButtonClicked() {
        ressurectionsAvailable -= 1;
        blackout.SetActive(false);
        ressurectForAdPanel.SetActive(false);
        player.GetComponent<CapsuleCollider2D>().enabled = true;
        player.GetComponent<Rigidbody2D>().gravityScale = 2;
        player.GetComponent<SpriteRenderer>().enabled = true;
        player.transform.position = currentSpawnPoint.position;
        if (levelType == LevelType.boss) {
            amountOfShields = 1;
            shieldsLabel.text = amountOfShields.ToString();
        }
        UnPauseGame();
    }
    
    /// <summary>
    /// Freezes the player and shows the localized win text. Stats follow 2 seconds later in
    /// HandleGameWonStats.
    /// </summary>
    public void GameWon() {
        PauseGame();
        player.GetComponent<CapsuleCollider2D>().enabled = false;
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        gameIsWon = true;
        
        Instantiate(gameWonPSPrefab, Camera.main.transform);
        gameWinText.SetActive(true);
        
        if (levelType == LevelType.normal) {
            gameWinText.GetComponent<LocalizedText>().key = "citySaved_label";
        } else if (levelType == LevelType.boss) {
            gameWinText.GetComponent<LocalizedText>().key = "bossDefeated_label";
        }
        
        gameWinText.GetComponent<LocalizedText>().SetText();
        PlaySound("win");
        
        Invoke("HandleGameWonStats", 2);

        GlobalManager.Instance.Save();
    }
    
    void HandleGameWonStats() {
        amountOfStars = 0;
        
        if (levelType == LevelType.normal) {
            // Stars equal dynamites found in a normal level and shields left in a boss level, so a
            // boss fight won with 2 shields earns 2 stars.
            amountOfStars = dinamitesFound;
            highScore = CalculateHighscore();
            coinsGWLabel.text = coinsThisLevel.ToString();
            boxesPoppedGWLabel.text = boxesPopped.ToString();
            enemiesSlainedGWLabel.text = enemiesSlain.ToString();
            
        } else if (levelType == LevelType.boss) {
            amountOfStars = amountOfShields;
            highScore = CalculateHighscore();
        }
        
        // Coins are added here; a DoubleCoins reward later adds the same amount again.
        GlobalManager.Instance.coins += coinsThisLevel;
        ShowGameWonUI(amountOfStars);
        StartCoroutine("IncrementStatGradually");
        
        // Level data is saved when the star count improves, or when the stars tie and the score is
        // higher or the level was not passed yet. A lower star count never overwrites saved data.
        if (amountOfStars > GlobalManager.Instance.amountOfStars) {
            GlobalManager.Instance.UpdateTotalAmountOfStarsIfNeeded(amountOfStars);
            GlobalManager.Instance.UpdateLevelData(true, highScore, amountOfStars);
            
        } else if (amountOfStars == GlobalManager.Instance.amountOfStars) {
            if (highScore > GlobalManager.Instance.highScore || !GlobalManager.Instance.currentLevelIsPassed) {
                GlobalManager.Instance.UpdateLevelData(true, highScore, amountOfStars);
            }
        }

        GlobalManager.Instance.Save();
    }
    
    /// <summary>
    /// The coroutines read the amountOfStars field set in HandleGameWonStats rather than this
    /// parameter; both hold the same value here. Timing: dynamites appear 0.5 seconds apart, turn
    /// into stars at 3 seconds, and the interstitial shows at 4.5 seconds.
    /// </summary>
    void ShowGameWonUI(int amountOfStars) {
        // Level 30 has no next level, so its next button stays disabled.
        if (GlobalManager.Instance.currentLevelNumber == 30) {
            nextLevelButton.interactable = false;
        }
        gameWonPanel.SetActive(true);
        
        StartCoroutine("ShowDinamytes");
        
        Invoke("StartBlowCoroutine", 3);
        Invoke("ShowInterstitialAndUnlockButton", 4.5f);
    }
    
    IEnumerator ShowDinamytes() {
        for (int i = 0; i < amountOfStars; i++) {
            GameObject dinamyte = dinamyteList[i];
            dinamyte.SetActive(true);
            dinamyte.GetComponent<Animator>().SetTrigger("isShown");
            yield return new WaitForSeconds(.5f);
        }
    }
    
    void ShowInterstitialAndUnlockButton() {
        if(GlobalManager.Instance.currentLevelNumber != 30) {
            nextLevelButton.interactable = true;
        }
        AdsHandler.Instance.ShowInterstitial();
    }
    
    void StartBlowCoroutine() {
        StartCoroutine("BlowDinamytes");
    }
    
    /// <summary>
    /// Each dynamite icon is swapped for the star at the same index, with a UI explosion on that
    /// star.
    /// </summary>
    IEnumerator BlowDinamytes() {
        for (int i = 0; i < amountOfStars; i++) {
            GameObject dinamyte = dinamyteList[i];
            dinamyte.SetActive(false);
            starsList[i].SetActive(true);
            Instantiate(UIBoomPrefab, starsList[i].transform);
            yield return new WaitForSeconds(.5f);
        }
    }
    
    /// <summary>
    /// Doubles coins through the same rewarded-video polling pattern used for resurrections.
    /// </summary>
    public void DoubleCoins() {
        AdsHandler.Instance.ShowRewardBasedVideo();
        StartCoroutine("checkForAdCompletionCoins");
    }
    
    IEnumerator checkForAdCompletionCoins() {
        while (!AdsHandler.Instance.adFinished) {
            yield return null;
        }
        Invoke("GetCoinsReward", 1);
    }
    
    void GetCoinsReward() {
        if (AdsHandler.Instance.rewardEarned) {
            // Adds the level's coins once more and doubles the shown value: 30 coins already
            // banked in HandleGameWonStats become 60 in total and 60 on the label.
            GlobalManager.Instance.coins += coinsThisLevel;
            coinsThisLevel = coinsThisLevel * 2;
            coinsGWLabel.text = coinsThisLevel.ToString();
            doubleCoinsPanel.SetActive(false);
            AdsHandler.Instance.rewardEarned = false;
            AdsHandler.Instance.RequestRewardBasedVideo();
            GlobalManager.Instance.Save();
        } else {
            AdsHandler.Instance.RequestRewardBasedVideo();
        }
    }
    
    /// <summary>
    /// Boss levels score coins plus 10000 per remaining shield, so 20 coins and 2 shields give 8000
    /// + 20000 = 28000.
    /// </summary>
    int CalculateHighscore() {
        int amountToAdd = 0;
        if (levelType == LevelType.normal) {
            amountToAdd = (coinsThisLevel * coinsMultiplier) + (dinamitesFound * dinamyteMultiplier) + (enemiesSlain * enemiesSMultiplier);
        } else if (levelType == LevelType.boss) {
            amountToAdd = (coinsThisLevel * coinsMultiplier) + (amountOfShields * dinamyteMultiplier);
        }
        return amountToAdd;
    }
    
    /// <summary>
    /// Counts the score up in 100 equal steps, one every 0.01 seconds; a score of 34800 rises by
    /// 348 per step.
    /// </summary>
    IEnumerator IncrementStatGradually() {
        int highscorePart = highScore / 100;
        for (int i = 0; i < 100; i++) {
            highScoreToShow += highscorePart;
            highScoreLabel.text = highScoreToShow.ToString();
            yield return new WaitForSeconds(.01f);
        }
    }
    
    /// <summary>
    /// Spends a life, then destroys the player. Any later call that reaches the player through this
    /// field fails. Timing: the screen boom comes at 1 second, the panel at 1.5 seconds and the
    /// screen crack at 2.5 seconds.
    /// </summary>
    public void GameOver() {
        PauseGame();
        gameIsOver = true;
        GlobalManager.Instance.useLife();
        SoundManager.Instance.StopMusic();
        Invoke("BlackScreenOut", 1);
        StartCoroutine("GOBooms");
        Destroy(player);
        
        Invoke("ShowGameOverUI", 1.5f);
        
        GlobalManager.Instance.Save();
    }
    
    IEnumerator GOBooms() {
        foreach (Transform point in boomPSPoints) {
            Instantiate(boomPSPrefab, point);
            PlaySound("boom");
            yield return new WaitForSeconds(.1f);
        }
    }
    
    void BlackScreenOut() {
        Instantiate(screenBoomPrefab, Camera.main.transform);
    }
    
    void ShowGameOverUI() {
        blackout.SetActive(true);
        gameOverPanel.SetActive(true);
        int lives = GlobalManager.Instance.lives;
        GOLivesLabel.text = lives.ToString() + "/10";
        
        // With no lives left, restarting is blocked until a rewarded video adds lives.
        if (lives == 0) {
            GORestartButton.interactable = false;
            GOGetMoreResPanel.SetActive(true);
            GOLivesLabel.color = Color.red;
        }
        
        AdsHandler.Instance.RequestBanner();
        PlaySound("goBoom");
        gameOverPanel.GetComponent<Animator>().SetBool("GameIsOver", true);
        Invoke("BreakScreen", 1.0f);
    }
    
    public void GOGetMoreRes() {
        AdsHandler.Instance.ShowRewardBasedVideo();
        StartCoroutine("checkForAdCompletionGO");
    }
    
    IEnumerator checkForAdCompletionGO() {
        while (!AdsHandler.Instance.adFinished) {
            yield return null;
        }
        Invoke("GiveLivesReward", 1);
    }
    
    void GiveLivesReward() {
        if (AdsHandler.Instance.rewardEarned) {
            // Adds 3 lives, then applies GlobalManager's cap check. For example, 0 lives become 3
            // and restarting is unlocked.
            GlobalManager.Instance.lives += 3;
            GlobalManager.Instance.LivesCapCheck();
            GOLivesLabel.text = GlobalManager.Instance.lives.ToString() + "/10";
            GOLivesLabel.color = Color.white;
            GOGetMoreResPanel.SetActive(false);
            GORestartButton.interactable = true;
            AdsHandler.Instance.rewardEarned = false;
            
        } else {
            AdsHandler.Instance.RequestRewardBasedVideo();
        }
    }
    
    void BreakScreen() {
        PlaySound("goTrumpet");
        screenFrac.SetActive(true);
    }
    
    
    // GAME HANDLING
    public void SetMasterVol(float masterLvl) {
        SoundManager.Instance.masterMixer.SetFloat("MasterVol", masterLvl);
        SoundManager.Instance.masterLvl = masterLvl;
    }
    
    public void SetMusicVol(float musicLvl) {
        SoundManager.Instance.masterMixer.SetFloat("MusicVol", musicLvl);
        SoundManager.Instance.musicLvl = musicLvl;
    }
    
    public void SetPlayerPrefs() {
        GlobalManager.Instance.SetPlayerPrefs();
    }
    
    /// <summary>
    /// One AudioSource plays every sound, so a new sound cuts off the one playing. An unknown name
    /// replays whatever clip was set last.
    /// </summary>
    public void PlaySound(string clip) {
        switch (clip) {
            case "pop":
                audioSource.clip = popClip;
                break;
            case "boom":
                audioSource.clip = boomClip;
                break;
            case "dinamyte":
                audioSource.clip = dinamyteClip;
                break;
            case "goBoom":
                audioSource.clip = GOboomClip;
                break;
            case "goTrumpet":
                audioSource.clip = GOtrumpetClip;
                break;
            case "win":
                audioSource.clip = winClip;
                break;
            case "button":
                audioSource.clip = buttonClickedClip;
                break;
            case "headPop":
                audioSource.clip = headPopClip;
                break;
            default:
                break;
        }
        audioSource.Play();
    }
    
    public void PauseGame() {
        // Clears the virtual axes and releases Jump, so input held at the moment of pausing does
        // not keep driving the player.
        CrossPlatformInputManager.SetAxisZero("Horizontal");
        CrossPlatformInputManager.SetAxisZero("Jump");
        CrossPlatformInputManager.SetButtonUp("Jump");
        pauseButton.SetActive(false);
        controlCanvas.SetActive(false);
        gameIsPaused = true;
        player.GetComponent<Player>().movingIsNotAllowed = true;
    }
    
    public void UnPauseGame() {
        pauseButton.SetActive(true);
        controlCanvas.SetActive(true);
        gameIsPaused = false;
        player.GetComponent<Player>().movingIsNotAllowed = false;
    }
    
    public void PauseWithFreeze() {
        CrossPlatformInputManager.SetAxisZero("Horizontal");
        CrossPlatformInputManager.SetAxisZero("Jump");
        CrossPlatformInputManager.SetButtonUp("Jump");
        pauseButton.SetActive(false);
        controlCanvas.SetActive(false);
        gameIsPaused = true;
        player.GetComponent<Player>().movingIsNotAllowed = true;
        // Setting the time scale to 0 also stops Invoke timers and WaitForSeconds until
        // UnPauseWithFreeze or ResetTimeScale sets it back to 1.
        Time.timeScale = 0;
        AdsHandler.Instance.RequestBanner();
    }
    
    public void UnPauseWithFreeze() {
        pauseButton.SetActive(true);
        controlCanvas.SetActive(true);
        player.GetComponent<Player>().movingIsNotAllowed = false;
        Time.timeScale = 1;
        AdsHandler.Instance.CloseBanner();
    }
    
    public void ResetTimeScale() {
        Time.timeScale = 1;
    }
    
    public void RestartLvel() {
        AdsHandler.Instance.CloseBanner();
        SoundManager.Instance.SwitchClip("game");
        // Scene names are "Level_" followed by the level number, e.g. level 5 loads "Level_5".
        Initiate.Fade("Level_" + GlobalManager.Instance.currentLevelNumber.ToString(), Color.black, .5f);
    }
    
    public void GoToLevelSelect() {
        AdsHandler.Instance.CloseBanner();
        SoundManager.Instance.SwitchClip("menu");
        Initiate.Fade("LevelSelect", Color.black, .5f);
    }
    
    public void LoadNextLevel() {
        // Level numbers start at 1 and the data list at 0, so level 5's entry is at index 4. The
        // next level loads only if the current one is passed and is not level 30.
        if (GlobalManager.Instance.levelsDataList[GlobalManager.Instance.currentLevelNumber - 1].IsLevelPassed) {
            if (GlobalManager.Instance.currentLevelNumber != 30) {
                GlobalManager.Instance.SetUpSelectedLevelData(GlobalManager.Instance.currentLevelNumber +1);
                LoadLevel(GlobalManager.Instance.currentLevelNumber);
            }
        }
    }
    
    public void LoadLevel(int level) {
        Initiate.Fade("Level_" + level.ToString(), Color.black, .5f);
    }
    
    // BOSS STUFF
    public void UpdateBossHealth(float health) {
        bossHealthBar.value = health;
    }
    
    /// <summary>
    /// Loads fixed stats and runs the normal win sequence; in a normal level this gives 2 stars and
    /// a score of 34800.
    /// </summary>
    public void TestGW() {
        coinsThisLevel = 30;
        boxesPopped = 21;
        enemiesSlain = 4;
        dinamitesFound = 2;
        GameWon();
    }
}
