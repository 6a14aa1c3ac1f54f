/*
 * Drives the level select screen through the host's named commands and checks the state that shows
 * on its objects. Each test first writes progress, lives or star totals into the global manager,
 * then opens level select, so the screen builds from those values. Timed changes are checked from
 * both sides: one assertion before a wait and one after it. A reply that starts with "(" marks a
 * command that did not take effect.
 */
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests : GameTest
{
    /// <summary>
    /// Writes the progress entry for a 1-based level: Pass(11, 3) writes index 10 as passed, with
    /// three stars and the given record.
    /// </summary>
    static void Pass(int level, int stars, float record = 0)
    {
        LevelProgress p = Global.levelsProgressList[level - 1];
        (p.IsLevelPassed, p.AmountOfStars, p.highScore) = (true, stars, record);
    }

    static bool Shown(string name) { return Find(name).activeSelf; }

    static string LevelName { get { return Get<Text>("LevelNameLabel").text; } }

    /// <summary>
    /// PassLevelsBefore(11) passes levels 1 to 10. Level 13 opens because level 12 is passed, and
    /// level 14 stays shut because level 13 is not. Lives of 7 read "7/10", and the ad panel is
    /// shown.
    /// </summary>
    [Fact]
    public void StartShowsStarsLocksTheLevelAfterAnUnpassedOneAndOffersLives()
    {
        PassLevelsBefore(11);
        Pass(11, 3);
        Pass(12, 1);
        Global.lives = 7;
        Global.currentTownProgressing = 2;
        ToLevelSelect();
        // The carousel starts on the town stored in currentTownProgressing rather than on the
        // first town.
        Assert.Equal(2, LevelSelectManager.Instance.currentTown);
        Do("Town2 OnMouseUpAsButton");
        Assert.True(Shown("LevelButton11/Star3") && Shown("LevelButton12/Star1"));
        Assert.False(Shown("LevelButton12/Star2"));
        Assert.True(Get<Button>("LevelButton13").interactable);
        Assert.False(Shown("LevelButton13/Lock"));
        Assert.False(Get<Button>("LevelButton14").interactable);
        Assert.True(Find("LevelButton14").transform.GetChild(7).gameObject.activeSelf);
        Assert.Equal("7/10", Get<Text>("LivesLabel").text);
        Assert.True(Shown("AdPanel"));
    }

    /// <summary>
    /// Only the level just before decides whether a level opens. Level 4 opens after the passed
    /// level 3 even though level 2 is unpassed, while level 3 stays locked.
    /// </summary>
    [Fact]
    public void EveryLevelAfterAnUnpassedOneIsLockedEvenAfterAGap()
    {
        Pass(1, 1);
        Pass(3, 1);
        ToLevelSelect();
        Assert.True(Get<Button>("LevelButton2").interactable);
        Assert.False(Get<Button>("LevelButton3").interactable);
        Assert.True(Shown("LevelButton3/Lock"));
        Assert.True(Get<Button>("LevelButton4").interactable);
        Assert.False(Get<Button>("LevelButton5").interactable);
    }

    /// <summary>
    /// A swipe of -200 moves the carousel one town forward. The centred town grows to about 1.5
    /// times its size, and the star label reads the stored town total out of 30.
    /// </summary>
    [Fact]
    public void SwipesMoveTheCarouselAndTheThirdTownIsComingSoon()
    {
        Global.secondTownStars = 12;
        ToLevelSelect();
        Do("swipe -200", "wait 1");
        Assert.Equal(2, LevelSelectManager.Instance.currentTown);
        Assert.InRange(Find("TownSelectObject").transform.position.x, -10f, -5f);
        Assert.InRange(Find("Town2").transform.localScale.x, 1.45f, 1.5f);
        Assert.InRange(Find("Town1").transform.localScale.x, 1f, 1.05f);
        Assert.Equal("12/30", Get<Text>("AmountOfStarsLabel").text);
        // The coming-soon panel for the third town appears between 0.9 and 1.1 s after arriving
        // there.
        Do("swipe -200", "wait 0.9");
        Assert.False(Shown("ComingSoonPanel"));
        Do("wait 0.2");
        Assert.True(Shown("ComingSoonPanel"));
        // The back, forward, back swipes end on town 2. Leaving town 3 hides the panel again.
        Do("swipe 200", "swipe -200", "swipe 200", "wait 1.1");
        Assert.Equal(2, LevelSelectManager.Instance.currentTown);
        Assert.False(Shown("ComingSoonPanel"));
        Do("swipe -200", "wait 1.1", "Town3 OnMouseUpAsButton", "LevelSelectManager PreviousTown", "LevelSelectManager PreviousTown", "LevelSelectManager GoBackToTownList");
        Assert.Equal(1, LevelSelectManager.Instance.currentTown);
        Assert.False(Shown("ComingSoonPanel"));
    }

    /// <summary>
    /// Tapping a town that is not the current one (town 2 while town 1 is current) does not open
    /// its levels. On the first town the previous button is disabled.
    /// </summary>
    [Fact]
    public void TapOnTheCurrentTownOpensItsLevelsAndTheTownButtonsBrowse()
    {
        ToLevelSelect();
        Do("Town2 OnMouseUpAsButton");
        Assert.False(Shown("LevelSelectCanvas"));
        Do("Town1 OnMouseUpAsButton");
        Assert.True(Find("City1").activeInHierarchy);
        Assert.False(Shown("TownSelectCanvas"));
        Assert.False(Get<Button>("PreviousTownButton").interactable);
        Do("LevelSelectManager NextTown");
        Assert.True(Shown("City2") && !Shown("City1"));
        Do("LevelSelectManager PreviousTown");
        Assert.True(Shown("City1") && !Shown("City2"));
        Do("LevelSelectManager GoBackToTownList");
        Assert.True(Shown("TownSelectCanvas"));
        Assert.False(Shown("LevelSelectCanvas") || Shown("City1"));
    }

    /// <summary>
    /// Level 10 is stored with two stars and a record of 123. Stepping to level 11 crosses into
    /// town 2, so City2 replaces City1. Level 11 is unpassed, so it has no highscore panel.
    /// </summary>
    [Fact]
    public void LevelPanelShowsTheLevelAndBrowsesAcrossTowns()
    {
        PassLevelsBefore(11);
        Pass(10, 2, 123);
        ToLevelSelect();
        Do("Town1 OnMouseUpAsButton", "LevelButton10 Clicked");
        Assert.True(Shown("LevelPanel"));
        Assert.Equal("Level 10", LevelName);
        Assert.Equal("123", Get<Text>("RecordLabel").text);
        Assert.True(Shown("SecondStar") && !Shown("ThirdStar"));
        Do("LevelSelectManager NextLevel");
        Assert.Equal("Level 11", LevelName);
        Assert.True(Shown("City2") && !Shown("City1"));
        Assert.False(Shown("HighscorePanel"));
        Do("LevelSelectManager PreviousLevel");
        Assert.Equal("Level 10", LevelName);
        Assert.True(Shown("City1") && !Shown("City2"));
        Do("LevelSelectManager GoBackToLevelSelect");
        Assert.False(Shown("LevelPanel"));
    }

    /// <summary>
    /// With no lives the play button is disabled and Play is refused. playerKnowledge set to 1
    /// skips the intro, so the scene goes straight to Level_1 with the game music.
    /// </summary>
    [Fact]
    public void PlayIsRefusedWithoutLivesElseStartsTheLevelWithGameMusic()
    {
        Global.lives = 0;
        Global.playerKnowledge = 1;
        ToLevelSelect();
        Do("Town1 OnMouseUpAsButton", "LevelButton1 Clicked");
        Assert.False(Get<Button>("PlayButton").interactable);
        Assert.StartsWith("(", Do("LevelSelectManager Play"));
        Global.lives = 1;
        Do("LevelButton1 Clicked", "LevelSelectManager Play", "wait 1.2");
        Assert.Equal("Level_1", Scene);
        Assert.Equal("GameMusic", SoundManager.Instance.musicSource.clip.name);
    }

    /// <summary>
    /// With the default player knowledge, level 1 passes through the Intro scene for between 1.2
    /// and 2.4 s before loading Level_1.
    /// </summary>
    [Fact]
    public void LevelOneGoesThroughTheIntroUntilATipIsSeen()
    {
        ToLevelSelect();
        Do("Town1 OnMouseUpAsButton", "LevelButton1 Clicked", "LevelSelectManager Play", "wait 1.2");
        Assert.Equal("Intro", Scene);
        Do("wait 1.2");
        Assert.Equal("Level_1", Scene);
        Assert.Same(SoundManager.Instance.gameMusic, SoundManager.Instance.musicSource.clip);
    }

    /// <summary>
    /// An ad adds three lives but caps them at ten, so 8 becomes 10 rather than 11. The offer is
    /// hidden once it is used.
    /// </summary>
    [Fact]
    public void AnAdGivesThreeLivesUpToTenAndHidesTheOffer()
    {
        Global.lives = 8;
        Assert.Contains("AdPanel shown", ToLevelSelect());
        Do("LevelSelectManager GetMoreLives", "wait 1.1");
        Assert.Equal(10, Global.lives);
        Assert.Equal("10/10", Get<Text>("LivesLabel").text);
        Assert.False(Shown("AdPanel"));
    }

    /// <summary>
    /// The shop loads over LevelSelect without replacing the scene. Going back to the menu unloads
    /// it and prints the menu's lives label, which reads 10/10 in a fresh world.
    /// </summary>
    [Fact]
    public void ShopOpensOverLevelSelectAndBackGoesToTheMenu()
    {
        ToLevelSelect();
        Do("LevelSelectManager OpenShop");
        Assert.NotNull(Find("ShopCanvas"));
        Assert.Equal("LevelSelect", Scene);
        Assert.True(Shown("TownSelectCanvas"));
        Assert.Contains("LivesLabel: 10/10", Do("LevelSelectManager GoBackToMenu"));
        Assert.Equal("Menu", Scene);
        Assert.Null(Find("ShopCanvas"));
        Assert.Equal("10/10", Get<Text>("LivesLabel").text);
    }

    /// <summary>
    /// PassLevelsBefore(31) passes every level up to 30. Two swipes reach town 3, whose last level
    /// is 30, so Next is disabled there. Next is enabled on level 29 and disabled again on
    /// returning to 30.
    /// </summary>
    [Fact]
    public void NextIsDisabledOnThePassedLastLevel()
    {
        PassLevelsBefore(31);
        ToLevelSelect();
        Do("swipe -200", "swipe -200", "Town3 OnMouseUpAsButton", "LevelButton30 Clicked");
        Assert.False(Get<Button>("NextLevelBtn").interactable);
        Do("LevelSelectManager PreviousLevel");
        Assert.True(Get<Button>("NextLevelBtn").interactable);
        Do("LevelSelectManager NextLevel");
        Assert.Equal("Level 30", LevelName);
        Assert.False(Get<Button>("NextLevelBtn").interactable);
    }

    /// <summary>
    /// Level 2 is passed with zero stars. Opening it after the three-star level 1, and again after
    /// stepping away and back, must show no first star. This proves that star icons from an earlier
    /// panel are not carried over.
    /// </summary>
    [Fact]
    public void PanelOfAnotherLevelResetsPreviousAndShowsNoStarsForZero()
    {
        Pass(1, 3);
        Pass(2, 0);
        ToLevelSelect();
        Do("Town1 OnMouseUpAsButton", "LevelButton1 Clicked");
        Assert.False(Get<Button>("PreviousLevelBtn").interactable);
        Assert.True(Shown("ThirdStar"));
        Do("LevelSelectManager GoBackToLevelSelect", "LevelButton2 Clicked");
        Assert.Equal("Level 2", LevelName);
        Assert.True(Get<Button>("PreviousLevelBtn").interactable);
        Assert.False(Shown("FirstStar"));
        Do("LevelSelectManager PreviousLevel", "LevelSelectManager NextLevel");
        Assert.Equal("Level 2", LevelName);
        Assert.False(Shown("FirstStar"));
    }
}
