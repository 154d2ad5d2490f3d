// The menu scene "Main" as its scene file would hold it: the menu camera with its listener, the white
// background, PosterManager_ma with its prefabs and poster data, MenuManager_ma with the strings file and
// its pause button and menu, SceneLoader_ma with the vignette scenes' names. Art is blank placeholders.
// UI is in screen pixels, origin bottom-left; a poster is a grid of tiles unitsPerPoster high.
using System;
using System.IO;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class MainScene
    {
        /// <summary>
        /// Rows sets both the poster grid's height in tiles and the pixel unit. unit = screen
        /// height / 18, so a 1080-pixel screen gives 60-pixel units.
        /// </summary>
        const int Rows = 18;

        public static void Build()
        {
            // With the root parent, positions below are screen pixels. On a 1920 by 1080 screen w
            // = 1920, h = 1080 and unit = 60.
            float w = UnityEngine.Screen.width, h = UnityEngine.Screen.height, unit = h / Rows;

            GameObject camera = new GameObject("MenuCamera");
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();

            // The background is created with zero size and then stretched, so it always covers the
            // whole screen whatever its size.
            Image white = Ui<Image>("WhiteBackground", null, Vector2.zero, Vector2.zero);
            Stretch(white.rectTransform);

            GameObject posterRoot = new GameObject("PosterManager");
            AudioSource swipe = posterRoot.AddComponent<AudioSource>();
            swipe.clip = Assets.Clip("swipe", 0.3f);
            // With playOnAwake off, the swipe clip only plays when something calls for it.
            swipe.playOnAwake = false;
            PosterManager_ma posters = posterRoot.AddComponent<PosterManager_ma>();
            RectTransform posterParent = new GameObject("Posters").AddComponent<RectTransform>();
            posterParent.SetParent(posterRoot.transform);
            // Posters is a child of the manager's plain GameObject and is stretched over that
            // parent.
            Stretch(posterParent);

            MenuManager_ma menu = new GameObject("MenuManager").AddComponent<MenuManager_ma>();
            SceneLoader_ma loader = new GameObject("SceneLoader").AddComponent<SceneLoader_ma>();
            loader.menuCamera = camera.GetComponent<Camera>();
            // These five names are in a different order from the vignette entries below: TalveRia
            // is second here but fifth there.
            loader._sceneNames = new[] { "FenvaLix", "TalveRia", "LOCK", "Neighbor", "WormRoom" };

            posters.menuManager = menu;
            posters.sceneLoader = loader;
            posters.whiteBackground = white;
            posters.posterParent = posterParent;
            posters.tilesNumber = 16;
            posters.blackTilesNumber = 6;
            posters.repositionAttempts = 10;
            posters.backgroundDisappearSpeed = 6;
            posters.moveTilesDuringLoading = true;
            // The poster grid is 18 by 18 tiles, square in tile units.
            posters.unitsPerPoster = new Vector2(18, Rows);
            // Groups and tiles pivot at their centre. The text prefabs and the play button pivot
            // at their top-left corner (0, 1).
            posters.canvasGroupPrefab = Prefab<CanvasGroup>("CanvasGroup", new Vector2(0.5f, 0.5f));
            posters.tilePrefab = Prefab<Image>("Tile", new Vector2(0.5f, 0.5f));
            posters.titlePrefab = Text("Title", 120);
            posters.authorPrefab = Text("Author", 60);
            posters.descriptionPrefab = Text("Description", 48);
            posters.creditsPrefab = Text("Credits", 40);
            posters.pageNumberPrefab = Text("PageNumber", 60);
            posters.playButtonPrefab = Prefab<Button>("PlayButton", new Vector2(0, 1));
            // The play sprite is 64 by 32 pixels, the 2:1 shape of the 4 by 2 tile size set below.
            posters.playButtonPrefab.gameObject.AddComponent<Image>().sprite = Assets.Sprite("play", 64, 32);
            posters.fixTextPosition = true;
            posters.titlePosition = new Vector2(1, 17);
            posters.authorPosition = new Vector2(1, 14);
            posters.descPosition = new Vector2(1, 12);
            // The description and app credits share the spot (1, 12), and coming soon and the play
            // button share (1, 5).
            posters.appCreditsPosition = new Vector2(1, 12);
            posters.comingSoonPosition = new Vector2(1, 5);
            posters.playButtonPosition = new Vector2(1, 5);
            posters.playButtonTileSize = new Vector2(4, 2);
            // Text and button positions are in grid tiles on the 18-high poster: the title at row
            // 17 sits near the top and the page number at (14, 3) near the bottom right.
            posters.pageNumberPosition = new Vector2(14, 3);

            // The pause tile keeps its colour and has a negative fixed position, unlike the random
            // poster tiles, which keep the default (0, 0).
            posters.pauseButton = Tile("Pause", 2, 2, keepColor: true, fixedPosition: new Vector2(-2, -2));
            posters.logoXXITile = Tile("LogoXXI", 4, 2, keepColor: true, fixedPosition: new Vector2(-5, 2));
            // Both logos share one size and one fixed position, (-5, 2).
            posters.logoLanbeviaTile = Tile("LogoLanbevia", 4, 2, keepColor: true, fixedPosition: new Vector2(-5, 2));
            // Tile sizes are in grid units, and Tile turns each into a sprite at 32 pixels per
            // unit: Disc 8 by 8 becomes 256 by 256 pixels, Half 2 by 1 becomes 64 by 32.
            posters.posterTiles = new[]
            {
                Tile("Disc", 8, 8, canRotate: true),
                Tile("Square", 4, 4),
                Tile("Bar", 4, 2, canRotate: true),
                Tile("Dot", 2, 2),
                Tile("Half", 2, 1, canRotate: true, canFlip: true),
            };
            // All three black tiles keep their colour, and only the step can flip.
            posters.blackTiles = new[]
            {
                Tile("BlackDot", 2, 2, keepColor: true),
                Tile("BlackBar", 4, 2, keepColor: true, canRotate: true),
                Tile("BlackStep", 2, 1, keepColor: true, canFlip: true),
            };
            Color[] hues = { new Color(0.9f, 0.3f, 0.3f), new Color(0.95f, 0.7f, 0.2f), new Color(0.4f, 0.8f, 0.3f), new Color(0.2f, 0.7f, 0.8f), new Color(0.3f, 0.4f, 0.9f), new Color(0.7f, 0.4f, 0.9f), new Color(0.9f, 0.4f, 0.7f) };
            posters.colorPalettes = new ColorPalette[hues.Length];
            for (int i = 0; i < hues.Length; i++)
                posters.colorPalettes[i] = new ColorPalette { colors = new[] { hues[i], Color.Lerp(hues[i], Color.white, 0.4f), Color.Lerp(hues[i], Color.black, 0.3f) } };
            // There are seven entries. Title and Credits carry sceneId -1, and the other five cast
            // a SceneLoader_ma.SceneEnum value to int.
            posters.vignetteInfo = new[]
            {
                new VignetteInfo { vignetteId = VignetteIdEnum.Title, sceneId = -1, postfix = "MA" },
                new VignetteInfo { vignetteId = VignetteIdEnum.FenvaLix, sceneId = (int)SceneLoader_ma.SceneEnum.SCENE_FILO, postfix = "FC" },
                new VignetteInfo { vignetteId = VignetteIdEnum.LOCK, sceneId = (int)SceneLoader_ma.SceneEnum.SCENE_LOCK, postfix = "LC" },
                new VignetteInfo { vignetteId = VignetteIdEnum.Neighbor, sceneId = (int)SceneLoader_ma.SceneEnum.SCENE_NEIGHBOR, postfix = "NE" },
                new VignetteInfo { vignetteId = VignetteIdEnum.TalveRia, sceneId = (int)SceneLoader_ma.SceneEnum.SCENE_TALVERIA, postfix = "GR" },
                new VignetteInfo { vignetteId = VignetteIdEnum.WormRoom, sceneId = (int)SceneLoader_ma.SceneEnum.SCENE_WORMROOM, postfix = "WR" },
                new VignetteInfo { vignetteId = VignetteIdEnum.Credits, sceneId = -1, postfix = "CR" },
            };

            menu.quality = Quality_ma.HIGH;
            menu.posterManager = posters;
            menu.sceneLoader = loader;
            menu.translations = Assets.Text(Path.Combine(AppContext.BaseDirectory, "data", "strings_ma.tsv"));
            menu.unlockInfo = new UnlockInfo_ma[5];
            for (int i = 0; i < menu.unlockInfo.Length; i++)
                menu.unlockInfo[i] = new UnlockInfo_ma { vignetteId = (VignetteIdEnum)i };

            // The pause button stands where every poster's pause tile does: the top-right 2x2 cell of the widened grid.
            float columns = Mathf.Max(Mathf.RoundToInt(w / unit), 18);
            // On a 1920 by 1080 screen, unit = 60 and columns = round(32) = 32, so the button
            // lands at (1860, 1020) and is 120 by 120 pixels. A 1080 by 1080 screen rounds to 18
            // columns, which Max keeps, so it lands at (1020, 1020).
            menu.pauseButton = Ui<Button>("PauseButton", null, new Vector2((columns - 1) * unit, (Rows - 1) * unit), new Vector2(2 * unit, 2 * unit));
            menu.pauseButton.gameObject.AddComponent<Image>().sprite = Assets.Sprite("pause", 32, 32);

            Image panel = Ui<Image>("PauseMenu", null, Vector2.zero, Vector2.zero);
            Stretch(panel.rectTransform);
            // The pause panel covers the screen in black at 80% opacity.
            panel.color = new Color(0, 0, 0, 0.8f);
            menu.pauseMenu = panel.gameObject;
            // The title and vignette text are half a screen wide, 2 and 4 units below the top
            // edge.
            menu.menuTitle = Ui<TextMeshProUGUI>("MenuTitle", panel.transform, new Vector2(w / 2, h - 2 * unit), new Vector2(w / 2, 2 * unit));
            menu.vignetteText = Ui<TextMeshProUGUI>("VignetteText", panel.transform, new Vector2(w / 2, h - 4 * unit), new Vector2(w / 2, 2 * unit));
            // The six entries step down from 11 to 1 units, two units apart. Each is 1.5 units
            // tall, which leaves half a unit between them.
            menu.resumeButton = Entry("Resume", panel.transform, w / 2, 11 * unit, unit);
            menu.languageButton = Entry("Language", panel.transform, w / 2, 9 * unit, unit);
            menu.audioButton = Entry("Audio", panel.transform, w / 2, 7 * unit, unit);
            menu.creditsButton = Entry("Credits", panel.transform, w / 2, 5 * unit, unit);
            menu.websiteButton = Entry("Website", panel.transform, w / 2, 3 * unit, unit);
            menu.returnButton = Entry("Return", panel.transform, w / 2, 1 * unit, unit);
        }

        /// <summary>
        /// Builds a named object with a RectTransform, parents it, then sets local position and
        /// size. A request for RectTransform returns the rect just added instead of adding another
        /// one.
        /// </summary>
        static T Ui<T>(string name, Transform parent, Vector2 position, Vector2 size) where T : Component
        {
            GameObject go = new GameObject(name);
            RectTransform rect = go.AddComponent<RectTransform>();
            // Passing false keeps local values, so the position set next is taken relative to the
            // parent.
            rect.SetParent(parent, false);
            rect.localPosition = position;
            rect.sizeDelta = size;
            return typeof(T) == typeof(RectTransform) ? (T)(Component)rect : go.AddComponent<T>();
        }

        // Covers its parent (the screen at the root), from the parent's bottom-left corner.
        static void Stretch(RectTransform rect)
        {
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.pivot = Vector2.zero;
            // With anchors at 0 and 1, a zero sizeDelta makes the rect exactly as large as its
            // parent.
            rect.sizeDelta = Vector2.zero;
            rect.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Loads the named prefab, gives it a RectTransform with the pivot asked for, then adds the
        /// requested component.
        /// </summary>
        static T Prefab<T>(string name, Vector2 pivot) where T : Component
        {
            GameObject go = Assets.Prefab(name);
            go.AddComponent<RectTransform>().pivot = pivot;
            return go.AddComponent<T>();
        }

        // Poster texts are placed by their top-left corner; font sizes are for a 1920-pixel-high screen.
        static TextMeshProUGUI Text(string name, float fontSize)
        {
            TextMeshProUGUI text = Prefab<TextMeshProUGUI>(name, new Vector2(0, 1));
            // Each text prefab gets its size and black colour here, once, and the posters use it
            // from then on.
            text.fontSize = fontSize;
            text.color = Color.black;
            return text;
        }

        /// <summary>
        /// The (int) casts drop any fraction before scaling, so a width of 2.5 would give a
        /// 64-pixel sprite, not 80. A tile with no fixed position keeps the default (0, 0).
        /// </summary>
        static PosterTile Tile(string name, float width, float height, bool canRotate = false, bool canFlip = false, bool keepColor = false, Vector2 fixedPosition = default)
        {
            return new PosterTile
            {
                name = name,
                texture = Assets.Sprite(name, (int)width * 32, (int)height * 32),
                tileSize = new Vector2(width, height),
                fixedPosition = fixedPosition,
                canRotate = canRotate,
                canFlip = canFlip,
                keepColor = keepColor,
            };
        }

        /// <summary>
        /// Each entry is an 8 by 1.5 unit button with an Image for its graphic and a black label of
        /// the same size at its centre, laid over it.
        /// </summary>
        static Button Entry(string name, Transform parent, float x, float y, float unit)
        {
            Button button = Ui<Button>(name, parent, new Vector2(x, y), new Vector2(8 * unit, 1.5f * unit));
            button.gameObject.AddComponent<Image>();
            Ui<TextMeshProUGUI>("Label", button.transform, Vector2.zero, new Vector2(8 * unit, 1.5f * unit)).color = Color.black;
            return button;
        }
    }
}
