/*
 * Plays the TalveRia scene with swipes and dial turns given in screen pixels. It checks the
 * projector textures, sounds and renderers named in the description, and the static ids
 * map_gr.currentID and secondaries_gr.secondaryID. It also checks the unlock keys in PlayerPrefs.
 * Start zeroes the static SwipeManager.currentAngle because that value outlives scene loads. The
 * last two tests build projectorShuffle and multipleProjectorSwitch components on bare objects,
 * outside the scene.
 */
using StandIn;
using talveria;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Player;

public class TalveRiaTests
{
    // A fresh start of the game: the dial angle is kept across reloads of the scene, not across runs.
    static void Start()
    {
        Engine.Reset(13);
        SwipeManager.currentAngle = 0;
        Host.Scenes.Register();
        SceneManager.LoadScene("TalveRia");
        // Half a second lets the loaded scene run its first frames before any input.
        Engine.Run(0.5f);
    }

    // A swipe down the screen goes forward, up goes backward.
    static void Swipe(Vector2 from, Vector2 to)
    {
        // A 0.3-second drag gives Drag 15 steps; the extra second lets the picture change settle
        // before the next check.
        Drag(from, to, 0.3f);
        Engine.Run(1);
    }

    /// <summary>
    /// The two points are on one vertical line, 400 pixels apart. Bottom to Top is an upward swipe
    /// (backward), and Top to Bottom is a downward swipe (forward).
    /// </summary>
    static readonly Vector2 Top = new Vector2(960, 700), Bottom = new Vector2(960, 300);

    // The dial's dot sits 94 pixels above its centre at (1334, 259); a drag along the ring turns it.
    static void TurnDial(float degrees)
    {
        Vector2 centre = new Vector2(1334, 259);
        float r = degrees * Mathf.Deg2Rad;
        // The angle is measured clockwise from straight up. For 14 degrees the drag ends at the
        // centre plus 94 × (sin 14°, cos 14°), about (22.7, 91.2), reached along the straight
        // chord rather than the arc. Every turn starts from the dot's top position.
        Drag(centre + new Vector2(0, 94), centre + 94 * new Vector2(Mathf.Sin(r), Mathf.Cos(r)), 0.3f);
        Engine.Run(0.5f);
    }

    [Fact]
    public void ASwipeWalksToTheNeighbourButNotWhileThePictureSwapsOrWhereItIsBlocked()
    {
        Start();
        Swipe(Bottom, Top);
        // From the start, a backward swipe leaves photo 0 in place, and no backward dot is drawn.
        Assert.Contains("projector Photo Projector texture photo 0", Seen());
        Assert.DoesNotContain("renderer Dot Backward", Seen());

        // A quick 0.1-second forward drag, followed at once by a forward swipe. The id still ends
        // at 1, because the second input arrives while the picture is still changing.
        Drag(Top, Bottom, 0.1f);
        Swipe(Top, Bottom);
        Assert.Equal(1, map_gr.currentID);
        Assert.Contains("projector Photo Projector texture photo 1", Seen());
        Assert.Contains("sound ambience 1 on ambient audio", Seen());
        Assert.Contains("renderer Dot Backward", Seen());
    }

    [Fact]
    public void TurningTheDialStepsTheSecondaryImageAndItsLoopEvenAcrossZero()
    {
        Start();
        TurnDial(14);
        // A 14-degree turn lands on secondary 3, with its texture and loop sound. The later
        // -9-degree drag brings the id down to 1.
        Assert.Equal(3, secondaries_gr.secondaryID);
        Assert.Contains("projector Secondary Projector texture secondary 3", Seen());
        Assert.Contains("sound secondary loop 3 on ambient audio secondary (loop)", Seen());

        TurnDial(-9);
        Assert.Equal(1, secondaries_gr.secondaryID);

        // Loaded again, the dial keeps its angle: a touch on the dot that does not turn it steps nothing.
        SceneManager.LoadScene("TalveRia");
        Engine.Run(0.5f);
        // After the reload, a touch on the dot that does not move it leaves the secondary id at 0.
        TurnDial(0);
        Assert.Equal(0, secondaries_gr.secondaryID);
    }

    [Fact]
    public void EnteringAnAltNodeShowsItsQuoteAndKeepsTheUnlock()
    {
        Start();
        Swipe(Top, Bottom);
        TurnDial(14);
        // At node 1 with the dial at 14 degrees, the core item shows and the left dot does not.
        Assert.Contains("renderer Core Item", Seen());
        Assert.DoesNotContain("renderer Dot Left", Seen());

        Swipe(Top, Bottom);
        Assert.Contains("projector Photo Projector texture secret 1", Seen());
        Assert.Contains("renderer Quote material quote texture quote 1", Seen());
        Assert.Equal(1, PlayerPrefs.GetInt("nbunlocks_gr"));
        // The unlock string holds four star-ended entries, with only the first set to 1, and the
        // count key agrees.
        Assert.Equal("1*0*0*0*", PlayerPrefs.GetString("unlocks_gr"));

        SceneManager.LoadScene("TalveRia");
        Engine.Run(0.5f);
        // The unlock persists through the reload as quadrant 0, while the secondary id starts
        // again at 0.
        Assert.Contains("renderer Quadrant 0", Seen());
        Assert.Equal(0, secondaries_gr.secondaryID);
        Assert.DoesNotContain("renderer Quadrant 1", Seen());
    }

    [Fact]
    public void TheGyroShuffleChangesThePictureWhenTheDeviceTilts()
    {
        Engine.Reset(13);
        Projector projector = new GameObject("shuffle").AddComponent<Projector>();
        projector.material = Assets.Material("shuffled");
        projectorShuffle shuffle = projector.gameObject.AddComponent<projectorShuffle>();
        shuffle.pics = new[] { Assets.Texture("a", 4, 4), Assets.Texture("b", 4, 4) };
        shuffle.speedMove = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        shuffle.additionalRotSphere = new GameObject("sphere").transform;
        // One step lets the component start with its pictures, curve and sphere set before any
        // tilt.
        Engine.Step();

        // A sideways acceleration held for two seconds; the projected texture must then be one of
        // the two given pictures.
        Devices.SetAcceleration(new Vector3(1, 0, 0));
        Engine.Run(2);
        Assert.Contains(projector.material.GetTexture("_ShadowTex"), shuffle.pics);
    }

    [Fact]
    public void AMouseFlickSwitchesToTheNextProjector()
    {
        Engine.Reset(13);
        GameObject rig = new GameObject("rig");
        Projector first = new GameObject("first").AddComponent<Projector>();
        first.material = Assets.Material("projected");
        first.transform.SetParent(rig.transform);
        // Only the first projector gets a material here; the second child's material is read after
        // the flicks.
        new GameObject("second").AddComponent<Projector>().transform.SetParent(rig.transform);
        multipleProjectorSwitch flick = rig.AddComponent<multipleProjectorSwitch>();
        flick.picsToShuffle = new[] { Assets.Texture("a", 4, 4), Assets.Texture("b", 4, 4), Assets.Texture("c", 4, 4) };
        flick.speedMove = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        Engine.Step();

        void Flick()
        {
            // Moves the mouse from x 0 to 1500 in 150-pixel jumps, one frame each, for 11 frames,
            // with no button pressed. Two seconds then follow for the switch to finish.
            for (int x = 0; x <= 1500; x += 150)
            {
                Devices.SetMouse(x, 500);
                Engine.Step();
            }
            Engine.Run(2);
        }
        Flick();
        Material second = rig.transform.GetChild(1).GetComponent<Projector>().material;
        Assert.Equal("b", second.GetTexture("_ShadowTex").name);
        Assert.Equal(Color.white, second.GetColor("_Color"));

        // Three pictures on two projectors: after a full round the next picture still goes to the hidden one.
        Flick();
        Flick();
        Flick();
        Material firstShown = rig.transform.GetChild(0).GetComponent<Projector>().material;
        // Picture b, which reached the second projector on the first flick, is on the first
        // projector after the fourth, at full white.
        Assert.Equal("b", firstShown.GetTexture("_ShadowTex").name);
        Assert.Equal(Color.white, firstShown.GetColor("_Color"));
    }
}
