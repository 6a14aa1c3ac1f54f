/*
 * Checks level play and progress: the win sequence with its score count-up and ad timing, pausing
 * and restarting, tips, per-level records, town stars, sound and effects, and the save file. Touch
 * fires named triggers as if the player entered them, and Record prints a level's entry from both
 * Global.levelsDataList and Global.levelsProgressList so every check sees whether the two lists
 * agree.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : GameTest
{
    /// <summary>
    /// Triggers fire in the order given, which matters for tips and for the win goal coming last.
    /// </summary>
    static void Touch(params string[] names)
    {
        foreach (string name in names) Do(name + " OnTriggerEnter2D Player");
    }

    /// <summary>
    /// Levels are numbered from 1, so level n is index n − 1 in both lists.
    /// </summary>
    static string Record(int level)
    {
        Level d = Global.levelsDataList[level - 1];
        LevelProgress p = Global.levelsProgressList[level - 1];
        return $"{d.IsLevelPassed} {d.highScore} {d.AmountOfStars}, {p.IsLevelPassed} {p.highScore} {p.AmountOfStars}";
    }

    [Fact]
    public void WinShowsTextStatsStarsScoreThenTheAdAndOpensTheNextLevel()
    {
        PlayLevel(1);
        // Worked score: one coin and two dynamite give 20400 and 2 stars, which fits 10000 per
        // dynamite, 400 per coin and one star per dynamite, as the 30000 and 10400 records in
        // later tests also do.
        Touch("Coin", "Dinamyte1", "Dinamyte2", "WinGoal");
        Assert.True(Find("GameWinText").activeSelf);
        Assert.Equal("City saved!", Get<Text>("GameWinText").text);
        // The result panel appears between 1.9 and 2.0 s after the win, and the record and coins
        // are already stored by then.
        Do("wait 1.9");
        Assert.False(Find("GameWonPanel").activeSelf);
        Do("wait 0.1");
        Assert.True(Find("GameWonPanel").activeSelf);
        Assert.Equal(new[] { "1", "0", "0" }, new[] { "CoinsGWLabel", "BoxesPoppedGWLabel", "EnemiesSlainedGWLabel" }.Select(l => Get<Text>(l).text));
        Assert.Equal(1, Global.coins);
        Assert.Equal(2, Global.firstTownStars);
        Assert.Equal("True 20400 2, True 20400 2", Record(1));
        var console = new StringWriter();
        TextWriter stdout = System.Console.Out;
        System.Console.SetOut(console);
        try
        {
            // At 5.6 s the stars and high score are shown but no ad yet and Next is locked; the
            // interstitial appears by 6.5 s and only then does Next unlock.
            Do("wait 3.6");
            Assert.Equal(new[] { true, true, false }, new[] { 1, 2, 3 }.Select(i => Find("WonStar" + i).activeSelf));
            Assert.Equal("20400", Get<Text>("HighScoreLabel").text);
            Assert.DoesNotContain("interstitial", console.ToString());
            Assert.False(Get<Button>("NextLevelButton").interactable);
            Do("wait 0.9");
            Assert.Contains("[ad] interstitial shown", console.ToString());
            Assert.True(Get<Button>("NextLevelButton").interactable);
        }
        finally { System.Console.SetOut(stdout); }

        Do("GameManager DoubleCoins", "wait 1.1");
        Assert.Equal("2", Get<Text>("CoinsGWLabel").text);
        Assert.Equal(2, Global.coins);
        Do("GameManager GoToLevelSelect", "wait 2.2");
        Assert.True(Get<Button>("LevelButton2").interactable);
        Assert.False(Find("LevelButton2/Lock").activeSelf);
        Assert.False(Get<Button>("LevelButton3").interactable);
        Engine.Reset();
        Host.Start(); // without quitting: DoubleCoins saved it
        Assert.Equal(2, Global.coins);
    }

    [Fact]
    public void PauseFreezesAndResumesThenRestartNextLevelAndLevelSelectLeave()
    {
        PlayLevel(1);
        Touch("Coin");
        GameManager first = Game;
        // With timeScale at 0 the player must not move under held input; after unpausing it moves
        // right again.
        Do("GameManager PauseWithFreeze");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Find("PausePanel").activeSelf);
        float x = Player.transform.position.x;
        Do("axis Horizontal 1", "wait 1");
        Assert.Equal(x, Player.transform.position.x);
        Do("GameManager UnPauseWithFreeze", "wait 0.5");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Find("PausePanel").activeSelf);
        Assert.True(Player.transform.position.x > x);

        // Restart works from the paused state and builds a new GameManager, so the coin collected
        // before is gone.
        Do("GameManager PauseWithFreeze", "GameManager RestartLvel", "wait 2.2");
        Assert.Equal("Level_1", Scene);
        Assert.NotSame(first, Game);
        Assert.Equal(0, Game.coinsThisLevel);
        Assert.Equal("0", Get<Text>("CoinsLabel").text);
        // The 6.5 s after TestGW matches the time the win test needed before Next became usable.
        Do("wait 3", "GameManager TestGW", "wait 6.5", "GameManager LoadNextLevel", "wait 2.2");
        Assert.Equal("Level_2", Scene);
        Do("wait 3", "GameManager PauseWithFreeze", "GameManager GoToLevelSelect", "wait 2.2");
        Assert.Equal("LevelSelect", Scene);
        Assert.Same(SoundManager.Instance.menuMusic, SoundManager.Instance.musicSource.clip);
    }

    [Fact]
    public void TipShowsOnceInOrderWithItsTextAndHidesAfterFiveSeconds()
    {
        PlayLevel(1);
        // Tips are taken in order: Tip1 before Tip0 is ignored and playerKnowledge, the count of
        // tips seen, stays 0.
        Touch("Tip1");
        Assert.False(Find("TipPanel").activeSelf);
        Assert.Equal(0, Global.playerKnowledge);
        Touch("Tip0");
        Assert.True(Find("TipPanel").activeSelf);
        Assert.Equal("Jump under a box or shoot it to pop it.", Get<Text>("TipText").text);
        Assert.Equal(1, Global.playerKnowledge);
        // The panel stays through 4.9 s and closes at 5 s; touching a seen tip again neither
        // reopens it nor raises the count.
        Do("wait 4.9");
        Assert.True(Find("TipPanel").activeSelf);
        Do("wait 0.1");
        Assert.False(Find("TipPanel").activeSelf);
        Touch("Tip0");
        Assert.False(Find("TipPanel").activeSelf);
        Assert.Equal(1, Global.playerKnowledge);
    }

    [Fact]
    public void TipPanelHidesFiveSecondsAfterTheSecondTipToo()
    {
        PlayLevel(1);
        Touch("Tip0");
        // Tip0's panel has closed by 5.5 s; the second tip reopens it and gets its own full five
        // seconds.
        Do("wait 5.5");
        Touch("Tip1");
        Assert.True(Find("TipPanel").activeSelf);
        Assert.Equal("Keep out of the water.", Get<Text>("TipText").text);
        Do("wait 5");
        Assert.False(Find("TipPanel").activeSelf);
    }

    [Fact]
    public void GetRelativePositionGivesTheOffsetFromTheBase()
    {
        // The result is the target minus the base: (3,5) − (1,1) = (2,4), and swapping the
        // arguments negates it.
        Assert.Equal(new Vector2(2, 4), Utilities.GetRelativePosition(new Vector2(1, 1), new Vector2(3, 5)));
        Assert.Equal(new Vector2(-2, -4), Utilities.GetRelativePosition(new Vector2(3, 5), new Vector2(1, 1)));
    }

    [Fact]
    public void ANormalWinScoresCoinsDynamiteAndEnemiesCountedUpInHundredths()
    {
        PlayLevel(1);
        // TestGW's win is worth 34800. The label counts up in 100 steps of 348, one per 0.02 s:
        // 348 at 1.98 s, 696 at 2.0 s, the full value by 4.0 s.
        Do("GameManager TestGW", "wait 1.98");
        Assert.Equal("348", Get<Text>("HighScoreLabel").text);
        Do("wait 0.02");
        Assert.Equal("696", Get<Text>("HighScoreLabel").text);
        Do("wait 2");
        Assert.Equal("34800", Get<Text>("HighScoreLabel").text);
        Assert.Equal("True 34800 2, True 34800 2", Record(1));
    }

    [Fact]
    public void AWorseWinKeepsTheRecordABetterOneReplacesItAndStarsFollowDynamite()
    {
        PlayLevel(1);
        Touch("Coin", "Dinamyte1", "Dinamyte2", "WinGoal");
        Do("wait 2", "GameManager RestartLvel", "wait 5.2");
        // Run two, coin only: 400 points and no stars, so every shown star is off and the 20400
        // record stays.
        Touch("Coin", "WinGoal");
        Do("wait 6");
        Assert.Equal(new[] { false, false, false }, new[] { 1, 2, 3 }.Select(i => Find("WonStar" + i).activeSelf));
        Assert.Equal("True 20400 2, True 20400 2", Record(1));
        Do("GameManager RestartLvel", "wait 5.2");
        // Run three, two dynamite: 20000 matches the stars but is below 20400, so the record is
        // unchanged.
        Touch("Dinamyte1", "Dinamyte2", "WinGoal");
        Do("wait 2", "GameManager RestartLvel", "wait 5.2");
        Assert.Equal("True 20400 2, True 20400 2", Record(1));
        // Run four, three dynamite: 30000 and 3 stars replace the record, and the town total rises
        // only by the one-star gain, from 2 to 3.
        Touch("Dinamyte1", "Dinamyte2", "Dinamyte3", "WinGoal");
        Do("wait 6");
        Assert.Equal(new[] { true, true, true }, new[] { 1, 2, 3 }.Select(i => Find("WonStar" + i).activeSelf));
        Assert.Equal("True 30000 3, True 30000 3", Record(1));
        Assert.Equal(3, Global.firstTownStars);
    }

    [Fact]
    public void AWinWithNothingCollectedStillPassesTheLevelAndNextGoesOn()
    {
        PlayLevel(1);
        // Even 0 points and 0 stars mark the level passed, and Next still loads level 2.
        Touch("WinGoal");
        Do("wait 6.6");
        Assert.Equal("True 0 0, True 0 0", Record(1));
        Do("GameManager LoadNextLevel", "wait 2.2");
        Assert.Equal("Level_2", Scene);
    }

    [Fact]
    public void PassingATownsLastLevelOpensLevelSelectAtTheNextTownFromThenOn()
    {
        // Passing level 10 moves level select to town 2, and Restart keeps that.
        PlayLevel(10);
        Do("GameManager TestGW", "wait 2", "GameManager GoToLevelSelect", "wait 2.2");
        Assert.Equal(2, LevelSelectManager.Instance.currentTown);
        Restart();
        ToLevelSelect();
        Assert.Equal(2, LevelSelectManager.Instance.currentTown);
    }

    [Fact]
    public void TownStarsGrowInTheLevelsTownByTheImprovementOnly()
    {
        // Level 20's progress is preset to one star, so its win adds only the gain over that. Each
        // tuple gives a level and the first, second and third town totals expected after it, so
        // levels 21, 20 and 10 count toward the third, second and first town.
        Global.levelsProgressList[19].AmountOfStars = 1;
        foreach ((int level, string stars) in new[] { (21, "0 0 2"), (20, "0 2 2"), (10, "3 2 2") })
        {
            PlayLevel(level);
            Do("GameManager TestGW", "wait 2", "GameManager GoToLevelSelect", "wait 2.2", "LevelSelectManager GoBackToMenu");
            Assert.Equal(stars, $"{Global.firstTownStars} {Global.secondTownStars} {Global.thirdTownStars}");
        }
    }

    [Fact]
    public void EffectsRemoveThemselvesAndSoundsAndMusicFollowThePlay()
    {
        PlayLevel(2);
        AudioSource music = SoundManager.Instance.musicSource;
        Assert.Same(SoundManager.Instance.gameMusic, music.clip);
        float volume = music.volume;
        Assert.InRange(volume, 0.3f, 0.8f);
        Do("Box/0 OnCollisionEnter2D Player");
        Assert.Same(Game.popClip, Game.audioSource.clip);
        Touch("Diamond");
        // Two jump presses 0.1 s apart spawn landing/jump particles that destroy themselves within
        // a second, as the boom from the hazard does later.
        Do("press Jump", "wait 0.1", "press Jump");
        Assert.NotNull(Find("LandAndJumpParticles(Clone)"));
        Do("wait 1");
        Assert.Null(Find("LandAndJumpParticles(Clone)"));
        Assert.True(Find("DiamondsPanel").activeSelf);
        Do("wait 1");
        Assert.False(Find("DiamondsPanel").activeSelf);
        // The diamonds panel closes after about two seconds, and the music has risen meanwhile.
        Assert.True(music.volume > volume);
        Touch("Hazard");
        Assert.NotNull(Find("BoomPS(Clone)"));
        Do("wait 1");
        Assert.Null(Find("BoomPS(Clone)"));
        Do("wait 1");
        volume = music.volume;
        // Declining resurrection drops the music by at least 0.1 within half a second; restarting
        // brings the level clip back near silence, and it fades up to about 0.5 by 5.2 s.
        Do("GameManager GameOverAfterRessurectionDeclined", "wait 0.5");
        Assert.InRange(music.volume, 0.01f, volume - 0.1f);
        Do("wait 1", "GameManager RestartLvel");
        Assert.Same(SoundManager.Instance.gameMusic, music.clip);
        Assert.InRange(music.volume, 0, 0.02f);
        Do("wait 5.2");
        Assert.InRange(music.volume, 0.4f, 0.6f);
        Do("GameManager TestGW");
        Assert.Same(Game.winClip, Game.audioSource.clip);
    }

    [Fact]
    public void ProgressIsSavedOnWinGameOverSelectionAndQuitAndReadAtTheNextStart()
    {
        Do("MenuManager SelectLanguage Localization_ru.json", "MenuManager SwitchLanguage");
        Global.charsOwned.Add(2);
        PlayLevel(1);
        byte[] saved = File.ReadAllBytes(SaveFile);
        Touch("Tip0", "Coin", "Diamond", "Dinamyte1", "WinGoal");
        Do("wait 2");
        // each step rewrites the file by itself
        Assert.NotEqual(saved, saved = File.ReadAllBytes(SaveFile));
        Do("GameManager RestartLvel", "wait 5.2");
        Touch("Hazard");
        Do("wait 2", "GameManager GameOverAfterRessurectionDeclined");
        Assert.NotEqual(saved, saved = File.ReadAllBytes(SaveFile));
        // The game over spent a life and set the refill timer; its exact value must come back
        // after Restart.
        long lockTime = Global.lockTime;
        Assert.NotEqual(0, lockTime);
        // OwnedContent/1 is the second owned character, id 2, since charsOwned is [0, 2] here.
        Do("wait 2", "GameManager GoToLevelSelect", "wait 2.2", "LevelSelectManager OpenShop", "OwnedContent/1 SelectItemClicked");
        Assert.NotEqual(saved, File.ReadAllBytes(SaveFile));
        Restart();
        Assert.Equal("Localization_ru.json", LocalizationManager.Instance.currentLanguage);
        // Expected totals: the coin and diamond give 1 coin and 1 gem, the game over leaves 9
        // lives, the one dynamite gives 1 town star, Tip0 gives knowledge 1, and the record is 400
        // + 10000 = 10400 with 1 star.
        Assert.Equal((1, 1, 9, lockTime), (Global.coins, Global.gems, Global.lives, Global.lockTime));
        Assert.Equal((1, 1, 2), (Global.firstTownStars, Global.playerKnowledge, Global.charSelected));
        Assert.Equal(new[] { 0, 2 }, Global.charsOwned);
        ToLevelSelect();
        Assert.Equal("True 10400 1, True 10400 1", Record(1));
    }

    [Fact]
    public void SaveIsReadBackWholeAndASaveOfTheOlderVersionToo()
    {
        long now = System.DateTime.Now.Ticks;
        LocalizationManager.Instance.currentLanguage = "Localization_ru.json";
        (Global.coins, Global.lives, Global.gems, Global.lockTime) = (11, 4, 13, now);
        (Global.currentTownProgressing, Global.playerKnowledge, Global.charSelected) = (2, 5, 1);
        (Global.firstTownStars, Global.secondTownStars, Global.thirdTownStars) = (21, 22, 23);
        // Scores of 100·i + 0.5 check that the fraction survives as a float, and the alternating
        // passed and star values tell neighbouring records apart.
        for (int i = 0; i < 30; i++) Global.levelsProgressList[i] = new LevelProgress { IsLevelPassed = i % 2 == 0, highScore = 100 * i + 0.5f, AmountOfStars = i % 4 };
        Global.charsOwned.AddRange(new[] { 2, 1 });
        Restart();
        Assert.Equal("Localization_ru.json", LocalizationManager.Instance.currentLanguage);
        Assert.Equal((11, 4, 13, now), (Global.coins, Global.lives, Global.gems, Global.lockTime));
        Assert.Equal((2, 5, 1), (Global.currentTownProgressing, Global.playerKnowledge, Global.charSelected));
        Assert.Equal((21, 22, 23), (Global.firstTownStars, Global.secondTownStars, Global.thirdTownStars));
        for (int i = 0; i < 30; i++)
            Assert.Equal((i % 2 == 0, 100 * i + 0.5f, i % 4), (Global.levelsProgressList[i].IsLevelPassed, Global.levelsProgressList[i].highScore, Global.levelsProgressList[i].AmountOfStars));
        Assert.Equal(new[] { 0, 2, 1 }, Global.charsOwned);

        Engine.Reset();
        // Writes an older-layout save field by field: a leading 2, the language, coins, lives,
        // gems, lockTime as a decimal string, town progressing, knowledge, selected character, the
        // three town totals, thirty records of passed, score and stars, then 2, 0, 2, which must
        // read back as owned [0, 2].
        using (var w = new BinaryWriter(File.Create(SaveFile)))
        {
            w.Write(2);
            w.Write("Localization_ru.json");
            foreach (int n in new[] { 31, 6, 3 }) w.Write(n);
            w.Write(now.ToString());
            foreach (int n in new[] { 3, 7, 2, 30, 12, 4 }) w.Write(n);
            for (int i = 0; i < 30; i++)
            {
                w.Write(i < 3);
                w.Write(i < 3 ? 5000f * (i + 1) : 0f);
                w.Write(i < 3 ? 3 : 0);
            }
            foreach (int n in new[] { 2, 0, 2 }) w.Write(n);
        }
        Host.Start();
        Assert.Equal("Localization_ru.json", LocalizationManager.Instance.currentLanguage);
        Assert.Equal((31, 6, 3, now), (Global.coins, Global.lives, Global.gems, Global.lockTime));
        Assert.Equal((3, 7, 2), (Global.currentTownProgressing, Global.playerKnowledge, Global.charSelected));
        Assert.Equal((30, 12, 4), (Global.firstTownStars, Global.secondTownStars, Global.thirdTownStars));
        Assert.Equal(30, Global.levelsProgressList.Count);
        // Index 2 was written as passed with 5000 × 3 = 15000 and 3 stars; index 3 onward as not
        // passed.
        Assert.Equal((true, 15000f, 3), (Global.levelsProgressList[2].IsLevelPassed, Global.levelsProgressList[2].highScore, Global.levelsProgressList[2].AmountOfStars));
        Assert.False(Global.levelsProgressList[3].IsLevelPassed);
        Assert.Equal(new[] { 0, 2 }, Global.charsOwned);
    }
}
