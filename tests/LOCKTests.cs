using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Player;

public class LOCKTests
{
    static void Start()
    {
        Engine.Reset(13);
        Host.Scenes.Register();
        SceneManager.LoadScene("LOCK");
        Engine.Run(0.5f);
    }

    // Quarter turns around the centre of the screen, against the clock: 90 degrees travel 0.9 units outward.
    static void Circle(int quarters)
    {
        // The points lie top, left, bottom and right of (960, 540), each 360 pixels away. Because
        // k % 4 wraps, any count keeps circling: ten quarters are two and a half turns.
        Vector2[] ring = { new Vector2(960, 900), new Vector2(600, 540), new Vector2(960, 180), new Vector2(1320, 540) };
        for (int k = 0; k < quarters; k++) Drag(ring[k % 4], ring[(k + 1) % 4], 0.2f);
    }

    /// <summary>
    /// Looks a track up by name, so a missing track makes Find return null and the GetComponent
    /// call throw.
    /// </summary>
    static AudioSource Track(int id) { return GameObject.Find("Music Track " + id).GetComponent<AudioSource>(); }

    [Fact]
    public void CirclingOutwardTravelsAndLandsOnTheNextSphereWithItsNameSkyAndMusic()
    {
        Start();
        Transform traveler = GameObject.Find("Traveler").transform;
        Color sky = Camera.main.backgroundColor;
        UnityStandardAssets.ImageEffects.BloomOptimized bloom = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>();
        float glow = bloom.intensity;
        // The camera starts at a field of view of 18 with the O text on screen. The sky colour and
        // bloom intensity are kept so later changes can be compared.
        Assert.Equal(18, Camera.main.fieldOfView, 0);
        Assert.Contains("text \"O\"", Seen());

        // Ten quarter turns must carry the traveler to a z between 10 and 12, by which time the O
        // text is gone.
        Circle(10);
        Assert.InRange(traveler.position.z, 10, 12);
        Assert.DoesNotContain("text \"O\"", Seen());

        // Ten more quarters and one second of play must land on the next sphere. Its T and W texts
        // show, the sphere 1 music starts on track 2, the sky changes and the bloom grows
        // stronger.
        Circle(10);
        Engine.Run(1);
        string seen = Seen();
        Assert.Contains("text \"T\"", seen);
        Assert.Contains("text \"W\"", seen);
        Assert.Contains("sound sphere 1 music on Music Track 2", seen);
        Assert.NotEqual(sky, Camera.main.backgroundColor);
        Assert.True(bloom.intensity > glow);
        // The precision of 1 compares at one decimal place, so the viewer's z must round to 2.7.
        Assert.Equal(2.658f, GameObject.Find("Viewer").transform.position.z, 1);
    }

    [Fact]
    public void TheToggleSlidesTheUIAwayAndBack()
    {
        Start();
        // A zero-length drag at (960, 63) is a tap on the toggle. The first tap takes the Handle
        // renderer off screen, and the second brings it back.
        Drag(new Vector2(960, 63), new Vector2(960, 63), 0);
        Assert.DoesNotContain("renderer Handle", Seen());
        Drag(new Vector2(960, 63), new Vector2(960, 63), 0);
        Assert.Contains("renderer Handle", Seen());
    }

    [Fact]
    public void MovieCaptureWritesAScreenshotOnCAndTheFramesOfATakeOnR()
    {
        // HOME points at a fresh temporary folder whose Desktop receives the captures. The finally
        // block restores HOME and deletes the folder even when an assertion fails.
        string home = Environment.GetEnvironmentVariable("HOME");
        string desktop = Path.Combine(Path.GetTempPath(), "lock-home-" + Guid.NewGuid().ToString("N"), "Desktop");
        Directory.CreateDirectory(desktop);
        Environment.SetEnvironmentVariable("HOME", Path.GetDirectoryName(desktop));
        try
        {
            Start();
            // C must write TGC1.png straight into Desktop.
            Key(KeyCode.C, 0.1f);
            Assert.True(File.Exists(Path.Combine(desktop, "TGC1.png")));

            // R must write frames into TGC_TRAILER1 with names ending in " shotTGC_take1.png" and
            // store take 1 in PlayerPrefs.
            Key(KeyCode.R, 0.1f);
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(desktop, "TGC_TRAILER1"), "* shotTGC_take1.png"));
            Assert.Equal(1, PlayerPrefs.GetInt("take"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.Delete(Path.GetDirectoryName(desktop), true);
        }
    }

    // A mixer whose given ids hold a track and the other ids none, its interface and the given part, all
    // set up before they wake, as a scene file would.
    static T Rig<T>(int count, int[] ids, int trackAdd = 5) where T : Component
    {
        Engine.Reset(13);
        GameObject rig = new GameObject("Music");
        // The object stays inactive until every field is set, so the components' awake code finds
        // the mixer and tracks already wired. Activating it and one Step then run their start-up.
        rig.SetActive(false);
        MusicMixer_LC mixer = rig.AddComponent<MusicMixer_LC>();
        mixer.mTracks = new AudioSource[count];
        foreach (int id in ids)
        {
            mixer.mTracks[id] = new GameObject("Music Track " + id).AddComponent<AudioSource>();
            // playOnAwake is off, so a track plays only when the mixer starts it.
            mixer.mTracks[id].clip = Assets.Clip("track " + id, 96);
            mixer.mTracks[id].playOnAwake = false;
        }
        MixerInterface_LC music = rig.AddComponent<MixerInterface_LC>();
        music.mixer = mixer;
        music.trackAdd = trackAdd;
        T part = rig.AddComponent<T>();
        rig.SetActive(true);
        Engine.Step();
        return part;
    }

    [Fact]
    public void PausingTheJourneySilencesItsMusicAndResumingBringsItBack()
    {
        Start();
        MixerInterface_LC music = UnityEngine.Object.FindObjectOfType<MixerInterface_LC>();
        Engine.Run(4);
        // After four seconds, track 0 must be above half volume. Five paused seconds must bring it
        // to exactly 0, and five resumed seconds must restore the very same volume.
        float playing = Track(0).volume;
        Assert.True(playing > 0.5f);
        music.PauseGame(true);
        Engine.Run(5);
        Assert.Equal(0, Track(0).volume);
        music.PauseGame(false);
        Engine.Run(5);
        Assert.Equal(playing, Track(0).volume);

        // A MixerInterface_LC with no mixer set must take both pause calls without throwing.
        MixerInterface_LC unwired = new GameObject("No Mixer").AddComponent<MixerInterface_LC>();
        unwired.PauseGame(true);
        unwired.PauseGame(false);
    }

    // The garden and arousal music have no caller in this tree: they are made here on their own mixers, the
    // garden's with no track below id 20.
    [Fact]
    public void GardenMusicStartsItsMasterAndMelodyTracksOnAMixerWithGaps()
    {
        // Twenty-three slots, with tracks only at 20, 21 and 22; trackAdd is passed as 22.
        gardenMusic_LC garden = Rig<gardenMusic_LC>(23, new[] { 20, 21, 22 }, trackAdd: 22);
        MusicMixer_LC mixer = garden.GetComponent<MusicMixer_LC>();
        MixerInterface_LC music = garden.GetComponent<MixerInterface_LC>();
        MusicGUI_LC panel = garden.gameObject.AddComponent<MusicGUI_LC>();
        panel.mixer = mixer;

        // GardenMusic(true, true) must bring track 20 to full volume and start track 21 at about
        // half, with 22 left silent.
        garden.GardenMusic(true, true);
        Engine.Run(2);
        Assert.Equal(1, Track(20).volume);
        Assert.True(Track(21).isPlaying);
        Assert.InRange(Track(21).volume, 0.4f, 0.6f);
        Assert.False(Track(22).isPlaying);
        // Id 23 lies one past the last of the 23 slots, yet the call must return without throwing.
        music.SetVolume(23, 1);

        // After one step, the panel's message must show the label "|20".
        panel.GeneralMessage();
        Engine.Step();
        Assert.Contains("label \"|20\"", Seen());

        // The flower track is the one set in the scene.
        music.InitMusic(true);
        Engine.Run(1);
        Assert.True(Track(22).isPlaying);
    }

    // Three touches a second hold the arousal at 0.2, between the steps 0.1 and 0.3: the first layer stays
    // at half volume.
    [Fact]
    public void ArousalBetweenTwoStepsHoldsItsLayerAtTheRemappedVolume()
    {
        // Fourteen slots, all holding a track.
        arousalMixer_LC arousal = Rig<arousalMixer_LC>(14, Enumerable.Range(0, 14).ToArray());
        MusicMixer_LC mixer = arousal.GetComponent<MusicMixer_LC>();
        arousal.enabled = true;
        // Each of four seconds gets three TouchBud calls. The first second is not checked, and
        // from then on layer 1's volume must equal 0.5 to three decimals.
        for (int second = 0; second < 4; second++)
        {
            for (int touch = 0; touch < 3; touch++) arousal.TouchBud();
            Engine.Run(1);
            if (second > 0) Assert.Equal(0.5f, mixer.volumes[1], 3);
        }
    }
}
