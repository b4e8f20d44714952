// The options screen, the language list, the quality level, the screen-shape scaling and the tutorial pages.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    /// <summary>
    /// Gives n copies of one command for Game.Do; for example, Times(3, "press x") presses x three
    /// times.
    /// </summary>
    static string[] Times(int n, string command) => Enumerable.Repeat(command, n).ToArray();

    [Fact]
    public void TheCheckboxesChangeTheirSettingsAndTheChangesSurviveARestart()
    {
        using var game = new Game();
        // The analytics notice is shown at the first start, while usage sharing is on.
        Assert.True(game.Shows("analytics_android"));
        game.Do("wait 1", "press optionsBtn");
        Assert.Equal("[tick]", game.Text("soundTick"));
        // Each checkbox flips its setting: sound off sets the volume to 0, tilt steering goes off,
        // and usage sharing off opts out of analytics. An unticked box has no tick text, so
        // game.Text returns null for it.
        game.Do("press soundCheckbox", "press tiltSteeringCheckbox", "press usageSharingCheckbox");
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Game.Manager.tiltSteering);
        Assert.True(Analytics.userOptOut);
        Assert.Null(game.Text("soundTick"));
        game.Do("press optionsBackBtn");
        Assert.True(game.Shows("singlePlayerBtn"));

        // All three settings come back after the restart, and while the player is opted out the
        // analytics notice stays hidden.
        game.Restart();
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Game.Manager.tiltSteering);
        Assert.False(game.Shows("analytics_android"));
        game.Do("wait 1", "press optionsBtn");
        Assert.Null(game.Text("soundTick"));
        Assert.Null(game.Text("tiltSteeringTick"));
        Assert.Null(game.Text("usageSharingTick"));

        // Sound comes back at once. The opt-out is lifted and the notice returns after the next
        // restart.
        game.Do("press soundCheckbox", "press usageSharingCheckbox", "press optionsBackBtn");
        Assert.Equal(1f, AudioListener.volume);
        game.Restart();
        Assert.False(Analytics.userOptOut);
        Assert.True(game.Shows("analytics_android"));
    }

    [Fact]
    public void SensitivityStopsAt150And50AndSurvivesARestart()
    {
        using var game = new Game();
        game.Do("wait 1", "press optionsBtn");
        Assert.Equal("100%", game.Text("sensitivityLabel"));
        // Each press moves the value by 1 %. Sixty presses from 100 would reach 160 but stop at
        // 150, and one minus gives 149. A hundred and twenty minus presses would go below 50 but
        // stop there, and 50 % is stored as 0.5.
        game.Do(Times(60, "press sensitivityPlusBtn"));
        Assert.Equal("150%", game.Text("sensitivityLabel"));
        game.Do("press sensitivityMinusBtn");
        Assert.Equal("149%", game.Text("sensitivityLabel"));
        game.Do(Times(120, "press sensitivityMinusBtn"));
        Assert.Equal("50%", game.Text("sensitivityLabel"));
        Assert.Equal(0.5f, Game.Manager.SteeringSensitivity);
        game.Do("press optionsBackBtn");

        game.Restart();
        game.Do("wait 1", "press optionsBtn");
        Assert.Equal("50%", game.Text("sensitivityLabel"));
    }

    /// The pedal pressure stepped up on the options screen, then a race: the throttle and the burnout bar after 2 s of the pedal.
    static (float, string) RaceAfterPressureSteps(Game game, int steps)
    {
        game.Do("press optionsBtn");
        game.Do(Times(steps, "press pedalPressurePlusCol"));
        game.Do("press optionsBackBtn");
        game.StartRace();
        game.Do("press tapToContinueBtn", "until gasPedal 5", "gas on", "wait 2");
        float throttle = Game.Manager.player.controller.throttle;
        string burnout = game.Text("burnoutPercent");
        game.Do("gas off", "until " + game.Green + " 30", "gas on", "wait 15", "gas off");
        game.Do("press tapToContinueBtn", "wait 1", "press backBtn", "press leaveBtn", "wait 2");
        return (throttle, burnout);
    }

    [Fact]
    public void ThePedalFollowsTheFingersPressureTimesTheSettingOnlyOnAPhoneWithTouchPressure()
    {
        using (var game = new Game())
        {
            // Without touch pressure from the device, the plus press shows OFF, the saved percent
            // stays at 50, and the pedal gives full throttle.
            game.Do("wait 1", "press optionsBtn", "press pedalPressurePlusCol");
            Assert.Equal("OFF", game.Text("pedalPressurePercentLabel"));
            Assert.Equal(50, UIManager.Instance.optionsMenu.touchPressurePercent);
            game.Do("press optionsBackBtn");
            game.StartRace();
            game.Do("press tapToContinueBtn", "until gasPedal 5", "gas on", "wait 0.5");
            Assert.Equal(1f, Game.Manager.player.controller.throttle);
        }

        // TOUCH_PRESSURE makes every touch read as a pressure of 0.2. Three calls on the same Game
        // trace the setting: at the default 50 % the throttle is 0.7 and the burnout reads 113 %;
        // fifty more steps reach 100 %, where the throttle is 0.2 and the burnout 50 %; one step
        // past 100 % turns the setting OFF, with full throttle and 125 %.
        Environment.SetEnvironmentVariable("TOUCH_PRESSURE", "0.2");
        try
        {
            using var game = new Game();
            game.Do("wait 1");
            (float throttle, string burnout) half = RaceAfterPressureSteps(game, 0);
            Assert.Equal(0.7f, half.throttle, 3);
            Assert.Equal("113%", half.burnout);
            (float throttle, string burnout) full = RaceAfterPressureSteps(game, 50);
            Assert.Equal(0.2f, full.throttle, 3);
            Assert.Equal("50%", full.burnout);
            (float throttle, string burnout) off = RaceAfterPressureSteps(game, 1);
            Assert.Equal(1f, off.throttle);
            Assert.Equal("125%", off.burnout);

            game.Do("press optionsBtn");
            Assert.Equal("OFF", game.Text("pedalPressurePercentLabel"));
            game.Do("press pedalPressureMinusCol");
            // From OFF, one minus press goes back to 100 %.
            Assert.Equal("100%", game.Text("pedalPressurePercentLabel"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("TOUCH_PRESSURE", null);
        }
    }

    [Fact]
    public void AChosenLanguageIsCurrentAfterARestartAndASavedQualityLevelIsSetAtStart()
    {
        using var game = new Game();
        game.Do("wait 1", "press optionsBtn", "wait 0.1");
        // The language list has three entries. Selecting a name that is not in it returns an error
        // line, and selecting with no name returns a prompt; in both cases the label stays on
        // English.
        Assert.Equal(new[] { "English", "Deutsch", "Francais" }, UnityEngine.Object.FindObjectOfType<UIPopupList>().items);
        Assert.Equal("English", game.Text("languageLabel"));
        Assert.Equal("no item Klingon in languageList\n", game.Do("select languageList Klingon"));
        Assert.Equal("select LIST ITEM\n", game.Do("select languageList"));
        Assert.Equal("English", game.Text("languageLabel"));
        game.Do("select languageList Deutsch", "press optionsBackBtn");
        Assert.Equal("Deutsch", Localization.instance.currentLanguage);
        // Quality level 3 is in use at this point. Saving 1 directly under qualityLevel makes the
        // next start apply it.
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        PlayerPrefs.SetInt("qualityLevel", 1);

        game.Restart();
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        game.Do("wait 1", "press optionsBtn", "wait 0.1");
        Assert.Equal("Deutsch", Localization.instance.currentLanguage);
        Assert.Equal("Deutsch", game.Text("languageLabel"));
    }

    [Fact]
    public void TheOptionsScreenIsScaledForTheScreensShape()
    {
        // Screen shape sets the scale: 1280x720 (about 1.78 wide to 1 high) gives 1, 960x640 (1.5)
        // gives 0.9, and 1024x768 (about 1.33) gives 0.8. SCREEN_SIZE is read when a Game starts,
        // so each size gets its own Game.
        foreach ((string size, float scale) in new[] { ("1280x720", 1f), ("960x640", 0.9f), ("1024x768", 0.8f) })
        {
            Environment.SetEnvironmentVariable("SCREEN_SIZE", size);
            try
            {
                using var game = new Game();
                game.Do("wait 1", "press optionsBtn", "wait 0.1");
                Assert.Equal(Vector3.one * scale, UIManager.Instance.optionsMenu.transform.localScale);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SCREEN_SIZE", null);
            }
        }
    }

    [Fact]
    public void TheTutorialPagesStepFromAToBOnTheFirstRaceAndComeBackOnlyFromTheOptions()
    {
        using var game = new Game();
        game.StartRace();
        Assert.True(game.Shows("tutorialA"));
        // Page A's button goes on to page B, and page B's button closes the tutorial.
        game.Do("press tutorialABtn");
        Assert.False(game.Shows("tutorialA"));
        Assert.True(game.Shows("tutorialB"));
        game.Do("press tutorialBBtn");
        Assert.False(game.Shows("tutorialB"));

        // A second race started from the menu does not show the pages, even though the first race
        // was never run.
        game.Do("press backBtn", "press leaveBtn", "wait 2");
        game.StartRace();
        Assert.False(game.Shows("tutorialA"));

        // A race run is no longer the first: the pages stay away after a restart too.
        game.Race();
        game.Restart();
        game.StartRace();
        Assert.False(game.Shows("tutorialA"));

        // The tutorial box in the options is unticked by now. Ticking it brings the pages back at
        // the next race.
        game.Do("press backBtn", "press leaveBtn", "wait 2", "press optionsBtn");
        Assert.Null(game.Text("tutorialTick"));
        game.Do("press tutorialCheckbox", "press optionsBackBtn");
        game.StartRace();
        Assert.True(game.Shows("tutorialA"));
    }
}
