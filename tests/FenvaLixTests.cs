using System.Linq;
using FenvaLix;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Player;

public class FenvaLixTests
{
    // The FenvaLix scene as the host builds it, entering the given round first; the menu stays scene 0.
    static ObjectFSM Start(string round, bool fromMenu = false)
    {
        // Reset clears the previous test's engine state before the scene builders are registered
        // again.
        Engine.Reset(11);
        Engine.RegisterScene("Main", Host.MainScene.Build);
        Engine.RegisterScene("FenvaLix", () =>
        {
            Host.FenvaLixScene.Build();
            ObjectFSM rounds = Object.FindObjectOfType<ObjectFSM>();
            // The start state is swapped inside the builder, after the scene's objects exist and
            // before the run below gives the machine any time. A round name with no matching child
            // makes Find return null, and the GetComponent call then throws.
            rounds.startState = rounds.transform.Find(round).GetComponent<SubSceneState>();
        });
        // With fromMenu, Main loads instead, and the FenvaLix builder runs only once the menu
        // loads that scene, as the Rocket test does with Return.
        SceneManager.LoadScene(fromMenu ? "Main" : "FenvaLix");
        Engine.Run(0.1f);
        return Object.FindObjectOfType<ObjectFSM>();
    }

    /// <summary>
    /// The z depth is dropped, leaving the pixel position where a drag or touch can land on the
    /// component.
    /// </summary>
    static Vector2 OnScreen(Component c) { return Game.mainCamera.WorldToScreenPoint(c.transform.position); }

    static void Pull(CordHandle handle)
    {
        // Drags 80 pixels straight down over 0.3 seconds, then gives half a second of play before
        // the next pull.
        Drag(OnScreen(handle), OnScreen(handle) + new Vector2(0, -80), 0.3f);
        Engine.Run(0.5f);
    }

    [Fact]
    public void PullingTheSwitchShowsTheTitleThenTheCreditsThenBreaksIt()
    {
        ObjectFSM rounds = Start("Switch");
        SceneSwitch round = Object.FindObjectOfType<SceneSwitch>();
        Engine.Run(4);
        // After four seconds in the round, the first pull must show the title sprite. Eleven more
        // pulls (twelve in all) and three seconds of play must leave the machine in Cup.
        Pull(round.handle);
        Assert.Contains("sprite Title", Seen());
        for (int pull = 1; pull < 12; pull++)
            Pull(round.handle);
        Engine.Run(3);
        Assert.Equal("Cup", rounds.currentState.name);
    }

    [Fact]
    public void PullsDropBallsIntoTheCupUntilTheyRollAway()
    {
        ObjectFSM rounds = Start("Cup");
        SceneCup round = Object.FindObjectOfType<SceneCup>();
        Engine.Run(5);
        // Ten pulls. The count below takes a ball when it lies inside the cup's collider or
        // anywhere above y = -0.8, and expects eleven.
        for (int pull = 0; pull < 10; pull++)
            Pull(round.handle);
        Ball[] balls = Object.FindObjectsOfType<Ball>();
        Collider2D inside = round.shadowFix.GetComponent<Collider2D>();
        Assert.Equal(11, balls.Count(b => inside.OverlapPoint(b.transform.position) || b.transform.position.y > -0.8f));
        // The lowest ball by y inside the cup must have its first shadow's alpha under 0.01, that
        // is, hidden.
        Ball bottom = balls.Where(b => inside.OverlapPoint(b.transform.position)).OrderBy(b => b.transform.position.y).First();
        Assert.True(bottom.shadows[0].alpha < 0.01f, "the cup hides the shadow of the ball at its bottom");
        Pull(round.handle);
        Engine.Run(1);
        // One pull and one second later, a ball more than 0.3 away from x = 0.5 and above y = -0.8
        // counts as rolling. Its shadow must sit within 0.05 of the point straight below it on
        // that line.
        Ball rolling = Object.FindObjectsOfType<Ball>().First(b => Mathf.Abs(b.transform.position.x - 0.5f) > 0.3f && b.transform.position.y > -0.8f);
        Assert.InRange(Vector2.Distance(new Vector2(rolling.transform.position.x, -0.8f), rolling.shadows[0].transform.position), 0, 0.05f);
        Assert.Contains("sprite Shadow ball shadow", Seen());
        // Eleven more seconds must remove every ball and move the machine on to PullMusic.
        Engine.Run(11);
        Assert.Empty(Object.FindObjectsOfType<Ball>());
        Assert.Equal("PullMusic", rounds.currentState.name);
    }

    [Fact]
    public void PullingTheMusicCordPlaysTheMusicBox()
    {
        ObjectFSM rounds = Start("PullMusic");
        ScenePullMusic round = Object.FindObjectOfType<ScenePullMusic>();
        Engine.Run(5);
        // A single 200-pixel drag held over a full second must sound the music box. After five
        // seconds the round must give way to Strings.
        Drag(OnScreen(round.handle), OnScreen(round.handle) + new Vector2(0, -200), 1);
        Assert.Contains("sound music box", Seen());
        Engine.Run(5);
        Assert.Equal("Strings", rounds.currentState.name);
    }

    [Fact]
    public void StrummingRollsTheReactionsAcrossAndTheLastBallThrownUpEndsInSlowMotion()
    {
        ObjectFSM rounds = Start("Strings");
        SceneSaite round = Object.FindObjectOfType<SceneSaite>();
        Engine.Run(4);
        // Holding H for one second must play the high string sound and show the first reaction
        // sprite.
        Key(KeyCode.H, 1);
        Assert.Contains("sound string high", Seen());
        Assert.Contains("sprite Sprite reaction 0", Seen());
        // At most twelve strumming rounds, stopping as soon as any string is disabled. Each round
        // sweeps 200 pixels across the cord start of every string whose handle body is not fixed
        // in place, at height 900.
        for (int strum = 0; strum < 12 && round.strings.All(s => s.enabled); strum++)
            foreach (Saite saite in round.strings.Where(s => !s.handle.body.isPositionFixed))
            {
                float x = OnScreen(saite.cord.cordStart.transform).x;
                Drag(new Vector2(x - 100, 900), new Vector2(x + 100, 900), 0.1f);
                Engine.Run(0.3f);
            }
        // The second string is the one that strumming must have disabled.
        Assert.False(round.strings[1].enabled);

        bool twoFingers = false;
        // For up to ten seconds while still in Strings, each second takes the last handle whose
        // Rigidbody2D is not kinematic as the ball.
        for (int second = 0; second < 10 && rounds.currentState.name == "Strings"; second++)
        {
            CordHandle ball = round.strings.Select(s => s.handle).LastOrDefault(h => h != null && !h.GetComponent<Rigidbody2D>().isKinematic);
            if (ball != null && !twoFingers)
            {
                // Two fingers on the same ball, then both lifted: nothing holds it any more.
                Vector2 at = OnScreen(ball);
                Devices.SetTouch(0, at.x, at.y);
                Engine.Step();
                Devices.SetTouch(1, at.x, at.y);
                Engine.Step();
                Devices.LiftTouch(0);
                Devices.LiftTouch(1);
                Engine.Run(0.1f);
                // The twoFingers flag limits this grab-and-lift check to the first ball found.
                Assert.Empty(Object.FindObjectsOfType<RelativeJoint2D>());
                twoFingers = true;
            }
            // Throws happen only at time scale 1, so none are made during slow motion. The first
            // string's handle goes 300 pixels up and any other 300 pixels to the right.
            if (ball != null && Time.timeScale == 1)
                Drag(OnScreen(ball), OnScreen(ball) + (ball == round.strings[0].handle ? new Vector2(0, 300) : new Vector2(300, 0)), 0.1f);
            Engine.Run(1);
        }
        // The round must end in Float with the time scale back at 1 after the slow motion.
        Assert.Equal("Float", rounds.currentState.name);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void HoldingTheHandleSpinsTheGranatUntilItLiftsOff()
    {
        ObjectFSM rounds = Start("Float");
        SceneFloat round = Object.FindObjectOfType<SceneFloat>();
        Engine.Run(6);
        // Drags 150 pixels down and then holds for 3 seconds. After that, the slider joint must
        // rest at its lower limit.
        Drag(OnScreen(round.handle), OnScreen(round.handle) + new Vector2(0, -150), 0.2f, hold: 3);
        Assert.Equal(JointLimitState2D.LowerLimit, round.slider.limitState);
        Engine.Run(5);
        Assert.Equal("Rocket", rounds.currentState.name);
    }

    [Fact]
    public void BothThrustersLaunchTheRocketAndAPressFadesBackToThePosters()
    {
        // Starting from the menu lets the test check the way back to Main. Right arrow then Return
        // launches the vignette from the posters.
        Start("Rocket", fromMenu: true);
        MenuManager_ma menu = Object.FindObjectOfType<MenuManager_ma>();
        Key(KeyCode.RightArrow, 5);
        Key(KeyCode.Return, 6);
        SceneRocket round = Object.FindObjectOfType<SceneRocket>();
        Engine.Run(9);
        Vector2 left = OnScreen(round.handles[0]), right = OnScreen(round.handles[1]);
        // Eleven steps pull both thruster handles down together, 15 pixels more each step, up to
        // 150 pixels. Both touches stay down one more second before lifting.
        for (int i = 0; i <= 10; i++)
        {
            Devices.SetTouch(0, left.x, left.y - 15 * i);
            Devices.SetTouch(1, right.x, right.y - 15 * i);
            Engine.Step();
        }
        Engine.Run(1);
        Devices.LiftTouch(0);
        Devices.LiftTouch(1);
        Assert.True(round.rocket.started);
        Engine.Run(9);
        Assert.Contains("text \"fine\"", Seen());

        // A zero-length drag is a single press. It must start a black image centred at (960, 540),
        // and two seconds later only Main remains, with Rounds gone and the same menu manager
        // instance kept.
        Drag(new Vector2(900, 500), new Vector2(900, 500), 0);
        Engine.Run(2);
        Assert.Contains("image Black at (960, 540)", Seen());
        Engine.Run(2);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Equal(1, SceneManager.sceneCount);
        Assert.Null(GameObject.Find("Rounds"));
        Assert.Same(menu, Object.FindObjectOfType<MenuManager_ma>());
        // Eight more seconds must bring the posters back on FenvaLix.
        Engine.Run(8);
        Assert.Contains("text \"FenvaLix\"", Seen());
    }

    [Fact]
    public void AGrabbedHandleFollowsThePointerAndIsThrownOnRelease()
    {
        Start("Switch");
        CordHandle handle = Object.FindObjectOfType<SceneSwitch>().handle;
        Engine.Run(4);
        Vector2 at = OnScreen(handle);
        // With a 0.1-second hold at the end, the handle must have followed the 80-pixel move by
        // between 20 and 90 pixels.
        Drag(at, at + new Vector2(80, 0), 0.06f, hold: 0.1f);
        Assert.InRange(OnScreen(handle).x - at.x, 20, 90);

        Engine.Run(3);
        at = OnScreen(handle);
        // Without the hold, the release comes while moving, so the body must keep a rightward
        // velocity above 1.
        Drag(at, at + new Vector2(80, 0), 0.06f);
        Assert.True(handle.body.velocity.x > 1, "thrown at " + handle.body.velocity);
    }
}
