/*
 * Drives the Neighbor scene through screen input and checks what it shows, says and saves. World
 * points are projected to screen pixels by the scene's camera and passed to Player.Drag as
 * presses, drags and releases. After each action the engine is run for a number of seconds. The
 * checks then read the text description from Seen, PlayerPrefs, and the state of scene components.
 * Start, Next and Click with a verb name come in through the static import of NeighborRulesTests.
 */
using System.Linq;
using Neighbor;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static NeighborRulesTests;
using static Player;

// The Neighbor vignette as the player meets it: clicks and drags at screen points, frames, keys.
public class NeighborTests
{
    static Vector2 OnScreen(Vector3 world)
    {
        // WorldToScreenPoint returns depth in z, so only the pixel x and y are kept for the mouse.
        Vector3 p = NeighborCamera.main.WorldToScreenPoint(world);
        return new Vector2(p.x, p.y);
    }

    // Drags the marker over the ground from one point to another.
    static void Steer(Vector3 from, Vector3 to)
    {
        // Half a second gives Drag round(0.5 / 0.02) = 25 interpolated steps between the two
        // projected points.
        Drag(OnScreen(from), OnScreen(to), 0.5f);
    }

    // Clicks a thing, waits for its card, then opens its verbs.
    static void Examine(string thing)
    {
        Vector2 p = OnScreen(GameObject.Find(thing).transform.position);
        // With zero seconds, Drag makes one press step, one move step at the same point, then a
        // release: a click in place.
        Drag(p, p, 0);
        // Polls in half-second runs, at most 40 of them (20 seconds), and stops once the title
        // card shows text. No failure is raised here if the card never appears; the extra second
        // runs either way.
        for (int i = 0; i < 40 && !MagicTitleCard.main.showingText; i++) Engine.Run(0.5f);
        Engine.Run(1);
    }

    [Fact]
    public void TheIntroTitleHoldsTheGameThenHandsOverControl()
    {
        Engine.Reset(13);
        Host.Scenes.Register();
        SceneManager.LoadScene("Neighbor");
        Engine.Run(1);
        // One second after the load, the title text is up while interaction is off and the marker
        // is locked; after four more seconds all three have turned over.
        Assert.Contains("text \"neighbor\"", Seen());
        Assert.False(GameStateManager.main.interact);
        Assert.True(Marker.main.locked);

        Engine.Run(4);
        Assert.DoesNotContain("text \"neighbor\"", Seen());
        Assert.True(GameStateManager.main.interact);
        Assert.False(Marker.main.locked);
        Assert.Contains("sound day song on Music", Seen());
    }

    // Whether a footstep sounds within the time given (on the ground named, if one is).
    static bool StepsHeard(float seconds, string ground = "")
    {
        // Runs in 0.1-second slices and checks the description after each, returning as soon as a
        // step sounds. With the default empty ground the searched text is "sound step on ", which
        // matches a step on any ground.
        for (float t = 0; t < seconds; t += 0.1f)
        {
            Engine.Run(0.1f);
            if (Seen().Contains("sound step on " + ground)) return true;
        }
        return false;
    }

    [Fact]
    public void ClickingTheGroundSteersTheCrystalAndTheDwellerWalksAfterIt()
    {
        Start();
        Assert.False(StepsHeard(2), "no steps while the dweller stands");
        Vector2 target = OnScreen(new Vector3(-4, 0, 4));
        // The point is formatted invariantly so decimals use a period in any culture, then split
        // on spaces into the three arguments click, x and y.
        Host.Program.Run(System.FormattableString.Invariant($"click {target.x} {target.y}").Split(' '));
        Assert.True(StepsHeard(2), "steps while it walks");
        Engine.Run(4);
        Assert.InRange(Vector3.Distance(GameObject.Find("Crystal").transform.position, new Vector3(-4, 0, 4)), 0, 0.05f);
        // The crystal ends within 0.05 of the clicked point, but the dweller stops 1 to 2.5 units
        // short of it.
        Assert.InRange(Vector3.Distance(GameObject.Find("Dweller").transform.position, new Vector3(-4, 0, 4)), 1, 2.5f);
        Assert.False(StepsHeard(2), "no steps once it stands again");
    }

    [Fact]
    public void TakingAThingMovesItIntoTheInventory()
    {
        Start();
        Examine("box");
        Assert.Contains("text \"an\\nold\\nbox\"", Seen());
        // A press over the dweller while the card is up only turns the card to its verbs.
        Vector3 marker = Marker.main.transform.position;
        Vector2 dweller = OnScreen(GameObject.Find("Dweller").transform.position);
        Drag(dweller, dweller, 0);
        Engine.Run(1);
        Assert.Equal(marker, Marker.main.transform.position);
        Click("take");
        Engine.Run(3);
        Assert.DoesNotContain("text \"you\"", Seen());
        // The inventory must hold exactly one thing named box, and the scene object of that name
        // must be gone.
        Assert.Equal(new[] { "box" }, AllTheThings.main.dwellerInventory.Select(t => t.name));
        Assert.Null(GameObject.Find("box"));
    }

    [Fact]
    public void AnHourPassesAndTheTotalIsSaved()
    {
        Start();
        Assert.Equal(0, PlayerPrefs.GetInt("TotalHours_NN", 0));
        // Forty seconds after the start, exactly one hour has elapsed and the running total in
        // PlayerPrefs has reached 1.
        Engine.Run(40);
        Assert.Equal(1, CraterEnvironment.main.hoursElapsed);
        Assert.Equal(1, PlayerPrefs.GetInt("TotalHours_NN", 0));
    }

    [Fact]
    public void SamComesOverAfterSomeHoursAndLeavesAgain()
    {
        Start();
        CraterSam sam = Object.FindObjectOfType<CraterSam>();
        Engine.Run(280);
        Assert.Equal(CraterSam.State.Here, sam.state);
        Assert.InRange(Vector3.Distance(sam.transform.position, sam.herePosition.position), 0, 0.001f);
        Engine.Run(90);
        // Gone, he stays away for the next hours.
        for (int second = 0; second < 90; second += 10)
        {
            Assert.Equal(CraterSam.State.Away, sam.state);
            Engine.Run(10);
        }
    }

    [Fact]
    public void AGrownPlantIsHarvestedForItsBean()
    {
        Start();
        ThingInTheWorld plant = GameObject.Find("bean_plant").GetComponent<ThingInTheWorld>();
        Engine.Run(100);
        Assert.True(plant.flags["ready-to-harvest"]);
        Examine("bean_plant");
        Next();
        Click("harvest");
        Assert.Contains(AllTheThings.main.GetThing("bean"), AllTheThings.main.dwellerInventory);
        Assert.False(plant.flags["ready-to-harvest"]);
    }

    [Fact]
    public void MeditatingSitsTheDwellerDownWhileTheHoursFly()
    {
        Start();
        Examine("Dweller");
        Next();
        Click("meditate");
        // The Meditate gesture is at full weight at once. The asleep flag is only up after three
        // seconds, and is down again twelve seconds later with 3 to 12 hours passed.
        Assert.Equal(1, GameObject.Find("Dweller").GetComponent<CharacterGestures>().gesturesByName["Meditate"].weight);
        Engine.Run(3);
        Assert.True(AllTheThings.main.flags["asleep"]);
        Assert.Contains("sound meditation music", Seen());
        Engine.Run(12);
        Assert.False(AllTheThings.main.flags["asleep"]);
        Assert.InRange(CraterEnvironment.main.hoursElapsed, 3, 12);
        Assert.True(GameStateManager.main.interact);
    }

    [Fact]
    public void TheTextsAreItalianWhenTheMenuIsSetToItalian()
    {
        Start(italian: true);
        Examine("box");
        Assert.Contains("text \"una\\nvecchia\\nscatola\"", Seen());
        Next();
        Assert.Contains("text \"lascia stare\"", Seen());
    }

    [Fact]
    public void WalkingIntoATriggerVolumeRunsItsScript()
    {
        Start();
        // A half-second drag from (2, 0, 0) to (-8, 0, -6). After eight seconds of walking, the
        // welcome text shows.
        Steer(new Vector3(2, 0, 0), new Vector3(-8, 0, -6));
        Engine.Run(8);
        Assert.Contains("text \"welcome\"", Seen());
    }

    [Fact]
    public void TheDwellersStepsSoundOnStoneInThePavedZoneAndOnSandOutside()
    {
        Start();
        Steer(new Vector3(2, 0, 0), new Vector3(-8, 0, -6));
        Assert.True(StepsHeard(8, "stone"), "stone steps in the paved zone");
        // The second steer starts where the first one ended, taking the dweller out of the paved
        // zone toward (0, 0, -5).
        Steer(new Vector3(-8, 0, -6), new Vector3(0, 0, -5));
        Assert.True(StepsHeard(8, "sand"), "sand steps outside it");
    }
}
