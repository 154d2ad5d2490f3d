/*
 * Plays the Neighbor vignette's rules in its built scene. Start loads it and gives it five
 * seconds, optionally with Italian saved first. Offered lists the option texts a thing's verbs
 * produce, and Do runs the first verb with a given text that can happen now. Next and Click act on
 * screen, reading positions from what Seen reports, and are public for use elsewhere. The tests
 * walk the box through every effect and requirement, move things between inventory, treasures and
 * containers, run a threaded script, and page a title card.
 */
using System.Collections.Generic;
using System.Linq;
using Neighbor;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Player;

// The rules the Neighbor vignette rests on: its item data, effects and requirements, scripts, title cards
// and translations, in its scene as built.
public class NeighborRulesTests
{
    public static void Start(bool italian = false)
    {
        Engine.Reset(13);
        if (italian) PlayerPrefs.SetInt("CurrentLanguage_ma", (int)SystemLanguage.Italian);
        Host.Scenes.Register();
        SceneManager.LoadScene("Neighbor");
        Engine.Run(5);
    }

    static List<string> Offered(ThingInTheWorld tw)
    {
        // Only the option texts are kept; the third argument is passed as false, as it stands.
        return Verb.VerbsToOptions(tw.thing.verbs, tw, false).Select(o => o.text).ToList();
    }

    static void Do(ThingInTheWorld tw, string verb)
    {
        // First throws when no verb with that text can currently happen, so a Do on a gated verb
        // fails the test.
        tw.thing.verbs.First(v => v.text == verb && v.CanHappen(tw)).Happen(tw);
        Engine.Run(1);
    }

    [Fact]
    public void TheItemDataLoadsAndRejectsADuplicate()
    {
        Start();
        Assert.Contains(AllTheThings.main.things, t => t.name == "sand");
        Assert.NotEmpty(AllTheThings.main.GetContainer("folio").contents);

        // A second AllTheThings, on an inactive object, gets an XML file naming sand twice.
        // Activating it must log the duplicate.
        GameObject copy = new GameObject("Copy");
        copy.SetActive(false);
        string file = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(file, "<things><thing name=\"sand\"/><thing name=\"sand\"/></things>");
        copy.AddComponent<AllTheThings>().xmlFile = Assets.Text(file);
        copy.SetActive(true);
        Assert.Contains(Engine.Log, l => l.Contains("duplicate thing: sand"));
    }

    [Fact]
    public void EachEffectChangesWhatItShouldAndEachRequirementGatesItsVerb()
    {
        Start();
        AllTheThings all = AllTheThings.main;
        ThingInTheWorld box = GameObject.Find("box").GetComponent<ThingInTheWorld>();
        Assert.DoesNotContain("look inside", Offered(box));
        Assert.DoesNotContain("shake harder", Offered(box));
        Assert.DoesNotContain("put the key back", Offered(box));
        Assert.DoesNotContain("light a candle", Offered(box));

        // Opening sets the box's own open flag, adds look inside to its offers and removes open
        // from them.
        Do(box, "open");
        Assert.True(box.flags["open"]);
        Assert.Contains("look inside", Offered(box));
        Assert.DoesNotContain("open", Offered(box));

        // Next clears the text card on screen before the next verb's menu.
        Next();
        Do(box, "look inside");
        Engine.Run(1);
        Click("take the key");
        Assert.Contains(all.GetThing("key"), all.dwellerInventory);
        Assert.Contains("put the key back", Offered(box));
        Do(box, "put the key back");
        Assert.DoesNotContain(all.GetThing("key"), all.dwellerInventory);

        // shake must raise the global box-shaken counter to 1, which unlocks shake harder, and
        // shake harder must put sand into the scene.
        Do(box, "shake");
        Assert.Equal(1, all.counters["box-shaken"]);
        Do(box, "shake harder");
        Assert.NotNull(GameObject.Find("sand"));

        // polish sets a global flag and is offered no more.
        Do(box, "polish");
        Assert.True(all.flags["box-polished"]);
        Assert.DoesNotContain("polish", Offered(box));

        // Three winds count up on the box's own counters, not the global ones.
        for (int i = 0; i < 3; i++) Do(box, "wind");
        Assert.Equal(3, box.counters["winds"]);

        // Adding the ring to the inventory by hand meets light a candle's requirement.
        all.dwellerInventory.Add(all.GetThing("ring"));
        Assert.Contains("light a candle", Offered(box));
        Do(box, "light a candle");
        Assert.NotNull(GameObject.Find("stone_marker"));

        // bury it must place a flag marker and remove the box itself.
        Do(box, "bury it");
        Assert.NotNull(GameObject.Find("flag_marker"));
        Assert.Null(GameObject.Find("box"));
    }

    [Fact]
    public void TheMenusOfAContainerTheTrunkAndSamsGiftMoveThingsBetweenPlaces()
    {
        Start();
        AllTheThings all = AllTheThings.main;
        ThingInTheWorld sam = GameObject.Find("Sam").GetComponent<ThingInTheWorld>();
        Assert.DoesNotContain("take a gift", Offered(sam));
        // Setting the gift flag by hand unlocks take a gift. The flower then goes to the
        // inventory, into the trunk as a treasure with the counter at 1, and the folio's menu
        // hands over the map.
        all.flags["sam-has-gift"] = true;
        Do(sam, "take a gift");
        Assert.Equal(new[] { "flower" }, all.dwellerInventory.Select(t => t.name));
        Next();

        Do(GameObject.Find("trunk").GetComponent<ThingInTheWorld>(), "store a treasure");
        Click("a flower");
        Assert.Empty(all.dwellerInventory);
        Assert.Equal(new[] { "flower" }, all.treasures.Select(t => t.name));
        Assert.Equal(1, all.counters["treasures-stored"]);
        Next();

        Do(GameObject.Find("folio").GetComponent<ThingInTheWorld>(), "open");
        Click("a map");
        Assert.Equal(new[] { "map" }, all.dwellerInventory.Select(t => t.name));
    }

    [Fact]
    public void AScriptRunsItsThreadsInOrderAcrossFrames()
    {
        Start();
        // Each line starts with its thread's name. main forks side, which listens for go; main
        // waits 0.5 seconds, fires go, syncs with side, calls Say, then interrupts late before its
        // ten-second wait ends.
        BlockingManager.main.QueueScript(string.Join("\n",
            "function Say $word", "main Log $word", "end",
            "main Log start", "main Fork side",
            "side Listen go", "side Log heard",
            "main Wait 0.5", "main Message Blocking TriggerEvent go", "main Sync side",
            "main Function Say synced",
            "late Wait 10", "late Log never",
            "main Interrupt late", "main Log done"));
        // At 0.3 seconds main is still in its wait, so only start is logged.
        Engine.Run(0.3f);
        // Substring(17) drops the "[log] [blocking] " prefix, which is 17 characters long.
        List<string> said = Engine.Log.Where(l => l.StartsWith("[log] [blocking]")).Select(l => l.Substring(17)).ToList();
        Assert.Equal(new[] { "start" }, said);

        Engine.Run(1);
        // A second later the log must read start, heard, done, synced, in that order.
        said = Engine.Log.Where(l => l.StartsWith("[log] [blocking]")).Select(l => l.Substring(17)).ToList();
        Assert.Equal(new[] { "start", "heard", "done", "synced" }, said);
        // Ten more seconds must pass with late never logging and no thread left.
        Engine.Run(10);
        Assert.DoesNotContain(Engine.Log, l => l.Contains("never"));
        Assert.Empty(BlockingManager.main.threads);
    }

    [Fact]
    public void ATitleCardOfManyOptionsPagesAndRunsTheChosenAction()
    {
        Start();
        string chosen = null;
        // Seven options, each action recording its own text. The first page must show option 5 but
        // not option 6.
        var options = Enumerable.Range(1, 7).Select(i => new OptionEntry { text = "option " + i, action = () => chosen = "option " + i }).ToList();
        MagicTitleCard.main.ShowOptions(options);
        Engine.Run(1);
        Assert.Contains("text \"option 5\"", Seen());
        Assert.DoesNotContain("text \"option 6\"", Seen());

        // more must turn to a page with option 7 and without option 1.
        Click("more");
        Assert.Contains("text \"option 7\"", Seen());
        Assert.DoesNotContain("text \"option 1\"", Seen());
        Click("option 7");
        Assert.Equal("option 7", chosen);
        // Choosing an option runs its action and closes the card.
        Assert.False(MagicTitleCard.main.showingText);
    }

    // A click on an empty corner: a text card gives way to the next.
    public static void Next()
    {
        // A zero-length drag at (40, 1040) is one click near the top-left corner.
        Drag(new Vector2(40, 1040), new Vector2(40, 1040), 0);
        Engine.Run(1);
    }

    // Clicks an option on screen, turning to the next page of options first where it is not shown.
    public static void Click(string text)
    {
        string line = Seen().Split('\n').FirstOrDefault(l => l.StartsWith("text \"" + text + "\""));
        // When the option is not on screen, more is clicked and the search repeats, once per page.
        if (line == null && text != "more")
        {
            Click("more");
            Click(text);
            return;
        }
        // The position is the last bracketed pair on the line: a line ending "at (812, 430)" gives
        // the point (812, 430).
        string[] at = line.Substring(line.LastIndexOf('(') + 1).TrimEnd(')').Split(", ");
        Vector2 p = new Vector2(float.Parse(at[0]), float.Parse(at[1]));
        Drag(p, p, 0);
        Engine.Run(1);
    }
}
