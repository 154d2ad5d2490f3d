// The FenvaLix scene as its scene file would hold it: the camera rig, Game, InputManager, the verlet system,
// the table (one area per round, floors where balls roll: the cup's and the strings') with its black fade outside it, the line shadows fall on, the ambience, and
// the ObjectFSM with one SubSceneState per round, each holding its round's objects: cords (verlet chains
// drawn by a ShapeRenderer) with their handles, the cup and ball prefab, the music cord, the strings and
// their rolling reactions, the Granat and its platform, the rocket and its platform, then the end state.
// The view is two units high around the origin; art and sounds are blank placeholders. Verlet bodies keep
// their rotation: their joints hang from their centres.
using System.Collections.Generic;
using FenvaLix;
using StandIn;
using UnityEngine;
using static Host.Kit;
using UnityEngine.UI;
using VerletPhysics;
using VerletPhysics.Internal;

namespace Host
{
    /// <summary>
    /// Build must set cordMaterial before any round is built, because CordWithHandle reads that
    /// static field for every cord's ShapeRenderer.
    /// </summary>
    public static class FenvaLixScene
    {
        /// <summary>
        /// Table areas sit 8 units apart on x: Area3 is at x = 24.
        /// </summary>
        const float AreaSpacing = 8;
        static Material cordMaterial;
        /// <summary>
        /// This rect spans x -1.8 to 1.8 and y -1 to 1.1, so it covers the cord tops at y 1.05.
        /// Every cord handle gets it; SliderHandle replaces it with a narrow rail.
        /// </summary>
        static readonly Rect handleBounds = new Rect(-1.8f, -1f, 3.6f, 2.1f);

        public static void Build()
        {
            cordMaterial = Assets.Material("cord");

            GameObject rig = new GameObject("CameraRig");
            // The rig sits 10 units back on z, and the camera child at local zero shares that
            // position.
            rig.transform.position = new Vector3(0, 0, -10);
            Camera camera = Child("MainCamera", rig.transform, Vector2.zero).AddComponent<Camera>();
            camera.tag = "MainCamera";
            camera.orthographic = true;
            // Orthographic size is half the view height, so 1 gives the two-unit-high view.
            camera.orthographicSize = 1;
            camera.gameObject.AddComponent<AudioListener>();
            camera.gameObject.AddComponent<PerlinNoisePos>().enabled = false;
            SpriteRenderer blackFade = Sprite("BlackFade", camera.transform, Vector2.zero, "black");
            // As a child of the camera, the fade one unit ahead on z moves with the camera
            // wherever it goes.
            blackFade.transform.localPosition = new Vector3(0, 0, 1);
            blackFade.color = Color.black;

            new GameObject("Game").AddComponent<Game>().mainCameraRef = camera;
            InputManager input = new GameObject("InputManager").AddComponent<InputManager>();
            input.raycastMode = InputManager.RaycastMode.Raycast2D;
            new GameObject("VerletPhysics").AddComponent<VerletPhysicsSystem>();

            Table table = new GameObject("Table").AddComponent<Table>();
            table.mainObj = table.gameObject;
            table.blackFade = blackFade;
            table.tableScenes = new List<GameObject>();
            // Six areas, one for each tablePos that Round hands out (0 to 5).
            for (int i = 0; i < 6; i++)
            {
                GameObject area = Child("Area" + i, table.transform, new Vector2(i * AreaSpacing, 0));
                Sprite("TableTop", area.transform, new Vector2(0, -0.85f), "table");
                // Only areas 1 and 2 get a floor: a box 6 wide and 0.1 high at the table top's
                // height. These are the tablePos values of the Cup and Strings rounds.
                if (i == 1 || i == 2)
                    Child("Floor", area.transform, new Vector2(0, -0.85f)).AddComponent<BoxCollider2D>().size = new Vector2(6, 0.1f);
                table.tableScenes.Add(area);
            }

            GameObject tableLine = new GameObject("TableLine");
            // Shadows fall on this line at y -0.8, which is also where the strings round puts its
            // reaction shadows and the rocket its launchpad.
            tableLine.transform.position = new Vector2(0, -0.8f);
            tableLine.AddComponent<ShadowTarget>();
            tableLine.AddComponent<ShadowSettings>();

            GameObject ambience = new GameObject("Ambience");
            AtmoManager atmo = ambience.AddComponent<AtmoManager>();
            atmo.lightOnAtmo = Source(Child("LightOn", ambience.transform, Vector2.zero), Sound("ambience light", 4, loop: true));
            atmo.lightOffAtmo = Source(Child("LightOff", ambience.transform, Vector2.zero), Sound("ambience dark", 4, loop: true));

            ObjectFSM fsm = new GameObject("Rounds").AddComponent<ObjectFSM>();
            // The order here is the play order; index 6, End, is the only state that is not a
            // round.
            SubSceneState[] states =
            {
                SwitchRound(fsm.transform),
                CupRound(fsm.transform),
                PullMusicRound(fsm.transform),
                StringsRound(fsm.transform),
                FloatRound(fsm.transform),
                RocketRound(fsm.transform),
                Child("End", fsm.transform, Vector2.zero).AddComponent<SubSceneState>(),
            };
            // End gets an empty endings list, so nothing follows it.
            states[6].gameObject.AddComponent<FenvaLix.SceneEnd>();
            states[6].endings = new List<SubSceneState.SceneEnd>();
            // Round i hands over to i+1 after 0.5 s; for i = 5 that is Rocket to End.
            for (int i = 0; i < 6; i++)
                states[i].endings = new List<SubSceneState.SceneEnd> { new SubSceneState.SceneEnd { toState = states[i + 1], delay = 0.5f } };
            fsm.startState = states[0];
        }

        // A round's state object: the state, its settings and its start sound.
        static GameObject Round(Transform fsm, string name, int tablePos, float alpha)
        {
            // The object sits at the origin under Rounds, so positions given to its children are
            // world positions too.
            GameObject go = Child(name, fsm, Vector2.zero);
            go.AddComponent<SubSceneState>();
            SceneSettings settings = go.AddComponent<SceneSettings>();
            // tablePos values in state order are 0, 1, 3, 2, 4, 5, so PullMusic and Strings use
            // areas in the reverse of their play order.
            settings.tablePos = tablePos;
            settings.alpha = alpha;
            // Each start sound is named after its round, for example "Cup start", and lasts one
            // second.
            go.AddComponent<StartRoundSound>().soundDef = Sound(name + " start", 1);
            return go;
        }

        static SubSceneState SwitchRound(Transform fsm)
        {
            GameObject go = Round(fsm, "Switch", 0, 0);
            SceneSwitch round = go.AddComponent<SceneSwitch>();
            round.title = Sprite("Title", go.transform, new Vector2(0.6f, 0.3f), "title").gameObject;
            round.titleCredits = new List<GameObject> { Sprite("Credits1", go.transform, new Vector2(0.6f, 0), "credits 1").gameObject, Sprite("Credits2", go.transform, new Vector2(0.6f, -0.3f), "credits 2").gameObject };
            round.switchObjects = new List<GameObject> { Sprite("Lamp", go.transform, new Vector2(-1, -0.6f), "lamp").gameObject, Sprite("Chair", go.transform, new Vector2(1, -0.6f), "chair").gameObject };
            // The cord hangs from (-0.6, 1.05) with 6 links, which puts the handle 0.7 lower, at y
            // 0.35.
            round.handle = CordWithHandle(go.transform, "SwitchCord", new Vector2(-0.6f, 1.05f), 6);
            round.schalter = go.AddComponent<Schalter>();
            // The switch acts on the same Cord object as the handle.
            round.schalter.cord = round.handle.cord;
            round.schalter.clickSound = Sound("click", 0.2f);
            round.schalter.releaseSound = Sound("click release", 0.2f);
            round.breakSound = Sound("break", 0.5f);
            round.breakSoundFall = Sound("break fall", 1);
            return go.GetComponent<SubSceneState>();
        }

        static SubSceneState CupRound(Transform fsm)
        {
            GameObject go = Round(fsm, "Cup", 1, 1);
            SceneCup round = go.AddComponent<SceneCup>();
            round.handle = CordWithHandle(go.transform, "CupCord", new Vector2(-0.8f, 1.05f), 6);
            // min and max are both 0, so the cord top stays at its start; only the drift speed of
            // 0.5 varies.
            round.slider = Slider(round.handle, 0, 0, 0.5f);
            round.schalter = go.AddComponent<Schalter>();
            round.schalter.cord = round.handle.cord;
            round.schalter.clickSound = Sound("click", 0.2f);
            round.schalter.releaseSound = Sound("click release", 0.2f);
            round.teleportSound = Sound("teleport", 0.5f);
            round.targetPoint = Child("BallTarget", go.transform, new Vector2(0.5f, 0.3f)).transform;

            // Three boxes on one object make an open-topped cup. The base at y -0.13 is 0.34 wide;
            // the walls at x ±0.16 are 0.3 tall.
            GameObject cup = Child("Cup", go.transform, new Vector2(0.5f, -0.65f));
            cup.AddComponent<Cup>();
            Sprite("CupSprite", cup.transform, Vector2.zero, "cup");
            Box(cup, new Vector2(0, -0.13f), new Vector2(0.34f, 0.04f));
            Box(cup, new Vector2(-0.16f, 0), new Vector2(0.03f, 0.3f));
            Box(cup, new Vector2(0.16f, 0), new Vector2(0.03f, 0.3f));
            round.cup = cup;

            // The inside trigger is a separate object at the cup's position. At 0.3 wide it fits
            // between the walls' inner faces at ±0.145.
            GameObject inside = Child("CupInside", go.transform, new Vector2(0.5f, -0.65f));
            BoxCollider2D insideArea = inside.AddComponent<BoxCollider2D>();
            insideArea.size = new Vector2(0.3f, 0.34f);
            insideArea.isTrigger = true;
            round.shadowFix = inside.AddComponent<ShadowFix>();
            round.shadowFix.shadows = new List<SimpleShadow>();

            // The ball prefab is filled in here: shadow, body, radius-0.05 collider, bounce and
            // roll sounds, and offscreen removal.
            GameObject ball = Assets.Prefab("Ball");
            SimpleShadow shadow = Sprite("Shadow", ball.transform, Vector2.zero, "ball shadow").gameObject.AddComponent<SimpleShadow>();
            // The shadow is a child of the ball and follows the ball's transform as its source.
            shadow.source = ball.transform;
            ball.AddComponent<Ball>().shadows = new List<SimpleShadow> { shadow };
            ball.AddComponent<Rigidbody2D>();
            ball.AddComponent<CircleCollider2D>().radius = 0.05f;
            BallBounce bounce = ball.AddComponent<BallBounce>();
            bounce.tableCollisionSound = Sound("ball on table", 0.2f);
            bounce.cupCollisionSound = Sound("ball in cup", 0.2f);
            bounce.ballCollisionSound = Sound("ball on ball", 0.2f);
            ball.AddComponent<RollSound>().soundDefinition = Sound("ball rolling", 1, loop: true);
            ball.AddComponent<DeleteIfOffscreen>();
            SpriteRenderer ballSprite = Sprite("BallSprite", ball.transform, Vector2.zero, "ball");
            // The randomizer's first choice is the sprite the ball already has, followed by two
            // coloured variants.
            ballSprite.gameObject.AddComponent<RandomizeSprite>().sprites = new List<Sprite> { ballSprite.sprite, Assets.Sprite("ball red", 32, 32), Assets.Sprite("ball blue", 32, 32) };
            round.normalBallPrefab = ball;
            return go.GetComponent<SubSceneState>();
        }

        static SubSceneState PullMusicRound(Transform fsm)
        {
            GameObject go = Round(fsm, "PullMusic", 3, 0);
            ScenePullMusic round = go.AddComponent<ScenePullMusic>();
            GameObject music = Child("MusicBox", go.transform, Vector2.zero);
            round.music = music.AddComponent<MusicCord>();
            round.music.chargeSound = Sound("music charge", 0.1f);
            round.music.moveMusicSound = Sound("music box", 8, loop: true);
            // The handle's cord hangs under MusicBox, not directly under the round object.
            round.handle = CordWithHandle(music.transform, "MusicCord", new Vector2(0.4f, 1.05f), 6);
            round.cord = round.handle.cord;
            // The cord top may move from 0 to 0.3 off its start and drifts at 0.3 when let go.
            round.slider = Slider(round.handle, 0, 0.3f, 0.3f);
            round.nuss = Sprite("Nut", go.transform, new Vector2(-0.5f, -0.5f), "nut").gameObject;
            round.activateMusicSound = Sound("music on", 0.5f);
            return go.GetComponent<SubSceneState>();
        }

        static SubSceneState StringsRound(Transform fsm)
        {
            GameObject go = Round(fsm, "Strings", 2, 1);
            SceneSaite round = go.AddComponent<SceneSaite>();
            round.slowmoSound = Sound("slow motion", 6);
            round.dropHandleSound = Sound("drop", 0.3f);
            // The hint ball matches the cup round's balls: a Rigidbody2D with a radius-0.05
            // circle.
            round.hintBall = Child("HintBall", go.transform, new Vector2(-1.9f, -0.5f)).AddComponent<Rigidbody2D>();
            round.hintBall.gameObject.AddComponent<CircleCollider2D>().radius = 0.05f;
            Sprite("HintBallSprite", round.hintBall.transform, Vector2.zero, "ball");
            round.hintStart = Child("HintStart", go.transform, new Vector2(-1.9f, 0.2f)).transform;
            // The hint start is turned 40 degrees about z.
            round.hintStart.rotation = Quaternion.Euler(0, 0, 40);

            for (int i = 0; i < 2; i++)
            {
                GameObject str = Child("String" + i, go.transform, Vector2.zero);
                Saite saite = str.AddComponent<Saite>();
                // i = 0 puts the string top at x -0.4 and i = 1 at x 0.4, both at y 1.05.
                saite.handle = CordWithHandle(str.transform, "StringCord" + i, new Vector2(-0.4f + 0.8f * i, 1.05f), 6);
                saite.sounds = new List<SoundDefinition> { Sound("string low", 2), Sound("string mid", 2), Sound("string high", 2) };
                saite.soundInstances = new List<SoundInstance>();
                // Each string's manual input list holds the one shared hint ball.
                saite.manualInputObjs = new List<Rigidbody2D> { round.hintBall };
                saite.releaseSound = Sound("string release", 0.5f);
                saite.loopSound = Sound("string stretch", 2, loop: true);
                // The returned slider is not kept; the component stays on the cord start all the
                // same.
                Slider(saite.handle, -0.5f, 0, 0.1f);

                GameObject handle = saite.handle.gameObject;
                // These handles get a Rigidbody2D, a switch and a Grabbable on top of the
                // VerletGrabbable from CordWithHandle.
                handle.AddComponent<Rigidbody2D>();
                handle.AddComponent<VerletRigidbodySwitch>();
                handle.AddComponent<Grabbable>();

                // The handle's world position works as a local one because String, the round and
                // Rounds all sit at the origin. For i = 0 the handle is at (-0.4, 0.35), so the
                // attachment goes to (-0.4, 0.30).
                GameObject attachment = Child("Attachment", str.transform, (Vector2)handle.transform.position + Vector2.down * 0.05f);
                VerletBody attached = attachment.AddComponent<VerletBody>();
            attached.isRotationFixed = true;
                VerletDistanceJoint tie = attachment.AddComponent<VerletDistanceJoint>();
                tie.thisBody = attached;
                tie.connectedBody = saite.handle.body;
                // The tie's length equals the 0.05 offset, so the attachment starts at its full
                // reach from the handle.
                tie.maxDistance = 0.05f;
                saite.cordAttachment = attachment;
                // The string is added to a list that SceneSaite owns; it is not created here.
                round.strings.Add(saite);
            }

            for (int i = 0; i < 2; i++)
            {
                // Both reactions start at the same spot, (0, -0.65), on the Water layer.
                GameObject reaction = Child("Reaction" + i, go.transform, new Vector2(0, -0.65f));
                reaction.layer = LayerMask.NameToLayer("Water");
                CircleCollider2D shape = reaction.AddComponent<CircleCollider2D>();
                shape.radius = 0.15f;
                shape.isTrigger = true;
                reaction.AddComponent<RollingObject>().rollSound = Sound("rolling", 1, loop: true);
                SaiteReaction react = reaction.AddComponent<SaiteReaction>();
                // Each reaction gets its own copy of the list, holding both strings.
                react.strings = new List<Saite>(round.strings);
                react.drag = 1;
                react.forceMultiplier = 10;
                react.spriteObj = Sprite("Sprite", reaction.transform, Vector2.zero, "reaction " + i).gameObject;
                // The shadow is parented to the round, not the reaction, and stays at the table
                // line height.
                react.shadowObj = Sprite("Shadow" + i, go.transform, new Vector2(0, -0.8f), "shadow").gameObject;
                round.reactionObjs.Add(react);
            }
            return go.GetComponent<SubSceneState>();
        }

        static SubSceneState FloatRound(Transform fsm)
        {
            GameObject go = Round(fsm, "Float", 4, 1);
            SceneFloat round = go.AddComponent<SceneFloat>();
            // The out parameter stores the handle's rail joint straight into round.handleSlider.
            round.handle = SliderHandle(go.transform, "FloatHandle", new Vector2(0.9f, 0.3f), out round.handleSlider);
            round.platformStartSound = Sound("platform start", 0.5f);
            round.platformLoopSound = Sound("platform", 2, loop: true);

            Rigidbody2D platform;
            // A kinematic platform at y -0.62 with travel limits from -0.5 to 0 and a motor speed
            // of -0.4.
            round.slider = Platform(go.transform, "FloatPlatform", new Vector2(0, -0.62f), -0.5f, 0, -0.4f, true, out platform);
            // Only the platform's first SpriteRenderer in its hierarchy is listed.
            round.spritesToDisable = new List<SpriteRenderer> { platform.GetComponentInChildren<SpriteRenderer>() };

            GameObject granatGo = Child("Granat", go.transform, new Vector2(0, -0.5f));
            Granat granat = granatGo.AddComponent<Granat>();
            // The Granat reads the same slider joint as the round's handle.
            granat.slider = round.handleSlider;
            granat.bounceSound = Sound("granat bounce", 0.3f);
            // The spin sound sits on the Granat itself and the boost sound on a child, so each has
            // its own SoundSource.
            granat.rotateSound = Source(granatGo, Sound("granat spin", 2, loop: true));
            granat.rotateBoostSound = Source(Child("Boost", granatGo.transform, Vector2.zero), Sound("granat boost", 2, loop: true));
            GameObject wobble = Child("Wobble", granatGo.transform, Vector2.zero);
            // Unlike the camera's noise, this one is left enabled.
            wobble.AddComponent<PerlinNoisePos>();
            SpriteRenderer spin = Sprite("Spin", wobble.transform, Vector2.zero, "granat 0");
            // The animation's first frame is the sprite already on the renderer.
            spin.gameObject.AddComponent<SpriteAnimation>().sprites = new List<Sprite> { spin.sprite, Assets.Sprite("granat 1", 64, 64), Assets.Sprite("granat 2", 64, 64) };
            round.granat = granat;
            return go.GetComponent<SubSceneState>();
        }

        static SubSceneState RocketRound(Transform fsm)
        {
            GameObject go = Round(fsm, "Rocket", 5, 1);
            SceneRocket round = go.AddComponent<SceneRocket>();
            round.rocketStartMusicSound = Sound("rocket music", 20);
            round.rocketStartSound = Sound("rocket start", 20);
            round.rocketStartTableFeedbackSound = Sound("rocket table", 1);
            round.platformStartSound = Sound("platform start", 0.5f);
            round.platformStopSound = Sound("platform stop", 0.5f);
            round.platformLoopSound = Sound("platform", 2, loop: true);

            round.tableObjects = Child("TableObjects", go.transform, Vector2.zero);
            Sprite("Launchpad", round.tableObjects.transform, new Vector2(0, -0.8f), "launchpad");
            round.spaceObjects = Child("Space", go.transform, Vector2.zero);
            Sprite("Stars", round.spaceObjects.transform, new Vector2(0, 4), "stars");
            // The nebula's Move moves it down at 0.1 along y.
            round.nebula = Sprite("Nebula", round.spaceObjects.transform, new Vector2(0.5f, 5), "nebula").gameObject.AddComponent<Move>();
            round.nebula.speed = new Vector3(0, -0.1f, 0);

            Rigidbody2D platform;
            // The same limits as the float platform, but a motor speed of 0.3 and a body that is
            // not kinematic.
            round.slider = Platform(go.transform, "RocketPlatform", new Vector2(0, -0.62f), -0.5f, 0, 0.3f, false, out platform);
            round.platform = platform;
            round.spritesToDisable = new List<SpriteRenderer> { platform.GetComponentInChildren<SpriteRenderer>() };

            // The 0.5-high box puts the rocket's bottom at -0.56, just above the platform's top at
            // -0.59 (-0.62 + 0.03).
            GameObject rocketGo = Child("Rocket", go.transform, new Vector2(0, -0.31f));
            Rigidbody2D body = rocketGo.AddComponent<Rigidbody2D>();
            rocketGo.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.5f);
            ConstantForce2D push = rocketGo.AddComponent<ConstantForce2D>();
            // The force is relative, 10 along the rocket's own up, and stays off until enabled.
            push.relativeForce = new Vector2(0, 10);
            push.enabled = false;
            Rocket rocket = rocketGo.AddComponent<Rocket>();
            rocket.particles = rocketGo.AddComponent<ParticleSystem>();
            rocket.startSpriteObj = Sprite("StartSprite", rocketGo.transform, Vector2.zero, "rocket").gameObject;
            rocket.spaceSpriteObj = Sprite("SpaceSprite", rocketGo.transform, Vector2.zero, "rocket in space").gameObject;
            Child("Shake", rocketGo.transform, Vector2.zero).AddComponent<PerlinNoisePos>().enabled = false;
            // Thrusters sit at x ±0.1 at the rocket's base, -0.25 below its centre.
            rocket.leftThruster = Thruster(rocketGo.transform, "LeftThruster", -0.1f, true);
            rocket.rightThruster = Thruster(rocketGo.transform, "RightThruster", 0.1f, false);
            round.rocket = rocket;
            round.rocketShadow = Sprite("RocketShadow", go.transform, new Vector2(0, -0.7f), "rocket shadow");
            round.burn = Sprite("Burn", rocketGo.transform, new Vector2(0, -0.3f), "burn");

            // Each out argument writes its rail joint into the rocket's left or right slider.
            round.handles = new List<CordHandle>
            {
                SliderHandle(go.transform, "LeftHandle", new Vector2(-1.2f, 0.3f), out rocket.leftSlider),
                SliderHandle(go.transform, "RightHandle", new Vector2(1.2f, 0.3f), out rocket.rightSlider),
            };

            round.fine = Overlay(go.transform, "Fine");
            Text fine = Child("FineText", round.fine.transform, Vector2.zero).AddComponent<Text>();
            // The text sits at half the screen's pixel size, read once at build time.
            fine.rectTransform.localPosition = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            fine.text = "fine";
            round.endFade = Overlay(go.transform, "EndFade");
            // Full anchors with zero size make the black image fill its overlay.
            Image black = Child("Black", round.endFade.transform, Vector2.zero).AddComponent<Image>();
            black.color = Color.black;
            black.rectTransform.anchorMin = Vector2.zero;
            black.rectTransform.anchorMax = Vector2.one;
            black.rectTransform.pivot = Vector2.zero;
            black.rectTransform.sizeDelta = Vector2.zero;
            return go.GetComponent<SubSceneState>();
        }

        // A hanging cord of verlet links from a fixed top, drawn by a ShapeRenderer, and its handle below it.
        static CordHandle CordWithHandle(Transform parent, string name, Vector2 top, int links, float spacing = 0.1f)
        {
            // The cord object sits at the top, and its links go downwards from there as children.
            GameObject go = Child(name, parent, top);
            ShapeRenderer shapes = go.AddComponent<ShapeRenderer>();
            shapes.strokeMaterial = cordMaterial;
            shapes.fillMaterial = cordMaterial;
            Cord cord = go.AddComponent<Cord>();
            VerletBody previous = Child("Start", go.transform, Vector2.zero).AddComponent<VerletBody>();
            // Only the start body is pinned; every link below hangs from the one above it.
            previous.isPositionFixed = true;
            previous.isRotationFixed = true;
            cord.cordStart = previous.gameObject;
            for (int i = 1; i <= links; i++)
                previous = Link(Child("Link" + i, go.transform, new Vector2(0, -i * spacing)), previous, spacing);
            cord.cordEnd = previous.gameObject;

            // The handle is one more spacing below the last link (0.7 down for 6 links) and is
            // parented to parent, not to the cord.
            GameObject handle = Child(name + "Handle", parent, top + new Vector2(0, -(links + 1) * spacing));
            Link(handle, previous, spacing);
            Sprite("HandleSprite", handle.transform, Vector2.zero, "handle");
            handle.AddComponent<CircleCollider2D>().radius = 0.08f;
            handle.GetComponent<CircleCollider2D>().isTrigger = true;
            // Every handle gets the same shared bounds rect.
            handle.AddComponent<VerletGrabbable>().boundsRect = handleBounds;
            CordHandle cordHandle = handle.AddComponent<CordHandle>();
            cordHandle.cord = cord;
            cordHandle.enterSound = Sound("handle in", 0.3f);
            return cordHandle;
        }

        static VerletBody Link(GameObject go, VerletBody to, float length)
        {
            VerletBody body = go.AddComponent<VerletBody>();
            body.isRotationFixed = true;
            VerletDistanceJoint joint = go.AddComponent<VerletDistanceJoint>();
            joint.thisBody = body;
            joint.connectedBody = to;
            // maxDistance is the spacing, which is the gap the links are placed at, so each joint
            // starts at its full length.
            joint.maxDistance = length;
            return body;
        }

        // The cord top follows a pulled handle between start+min and start+max, and drifts at notGrabbedSpeed when let go.
        static TransformSlider Slider(CordHandle handle, float min, float max, float notGrabbedSpeed)
        {
            // The slider goes on the cord's fixed start body, so it moves the cord top.
            TransformSlider slider = handle.cord.cordStart.AddComponent<TransformSlider>();
            slider.cord = handle.cord;
            slider.grabbable = handle.grabbable;
            slider.min = min;
            slider.max = max;
            slider.notGrabbedSpeed = notGrabbedSpeed;
            slider.maxCordExtension = 0.2f;
            return slider;
        }

        // A handle on a short cord that also runs on a verlet slider: at rest 0.1 along it, pulled down to 0;
        // the grab stays on the rail.
        static CordHandle SliderHandle(Transform parent, string name, Vector2 rest, out VerletSliderJoint slider)
        {
            // The cord top is 0.4 above rest, and 3 links at 0.1 put the handle at rest exactly.
            // For rest (0.9, 0.3): top (0.9, 0.7), handle (0.9, 0.3).
            CordHandle handle = CordWithHandle(parent, name + "Cord", rest + new Vector2(0, 0.4f), 3);
            // autoRelease is off for these handles.
            handle.autoRelease = false;
            // Zero width pins the grab to x = rest.x; y runs from rest.y - 0.3 to rest.y + 0.05,
            // which is 0 to 0.35 for rest y 0.3.
            handle.grabbable.boundsRect = new Rect(rest.x, rest.y - 0.3f, 0, 0.35f);
            // The rail sits 0.1 below rest: (0.9, 0.2) for the float handle.
            VerletBody rail = Child(name + "Rail", parent, rest + new Vector2(0, -0.1f)).AddComponent<VerletBody>();
            rail.isPositionFixed = true;
            rail.isRotationFixed = true;
            slider = rail.gameObject.AddComponent<VerletSliderJoint>();
            slider.thisBody = rail;
            slider.connectedBody = handle.body;
            slider.min = 0;
            slider.max = 0.1f;
            slider.minMaxMode = VerletSliderJointInternal.MinMaxMode.Constrain;
            return handle;
        }

        // A platform on a vertical SliderJoint2D rail, starting at the top of its travel.
        static SliderJoint2D Platform(Transform parent, string name, Vector2 at, float min, float max, float motorSpeed, bool kinematic, out Rigidbody2D platform)
        {
            // The rail sits at the same spot as the platform it carries.
            GameObject rail = Child(name + "Rail", parent, at);
            SliderJoint2D slider = rail.AddComponent<SliderJoint2D>();
            // Adding a SliderJoint2D brings a Rigidbody2D with it; that body is made kinematic
            // here.
            rail.GetComponent<Rigidbody2D>().isKinematic = true;
            platform = Child(name, parent, at).AddComponent<Rigidbody2D>();
            platform.isKinematic = kinematic;
            platform.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.06f);
            Sprite("PlatformSprite", platform.transform, Vector2.zero, "platform");
            slider.connectedBody = platform;
            // An angle of 90 makes the travel vertical; the limits of min to max are measured
            // along it.
            slider.angle = 90;
            slider.useLimits = true;
            slider.limits = new JointTranslationLimits2D { min = min, max = max };
            // The motor gets a maximum torque of 10000 to drive at motorSpeed.
            slider.motor = new JointMotor2D { motorSpeed = motorSpeed, maxMotorTorque = 10000 };
            return slider;
        }

        static Thruster Thruster(Transform rocket, string name, float x, bool left)
        {
            GameObject go = Child(name, rocket, new Vector2(x, -0.25f));
            Thruster thruster = go.AddComponent<Thruster>();
            thruster.particles = go.AddComponent<ParticleSystem>();
            thruster.thrustSound = Sound("thrust", 2, loop: true);
            // The idle force is 2 and the full thrust 7.
            thruster.idleForce = 2;
            thruster.force = 7;
            thruster.left = left;
            return thruster;
        }

        // A screen-space layer of the round's UI over the whole screen, faded through its CanvasGroup.
        static CanvasGroup Overlay(Transform parent, string name)
        {
            GameObject go = Child(name, parent, Vector2.zero);
            // Zero-to-one anchors with zero sizeDelta stretch the layer over its whole parent.
            RectTransform rect = go.AddComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            return go.AddComponent<CanvasGroup>();
        }

        static SpriteRenderer Sprite(string name, Transform parent, Vector2 localPosition, string sprite)
        {
            SpriteRenderer renderer = Child(name, parent, localPosition).AddComponent<SpriteRenderer>();
            // Every sprite is a 64×64 asset looked up by name.
            renderer.sprite = Assets.Sprite(sprite, 64, 64);
            return renderer;
        }

        static void Box(GameObject go, Vector2 offset, Vector2 size)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.offset = offset;
            box.size = size;
        }

        static SoundDefinition Sound(string name, float seconds, bool loop = false)
        {
            // Each sound has exactly one clip, with the same name and the given length in seconds.
            return new SoundDefinition { name = name, loop = loop, clips = new List<AudioClip> { Assets.Clip(name, seconds) } };
        }

        static SoundSource Source(GameObject go, SoundDefinition sound)
        {
            SoundSource source = go.AddComponent<SoundSource>();
            source.soundDefinition = sound;
            return source;
        }
    }
}
