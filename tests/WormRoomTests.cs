/*
 * Plays the WormRoom scene, a chain of generated rooms that streams content as the camera walks.
 * Start loads the scene, runs a second and returns the GenerationHandler. The tests check how the
 * rooms join and which rooms have plants, geometry or paths. They also check that textures are
 * released once no room uses them, and how touch turns and zooms the camera. Taps and drags go
 * through Player.Drag, and touches go through Devices.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Player;

public class WormRoomTests
{
    static GenerationHandler Start()
    {
        Engine.Reset(13);
        Host.Scenes.Register();
        SceneManager.LoadScene("WormRoom");
        Engine.Run(1);
        return Object.FindObjectOfType<GenerationHandler>();
    }

    /// <summary>
    /// Index i counts rooms in creation order in the handler's room list, starting from the first
    /// room, the atrium.
    /// </summary>
    static Room RoomAt(GenerationHandler garden, int i) { return garden.room[i].GetComponent<Room>(); }

    // A tap low in the middle of the screen: the ground some twenty units ahead.
    static void TapAhead(float thenWait)
    {
        // With zero seconds, Drag gives a press step, one move step at the same point and a
        // release step.
        Drag(new Vector2(960, 400), new Vector2(960, 400), 0);
        Engine.Run(thenWait);
    }

    [Fact]
    public void TheGardenStartsAsAChainOfPlantedRoomsWithTheCameraTurnedToTheExit()
    {
        GenerationHandler garden = Start();
        Assert.Equal(6, garden.room.Count);
        for (int i = 1; i < 6; i++)
        {
            // Cast walks only direct children. Each room's door 0 must sit at exactly the position
            // of the previous room's door 1, with no tolerance.
            Transform entry = garden.room[i].transform.Cast<Transform>().First(t => t.tag == "door 0");
            Transform exit = garden.room[i - 1].transform.Cast<Transform>().First(t => t.tag == "door 1");
            Assert.Equal(exit.position, entry.position);
        }
        // At the start only the first two rooms have plants; the third has its geometry but no
        // plants yet.
        Assert.True(RoomAt(garden, 0).plantsPopulated && RoomAt(garden, 1).plantsPopulated);
        Assert.False(RoomAt(garden, 2).plantsPopulated);
        Assert.True(RoomAt(garden, 2).roomGeometryPopulated);
        Assert.Contains("material plant (Instance) texture ", Seen());

        Engine.Run(2);
        // After two more seconds the camera faces along +x, the direction of the exit.
        Assert.True(Camera.main.transform.forward.x > 0.99f);
    }

    [Fact]
    public void WalkingThroughADoorStreamsTheRoomAheadAndReleasesTheOneBehind()
    {
        GenerationHandler garden = Start();
        ResourceHandler resources = Object.FindObjectOfType<ResourceHandler>();
        List<string> atriumPlants = RoomAt(garden, 0).typeCreationData.SelectMany(d => d.textureName).ToList();
        // Two taps with twelve seconds each move the camera 28 to 48 units along x.
        for (int k = 0; k < 2; k++) TapAhead(12);

        Assert.InRange(Camera.main.transform.position.x, 28, 48);
        Assert.True(RoomAt(garden, 3).plantsPopulated);
        Assert.False(RoomAt(garden, 0).plantsPopulated);
        IEnumerable<string> standing = Enumerable.Range(1, 3).SelectMany(i => RoomAt(garden, i).typeCreationData).SelectMany(d => d.textureName);
        // Textures used by the first room and by none of rooms 1 to 3 must be unloaded, with their
        // object cleared. Every texture still loaded must keep at least one user.
        foreach (string name in atriumPlants.Except(standing))
            Assert.True(!resources.resource[name].loaded && resources.resource[name].thing == null);
        Assert.All(resources.resource.Values.Where(r => r.loaded), r => Assert.NotEmpty(r.user));
        // A room made while walking has its path and stones too.
        for (int k = 0; k < 4; k++) TapAhead(12);
        // First throws if no room made after the first six has its path objects.
        Room made = garden.room.Skip(6).Select(r => r.GetComponent<Room>()).First(r => r.pathObjectsPopulated);
        Assert.NotNull(made.transform.Find("path"));
        Assert.NotNull(made.transform.Find("stone 0"));
    }

    [Fact]
    public void AFingerDragTurnsTheView()
    {
        Start();
        Engine.Run(3);
        Devices.SetTouch(0, 960, 540);
        Engine.Step();
        Devices.SetTouch(0, 700, 540);
        Engine.Run(1);
        Devices.LiftTouch(0);
        Engine.Run(2);
        // Dragging 260 pixels left on the 1920-pixel-wide screen turns the view 260 / 1920 ≈ 0.135
        // radians, about 7.8 degrees, from the starting 90. That gives a yaw near 97.8, checked to
        // zero decimals.
        Assert.Equal(90 + (260f / 1920) * Mathf.Rad2Deg, Camera.main.transform.eulerAngles.y, 0);
    }

    [Fact]
    public void APinchZoomsAndADoubleTapOnTheBottomStripSwitchesToOrthographic()
    {
        Start();
        float fov = Camera.main.fieldOfView;
        Devices.SetTouch(0, 900, 540);
        Devices.SetTouch(1, 1000, 540);
        Engine.Step();
        Devices.SetTouch(0, 800, 540);
        Devices.SetTouch(1, 1100, 540);
        Engine.Step();
        // The fingers spread from 100 to 300 pixels apart, a growth of 200, so the field of view
        // narrows by 200 × 0.03 = 6 degrees within one frame.
        Assert.Equal(fov - 200 * 0.03f, Camera.main.fieldOfView, 3);
        Devices.LiftTouch(0);
        Devices.LiftTouch(1);
        Engine.Step();

        Drag(new Vector2(960, 60), new Vector2(960, 60), 0);
        // One tap on the bottom strip leaves the camera in perspective. The second tap, three
        // frames later, switches it to orthographic.
        Assert.False(Camera.main.orthographic);
        Drag(new Vector2(960, 60), new Vector2(960, 60), 0);
        Assert.True(Camera.main.orthographic);
    }
}
