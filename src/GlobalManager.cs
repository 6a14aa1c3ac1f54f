/*
 * Keeps one persistent player record across scenes: lives with a timed refill, coins, gems, owned
 * characters, per-town star totals and per-level progress, all written to and read from a binary
 * file under persistentDataPath. Awake sets up the single instance, then Create loads the file or
 * builds a fresh save, and OnApplicationQuit writes it back. A level is played by calling
 * SetUpSelectedLevelData first, then UpdateTotalAmountOfStarsIfNeeded, then UpdateLevelData,
 * because each step reads what the one before it left behind. levelsDataList and
 * levelsProgressList hold the same per-level values and are indexed by level number minus one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GlobalManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later copy destroys itself in Awake.
    /// </summary>
    public static GlobalManager Instance;

    public List<Level> levelsDataList = new List<Level>(); // old data
    public int currentLevelNumber; // selected level that is about to play!

    public int playerKnowledge;
    public int charSelected;
    public int lives;
    const int maxLives = 10;
    public int coins;
    public int gems;

    public List<LevelProgress> levelsProgressList = new List<LevelProgress>(); // new data to save!
    public List<int> charsOwned = new List<int>();

    /// <summary>
    /// True once MakeLevelDataList has built one entry for each level listed by LevelSelectManager.
    /// </summary>
    public bool levelsDataListSetUp
    {
        get { return levelsDataList.Count == LevelSelectManager.Instance.levelsList.Count; }
    }

    public float highScore;
    public int amountOfStars;
    public bool currentLevelIsPassed;

    public int currentTownProgressing = 1;
    public int firstTownStars;
    public int secondTownStars;
    public int thirdTownStars;

    /// <summary>
    /// Tick count at which the current 10-minute refill period began; 0 means no refill is running.
    /// </summary>
    public long lockTime;
    public TimeSpan timeRemaining;
    private TimeSpan waitTime = new TimeSpan(0, 10, 00);

    /// <summary>
    /// Filled in by Create; Read and Save both use it, so Create must run before either.
    /// </summary>
    protected string saveFile = string.Empty;
    /// <summary>
    /// Written first in the save file; Read uses it to choose which layout of level records to
    /// expect.
    /// </summary>
    static int s_Version = 3;

    /// <summary>
    /// Number of level records read from a save whose version differs from s_Version; the rest up
    /// to amountOfLevels are padded with empty records.
    /// </summary>
    static int oldAmountOfLevels = 30;
    static int amountOfLevels = 30;

    void Awake()
    {
        Debug.Log(Application.persistentDataPath);

        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // Create reads or writes LocalizationManager.Instance, and GetPlayerPrefs writes
            // SoundManager.Instance, so both must already exist when this runs.
            Create();
            GetPlayerPrefs();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        if (lockTime > 0)
        {
            // Adds one life for each full wait period since lockTime. For example, with lives 7
            // and the clock 25 minutes past lockTime, the loop runs twice (at 10 and 20 minutes),
            // leaving 9 lives and moving lockTime forward 20 minutes.
            while (DateTime.Now.Ticks >= (lockTime + waitTime.Ticks) && lives < maxLives)
            {
                IncrementLives();
                lockTime += waitTime.Ticks;
            }

            // Clearing lockTime stops the refill until useLife starts a new period.
            if (lives == maxLives)
                lockTime = 0;
        }

        // In the example above this gives 30 − 25 = 5 minutes left in the current period.
        timeRemaining = new TimeSpan(lockTime + waitTime.Ticks - DateTime.Now.Ticks);
    }

    void OnApplicationQuit()
    {
        Save();
    }

    public void useLife()
    {
        if (lives > 0)
        {
            lives--;

            // Only the first life spent starts the timer; spending more while it runs keeps the
            // existing start, so refills stay on their 10-minute grid.
            if (lockTime == 0)
            {
                lockTime = DateTime.Now.Ticks;
            }
        }
    }

    public void SetUpSelectedLevelData(int level)
    {
        currentLevelNumber = level;

        // Level numbers start at 1, so level 1 is index 0.
        Level tmp = levelsDataList[level - 1];

        highScore = tmp.highScore;
        amountOfStars = tmp.AmountOfStars;
        currentLevelIsPassed = tmp.IsLevelPassed;
    }

    public void MakeLevelDataList(List<LevelButton> levelButtons)
    {
        levelsDataList.Clear();

        // Pairs progress and buttons by index, so levelButtons needs at least as many entries as
        // levelsProgressList.
        for (int i = 0; i < levelsProgressList.Count; i++)
        {
            // The level number comes from the button, not from the loop index.
            levelsDataList.Add(new Level(
                levelButtons[i].level,
                levelsProgressList[i].IsLevelPassed,
                levelsProgressList[i].highScore,
                levelsProgressList[i].AmountOfStars));
        }
    }

    public void UpdateLevelData(bool isLevelPassed, float newHighScore, int amountOfStars)
    {
        // Passing a town's last level for the first time moves the progress on to the next town.
        if (isLevelPassed && !currentLevelIsPassed && currentLevelNumber % 10 == 0 && currentLevelNumber < amountOfLevels)
        {
            currentTownProgressing = currentLevelNumber / 10 + 1;
        }

        levelsDataList[currentLevelNumber - 1].IsLevelPassed = isLevelPassed;
        levelsDataList[currentLevelNumber - 1].highScore = newHighScore;
        levelsDataList[currentLevelNumber - 1].AmountOfStars = amountOfStars;
        // The current level's record follows, so the next win of it compares against this one.
        highScore = newHighScore;
        this.amountOfStars = amountOfStars;
        currentLevelIsPassed = isLevelPassed;

        // The same values go into levelsProgressList, which is what Save writes to disk.
        levelsProgressList[currentLevelNumber - 1].IsLevelPassed = isLevelPassed;
        levelsProgressList[currentLevelNumber - 1].highScore = newHighScore;
        levelsProgressList[currentLevelNumber - 1].AmountOfStars = amountOfStars;
    }

    /// <summary>
    /// Must run before UpdateLevelData, since that call overwrites the stored star count this
    /// method compares against.
    /// </summary>
    public void UpdateTotalAmountOfStarsIfNeeded(int amountOfStars)
    {
        if (amountOfStars > levelsDataList[currentLevelNumber - 1].AmountOfStars)
        {
            // Only the gain is added. For example, 3 stars on a level stored with 1 adds 2 to that
            // level's town.
            int dif = amountOfStars - levelsDataList[currentLevelNumber - 1].AmountOfStars;

            // Levels 1–10 belong to the first town, 11–20 to the second and 21–30 to the third; a
            // higher number adds to none of them.
            if (currentLevelNumber <= 10)
            {
                firstTownStars += dif;
            }
            else if (currentLevelNumber <= 20)
            {
                secondTownStars += dif;
            }
            else if (currentLevelNumber <= 30)
            {
                thirdTownStars += dif;
            }
        }
    }

    public void IncrementLives()
    {
        lives++;
        // The cap means a refill or a reward can never push lives past maxLives.
        LivesCapCheck();
    }

    public void LivesCapCheck()
    {
        if (lives > maxLives)
        {
            lives = maxLives;
        }
    }

    /// <summary>
    /// Returns 0 if the character is already owned, 2 if either currency covers its price, and 1
    /// only when both fall short. For example, 50 coins against a price of 100 but 5 gems against a
    /// price of 3 returns 2.
    /// </summary>
    public int NotPurchasedAndEnoughFunds(int g_ID, int g_coinsPrice, int g_gemsPrice)
    {
        if (!charsOwned.Contains(g_ID))
        {
            if (coins < g_coinsPrice && gems < g_gemsPrice)
            {
                return 1;   // "No funds!");
            }
            else
            {
                return 2;   // "Has funds!");
            }
        }
        else
        {
            return 0;   // "Already purchased!");
        }
    }

    /// <summary>
    /// Returns 3 if both currencies cover their prices, 1 if only coins do, 2 if only gems do, and
    /// 0 if neither does. The g_ID argument is not used.
    /// </summary>
    public int CheckFundsAvailable(int g_ID, int g_coinsPrice, int g_gemsPrice)
    {
        if (coins >= g_coinsPrice && gems >= g_gemsPrice)    // Check any available funds:
        {
            return 3;   // "Has both!";
        }
        else if (coins >= g_coinsPrice)
        {
            return 1;   // "Has coins!";
        }
        else if (gems >= g_gemsPrice)
        {
            return 2;   // "Has gems!";
        }
        else
        {
            return 0;   // "Does not have!";
        }
    }

    public void CharacterBoughtForCoins(int g_ID, int g_coinsPrice)
    {
        // Buying is refused both for a character already owned and for a price that can't be paid,
        // so a character is never charged for twice.
        if (!charsOwned.Contains(g_ID) && coins >= g_coinsPrice)
        {
            coins -= g_coinsPrice;
            charsOwned.Add(g_ID);
        }
        else
        {
            Debug.Log("Error");
        }
    }

    public void CharacterBoughtForGems(int g_ID, int g_gemsPrice)
    {
        if (!charsOwned.Contains(g_ID) && gems >= g_gemsPrice)
        {
            gems -= g_gemsPrice;
            charsOwned.Add(g_ID);
        }
        else
        {
            Debug.Log("Error");
        }
    }

    //---------PLAYERPREFS-MASTERVOLUME-N-MUSICVOLUME----------
    public void GetPlayerPrefs()
    {
        if (PlayerPrefs.HasKey("masterLvl"))
        {
            SoundManager.Instance.masterLvl = PlayerPrefs.GetFloat("masterLvl");
        }
        else
        {
            SoundManager.Instance.masterLvl = 20f;
        }

        if (PlayerPrefs.HasKey("masterLvl"))
        {
            SoundManager.Instance.musicLvl = PlayerPrefs.GetFloat("musicLvl");
        }
        else
        {
            SoundManager.Instance.musicLvl = -10f;
        }
    }

    public void SetPlayerPrefs()
    {
        // Both values are taken from SoundManager.Instance.
        PlayerPrefs.SetFloat("masterLvl", SoundManager.Instance.masterLvl);
        PlayerPrefs.SetFloat("musicLvl", SoundManager.Instance.musicLvl);
    }
    //---------PLAYERPREFS-MASTERVOLUME-N-MUSICVOLUME----------

    #region DATA_HANDLING;
    public void Create()
    {
        // A missing file means a first run, which NewSave handles by building and saving default
        // values.
        saveFile = Application.persistentDataPath + "/save.bin";
        if (File.Exists(saveFile))
        {
            Read();
        }
        else
        {
            NewSave();
        }
    }

    public void NewSave()
    {
        Debug.Log("creating new save");

        levelsProgressList.Clear();
        charsOwned.Clear();

        LocalizationManager.Instance.currentLanguage = "Localization_en.json";
        coins = 0;
        lives = maxLives;
        gems = 0;

        lockTime = 0;
        currentTownProgressing = 1;

        playerKnowledge = 0;
        charSelected = 0;

        firstTownStars = 0;
        secondTownStars = 0;
        thirdTownStars = 0;

        // Gives one empty record per level, so later reads and writes at level number minus one
        // stay in range.
        for (int i = 0; i < amountOfLevels; i++)
        {
            levelsProgressList.Add(new LevelProgress());
        }

        charsOwned.Add(0);// founder character
        Save();

        Debug.Log(LocalizationManager.Instance.currentLanguage);
    }

    public void Read()
    {
        using BinaryReader br = new BinaryReader(new FileStream(saveFile, FileMode.Open));

        int version = br.ReadInt32();
        LocalizationManager.Instance.currentLanguage = br.ReadString();
        coins = br.ReadInt32();
        lives = br.ReadInt32();
        gems = br.ReadInt32();
        // lockTime is stored as text and parsed back into a long.
        lockTime = Int64.Parse(br.ReadString());
        currentTownProgressing = br.ReadInt32();
        playerKnowledge = br.ReadInt32();
        charSelected = br.ReadInt32();
        firstTownStars = br.ReadInt32();
        secondTownStars = br.ReadInt32();
        thirdTownStars = br.ReadInt32();

        // When the version differs, oldAmountOfLevels records are read and the rest are filled
        // with empty records. With both counts at 30, the padding loop adds nothing.
        if (version != s_Version)
        {
            levelsProgressList.Clear();
            for (int i = 0; i < oldAmountOfLevels; i++)
            {
                LevelProgress lp = new LevelProgress();
                lp.Deserialize(br);

                if (lp != null)
                {
                    levelsProgressList.Add(lp);
                }
            }

            for (int i = 0; i < amountOfLevels - oldAmountOfLevels; i++)
            {
                levelsProgressList.Add(new LevelProgress());
            }
        }
        else
        {
            levelsProgressList.Clear();
            for (int i = 0; i < amountOfLevels; i++)
            {
                LevelProgress lp = new LevelProgress();
                lp.Deserialize(br);

                if (lp != null)
                {
                    levelsProgressList.Add(lp);
                }
            }
        }

        charsOwned.Clear();
        // The owned-character list is stored as a count followed by that many IDs.
        int count = br.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            int ID = br.ReadInt32();
            charsOwned.Add(ID);
        }

        br.Close();
    }

    public void Save()
    {
        // FileMode.Create replaces any existing file, so each save is a complete rewrite.
        BinaryWriter bw = new BinaryWriter(new FileStream(saveFile, FileMode.Create));

        bw.Write(s_Version);
        bw.Write(LocalizationManager.Instance.currentLanguage);
        bw.Write(coins);
        bw.Write(lives);
        bw.Write(gems);
        bw.Write(lockTime.ToString());
        bw.Write(currentTownProgressing);
        bw.Write(playerKnowledge);
        bw.Write(charSelected);
        bw.Write(firstTownStars);
        bw.Write(secondTownStars);
        bw.Write(thirdTownStars);

        // Every record in levelsProgressList is written, so Read's record count has to match the
        // list's length.
        for (int i = 0; i < levelsProgressList.Count; i++)
        {
            levelsProgressList[i].Serialize(bw);
        }

        bw.Write(charsOwned.Count);
        foreach (int ID in charsOwned)
        {
            bw.Write(ID);
        }

        bw.Close();
    }
    #endregion
}



[System.Serializable]
public class LevelProgress
{
    public bool IsLevelPassed;
    public float highScore;
    public int AmountOfStars;

    public LevelProgress()
    {
        IsLevelPassed = false;
        highScore = 00;
        AmountOfStars = 0;
    }

    /// <summary>
    /// Writes a bool, a float and an int, and Deserialize reads them back in the same order.
    /// </summary>
    public void Serialize(BinaryWriter w)
    {
        w.Write(IsLevelPassed);
        w.Write(highScore);
        w.Write(AmountOfStars);
    }

    public void Deserialize(BinaryReader r)
    {
        IsLevelPassed = r.ReadBoolean();
        highScore = r.ReadSingle();
        AmountOfStars = r.ReadInt32();
    }
}


[Serializable]
public class Level
{
    public int Number;
    public bool IsLevelPassed;
    public float highScore;
    public int AmountOfStars;

    public Level(int g_number, bool g_IsLevelPassed, float g_highScore, int g_AmountOfStars)
    {
        Number = g_number;
        IsLevelPassed = g_IsLevelPassed;
        highScore = g_highScore;
        AmountOfStars = g_AmountOfStars;
    }
}
