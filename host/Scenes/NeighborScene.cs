// The Neighbor scene as its scene file would hold it: the managers (game state, graphics, debug keys,
// blocking scripts, the experience of time), the camera rig with its NeighborCamera (the screen manager puts
// its overlay layer on it), input and cursor, the title card with its option button, the translations, the
// day/night environment with its sky light and shadow cameras, the music and ambience, the item database with
// its prefabs and spawn points, the offering slab, the dweller (tag "Player"), the crystal with the marker,
// Sam, the intro title, a footprint pool, a trigger volume with its script and a footstep zone. The crater
// floor is a disc of radius 12 at y = 0: walkable ground (navigation area 0) on the Ground layer, steering
// the marker; the camera looks down on it from the south. Art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using Neighbor;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using static Host.Kit;

namespace Host
{
    public static class NeighborScene
    {
        /// <summary>
        /// Builds the path of a file in the data folder beside the running program.
        /// </summary>
        static string Data(string file) { return Path.Combine(AppContext.BaseDirectory, "data", file); }

        public static void Build()
        {
            new GameObject("Game State").AddComponent<GameStateManager>();
            new GameObject("Graphics").AddComponent<GraphicsManager>();
            DebugManager debug = new GameObject("Debug").AddComponent<DebugManager>();
            // Pressing H sends the blocking command string given here.
            debug.debugBlockingShortcuts = new List<DebugBlockingShortcut> { new DebugBlockingShortcut { key = KeyCode.H, blocking = "debug Message Environment SkipAFewHours" } };
            BlockingManager blocking = new GameObject("Blocking").AddComponent<BlockingManager>();
            TextAsset gameOver = Assets.Text(Data("game_over.txt"));
            // The game-over TextAsset is loaded once and shared: it is the blocking manager's only
            // startup script and also the experience's game-over script.
            blocking.startupScripts = new[] { gameOver };
            TheExperienceOfTime experience = new GameObject("Experience").AddComponent<TheExperienceOfTime>();
            experience.meditationBlocking = Assets.Text(Data("meditation.txt"));
            experience.gameOverBlocking = gameOver;

            // The walkable disc has radius 12 at the origin, matching the crater floor.
            Assets.NavMeshDisc(Vector3.zero, 12);
            GameObject ground = Surface("Ground", null, Vector3.zero, "sand");
            ground.layer = LayerNames.Ground;
            BoxCollider groundBox = ground.AddComponent<BoxCollider>();
            groundBox.size = new Vector3(40, 1, 40);
            // The box is 40 by 1 by 40 and centred 0.5 below, so its top face lies flush at y = 0
            // and it reaches 20 units out, well past the disc's radius of 12.
            groundBox.center = new Vector3(0, -0.5f, 0);
            ground.AddComponent<MarkerTrigger>();

            GameObject rig = new GameObject("Camera Rig");
            GameObject cameraGo = Child("Main Camera", rig.transform, new Vector3(0, 12, -12));
            // From (0, 12, -12), a 45-degree downward pitch looks along a line that meets y = 0 at
            // the crater's centre.
            cameraGo.transform.localRotation = Quaternion.Euler(45, 0, 0);
            cameraGo.tag = "MainCamera";
            Camera camera = cameraGo.AddComponent<Camera>();
            camera.fieldOfView = 40;
            cameraGo.AddComponent<AudioListener>();
            cameraGo.AddComponent<NeighborCamera>();
            new GameObject("Screen Manager").AddComponent<ScreenManager>();
            new GameObject("Input").AddComponent<InputManager>();
            new GameObject("Cursor").AddComponent<Neighbor.Cursor>();

            // The title card is placed at (0.5, 0.5, 0) with no parent.
            GameObject card = Child("TitleCard", null, new Vector3(0.5f, 0.5f, 0));
            card.AddComponent<GUIText>();
            MagicTitleCard titleCard = card.AddComponent<MagicTitleCard>();
            titleCard.viewportFontFactor = new Vector2(0.02f, 0.03f);
            // Both ends of each gradient are the same colour, so the text and background stay a
            // single colour over the whole range.
            titleCard.textColor = Gradient(Color.white, Color.white);
            titleCard.backgroundColor = Gradient(new Color(0.1f, 0.1f, 0.2f), new Color(0.1f, 0.1f, 0.2f));
            titleCard.optionButtonPrefab = Assets.Prefab("Option Button");
            titleCard.optionButtonPrefab.layer = LayerNames.Screen;
            titleCard.optionButtonPrefab.AddComponent<GUIText>();
            titleCard.optionButtonPrefab.AddComponent<MagicTitleCardOption>().hoverFont = new Font { name = "hover" };
            ScreenTrigger trigger = titleCard.optionButtonPrefab.AddComponent<ScreenTrigger>();
            trigger.min = new Vector2(-0.2f, -0.02f);
            // The option hit box spans -0.2 to 0.2 across and -0.02 to 0.02 up and down, 0.4 by
            // 0.04 in all.
            trigger.max = new Vector2(0.2f, 0.02f);
            new GameObject("Patois").AddComponent<Patois>().translationData = Assets.Text(Data("neighbor_patois.csv"));

            // The main camera is passed in because the environment needs it as cameraOrigin.
            Environment(camera);
            Music();

            AllTheThings world = new GameObject("World").AddComponent<AllTheThings>();
            world.xmlFile = Assets.Text(Data("neighbor_things.xml"));
            world.examineThingBlockingScript = Assets.Text(Data("examine_thing.txt"));
            world.examineDwellerBlockingScript = Assets.Text(Data("examine_dweller.txt"));
            world.hotspotMargin = 0.01f;
            world.minHotspotRadius = 0.02f;
            // Only two prefabs are registered, under the names "wooden-box" and "plant".
            world.prefabs = new List<AllTheThings.ThingPrefab>
            {
                new AllTheThings.ThingPrefab { name = "wooden-box", prefab = ThingPrefab("wooden-box", "wood") },
                new AllTheThings.ThingPrefab { name = "plant", prefab = PlantPrefab() },
            };
            // All six spawn points stand on the floor at y = 0 inside the radius-12 disc; the
            // farthest, at (7, 0, 3) and (-7, 0, 3), is about 7.6 from the centre.
            Spawn("box", new Vector3(3, 0, 2));
            Spawn("bean plant", new Vector3(-3, 0, 2));
            Spawn("folio", new Vector3(-6, 0, -2));
            Spawn("cabinet", new Vector3(6, 0, -2));
            Spawn("workbench", new Vector3(7, 0, 3));
            Spawn("trunk", new Vector3(-7, 0, 3));

            GameObject slab = Surface("Slab", null, new Vector3(0, 0, 8), "slab");
            slab.layer = LayerNames.Thing;
            slab.AddComponent<BoxCollider>().size = new Vector3(2, 0.5f, 1);
            slab.AddComponent<ThingInTheWorld>().thingName = "slab";
            // The examine point is 1.5 units in front of the slab on its -z side, facing the
            // camera's side of the crater.
            slab.AddComponent<ThingHotspot>().examinePosition = Child("Examine", slab.transform, new Vector3(0, 0, -1.5f)).transform;
            // Offerings are placed 0.3 units above the slab's origin.
            slab.AddComponent<Transmogrifier>().offeringPosition = Child("Offering", slab.transform, new Vector3(0, 0.3f, 0)).transform;

            GameObject crystalGo = new GameObject("Crystal");
            crystalGo.transform.position = new Vector3(0, 0, -1);
            // The crystal's agent is made before the dweller because the dweller's follower and
            // the marker both take it as their target. CraterCrystal itself is added later, once
            // the dweller and Sam exist.
            NavMeshAgent crystalAgent = crystalGo.AddComponent<NavMeshAgent>();
            crystalAgent.speed = 3;
            crystalAgent.radius = 0.2f;

            CharacterManager dweller = Character("Dweller", new Vector3(0, 0, -3), 1.5f);
            // The dweller alone is tagged "Player"; the header names it the player, and this tag
            // is what marks it.
            dweller.tag = "Player";
            dweller.gameObject.layer = LayerNames.Character;
            dweller.gameObject.AddComponent<Rigidbody>();
            dweller.gameObject.AddComponent<CharacterSlopeMovement>();
            dweller.gameObject.AddComponent<CharacterPointOfInterest>().head = Child("Head", dweller.transform, new Vector3(0, 1.6f, 0)).transform;
            dweller.gameObject.AddComponent<CharacterFollower>().target = crystalAgent;
            // The gesture clip names "Meditate" and "Crouch" match the names the two clips are
            // added under below.
            dweller.gameObject.AddComponent<CharacterGestures>().gestures = new[]
            {
                new Gesture { name = "Meditate", mainClip = "Meditate" },
                new Gesture { name = "Crouch", mainClip = "Crouch" },
            };
            CharacterFootsteps steps = dweller.gameObject.AddComponent<CharacterFootsteps>();
            steps.source = dweller.gameObject.AddComponent<AudioSource>();
            steps.source.playOnAwake = false;
            // The collection names "sand" and "stone" match the enter and exit names the footstep
            // zone uses further down.
            steps.collections = new[]
            {
                new CharacterFootsteps.FootstepCollection { name = "sand", clips = new[] { Assets.Clip("step on sand", 0.2f) } },
                new CharacterFootsteps.FootstepCollection { name = "stone", clips = new[] { Assets.Clip("step on stone", 0.2f) } },
            };
            dweller.gameObject.AddComponent<CharacterFootprints>();
            dweller.gameObject.AddComponent<CraterDweller>();
            dweller.gameObject.AddComponent<ThingInTheWorld>().thingName = "dweller";
            dweller.gameObject.AddComponent<ThingHotspot>();
            // This finds the Animation that Character added, which already holds Idle, Walk and
            // Run, and adds the two gesture clips to it.
            Animation dwellerAnim = dweller.GetComponent<Animation>();
            dwellerAnim.AddClip(new AnimationClip { name = "meditate", length = 10 }, "Meditate");
            dwellerAnim.AddClip(new AnimationClip { name = "crouch", length = 2 }, "Crouch");

            // Sam starts at (11, 0, 0), the same spot as his away position, just inside the disc.
            CharacterManager sam = Character("Sam", new Vector3(11, 0, 0), 1.2f);
            CraterSam samVisits = sam.gameObject.AddComponent<CraterSam>();
            samVisits.awayPosition = Child("Sam Away", null, new Vector3(11, 0, 0)).transform;
            samVisits.herePosition = Child("Sam Here", null, new Vector3(4, 0, -4)).transform;
            // At the here position Sam faces yaw -90, toward world -x.
            samVisits.herePosition.rotation = Quaternion.Euler(0, -90, 0);
            samVisits.interruptDistance = 2;
            samVisits.turnDeltaAngle = 30;
            // The whistle wait is set to a range of 10 to 20.
            samVisits.whistleTimeoutRange = new Vector2(10, 20);
            sam.gameObject.AddComponent<ThingInTheWorld>().thingName = "sam";
            ThingHotspot samSpot = sam.gameObject.AddComponent<ThingHotspot>();
            samSpot.examinePosition = Child("Examine", sam.transform, new Vector3(0, 0, 1.5f)).transform;
            // The examine point stands 1.5 units ahead of Sam and is turned 180 degrees to face
            // back at him.
            samSpot.examinePosition.localRotation = Quaternion.Euler(0, 180, 0);
            // Sam's hotspot is built switched off.
            samSpot.enabled = false;

            CraterCrystal crystal = crystalGo.AddComponent<CraterCrystal>();
            crystal.dweller = dweller;
            crystal.sam = sam;
            GameObject hover = Child("Hover", crystalGo.transform, Vector3.zero);
            // Pitching Hover by -90 about x turns its local +z into world up, so the gem at local
            // z = 1 floats one unit above the crystal.
            hover.transform.localRotation = Quaternion.Euler(-90, 0, 0);
            crystal.crystal = Surface("Gem", hover.transform, new Vector3(0, 0, 1), "crystal").transform;
            crystal.focus = Child("Focus", crystalGo.transform, new Vector3(0, 0.5f, 0)).transform;
            // The look target is a root object, not a child of the crystal. It also becomes the
            // dweller's default point of interest just below.
            crystal.poi = new GameObject("Crystal Look").transform;
            crystal.scale = 0.3f;
            crystal.spinSpeed = 90;
            crystal.wobbleSpeed = 2;
            crystal.wobbleAmplitude = 5;
            crystal.bobSpeed = 2;
            crystal.bobAmplitude = 0.1f;
            crystal.acceleration = 6;
            crystal.sameDropThreshold = 0.5f;
            crystal.poiHeight = 1.5f;
            crystal.selectionThreshold = 1.5f;
            dweller.GetComponent<CharacterPointOfInterest>().defaultPoi = crystal.poi;
            CrystalSound hum = crystalGo.AddComponent<CrystalSound>();
            crystalGo.AddComponent<AudioSource>().playOnAwake = false;
            // The hum clip is 4 units long, and the crystal's AudioSource starts silent.
            hum.hum = Assets.Clip("crystal hum", 4);

            GameObject markerGo = new GameObject("Marker");
            // The marker is on the IgnoreRaycast layer, with a sphere collider of radius 0.3.
            markerGo.layer = LayerNames.IgnoreRaycast;
            markerGo.AddComponent<SphereCollider>().radius = 0.3f;
            markerGo.AddComponent<Marker>().follower = crystalAgent;
            Surface("Circle", markerGo.transform, Vector3.zero, "marker circle");
            Surface("Point", markerGo.transform, new Vector3(0, 0.5f, 0), "marker point");
            markerGo.AddComponent<CraterMarker>();

            CraterCamera follow = rig.AddComponent<CraterCamera>();
            follow.dweller = dweller;
            follow.acceleration = 2;
            follow.maxSpeed = 3;
            follow.idleRadius = 2;
            follow.idleTimeout = 2;
            // The camera follow uses an idle radius of 2 and a maximum radius of 6.
            follow.maxRadius = 6;

            Footprints prints = new GameObject("Footprints").AddComponent<Footprints>();
            prints.footprintPrefab = Assets.Prefab("Footprint");
            prints.gameObject.AddComponent<CraterFootprints>();

            GameObject welcome = Child("Welcome Trigger", null, new Vector3(-8, 0, -5));
            welcome.layer = LayerNames.IgnoreRaycast;
            BoxCollider welcomeBox = welcome.AddComponent<BoxCollider>();
            welcomeBox.isTrigger = true;
            // The trigger box is centred at (-8, 0, -5), so it spans x from -10 to -6, y from -1
            // to 1 and z from -6 to -4.
            welcomeBox.size = new Vector3(4, 2, 2);
            welcome.AddComponent<TriggerBlocking>().blockingScript = Assets.Text(Data("welcome.txt"));
            // On the same trigger, the footstep zone switches the dweller's steps to "stone" on
            // entry and back to "sand" on exit.
            FootstepZone paving = welcome.AddComponent<FootstepZone>();
            paving.footstepsComponent = steps;
            paving.enterZoneName = "stone";
            paving.exitZoneName = "sand";

            new GameObject("IntroTitle").AddComponent<IntroTitle>();
        }

        static Gradient Gradient(Color from, Color to)
        {
            // Makes a two-key gradient, with from at time 0 and to at time 1.
            return new Gradient { times = new List<float> { 0, 1 }, colors = new List<Color> { from, to } };
        }

        // The sky: the orbit carrying sun and moon round the crater, the sky light and the two shadow cameras.
        static void Environment(Camera view)
        {
            // Sun and moon sit 50 units either side of the orbit's centre, so turning the orbit
            // keeps them opposite each other. Each shadow camera is a child of one of them and
            // moves with it.
            CraterEnvironment env = new GameObject("Environment").AddComponent<CraterEnvironment>();
            env.initialTime = 0.05f;
            env.origin = Child("Shadow Origin", env.transform, Vector3.zero).transform;
            env.azimuth = Child("Azimuth", env.transform, Vector3.zero).transform;
            env.azimuthRange = new Vector2(20, 60);
            env.orbit = Child("Orbit", env.azimuth, Vector3.zero).transform;
            env.sunPosition = Child("Sun", env.orbit, new Vector3(0, 50, 0)).transform;
            env.moonPosition = Child("Moon", env.orbit, new Vector3(0, -50, 0)).transform;
            env.skylight = new GameObject("Sky Light").AddComponent<Light>();
            env.sunIntensity = new Vector2(0.2f, 1);
            env.moonIntensity = new Vector2(0.05f, 0.3f);
            // The chained assignments give the sun and the moon the same bias scale and the same
            // range.
            env.sunBiasScale = env.moonBiasScale = new Vector2(0.5f, 0.5f);
            env.sunRange = env.moonRange = 200;
            env.sunLow = new Color(1, 0.6f, 0.4f);
            env.sunHigh = Color.white;
            env.moonLow = new Color(0.2f, 0.2f, 0.4f);
            env.moonHigh = new Color(0.5f, 0.5f, 0.8f);
            env.ambientDay = new Color(0.6f, 0.6f, 0.6f);
            env.ambientNight = new Color(0.1f, 0.1f, 0.2f);
            env.ambientIntensity = 1;
            env.twilightRange = 0.1f;
            env.shadowRoll = Child("Shadow Roll", env.origin, Vector3.zero).transform;
            env.cameraOrigin = view.transform;
            env.shadowMapNone = Assets.Texture("no shadow", 1, 1);
            env.shadowCameraDay = Child("Shadow Camera Day", env.sunPosition, Vector3.zero).AddComponent<Camera>();
            env.shadowCameraNight = Child("Shadow Camera Night", env.moonPosition, Vector3.zero).AddComponent<Camera>();
            // The depth shader is a new Shader named "depth".
            env.depthShader = new Shader { name = "depth" };
        }

        // The music of the hours, the meditation music, the cues and the wind.
        static void Music()
        {
            TwentyFourHourDJ dj = new GameObject("DJ").AddComponent<TwentyFourHourDJ>();
            dj.musicSource = Child("Music", dj.transform, Vector3.zero).AddComponent<AudioSource>();
            dj.cueSource = Child("Cues", dj.transform, Vector3.zero).AddComponent<AudioSource>();
            dj.meditationSource = Child("Meditation", dj.transform, Vector3.zero).AddComponent<AudioSource>();
            // All three DJ sources are built with playOnAwake off.
            foreach (AudioSource s in new[] { dj.musicSource, dj.cueSource, dj.meditationSource }) s.playOnAwake = false;
            dj.meditationSource.clip = Assets.Clip("meditation music", 60);
            dj.mixer = new AudioMixer { name = "master" };
            dj.dayMusic = new List<AudioClip> { Assets.Clip("day song", 120) };
            dj.nightMusic = new List<AudioClip> { Assets.Clip("night song", 120) };
            dj.twilightMusic = new List<AudioClip> { Assets.Clip("twilight song", 120) };
            // The meditation music list and the cue list start as empty lists, not null.
            dj.meditationMusic = new List<AudioClip>();
            dj.cues = new List<TwentyFourHourDJ.SoundCue>();
            // Nine cues are added, each a 0.5-length clip named after its cue.
            foreach (string cue in new[] { "click", "crystal-click", "chime", "pop", "whistle-1", "whistle-2", "whistle-3", "whistle-4", "whistle-5" })
                dj.cues.Add(new TwentyFourHourDJ.SoundCue { name = cue, clip = Assets.Clip(cue, 0.5f) });

            CraterAmbience wind = new GameObject("Ambience").AddComponent<CraterAmbience>();
            wind.dayWindClip = Assets.Clip("day wind", 30);
            wind.nightWindClip = Assets.Clip("night wind", 30);
            wind.nightAmbienceClip = Assets.Clip("night crickets", 30);
        }

        // A character standing on the crater floor: its agent, manager, movement with idle, walk and run clips.
        static CharacterManager Character(string name, Vector3 position, float speed)
        {
            // The character's surface takes the lowercased name as its art key, "dweller" or
            // "sam". The capsule is centred 1 unit up so it rests on the floor.
            GameObject go = Surface(name, null, position, name.ToLowerInvariant());
            go.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
            NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
            agent.speed = speed;
            agent.radius = 0.4f;
            Animation anim = go.AddComponent<Animation>();
            anim.AddClip(new AnimationClip { name = "idle", length = 2 }, "Idle");
            AnimationClip walk = new AnimationClip { name = "walk", length = 1 };
            // The walk clip fires OnFootstep at 0.25 and 0.75 of its 1-second length. The run clip
            // fires at 0.15 and 0.45 of 0.6 seconds, again a quarter and three quarters in, giving
            // two steps per cycle.
            walk.AddEvent(new AnimationEvent { functionName = "OnFootstep", time = 0.25f });
            walk.AddEvent(new AnimationEvent { functionName = "OnFootstep", time = 0.75f });
            anim.AddClip(walk, "Walk");
            AnimationClip run = new AnimationClip { name = "run", length = 0.6f };
            run.AddEvent(new AnimationEvent { functionName = "OnFootstep", time = 0.15f });
            run.AddEvent(new AnimationEvent { functionName = "OnFootstep", time = 0.45f });
            anim.AddClip(run, "Run");
            go.AddComponent<CharacterAgent>();
            CharacterManager manager = go.AddComponent<CharacterManager>();
            // The agent's speed and the movement's walk speed both take the same speed argument:
            // 1.5 for the dweller, 1.2 for Sam.
            go.AddComponent<CharacterPlatformMovement>().walkSpeed = speed;
            return manager;
        }

        /// <summary>
        /// Each thing prefab is on the Thing layer, with a radius 0.5 sphere collider, the given
        /// material and an examine point 1.2 units to its -z side.
        /// </summary>
        static GameObject ThingPrefab(string name, string material)
        {
            GameObject prefab = Assets.Prefab(name);
            prefab.layer = LayerNames.Thing;
            prefab.AddComponent<SphereCollider>().radius = 0.5f;
            prefab.AddComponent<MeshRenderer>().sharedMaterial = Assets.Material(material);
            prefab.AddComponent<ThingInTheWorld>();
            prefab.AddComponent<ThingHotspot>().examinePosition = Child("Examine", prefab.transform, new Vector3(0, 0, -1.2f)).transform;
            return prefab;
        }

        /// <summary>
        /// The plant is built on top of ThingPrefab, so it has the same layer, collider and examine
        /// point, plus a Growth clip and its plant settings.
        /// </summary>
        static GameObject PlantPrefab()
        {
            GameObject prefab = ThingPrefab("plant", "leaves");
            prefab.AddComponent<Animation>().AddClip(new AnimationClip { name = "growth", length = 1 }, "Growth");
            CraterPlant plant = prefab.AddComponent<CraterPlant>();
            // Growth lasts 0.1, and the hotspot scale ranges from 0.5 to 1.
            plant.growthDuration = 0.1f;
            plant.hotspotScaleRange = new Vector2(0.5f, 1);
            return prefab;
        }

        static void Spawn(string thing, Vector3 position)
        {
            // Each spawn point is a root object named "Spawn " plus the thing's name, holding a
            // SpawnPoint for that thing.
            Child("Spawn " + thing, null, position).AddComponent<SpawnPoint>().thing = thing;
        }
    }
}
