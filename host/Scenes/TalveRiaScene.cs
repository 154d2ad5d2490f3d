// The TalveRia scene as its scene file would hold it: the camera (named as swapImage finds it) with its
// colour grading, the photo and secondary projectors under the dial-turned rotator, the node map (six
// photos with consecutive IDs, two secret alt nodes), the dial with its dot and tick, the direction dots,
// the hidden core items, the quote, the quadrans pieces, the two ambient loops (by the names the code looks
// up), the wobbling line and the lighting settings. The camera looks down +z; the dial and the swipe plane
// lie one unit in front of it, where swipe lengths are measured. Art and sounds are blank placeholders.
using System.Collections.Generic;
using StandIn;
using talveria;
using UnityEngine;
using static Host.Kit;

namespace Host
{
    /// <summary>
    /// Each object is made and its component fields set in the order a scene file would restore
    /// them. The camera comes first because the SwipeManager at the end takes its Camera component.
    /// </summary>
    public static class TalveRiaScene
    {
        /// <summary>
        /// Sizes both the pics and clips arrays below, so index i names the texture and the loop
        /// made together. The core items' secondaries 3 and 10 lie inside 0..21.
        /// </summary>
        const int Secondaries = 22;

        public static void Build()
        {
            GameObject cameraGo = new GameObject("talveRia Camera");
            // The MainCamera tag is what Unity's Camera.main looks up.
            cameraGo.tag = "MainCamera";
            cameraGo.transform.position = new Vector3(0, 0, -1);
            cameraGo.AddComponent<Camera>();
            cameraGo.AddComponent<AudioListener>();
            // Silent until a script gives it a clip and plays it.
            cameraGo.AddComponent<AudioSource>().playOnAwake = false;
            cameraGo.AddComponent<AmplifyColorEffect>();
            cameraGo.AddComponent<TalveRiaQuality_ma>();

            // Depth along +z from the camera: dial at 0, map dots, quadrans and line at 0.5, quote
            // at 1, core item at 1.5, curtain at 2, frame at 2.5, and this backdrop farthest back
            // at 3.
            GameObject backdrop = Surface("Backdrop", null, new Vector3(0, 0, 3), "wall");
            backdrop.AddComponent<rotateWithAcc>().strength = 0.05f;
            new GameObject("Lighting").AddComponent<lightingSettings_gr>().ambientCol = new Color(0.5f, 0.5f, 0.5f);

            // Indexed by node ID: Node takes photos[id], so the six nodes must use IDs 0 to 5.
            // Photo 0 is also the main projector's first texture.
            Texture2D[] photos = new Texture2D[6];
            for (int i = 0; i < photos.Length; i++) photos[i] = Assets.Texture("photo " + i, 1024, 768);

            // Sits at the camera's own position, so both projectors, parented at zero offset,
            // throw their images from the viewpoint and turn together with this object.
            GameObject rotator = Child("Projectors", null, new Vector3(0, 0, -1));
            GameObject main = Child("Photo Projector", rotator.transform, Vector3.zero);
            main.AddComponent<Projector>().material = Assets.Material("projected photo");
            swapImage swap = main.AddComponent<swapImage>();
            swap.firstTexture = photos[0];
            swap.vignette = Assets.Texture("vignette", 1024, 768);
            swap.vignetteBlack = Assets.Texture("vignette black", 1024, 768);
            swap.flash = Assets.Clip("flash", 0.4f);
            swap.cancelFlash = Assets.Clip("cancel flash", 0.4f);
            swap.preswipeDistance = 20;

            GameObject secondary = Child("Secondary Projector", rotator.transform, Vector3.zero);
            secondary.AddComponent<Projector>().material = Assets.Material("projected secondary");
            // The curtain is a root object, not under the rotator, so it does not move with the
            // projectors.
            secondary.AddComponent<swapImage_second>().transpCurtain = Child("Curtain", null, new Vector3(0, 0.5f, 2)).transform;
            rotator.AddComponent<rotateProj>();
            Surface("Frame", null, new Vector3(0, 0, 2.5f), "frame").AddComponent<rotateObj>();

            secondaries_gr seconds = new GameObject("Secondaries").AddComponent<secondaries_gr>();
            seconds.pics = new Texture2D[Secondaries];
            seconds.clips = new AudioClip[Secondaries];
            for (int i = 0; i < Secondaries; i++)
            {
                seconds.pics[i] = Assets.Texture("secondary " + i, 512, 512);
                seconds.clips[i] = Assets.Clip("secondary loop " + i, 6);
            }

            GameObject mapGo = new GameObject("Map");
            map_gr map = mapGo.AddComponent<map_gr>();
            // Filled in the order of sides: Left, Forward, Right, Backward. Forward is drawn above
            // the centre and Backward below, so indices 0 to 3 run left, up, right, down.
            map.dotsLURD = new MeshRenderer[4];
            string[] sides = { "Left", "Forward", "Right", "Backward" };
            Vector3[] at = { new Vector3(-0.5f, 0, 0.5f), new Vector3(0, 0.35f, 0.5f), new Vector3(0.5f, 0, 0.5f), new Vector3(0, -0.35f, 0.5f) };
            for (int i = 0; i < 4; i++) map.dotsLURD[i] = Surface("Dot " + sides[i], mapGo.transform, at[i], "direction dot").GetComponent<MeshRenderer>();
            // forward, backward, left, right: 0 leads forward to 1 and right to 2; 1 forward to 3; 2 forward to 4; 1 left to 5.
            Node(mapGo, 0, photos, forward: 1, right: 2);
            // Node 1 is the only node with all four exits. Every exit is matched by one leading
            // back, e.g. 0 right to 2 and 2 left to 0, 1 right to 4 and 4 left to 1, 5 right to 1
            // and 1 left to 5.
            Node(mapGo, 1, photos, backward: 0, forward: 3, left: 5, right: 4);
            Node(mapGo, 2, photos, left: 0, forward: 4);
            Node(mapGo, 3, photos, backward: 1);
            Node(mapGo, 4, photos, backward: 2, left: 1);
            Node(mapGo, 5, photos, right: 1);
            // Alt nodes reuse the IDs 1 and 4 of regular nodes and take their own secret and quote
            // textures instead of photos. Their one exit leads back to the node of the same ID,
            // and accessFrom names a direction in which that regular node also has an exit.
            AltNode(mapGo, 1, "forward", backward: 1);
            AltNode(mapGo, 4, "left", right: 4);

            GameObject core = Surface("Core Item", null, new Vector3(0.2f, 0, 1.5f), "core item");
            core.AddComponent<AudioSource>().playOnAwake = false;
            coreItems items = core.AddComponent<coreItems>();
            // Four parallel arrays: index 0 pairs node 1 with secondary 3, the shell mesh and
            // shell hum; index 1 pairs node 4 with secondary 10, the key mesh and key hum. Nodes 1
            // and 4 are the two that have alt nodes.
            items.nodes = new[] { 1, 4 };
            items.correspondingSecondaries = new[] { 3, 10 };
            items.meshes = new[] { new Mesh { name = "shell" }, new Mesh { name = "key" } };
            items.sounds = new[] { Assets.Clip("shell hum", 4), Assets.Clip("key hum", 4) };
            // Keys at (0,0) and (1,1) with all tangents 1 make a straight line, so each curve
            // returns its input across 0..1: 0.5 gives 0.5.
            items.fadeCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
            items.opaCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));

            GameObject quote = Surface("Quote", null, new Vector3(0, 0.2f, 1), "quote");
            quote.AddComponent<quoteChange>().transpObj = Child("Quote Shade", null, new Vector3(0, 0.2f, 1.1f)).transform;

            GameObject quadrans = Child("Quadrans", null, new Vector3(-0.45f, -0.3f, 0.5f));
            quadrans_gr pieces = quadrans.AddComponent<quadrans_gr>();
            pieces.quadrans = new Renderer[4];
            for (int i = 0; i < 4; i++)
            {
                // i % 2 picks the column and i / 2 the row, giving a 2x2 grid 0.05 apart: piece 0
                // at (0,0), 1 at (0.05,0), 2 at (0,0.05), 3 at (0.05,0.05).
                GameObject piece = Child("Piece " + i, quadrans.transform, new Vector3(0.05f * (i % 2), 0.05f * (i / 2), 0));
                // The renderer stored is the quadrant surface under each piece, not the piece
                // object itself.
                pieces.quadrans[i] = Surface("Quadrant " + i, piece.transform, Vector3.zero, "quadrant").GetComponent<MeshRenderer>();
            }

            new GameObject("ambient audio").AddComponent<ambientAudio>();
            new GameObject("ambient audio secondary").AddComponent<ambientAudio>();
            GameObject line = Child("Wobble Line", null, new Vector3(0, -0.45f, 0.5f));
            // Eight segments at x from -0.2 to 0.15 in steps of 0.05, all children of the line
            // before wobbleLine_gr is added to it.
            for (int i = 0; i < 8; i++) Surface("Segment " + i, line.transform, new Vector3(-0.2f + 0.05f * i, 0, 0), "line");
            line.AddComponent<wobbleLine_gr>();

            // The dial: its centre is the swipe manager, its dot hangs off a pivot that turns toward the finger.
            GameObject dial = Child("Dial", null, new Vector3(0.4f, -0.3f, 0));
            GameObject pivot = Child("Dot Pivot", dial.transform, Vector3.zero);
            // Points the pivot's forward along world +y and its up toward the camera. The dot's
            // local z offset of 0.1 therefore puts it 0.1 above the dial centre, at world (0.4,
            // -0.2, 0).
            pivot.transform.rotation = Quaternion.LookRotation(Vector3.up, -Vector3.forward);
            Transform dot = Surface("Dot", pivot.transform, new Vector3(0, 0, 0.1f), "dial dot").transform;
            GameObject circle = Surface("Dot Circle", dial.transform, Vector3.zero, "dial circle");
            // sharedMaterial tints the material itself rather than a per-renderer copy.
            circle.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_TintColor", Color.white);
            // Given the same pivot the dot hangs from.
            circle.AddComponent<dotcircle>().trackRotation = pivot.transform;
            // The tick sits on the same object as SwipeManager.
            AudioSource tick = dial.AddComponent<AudioSource>();
            tick.clip = Assets.Clip("tick", 0.05f);
            tick.playOnAwake = false;
            SwipeManager swipes = dial.AddComponent<SwipeManager>();
            swipes.cam = cameraGo.GetComponent<Camera>();
            swipes.dot = dot;
            swipes.minSwipeLength = 0.15f;
        }

        /// <summary>
        /// Every node goes on the one Map object, so it ends up holding six node components. An
        /// exit left out keeps 1000, and an id outside 0..5 makes photos[id] throw
        /// IndexOutOfRangeException.
        /// </summary>
        static void Node(GameObject map, int id, Texture2D[] photos, int forward = 1000, int backward = 1000, int left = 1000, int right = 1000)
        {
            node n = map.AddComponent<node>();
            n.ID = id;
            n.tex = photos[id];
            n.sound = Assets.Clip("ambience " + id, 8);
            n.forward = forward;
            n.backward = backward;
            n.left = left;
            n.right = right;
        }

        /// <summary>
        /// Exits left out default to 1000, as in Node, and alt nodes also land on the Map object.
        /// </summary>
        static void AltNode(GameObject map, int id, string accessFrom, int forward = 1000, int backward = 1000, int left = 1000, int right = 1000)
        {
            altNode n = map.AddComponent<altNode>();
            n.ID = id;
            n.tex = Assets.Texture("secret " + id, 1024, 768);
            n.quote = Assets.Texture("quote " + id, 512, 256);
            n.accessFrom = accessFrom;
            n.forward = forward;
            n.backward = backward;
            n.left = left;
            n.right = right;
        }
    }
}
