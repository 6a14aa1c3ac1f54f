/*
 * Exercises the main menu: each test drives the game with Do command strings (an object and method
 * with an optional argument, or a wait) and then checks named UI objects or Global state.
 * Settings, language and lives are checked again after Restart to show they are kept, and the
 * lives tests shift Global.lockTime back instead of waiting real minutes.
 */
using System.IO;
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Ten minutes in DateTime ticks (600 s × 10,000,000 = 6,000,000,000), the unit Global.lockTime
    /// is kept in, so subtracting it makes exactly one refill interval look elapsed.
    /// </summary>
    static readonly long Minutes10 = System.TimeSpan.FromMinutes(10).Ticks;

    static float Mixer(string name)
    {
        SoundManager.Instance.masterMixer.GetFloat(name, out float value);
        return value;
    }

    [Fact]
    public void StartShowsLivesCoinsAndGemsAndMakesTheSave()
    {
        Assert.Equal("Menu", Scene);
        Assert.Equal("10/10", Get<Text>("LivesLabel").text);
        Assert.Equal("0", Get<Text>("CoinsLabel").text);
        Assert.Equal("0", Get<Text>("GemsLabel").text);
        Assert.True(System.IO.File.Exists(SaveFile));
    }

    [Fact]
    public void InfoAndSettingsPanelsShowAndHideWithTheBlackout()
    {
        Do("MenuManager OpenInfo");
        Assert.True(Find("InfoPanel").activeSelf && Find("Blackout").activeSelf);
        Do("MenuManager CloseInfo");
        Assert.False(Find("InfoPanel").activeSelf || Find("Blackout").activeSelf);
        Do("MenuManager OpenSettings");
        Assert.True(Find("SettingsPanel").activeSelf && Find("Blackout").activeSelf);
        Do("MenuManager CloseSettings");
        Assert.False(Find("SettingsPanel").activeSelf || Find("Blackout").activeSelf);
    }

    [Fact]
    public void VolumesGoToTheMixerAndAreKeptForTheNextStart()
    {
        // SetPlayerPrefs stores the slider values; the Restart below checks that both the sliders
        // and the mixer come back from them.
        Do("MenuManager OpenSettings", "MenuManager SetMasterVol -5", "MenuManager SetMusicVol -15", "MenuManager SetPlayerPrefs");
        Assert.Equal((-5f, -15f), (Mixer("MasterVol"), Mixer("MusicVol")));
        Restart();
        Assert.Equal((-5f, -15f), (Get<Slider>("MasterSlider").value, Get<Slider>("MusicSlider").value));
        Assert.Equal((-5f, -15f), (Mixer("MasterVol"), Mixer("MusicVol")));
        // In a level, GameManager has its own volume controls: its slider starts from the stored
        // master value, and its setters write the mixer and the musicLvl preference as the menu's
        // do.
        PlayLevel(2);
        Assert.Equal(-5f, Get<Slider>("MasterSlider").value);
        Do("GameManager SetMasterVol 3", "GameManager SetMusicVol 4", "GameManager SetPlayerPrefs");
        Assert.Equal((3f, 4f), (Mixer("MasterVol"), Mixer("MusicVol")));
        Assert.Equal(4f, UnityEngine.PlayerPrefs.GetFloat("musicLvl"));
    }

    [Fact]
    public void SwitchingToRussianRewritesEveryLabelAndIsKept()
    {
        // Without its argument, Do returns a notice rather than calling the method.
        Assert.StartsWith("(SelectLanguage takes a value)", Do("MenuManager SelectLanguage"));
        Do("MenuManager SelectLanguage Localization_ru.json", "MenuManager SwitchLanguage");
        // The order of lablesToRefresh fixes which expected string each label must show.
        Text[] labels = MenuManager.Instance.lablesToRefresh.Select(l => l.GetComponent<Text>()).ToArray();
        Assert.Equal(new[] { "Играть", "Магазин", "Об игре", "Настройки" }, labels.Select(t => t.text));
        Assert.All(labels, t => Assert.Equal("troika", t.font.name));
        Restart();
        Assert.Equal("Играть", Get<Text>("PlayLabel").text);
        Assert.Equal("troika", Get<Text>("PlayLabel").font.name);
    }

    [Fact]
    public void UnknownKeyReadsNotFound()
    {
        LocalizedText label = Get<LocalizedText>("PlayLabel");
        label.key = "no_such_key";
        label.SetText();
        Assert.Equal("Localized text not found", Get<Text>("PlayLabel").text);
    }

    [Fact]
    public void GoToUrlOpensTheAddress()
    {
        // The open-URL call shows up as an "[open]" console line, so output is captured; the
        // finally restores the writer even if Do throws.
        TextWriter was = System.Console.Out;
        var output = new StringWriter();
        System.Console.SetOut(output);
        try { Do("MenuManager OpenInfo", "MenuManager GoToURL https://example.com/game"); }
        finally { System.Console.SetOut(was); }
        Assert.Contains("[open] https://example.com/game", output.ToString());
    }

    [Fact]
    public void SpentLivesComeBackOneEveryTenMinutesWithTheWaitShownInTheMenuAndLevelSelect()
    {
        Global.useLife();
        Global.useLife();
        Do("wait 0.1");
        Assert.Equal("8/10", Get<Text>("LivesLabel").text);
        Assert.StartsWith("00:09:", Get<Text>("TimeRemainingLabel").text);
        ToLevelSelect();
        // Moving lockTime back one interval makes one life due; the countdown reading 00:09 again
        // shows the timer restarts for the next missing life.
        Global.lockTime -= Minutes10;
        Do("wait 0.1");
        Assert.Equal("9/10", Get<Text>("LivesLabel").text);
        Assert.StartsWith("00:09:", Get<Text>("TimeRemainingLabel").text);
        Global.lockTime -= Minutes10;
        Do("wait 0.1");
        Assert.Equal("10/10", Get<Text>("LivesLabel").text);
        Assert.False(Find("TimeRemainingLabel").activeSelf);
    }

    [Fact]
    public void LivesAreCaughtUpAfterTimeAwayButNeverAboveTen()
    {
        // Worked case: 7 lives and lockTime 25 minutes ago. Two whole intervals give 9 lives, and
        // lockTime advances by exactly those 20 minutes to 5 minutes ago, keeping the partial
        // interval.
        long now = System.DateTime.Now.Ticks;
        Global.lives = 7;
        Global.lockTime = now - 25 * Minutes10 / 10;
        Do("wait 0.02");
        Assert.Equal(9, Global.lives);
        Assert.Equal(now - Minutes10 / 2, Global.lockTime);
        // 100 minutes away would be worth ten lives, but the count stops at 10 and lockTime
        // becomes 0.
        Global.lockTime = now - 10 * Minutes10;
        Do("wait 0.02");
        Assert.Equal(10, Global.lives);
        Assert.Equal(0, Global.lockTime);
    }

    [Fact]
    public void GoToLevelSelectFadesIntoLevelSelect()
    {
        // At 0.5 s the fader is over the still-loaded Menu; LevelSelect is loaded by 1.2 s and the
        // fader is gone by 2.4 s.
        Do("MenuManager GoToLevelSelect", "wait 0.5");
        Assert.Equal("Menu", Scene);
        Assert.NotNull(Find("Fader"));
        Do("wait 0.7");
        Assert.Equal("LevelSelect", Scene);
        Do("wait 1.2");
        Assert.Null(Find("Fader"));
    }
}
