/*
 * Exercises the anthology menu. Start registers the Main builder, a bare camera object as the
 * FenvaLix vignette and the real TalveRia builder, then loads Main and runs a tenth of a second.
 * Its optional hook can change the menu manager or PlayerPrefs while Main builds. Launched browses
 * one poster right and presses Return. The tests cover browsing, language, locked dates, loading
 * the vignette on top, the pause menu and its entries, returning, the credits logo and TalveRia's
 * colour grading.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Player;

public class MenuTests
{
    // The menu as the host starts it; a vignette scene stands in for the ones whose builders come later.
    static MenuManager_ma Start(Action<MenuManager_ma> scene = null)
    {
        Engine.Reset(3);
        Engine.RegisterScene("Main", () =>
        {
            Host.MainScene.Build();
            // The hook runs inside the builder once the manager exists and before the engine gives
            // the menu any play time.
            scene?.Invoke(UnityEngine.Object.FindObjectOfType<MenuManager_ma>());
        });
        Engine.RegisterScene("FenvaLix", () => new GameObject("vignette").AddComponent<Camera>());
        Engine.RegisterScene("TalveRia", Host.TalveRiaScene.Build);
        SceneManager.LoadScene("Main");
        Engine.Run(0.1f);
        return UnityEngine.Object.FindObjectOfType<MenuManager_ma>();
    }

    static MenuManager_ma Launched()
    {
        MenuManager_ma menu = Start();
        // Five seconds of right arrow reach the FenvaLix poster, and Return then launches it.
        Key(KeyCode.RightArrow, 5);
        Key(KeyCode.Return, 4);
        return menu;
    }

    [Fact]
    public void ArrowKeysAndASwipeBrowseThePosters()
    {
        Start();
        Assert.Contains("text \"Anthology\"", Seen());

        // The play button fades in over the frames, as the texts do.
        Key(KeyCode.RightArrow, 0);
        bool fading = false;
        // Checks 250 frames, one Step each, for any frame where the cloned play button is seen
        // with an alpha starting "0.", that is, part way through its fade.
        for (int frame = 0; frame < 250; frame++)
        {
            fading |= System.Text.RegularExpressions.Regex.IsMatch(Seen(), @"image PlayButton\(Clone\) sprite play at \(\d+, \d+\) alpha 0\.");
            Engine.Step();
        }
        Assert.True(fading);
        Assert.Contains("text \"FenvaLix\"", Seen());
        Assert.Contains("text \"1/5\"", Seen());

        // A touch at x 1500, moved left in 50-pixel steps to 900 with one step each and then
        // lifted, is a leftward swipe. After five seconds it must turn to the LOCK poster.
        Devices.SetTouch(0, 1500, 500);
        Engine.Step();
        for (int x = 1450; x >= 900; x -= 50)
        {
            Devices.SetTouch(0, x, 500);
            Engine.Step();
        }
        Devices.LiftTouch(0);
        Engine.Run(5);
        Assert.Contains("text \"LOCK\"", Seen());
        Assert.DoesNotContain("text \"FenvaLix\"", Seen());
    }

    [Fact]
    public void PostersSpeakTheSavedLanguage()
    {
        // The language is saved during the Main build, so the posters show Italian from the first
        // frame.
        Start(menu => PlayerPrefs.SetInt("CurrentLanguage_ma", (int)SystemLanguage.Italian));
        Assert.Contains("text \"Antologia\"", Seen());
        Key(KeyCode.RightArrow, 5);
        Assert.Contains("text \"del gruppo FenvaLix\"", Seen());
    }

    [Fact]
    public void PlayLoadsTheVignetteOnTopOfTheMenu()
    {
        MenuManager_ma menu = Launched();
        Assert.Equal("FenvaLix", SceneManager.GetActiveScene().name);
        // The vignette loads on top of Main as the active scene of two, and the menu camera's
        // AudioListener is disabled.
        Assert.Equal(2, SceneManager.sceneCount);
        Assert.False(GameObject.Find("MenuCamera").GetComponent<AudioListener>().enabled);
        Assert.Contains("image PauseButton sprite pause", Seen());
        Engine.Run(5);
        Assert.DoesNotContain("image WhiteBackground", Seen());
    }

    [Fact]
    public void ALockedVignetteShowsItsDateAndDoesNotLoad()
    {
        // A far-future unlock date locks FenvaLix. Its poster shows the coming date and no play
        // button, and Return leaves Main as the only scene.
        Start(menu => menu.unlockInfo[(int)VignetteIdEnum.FenvaLix].unlockTime = "2999-06-02");
        Key(KeyCode.RightArrow, 5);
        Assert.Contains("text \"Coming June 2nd\"", Seen());
        Assert.DoesNotContain("PlayButton", Seen());

        Key(KeyCode.Return, 4);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Equal(1, SceneManager.sceneCount);
    }

    [Fact]
    public void EscapePausesAndResumeGoesOn()
    {
        MenuManager_ma menu = Launched();
        // Escape must set the static pause flag, stop time, pause the audio listener and list
        // every pause entry.
        Key(KeyCode.Escape, 0.1f);
        Assert.True(MenuManager_ma.isPaused);
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        string seen = Seen();
        foreach (string entry in new[] { "Menu", "Resume", "Language: English", "Audio on", "Back to the posters", "Credits", "Website", "Drag the cords, handles and strings with a finger or the mouse." })
            Assert.Contains("text \"" + entry + "\"", seen);

        // Resume must undo all three and remove the pause texts.
        Click(menu.resumeButton);
        Assert.False(MenuManager_ma.isPaused);
        Assert.Equal(1, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.DoesNotContain("text \"Resume\"", Seen());
    }

    [Fact]
    public void PauseEntriesSwitchAudioShowCreditsAndOpenTheWebsite()
    {
        MenuManager_ma menu = Launched();
        Click(menu.pauseButton);
        Click(menu.audioButton);
        // The audio entry mutes through the listener's global volume and relabels itself.
        Assert.Equal(0, AudioListener.volume);
        Assert.Contains("text \"Audio off\"", Seen());

        Click(menu.creditsButton);
        Assert.Contains("text \"FenvaLix: design, code, sounds and drawings by the FenvaLix team.\"", Seen());

        // The website entry is checked through its open-url line in the engine log.
        Click(menu.websiteButton);
        Assert.Contains("[open-url] http://www.museum.example/fenvalix/", Engine.Log);
    }

    [Fact]
    public void ReturnUnloadsTheVignetteAndBringsThePostersBack()
    {
        MenuManager_ma menu = Launched();
        // A time scale of 0.5 set before pausing must come back as exactly 1 after Return.
        Time.timeScale = 0.5f;
        Key(KeyCode.Escape, 0.1f);
        Click(menu.returnButton);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find("vignette"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(MenuManager_ma.isPaused);
        Assert.True(GameObject.Find("MenuCamera").GetComponent<AudioListener>().enabled);

        // Eight seconds later the posters must be back on FenvaLix with its cloned play button.
        Engine.Run(8);
        Assert.Contains("text \"FenvaLix\"", Seen());
        Assert.Contains("image PlayButton(Clone) sprite play", Seen());
    }

    [Fact]
    public void LanguageSwitchIsSavedAndRetextsThePosters()
    {
        MenuManager_ma menu = Launched();
        Click(menu.pauseButton);
        // One press switches English to Italian, saves it and retexts the pause menu at once. The
        // posters show the new language after returning.
        Click(menu.languageButton);
        Assert.Equal((int)SystemLanguage.Italian, PlayerPrefs.GetInt("CurrentLanguage_ma"));
        Assert.Contains("text \"Riprendi\"", Seen());

        Click(menu.returnButton);
        Engine.Run(8);
        Assert.Contains("text \"del gruppo FenvaLix\"", Seen());
    }

    [Fact]
    public void TappingTheCreditsLogoOpensTheMuseumSite()
    {
        Start();
        // Left arrow goes to the credits poster. Of the logo images, the one whose centre lies
        // between 0 and 1920 horizontally is the one on screen.
        Key(KeyCode.LeftArrow, 5);
        Image logo = UnityEngine.Object.FindObjectsOfType<Image>().First(i => i.name == "LogoLanbevia" && Centre(i).x > 0 && Centre(i).x < 1920);
        Vector2 at = Centre(logo);
        Devices.SetTouch(0, at.x, at.y);
        Engine.Step();
        Devices.LiftTouch(0);
        Engine.Step();
        // A touch down and up on the logo must log its open-url line.
        Assert.Contains("[open-url] http://www.museum.example/en/", Engine.Log);
    }

    [Fact]
    public void TalveRiaGradesColourOnlyAtHighQuality()
    {
        // HIGH quality is set while Main builds. Four right arrows reach TalveRia, and Return
        // launches it, whose camera must blend colour at 0.2.
        Start(menu => menu.quality = Quality_ma.HIGH);
        for (int poster = 0; poster < 4; poster++)
            Key(KeyCode.RightArrow, 0.1f);
        Key(KeyCode.Return, 5);
        Assert.Equal(0.2f, GameObject.Find("talveRia Camera").GetComponent<AmplifyColorEffect>().BlendAmount);
    }
}
