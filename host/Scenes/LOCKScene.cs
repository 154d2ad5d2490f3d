// The LOCK scene as its scene file would hold it: twelve nested spheres (each shown 7x the one inside it,
// turned by the circling finger) with their sky colours and obscuring veils, the traveller carrying the
// viewer and its camera (bloom by distance, field of view fitted to the screen), the name ring with its
// first letter, the UI (arrow, tint, title handle, slide toggle, limit fade), the decorations that spin
// with the journey, the beat-synced mixer with its clips (0 first, 1-12 one per sphere, 13 input) and the
// movie capture tool. The camera looks down -z at the spheres' centre; the UI hangs two units in front of
// it at a hundredth scale. Art and sounds are blank placeholders.
using StandIn;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using static Host.Kit;

namespace Host
{
    public static class LOCKScene
    {
        const int Spheres = 12;
        /// <summary>
        /// names has thirteen entries, one more than Spheres, and is passed to sphereName_LC
        /// unchanged.
        /// </summary>
        static readonly string[] names = { "ONE", "TWO", "THREE", "FOUR", "FIVE", "SIX", "SEVEN", "EIGHT", "NINE", "TEN", "ELEVEN", "TWELVE", "THIRTEEN" };

        /// <summary>
        /// Build sets every link by direct field assignment, so order matters. The ring gets its
        /// turn_LC before naming reads it back with GetComponent. display, naming, uiS, limits and
        /// tripMusic all exist before trips_LC is handed them. trips and handle exist before
        /// orbit_LC is handed both.
        /// </summary>
        public static void Build()
        {
            GameObject traveler = new GameObject("Traveler");
            GameObject viewer = Child("Viewer", traveler.transform, Vector3.zero);
            GameObject cameraGo = Child("LOCK Camera", viewer.transform, Vector3.zero);
            cameraGo.tag = "MainCamera";
            // A camera looks along its local +z, so this 180-degree yaw turns it to face world -z.
            cameraGo.transform.localRotation = Quaternion.Euler(0, 180, 0);
            Camera camera = cameraGo.AddComponent<Camera>();
            cameraGo.AddComponent<AudioListener>();
            viewEffect_LC effect = cameraGo.AddComponent<viewEffect_LC>();
            effect.boomS = cameraGo.AddComponent<BloomOptimized>();
            effect.travelerT = traveler.transform;
            // Bloom keys: distance 0 gives 0.25 and distance 180 gives 1.5.
            effect.distanceToEffect = new AnimationCurve(new Keyframe(0, 0.25f), new Keyframe(180, 1.5f));

            GameObject anchor = Child("UI Anchor", cameraGo.transform, new Vector3(0, 0, 2));
            // At this scale one UI unit is 0.01 world units, so the toggle at y = -28 sits 0.28
            // units below the view centre and the dev text at y = 28 sits 0.28 above it.
            anchor.transform.localScale = Vector3.one * 0.01f;
            Transform ui = Child("UI", anchor.transform, Vector3.zero).transform;
            GameObject toggle = Surface("UI Toggle", anchor.transform, new Vector3(0, -28, 0), "ui toggle");
            // A 12 by 6 local box, which is 0.12 by 0.06 world units once the anchor's scale
            // applies.
            toggle.AddComponent<BoxCollider>().size = new Vector3(12, 6, 1);
            toggle.AddComponent<uiToggle_LC>().uiT = ui;
            layout_LC layout = cameraGo.AddComponent<layout_LC>();
            layout.viewCamera = camera;
            layout.uiT = ui;
            layout.devText = Text("Dev Text", anchor.transform, new Vector3(0, 28, 0));
            // The dev text is built with its renderer switched off, so nothing shows until
            // something enables it.
            layout.devText.GetComponent<MeshRenderer>().enabled = false;
            // Both layout curves start with no keys at all.
            layout.aspectToFov = new AnimationCurve();
            layout.sizeToUI = new AnimationCurve();

            GameObject rotator = new GameObject("Spheres");
            Transform[] spheres = new Transform[Spheres];
            Color[] skies = new Color[Spheres];
            for (int i = 0; i < Spheres; i++)
            {
                // Every sphere sits at the origin under the one Spheres root, so turning that root
                // turns all twelve together.
                spheres[i] = Child("Sphere " + i, rotator.transform, Vector3.zero).transform;
                Surface("Sphere " + i + " Surface", spheres[i], Vector3.zero, "sphere " + i);
                // Dividing by Spheres - 1f keeps the division in floats; integer i / 11 would be 0
                // for every sphere but the last. t runs from 0 for sphere 0 (the brown end) to 1
                // for sphere 11 (the pale blue end); sphere 5 gets t = 5 / 11, about 0.45.
                skies[i] = Color.Lerp(new Color(0.35f, 0.25f, 0.15f), new Color(0.85f, 0.9f, 1f), i / (Spheres - 1f));
            }

            GameObject decorations = new GameObject("Decorations");
            Surface("Clouds", decorations.transform, Vector3.zero, "clouds").AddComponent<pan_LC>().panSpeedV = new Vector2(0.1f, 0);
            Surface("Stars", decorations.transform, Vector3.zero, "stars").AddComponent<turn_LC>().axeSpeed = new Vector3(0, 0, 5);

            GameObject ring = Child("Name Ring", anchor.transform, Vector3.zero);
            ring.AddComponent<turn_LC>().axeSpeed = new Vector3(0, 0, -20);
            GameObject firstLetter = Child("Letter", ring.transform, Vector3.zero);
            Text("Glyph", firstLetter.transform, new Vector3(0, 18, 0));

            GameObject mixerGo = new GameObject("Music Mixer");
            MusicMixer_LC mixer = mixerGo.AddComponent<MusicMixer_LC>();
            // mTracks is an empty array rather than null.
            mixer.mTracks = new AudioSource[0];
            mixer.mClips = new AudioClip[Spheres + 2];
            for (int i = 0; i < mixer.mClips.Length; i++)
                mixer.mClips[i] = Assets.Clip(i == 0 ? "first track" : i <= Spheres ? "sphere " + (i - 1) + " music" : "input layer", 96);
            mixerGo.AddComponent<musicPulse_LC>().mixerS = mixer;
            MixerInterface_LC music = new GameObject("Music").AddComponent<MixerInterface_LC>();
            music.mixer = mixer;
            music.localTracks = new AudioSource[0];

            GameObject tripsGo = new GameObject("Trips");
            sphereDisplay_LC display = tripsGo.AddComponent<sphereDisplay_LC>();
            // Both veils are passed a null parent, so they hang at the root of the scene.
            display.obscureR = Surface("Obscure", null, Vector3.zero, "obscure").GetComponent<MeshRenderer>();
            display.smallObscureR = Surface("Small Obscure", null, Vector3.zero, "small obscure").GetComponent<MeshRenderer>();
            display.viewCam = camera;
            display.skyColors = skies;
            sphereName_LC naming = tripsGo.AddComponent<sphereName_LC>();
            naming.sphereNames = names;
            // naming is handed the same turn_LC that spins the ring at -20 on z, not a second
            // copy.
            naming.turnS = ring.GetComponent<turn_LC>();
            naming.firstLetter = firstLetter;
            ui_LC uiS = tripsGo.AddComponent<ui_LC>();
            uiS.arrowT = Surface("Arrow", ui, new Vector3(0, -22, 0), "arrow").transform;
            // The tint sits 10 local units behind the UI, which is 0.1 world units farther from
            // the camera.
            uiS.tintR = Surface("Tint", ui, new Vector3(0, 0, 10), "tint").GetComponent<MeshRenderer>();
            uiS.uiT = ui;
            limits_LC limits = tripsGo.AddComponent<limits_LC>();
            // At -50 local units the fade screen is 0.5 world units nearer than the anchor, 1.5
            // units in front of the camera and so ahead of all the UI.
            limits.fadeScreenR = Surface("Fade Screen", anchor.transform, new Vector3(0, 0, -50), "fade screen").GetComponent<MeshRenderer>();
            // The fade screen starts hidden.
            limits.fadeScreenR.enabled = false;
            limits.earthFadeColor = new Color(0.3f, 0.2f, 0.1f);
            limits.heavenFadeColor = Color.white;
            tripMusic_LC tripMusic = tripsGo.AddComponent<tripMusic_LC>();
            tripMusic.musicS = music;

            trips_LC trips = tripsGo.AddComponent<trips_LC>();
            trips.spheresT = spheres;
            trips.travelerT = traveler.transform;
            trips.viewerT = viewer.transform;
            trips.sphereS = display;
            trips.musicS = tripMusic;
            trips.spheresO = decorations;
            trips.nameS = naming;
            trips.uiS = uiS;
            trips.limitS = limits;
            trips.smooth = true;
            handle_LC handle = tripsGo.AddComponent<handle_LC>();
            handle.tripS = trips;
            // The handle hangs 26 units above the UI centre, the mirror of the arrow at -22 below
            // it.
            handle.handleT = Surface("Handle", ui, new Vector3(0, 26, 0), "handle").transform;
            orbit_LC orbit = tripsGo.AddComponent<orbit_LC>();
            orbit.tripS = trips;
            orbit.handleS = handle;
            // rotatorT is the Spheres root that parents all twelve sphere transforms.
            orbit.rotatorT = rotator.transform;

            // The capture component sits on its own object with no fields set.
            new GameObject("Movie Capture").AddComponent<MovieCapture>();
        }

        /// <summary>
        /// Creates a child at the given spot, gives it a MeshRenderer using the shared "letters"
        /// material, then adds the TextMesh and returns it.
        /// </summary>
        static TextMesh Text(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = Child(name, parent, localPosition);
            go.AddComponent<MeshRenderer>().sharedMaterial = Assets.Material("letters");
            return go.AddComponent<TextMesh>();
        }
    }
}
