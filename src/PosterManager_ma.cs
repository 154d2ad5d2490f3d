/*
 * Builds and drives a swipeable menu of tiled posters: five posters sit in a cross around the
 * centered one, and each gets a random grid layout of colored background tiles, texts, and black
 * tiles that avoid the texts. Update reads touch and arrow keys to pick a neighbor and scrolls the
 * whole container toward it. UpdatePosterPositions then recycles the far posters around the new
 * center and regenerates their layouts with the neighboring vignette ids. Fades run as chained
 * coroutines: background, then black tiles, then text on the way in, and text then black tiles on
 * the way out. Starting a vignette dissolves the selected poster's background tiles one by one,
 * paced by the scene loader's progress, and asks the menu manager to load the scene; its loaded
 * and unloaded events later clear the white overlay and then rebuild the poster.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PosterManager_ma : MonoBehaviour
{
    #region variables and references
    #region inspector
    /// <summary>
    /// inspector variables for tile number
    /// </summary>
    public int tilesNumber = 1;
    /// <summary>
    /// Number of Image objects made per poster for the black tile layer; like tilesNumber it is
    /// read only when a poster's group is first created, so later changes do not resize existing
    /// posters.
    /// </summary>
    public int blackTilesNumber = 1;
    /// <summary>
    /// Random placements tried for one tile before DoLayout gives up on it and moves later slots to
    /// the next smaller size bucket.
    /// </summary>
    public int repositionAttempts = 10;
    /// <summary>
    /// Alpha change per second shared by every fade and by the loading dissolve; at 3.0 one tile or
    /// text goes from opaque to clear in about a third of a second, and the children of a group
    /// fade in turn.
    /// </summary>
    public float backgroundDisappearSpeed = 3.0f;

    /// <summary>
    /// Source of the load and unload events hooked in Start, of unlock state, language and
    /// localized strings, and the receiver of the scene load request made in Update.
    /// </summary>
    public MenuManager_ma menuManager;
    /// <summary>
    /// Only its loading progress is read, to pace how many background tiles have dissolved.
    /// </summary>
    public SceneLoader_ma sceneLoader;
    /// <summary>
    /// Overlay whose alpha Update eases toward whiteAlphaTarget every frame.
    /// </summary>
    public Image whiteBackground;
    /// <summary>
    /// When set, LoadScene starts MoveTile every 0.3 seconds, and UnloadedVignetteAction puts the
    /// shuffled tiles back to their recorded positions.
    /// </summary>
    public bool moveTilesDuringLoading = true;

    /// <summary>
    /// inspector variables for tiles
    /// </summary>
    public CanvasGroup canvasGroupPrefab;
    /// <summary>
    /// Holds every poster; its rect height fixes the tile unit size and its width the expanded
    /// background grid.
    /// </summary>
    public RectTransform posterParent;
    /// <summary>
    /// One prefab for both background and black tile images; DoLayout sets sprite, size, color,
    /// rotation and flip on each layout.
    /// </summary>
    public Image tilePrefab;
    public TMPro.TextMeshProUGUI titlePrefab;
    public TMPro.TextMeshProUGUI authorPrefab;
    public TMPro.TextMeshProUGUI descriptionPrefab;
    public TMPro.TextMeshProUGUI pageNumberPrefab;
    public TMPro.TextMeshProUGUI creditsPrefab;
    /// <summary>
    /// Grid size of a poster in tile cells; text and black tiles use exactly this grid, background
    /// tiles may use a wider one.
    /// </summary>
    public Vector2 unitsPerPoster;
    public Image logoPrefab;
    /// <summary>
    /// Pixel side of one square grid cell, set in CreateSinglePoster.
    /// </summary>
    private Vector2 tileUnitSize = Vector2.zero;
    /// <summary>
    /// Screen size in pixels, used as the spacing between neighboring posters.
    /// </summary>
    private Vector2 posterSize = Vector2.zero;

    /// <summary>
    /// inspector variables for colors
    /// </summary>
    public ColorPalette[] colorPalettes;

    /// <summary>
    /// inspector variables for tiles
    /// </summary>
    public PosterTile pauseButton;
    /// <summary>
    /// Special tile placed first in the black layer of the Credits poster.
    /// </summary>
    public PosterTile logoLanbeviaTile;
    /// <summary>
    /// Special tile placed first in the black layer of the Title poster.
    /// </summary>
    public PosterTile logoXXITile;
    /// <summary>
    /// Candidate background tiles; GenerateLayout sorts the enabled ones into three size buckets
    /// every time it runs.
    /// </summary>
    public PosterTile[] posterTiles;
    /// <summary>
    /// Candidate black tiles, all placed from a single bucket.
    /// </summary>
    public PosterTile[] blackTiles;
    /// <summary>
    /// Indexed by each poster's vignetteInfoId; its length is the ring size used when neighbor ids
    /// wrap around.
    /// </summary>
    public VignetteInfo[] vignetteInfo;
    #endregion

    #region text positions
    /// <summary>
    /// inspector variables for text positions
    /// </summary>
    public bool fixTextPosition;
    /// <summary>
    /// Text positions are grid cells; each is used only when fixTextPosition is set and its x is
    /// zero or more, otherwise LayoutText picks a random cell. The same values also set the area
    /// blocked in the matrix.
    /// </summary>
    public Vector2 titlePosition;
    public Vector2 authorPosition;
    public Vector2 descPosition;
    public Vector2 comingSoonPosition;
    public Vector2 pageNumberPosition;
    public Vector2 appCreditsPosition;
    /// <summary>
    /// Instantiated once per poster; its click listener starts LoadScene.
    /// </summary>
    public Button playButtonPrefab;
    public Vector2 playButtonPosition;
    /// <summary>
    /// Button size in grid cells.
    /// </summary>
    public Vector2 playButtonTileSize;

    #endregion

    /// <summary>
    /// possible movments on poster
    /// </summary>
    private Vector2[] directions = new Vector2[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, -1) };
    /// <summary>
    /// Slot indices into posterInfo; the order matches directions, whose entries are offsets in
    /// screen sizes, and startVignetteIndex, and COUNT equals the five slots.
    /// </summary>
    private enum PosEnum { LEFT, CENTER, RIGHT, UP, DOWN, COUNT};
    /// <summary>
    /// vignetteInfoId given to each slot in Start, in PosEnum order.
    /// </summary>
    private int[] startVignetteIndex = new int[] { 6, 0, 1, 6, 1 };

    #region private variables
    //escale factor for scaling font size on different screens
    private float fontScaleFactor = 1.0f;

    /// <summary>
    /// Occupancy grids, true where a cell is taken. They are shared by all posters and reset at the
    /// start of each layout, so they hold meaning only during one GenerateLayout call.
    /// </summary>
    bool[,] backgroundTileMatrix;
    bool[,] blackTileMatrix;
    /// <summary>
    /// Text picture of a grid built by PrintMatrix and returned by GetMatrixString.
    /// </summary>
    private string matrixString;
    /// <summary>
    /// Index into colorPalettes for the layout in progress; GenerateLayout sets it to the poster's
    /// vignetteInfoId, so colorPalettes needs at least as many entries as vignetteInfo.
    /// </summary>
    private int paletteNum;

    /// <summary>
    /// One entry per slot in PosEnum order; UpdatePosterPositions reorders the entries so index
    /// CENTER holds the poster on screen.
    /// </summary>
    PosterInfo[] posterInfo;

    /// <summary>
    /// Slot chosen by input; selectedPosterPrev differs from it only between a Move call and the
    /// next UpdatePosterPositions, which recenters and sets both back to CENTER.
    /// </summary>
    private int selectedPoster;
    private int selectedPosterPrev;
    /// <summary>
    /// Cleared by LoadScene and set again by UnloadedVignetteAction; while false, input, scrolling
    /// and recycling are skipped.
    /// </summary>
    private bool isInteractive = true;

    /// <summary>
    /// True from LoadScene until the loading dissolve wraps past its last tile index.
    /// </summary>
    private bool isLoading = false;
    /// <summary>
    /// Child index of the background tile being dissolved; counts up from 1, wraps to 0 for the
    /// last tile, then becomes -1 when done.
    /// </summary>
    private int backgroundIndex = 1;
    private const int firstBackgroundIndex = 1;

    /// <summary>
    /// Handle of the latest black tile fade-in, kept so a quick second swipe can stop it.
    /// </summary>
    private IEnumerator fadeInCoroutine = null;
    /// <summary>
    /// Alpha of the tile now dissolving in Update; reset to 1 after each tile.
    /// </summary>
    private float currentAlpha = 1.0f;

    /// <summary>
    /// Tile moved by the current MoveTile call.
    /// </summary>
    private RectTransform movingImg;
    /// <summary>
    /// Background tile positions recorded by the first MoveTile of a load and restored in
    /// UnloadedVignetteAction; null when nothing is recorded.
    /// </summary>
    private Vector3[] startTilesPosition;
    #endregion

    #region users interactions parameters
    /// <summary>
    /// Current overlay alpha and the value it eases toward.
    /// </summary>
    private float whiteAlpha = 1.0f;
    private float whiteAlphaTarget = 1.0f;
    /// <summary>
    /// values used for posters movements for android
    /// </summary>
    private AudioSource swipeSound;
    /// <summary>
    /// Pixels the finger must travel from the touch start before an axis locks or a swipe changes
    /// page.
    /// </summary>
    private const float scrollThreshold = 20.0f;
    private const float flickThreshold = 20.0f;
    /// <summary>
    /// Point in poster space shown at the origin, since Update sets the container position to its
    /// negative; scrollGoal is the logical position of the selected poster.
    /// </summary>
    private Vector2 scrollPosition = Vector2.zero;
    private Vector2 scrollGoal = Vector2.zero;
    private Vector2 touchDelta = Vector2.zero;
    /// <summary>
    /// Screen point where the current touch began.
    /// </summary>
    private Vector2 firstTouch = Vector2.zero;

    /// <summary>
    /// Axis lock for the current drag: whichever axis passes the threshold first wins, and the
    /// other is ignored until the touch ends.
    /// </summary>
    private bool canMoveX = false;
    private bool canMoveY = false;
    private bool changedPage = false;
    /// <summary>
    /// Set once a drag locks an axis; taps are handled only while it stays false, and the play
    /// button ignores clicks while it is set.
    /// </summary>
    private bool hasSwiped = false;
    #endregion

    #region others
    private string appVersion;
    #endregion

    #endregion

    #region main cicle
    /// <summary>
    /// Builds the five posters and shows the center one. Each poster is placed at its slot offset
    /// times the screen size, so on a 1080 by 1920 screen LEFT sits at (-1080, 0) and UP at (0,
    /// 1920).
    /// </summary>
    public void Start()
    {
        backgroundIndex = 1;
        // Hooks the menu manager's load and unload events, which release and later restore the
        // selected poster around a scene.
        menuManager.UnloadVignetteEvent += UnloadedVignetteAction;
        menuManager.LoadedVignetteEvent += LoadedVignetteAction;
        swipeSound = GetComponent<AudioSource>();

        // Clears any posters already under posterParent before new ones are made.
        DeletePoster();

        posterSize.x = Screen.width;
        posterSize.y = Screen.height;

        // Font sizes are scaled by screen height over 1920, so a 960 pixel tall screen halves
        // every prefab font size.
        fontScaleFactor = Screen.height / 1920.0f;

        int totalPosters = 5;
        posterInfo = new PosterInfo[totalPosters];

        Vector2 storedPosition = Vector2.zero;
        
        //create posters by position order ( center, left, right...
        for (int i = 0; i < totalPosters; i++)
        {
            storedPosition.x = posterSize.x * directions[i].x;
            storedPosition.y = posterSize.y * directions[i].y;

            posterInfo [i] = new PosterInfo();
            posterInfo [i].position = storedPosition;
            posterInfo [i].vignetteInfoId = startVignetteIndex [i];
            // vignetteIdEnum is set from the table here; later recycling changes only
            // vignetteInfoId.
            posterInfo [i].vignetteIdEnum = vignetteInfo [posterInfo [i].vignetteInfoId].vignetteId;

            // Creating the poster also runs its first layout, which needs the tile unit size
            // computed inside.
            CreateSinglePoster (i);

            // Position is set after layout, in world space, because CreateSinglePoster only
            // parents the new poster.
            posterInfo [i].posterParent.position = (Vector3)storedPosition;
        }

        //check wich poster and assign its index
        selectedPosterPrev = (int)PosEnum.CENTER;
        selectedPoster = (int)PosEnum.CENTER;
        // Scroll starts already at the center poster, so no scroll animation plays on launch.
        scrollPosition = posterInfo [selectedPoster].position;
        scrollGoal = scrollPosition;

        for (int i = 0; i < posterInfo.Length; i++)
        {
            if (i != selectedPoster)
            {
                // Side posters start with their text fading out, which then chains into fading
                // their black tiles out.
                StartCoroutine(FadeText(i, false));
            }
        }
    }
    #endregion

    #region posters generation
    /// <summary>
    /// updates poster positions and in case moves tile on maps
    /// </summary>
    private void UpdatePosterPositions()
    {
        //check if posters need to be slided
        if (selectedPosterPrev != selectedPoster)
        {
            //play swipe sound
            swipeSound.Play();
            //check for each poster to recreate layout
            //    1    
            //  0 1 2
            //    3
            //    4
            if (selectedPoster == (int)(PosEnum.LEFT))
            {
                // Moving to the LEFT neighbor: the old RIGHT poster is farthest from the new
                // center, so it is moved one screen beyond LEFT, both in its transform and in its
                // logical position, and will become the new LEFT. CENTER shifts to RIGHT and LEFT
                // to CENTER, keeping their layouts.
                Vector2 newPosition = (Vector2)posterInfo [(int)PosEnum.LEFT].posterParent.localPosition;
                newPosition.x -= posterSize.x;
                PosterInfo tmpRight = posterInfo [(int)PosEnum.RIGHT];
                tmpRight.posterParent.localPosition = (Vector3)newPosition;
                newPosition = posterInfo [(int)PosEnum.LEFT].position;
                newPosition.x -= posterSize.x;
                tmpRight.position = newPosition;

                // These two reassignments must come after tmpRight is saved, because they
                // overwrite its slot.
                posterInfo[(int)(PosEnum.RIGHT)] = posterInfo[(int)(PosEnum.CENTER)];
                posterInfo[(int)(PosEnum.CENTER)] = posterInfo[(int)(PosEnum.LEFT)];

                newPosition = (Vector2)posterInfo [(int)PosEnum.CENTER].posterParent.localPosition;
                newPosition.y += posterSize.y;
                // UP and DOWN are moved above and below the new center and relaid with the
                // vignettes before and after it.
                posterInfo[(int)PosEnum.UP].posterParent.localPosition = (Vector3)newPosition;
                newPosition = posterInfo [(int)PosEnum.CENTER].position;
                newPosition.y += posterSize.y;
                posterInfo[(int)(PosEnum.UP)].position = newPosition;

                // Vignette ids wrap around the table: with 7 entries and a center id of 0, (0 - 1
                // + 7) % 7 gives 6, and the poster below gets (0 + 1 + 7) % 7 = 1.
                posterInfo [(int)PosEnum.UP].vignetteInfoId = (posterInfo [(int)PosEnum.CENTER].vignetteInfoId - 1 + vignetteInfo.Length) % vignetteInfo.Length;
                GenerateLayout ((int)PosEnum.UP);

                newPosition = (Vector2)posterInfo [(int)PosEnum.CENTER].posterParent.localPosition;
                newPosition.y -= posterSize.y;
                posterInfo[(int)PosEnum.DOWN].posterParent.localPosition = (Vector3)newPosition;
                newPosition = posterInfo [(int)PosEnum.CENTER].position;
                newPosition.y -= posterSize.y;
                posterInfo[(int)(PosEnum.DOWN)].position = newPosition;

                posterInfo [(int)PosEnum.DOWN].vignetteInfoId = (posterInfo [(int)PosEnum.CENTER].vignetteInfoId + 1 + vignetteInfo.Length) % vignetteInfo.Length;
                GenerateLayout ((int)PosEnum.DOWN);

                // The recycled poster takes the LEFT slot only now, after UP and DOWN were placed
                // from the new center.
                posterInfo [(int)(PosEnum.LEFT)] = tmpRight; 

                // Selection is reset to CENTER here, so the later branches do not also run for
                // this change.
                selectedPosterPrev = (int)PosEnum.CENTER;
                selectedPoster = (int)PosEnum.CENTER;

                // The new LEFT shows the vignette before the center, the same id UP shows, while
                // the new RIGHT, the old center, already holds the one after it.
                posterInfo [(int)(PosEnum.LEFT)].vignetteInfoId = (posterInfo [(int)PosEnum.CENTER].vignetteInfoId - 1 + vignetteInfo.Length) % vignetteInfo.Length;
                GenerateLayout ((int)PosEnum.LEFT);
            }

            if (selectedPoster == (int)(PosEnum.RIGHT))
            {
                // Mirror of the LEFT case: the old LEFT poster is moved beyond RIGHT and becomes
                // the new RIGHT.
                Vector2 newPosition = (Vector2)posterInfo [(int)PosEnum.RIGHT].posterParent.localPosition;
                newPosition.x += posterSize.x;
                PosterInfo tmpLeft = posterInfo [(int)PosEnum.LEFT];
                tmpLeft.posterParent.localPosition = (Vector3)newPosition;
                newPosition = posterInfo [(int)PosEnum.RIGHT].position;
                newPosition.x += posterSize.x;
                tmpLeft.position = newPosition;

                posterInfo[(int)(PosEnum.LEFT)] = posterInfo[(int)(PosEnum.CENTER)];
                posterInfo[(int)(PosEnum.CENTER)] = posterInfo[(int)(PosEnum.RIGHT)];

                newPosition = (Vector2)posterInfo [(int)PosEnum.CENTER].posterParent.localPosition;
                newPosition.y += posterSize.y;
                posterInfo[(int)PosEnum.UP].posterParent.localPosition = (Vector3)newPosition;
                newPosition = posterInfo [(int)PosEnum.CENTER].position;
                newPosition.y += posterSize.y;
                posterInfo[(int)(PosEnum.UP)].position = newPosition;
                posterInfo [(int)PosEnum.UP].vignetteInfoId = (posterInfo [(int)PosEnum.CENTER].vignetteInfoId - 1 + vignetteInfo.Length) % vignetteInfo.Length;
                GenerateLayout ((int)PosEnum.UP);

                newPosition = (Vector2)posterInfo [(int)PosEnum.CENTER].posterParent.localPosition;
                newPosition.y -= posterSize.y;
                posterInfo[(int)PosEnum.DOWN].posterParent.localPosition = (Vector3)newPosition;
                newPosition = posterInfo [(int)PosEnum.CENTER].position;
                newPosition.y -= posterSize.y;
                posterInfo[(int)(PosEnum.DOWN)].position = newPosition;

                posterInfo [(int)PosEnum.DOWN].vignetteInfoId = (posterInfo [(int)PosEnum.CENTER].vignetteInfoId + 1 + vignetteInfo.Length) % vignetteInfo.Length;
                GenerateLayout ((int)PosEnum.DOWN);

                posterInfo [(int)(PosEnum.RIGHT)] = tmpLeft; 

                selectedPosterPrev = (int)PosEnum.CENTER;
                selectedPoster = (int)PosEnum.CENTER;

                // The new RIGHT gets the id after the center; LEFT, the old center, already holds
                // the one before.
                posterInfo [(int)(PosEnum.RIGHT)].vignetteInfoId = (posterInfo [(int)PosEnum.CENTER].vignetteInfoId + 1 + vignetteInfo.Length) % vignetteInfo.Length;
                GenerateLayout ((int)PosEnum.RIGHT);
            }

            if (selectedPoster == (int)(PosEnum.UP))
            {
                // Moving up: the old DOWN poster is moved above UP and becomes the new UP, CENTER
                // shifts down, and LEFT and RIGHT are relaid beside the new center.
                Vector2 newPosition = (Vector2)posterInfo [(int)PosEnum.UP].posterParent.localPosition;
                newPosition.y += posterSize.y;
                PosterInfo tmpDown = posterInfo [(int)PosEnum.DOWN];
                tmpDown.posterParent.localPosition = (Vector3)newPosition;
                newPosition = posterInfo [(int)PosEnum.UP].position;
                newPosition.y += posterSize.y;
                tmpDown.position = newPosition;

                posterInfo[(int)(PosEnum.DOWN)] = posterInfo[(int)(PosEnum.CENTER)];
                posterInfo[(int)(PosEnum.CENTER)] = posterInfo[(int)(PosEnum.UP)];

                newPosition = (Vector2)posterInfo [(int)PosEnum.CENTER].posterParent.localPosition;
                newPosition.x -= posterSize.x;
                posterInfo[(int)PosEnum.LEFT].posterParent.localPosition = (Vector3)newPosition;
                newPosition = posterInfo [(int)PosEnum.CENTER].position;
                newPosition.x -= posterSize.x;
                posterInfo[(int)(PosEnum.LEFT)].position = newPosition;

                posterInfo [(int)PosEnum.LEFT].vignetteInfoId = (posterInfo [(int)PosEnum.CENTER].vignetteInfoId - 1 + vignetteInfo.Length) % vignetteInfo.Length;
                GenerateLayout ((int)PosEnum.LEFT);

                newPosition = (Vector2)posterInfo [(int)PosEnum.CENTER].posterParent.localPosition;
                newPosition.x += posterSize.x;
                posterInfo[(int)PosEnum.RIGHT].posterParent.localPosition = (Vector3)newPosition;
                newPosition = posterInfo [(int)PosEnum.CENTER].position;
                newPosition.x += posterSize.x;
                posterInfo[(int)(PosEnum.RIGHT)].position = newPosition;

                posterInfo [(int)PosEnum.RIGHT].vignetteInfoId = (posterInfo [(int)PosEnum.CENTER].vignetteInfoId + 1 + vignetteInfo.Length) % vignetteInfo.Length;
                GenerateLayout ((int)PosEnum.RIGHT);

                posterInfo [(int)(PosEnum.UP)] = tmpDown; 

                selectedPosterPrev = (int)PosEnum.CENTER;
                selectedPoster = (int)PosEnum.CENTER;

                // The old center, now in DOWN, already has the id after the new center, so only UP
                // needs a new id.
                posterInfo [(int)(PosEnum.UP)].vignetteInfoId = (posterInfo [(int)PosEnum.CENTER].vignetteInfoId - 1 + vignetteInfo.Length) % vignetteInfo.Length;
                GenerateLayout ((int)PosEnum.UP);
            }
            if (selectedPoster == (int)(PosEnum.DOWN))
            {
                // Mirror of the UP case: the old UP poster is moved below DOWN and becomes the new
                // DOWN.
                Vector2 newPosition = (Vector2)posterInfo [(int)PosEnum.DOWN].posterParent.localPosition;
                newPosition.y -= posterSize.y;
                PosterInfo tmpUp = posterInfo [(int)PosEnum.UP];
                tmpUp.posterParent.localPosition = (Vector3)newPosition;
                newPosition = posterInfo [(int)PosEnum.DOWN].position;
                newPosition.y -= posterSize.y;
                tmpUp.position = newPosition;

                posterInfo[(int)(PosEnum.UP)] = posterInfo[(int)(PosEnum.CENTER)];
                posterInfo[(int)(PosEnum.CENTER)] = posterInfo[(int)(PosEnum.DOWN)];

                newPosition = (Vector2)posterInfo [(int)PosEnum.CENTER].posterParent.localPosition;
                newPosition.x -= posterSize.x;
                posterInfo[(int)PosEnum.LEFT].posterParent.localPosition = (Vector3)newPosition;
                newPosition = posterInfo [(int)PosEnum.CENTER].position;
                newPosition.x -= posterSize.x;
                posterInfo[(int)(PosEnum.LEFT)].position = newPosition;

                posterInfo [(int)PosEnum.LEFT].vignetteInfoId = (posterInfo [(int)PosEnum.CENTER].vignetteInfoId - 1 + vignetteInfo.Length) % vignetteInfo.Length;
                GenerateLayout ((int)PosEnum.LEFT);

                newPosition = (Vector2)posterInfo [(int)PosEnum.CENTER].posterParent.localPosition;
                newPosition.x += posterSize.x;
                posterInfo[(int)PosEnum.RIGHT].posterParent.localPosition = (Vector3)newPosition;
                newPosition = posterInfo [(int)PosEnum.CENTER].position;
                newPosition.x += posterSize.x;
                posterInfo[(int)(PosEnum.RIGHT)].position = newPosition;

                posterInfo [(int)PosEnum.RIGHT].vignetteInfoId = (posterInfo [(int)PosEnum.CENTER].vignetteInfoId + 1 + vignetteInfo.Length) % vignetteInfo.Length;
                GenerateLayout ((int)PosEnum.RIGHT);

                posterInfo [(int)(PosEnum.DOWN)] = tmpUp; 

                selectedPosterPrev = (int)PosEnum.CENTER;
                selectedPoster = (int)PosEnum.CENTER;

                // The old center, now in UP, already holds the id before the new center, so only
                // DOWN is relaid.
                posterInfo [(int)(PosEnum.DOWN)].vignetteInfoId = (posterInfo [(int)PosEnum.CENTER].vignetteInfoId + 1 + vignetteInfo.Length) % vignetteInfo.Length;
                GenerateLayout ((int)PosEnum.DOWN);
            }

            // Any black tile fade-in still running from a previous swipe is stopped before a new
            // one starts for the new center.
            if(fadeInCoroutine != null)
            {
                StopCoroutine(fadeInCoroutine);
                StopCoroutine("FadeText");
            }

            // The fade-in waits briefly, fades the black tiles one by one and then chains into
            // fading the text in.
            fadeInCoroutine = FadeBlackTiles(selectedPoster, true);
            StartCoroutine(fadeInCoroutine);
            // Every other poster fades its text out and then its black tiles.
            for (int i = 0; i < posterInfo.Length; i++)
            {
                if (i != selectedPoster)
                {
                    StartCoroutine(FadeText(i, false));
                }
            }
        }

        // Kept equal to selectedPoster so the recycling above runs once per change.
        selectedPosterPrev = selectedPoster;
    }
    #endregion

    /// <summary>
    /// Makes every TextMeshPro child of the poster's text group fully transparent, so a later
    /// fade-in starts from zero; children without that component, such as the play button, are
    /// skipped.
    /// </summary>
    private void SetTextAlpha (int posterId, float alpha) {
        CanvasGroup txtGroup = posterInfo [posterId].textGroup;

        int childCount = txtGroup.transform.childCount;
        TMPro.TextMeshProUGUI test;

        for (int i = 0; i < childCount; i++)
        {
            test = txtGroup.transform.GetChild(i).GetComponent<TMPro.TextMeshProUGUI>();
            if (test != null)
            {
                Color tmpColor = test.color;
                tmpColor.a = 0.0f;
                test.color = tmpColor;
            }
        }
    }

    /// <summary>
    /// Makes every Image child of the poster's black tile group fully transparent before the
    /// fade-in chain brings them back.
    /// </summary>
    private void SetBlackTilesAlpha(int posterId, float alpha)
    {
        CanvasGroup blackGroup = posterInfo[posterId].blackTilesGroup;

        int childCount = blackGroup.transform.childCount;
        Image test;

        for (int i = 0; i < childCount; i++)
        {
            test = blackGroup.transform.GetChild(i).GetComponent<Image>();
            if (test != null)
            {
                Color tmpColor = test.color;
                tmpColor.a = 0.0f;
                test.color = tmpColor;
            }
        }
    }

    /// <summary>
    /// Coroutine that first fades the first Image found under the text group, then fades the
    /// TextMeshPro children one after another, each from its own current alpha, so the texts appear
    /// or vanish in sequence rather than together. Child 0 must carry a TextMeshPro component,
    /// which holds because LayoutText creates the title first. A fade-out ends by starting the
    /// black tile fade-out for the same poster.
    /// </summary>
    private IEnumerator FadeText(int posterIndex, bool fadeIn)
    {
        CanvasGroup txtGroup = posterInfo[posterIndex].textGroup;
        int childCount = txtGroup.transform.childCount;

        // GetComponentInChildren also checks the group object itself; when no Image is found this
        // first stage is skipped.
        Image imgTxt = txtGroup.transform.GetComponentInChildren<Image>();

        if(imgTxt != null)
        {
            float imgAlpha = imgTxt.color.a;
            while(imgTxt != null)
            {
                if (fadeIn)
                    imgAlpha += Time.deltaTime * backgroundDisappearSpeed;
                else
                    imgAlpha -= Time.deltaTime * backgroundDisappearSpeed;

                Color tmpColor = imgTxt.color;
                tmpColor.a = imgAlpha;
                imgTxt.color = tmpColor;

                // Clearing the reference ends the loop once the target is reached; the alpha may
                // pass 0 or 1 by up to one frame's step.
                if (!fadeIn && imgAlpha <= 0.0f || fadeIn && imgAlpha >= 1.0f)
                    imgTxt = null;

                yield return null;
            }
        }

        int currentIndex = 0;
        
        TMPro.TextMeshProUGUI currentTxt = txtGroup.transform.GetChild(currentIndex).GetComponent<TMPro.TextMeshProUGUI>();
        float txtAlpha = currentTxt.color.a;
        while(currentIndex < childCount)
        {
            //update alpha
            if (fadeIn)
                txtAlpha += Time.deltaTime * backgroundDisappearSpeed;
            else
                txtAlpha -= Time.deltaTime * backgroundDisappearSpeed;

            Color tmpColor = currentTxt.color;
            tmpColor.a = txtAlpha;
            currentTxt.color = tmpColor;

            //if alpha reaches target, pass to next text
            if (!fadeIn && txtAlpha <= 0.0f || fadeIn && txtAlpha >= 1.0f)
            {
                // Skips to the next child that has a TextMeshPro component; the break leaves
                // currentIndex at childCount, which also ends the outer loop.
                do
                {
                    currentIndex++;
                    if (currentIndex == childCount)
                        break;

                    currentTxt = txtGroup.transform.GetChild(currentIndex).GetComponent<TMPro.TextMeshProUGUI>();
                    if(currentTxt != null)
                        txtAlpha = currentTxt.color.a;
                }
                while (currentTxt == null);
                
            }
            
            // One step per frame: at speed 3 and 60 frames per second each step is 0.05, so a text
            // takes 20 frames to fade fully.
            yield return null;
        }

        // Fade-out order is text first, then black tiles.
        if(!fadeIn)
            StartCoroutine(FadeBlackTiles(posterIndex, false));

        yield break;
    }

    /// <summary>
    /// Coroutine that fades the black tile images of one poster one after another, each from its
    /// current alpha; a fade-in waits 0.2 seconds first and, when all are done, starts the text
    /// fade-in, so black tiles appear before text. Images left disabled by DoLayout still take
    /// their turn, so the total time grows with blackTilesNumber.
    /// </summary>
    private IEnumerator FadeBlackTiles(int posterIndex, bool fadeIn)
    {
        CanvasGroup blackGroup = posterInfo[posterIndex].blackTilesGroup;
        int childCount = blackGroup.transform.childCount;

        if (fadeIn)
            yield return new WaitForSeconds(0.2f);

        int currentIndex = 0;

        // Child 0 is read without a null check, so the black group needs at least one child with
        // an Image, which a blackTilesNumber of one or more gives.
        Image currentTile = blackGroup.transform.GetChild(currentIndex).GetComponent<Image>();
        float tileAlpha = currentTile.color.a;

        while (currentIndex < childCount)
        {
            //update alpha
            if (fadeIn)
                tileAlpha += Time.deltaTime * backgroundDisappearSpeed;
            else
                tileAlpha -= Time.deltaTime * backgroundDisappearSpeed;

            Color tmpColor = currentTile.color;
            tmpColor.a = tileAlpha;
            currentTile.color = tmpColor;

            //if alpha reaches target, pass to next text
            if (!fadeIn && tileAlpha <= 0.0f || fadeIn && tileAlpha >= 1.0f)
            {
                do
                {
                    currentIndex++;
                    if (currentIndex == childCount)
                        break;

                    currentTile = blackGroup.transform.GetChild(currentIndex).GetComponent<Image>();
                    tileAlpha = currentTile.color.a;
                }
                while (currentTile == null);

            }

            yield return null;
        }

        if(fadeIn)
            StartCoroutine(FadeText(posterIndex, true));

        yield break;
    }

    /// <summary>
    /// Coroutine that fades background tile images one by one, on fade-in from fully clear to
    /// opaque (or the reverse) without reading their current alpha; after the last one a fade-in
    /// starts the black tile fade-in, which in turn starts the text. UnloadedVignetteAction uses it
    /// to rebuild the poster after a scene.
    /// </summary>
    private IEnumerator FadeBackgroundTiles(int posterIndex, bool fadeIn)
    {
        CanvasGroup tilesGroup = posterInfo[posterIndex].backgroundTilesGroup;
        int childCount = tilesGroup.transform.childCount;
        float tileAlpha = 1.0f;

        if (fadeIn)
        {
            tileAlpha = 0.0f;
        }
        else
        {
            tileAlpha = 1.0f;
        }

        int currentIndex = 0;

        Image currentTile = tilesGroup.transform.GetChild(currentIndex).GetComponent<Image>();
        
        while (currentIndex < childCount)
        {
            //update alpha
            if (fadeIn)
                tileAlpha += Time.deltaTime * backgroundDisappearSpeed;
            else
                tileAlpha -= Time.deltaTime * backgroundDisappearSpeed;

            Color tmpColor = currentTile.color;
            tmpColor.a = tileAlpha;
            currentTile.color = tmpColor;

            //if alpha reaches target, pass to next text
            if (!fadeIn && tileAlpha <= 0.0f || fadeIn && tileAlpha >= 1.0f)
            {
                // The next tile starts again from the far end of the range, since its own alpha is
                // never read.
                if (fadeIn)
                {
                    tileAlpha = 0.0f;
                }
                else
                {
                    tileAlpha = 1.0f;
                }

                do
                {
                    currentIndex++;
                    if (currentIndex == childCount)
                        break;

                    currentTile = tilesGroup.transform.GetChild(currentIndex).GetComponent<Image>();
                }
                while (currentTile == null);

            }

            yield return null;
        }

        if(fadeIn)
            StartCoroutine(FadeBlackTiles(posterIndex, true));

        yield break;
    }

    /// <summary>
    /// Called every 0.3 seconds by InvokeRepeating during loading: shifts one enabled background
    /// tile of the selected poster by one grid cell in a random direction, so the poster keeps
    /// moving while the scene loads. The first call of a load records every tile's position for
    /// UnloadedVignetteAction to restore.
    /// </summary>
    public void MoveTile()
    {
        if (isLoading) {
            movingImg = null;
            int childCount = posterInfo [selectedPoster].backgroundTilesGroup.transform.childCount;

            if (startTilesPosition == null)
            {
                startTilesPosition = new Vector3[childCount];
                for (int i = 0; i < childCount; i++)
                {
                    startTilesPosition [i] = posterInfo [selectedPoster].backgroundTilesGroup.transform.GetChild(i).localPosition;
                }
            }

            // Integer Random.Range excludes the upper bound, so the start index lies in 1 to
            // childCount - 2; the search walks down to an enabled tile and wraps from 1 back to
            // childCount - 1, so child 0 is never moved.
            int attempts = UnityEngine.Random.Range(1, childCount-1);
            while (movingImg == null)
            {
                Image currentImg = posterInfo [selectedPoster].backgroundTilesGroup.transform.GetChild(attempts).GetComponent<Image> ();
                if (currentImg.enabled)
                    movingImg = currentImg.GetComponent<RectTransform> ();

                attempts--;
                if (attempts == 0) {
                    attempts = childCount-1;
                }
            }

            Vector3 newPosition = movingImg.localPosition;
            // 0 to 3 picks up, down, right or left, one tile unit each.
            int newDirection = UnityEngine.Random.Range (0, 4);
            if (newDirection == 0) {
                newPosition.y += tileUnitSize.y;
            } else if (newDirection == 1) {
                newPosition.y -= tileUnitSize.y;
            } else if (newDirection == 2) {
                newPosition.x += tileUnitSize.x;
            } else {
                newPosition.x -= tileUnitSize.x;
            }

            movingImg.localPosition = newPosition;
        }
    }

    /// <summary>
    /// Runs each frame: advances the loading dissolve when a load is active, eases the white
    /// overlay, and while interactive recycles posters, reads touch and keys, and scrolls the
    /// container. Recycling runs before input, so a page chosen this frame is recentered on the
    /// next one.
    /// </summary>
    public void Update()
    {
        if (isLoading || backgroundIndex == 0)
        {
            // The dissolve stays active after isLoading clears, while backgroundIndex is 0, so the
            // last tile can wait for the scene to report that it has loaded.
            int childCount = posterInfo[selectedPoster].backgroundTilesGroup.transform.childCount;
            // Progress is biased by 0.1 so tiles run ahead of the loader: with 20 tiles and
            // progress 0.35, the sum 0.45 passes index / 20 for every index up to 8, so the
            // dissolve may go on through tile 8 before waiting.
            float loadingProgress = sceneLoader.GetLoadingProgress()+0.1f;

            bool changedIndex = false;
            //check if e need to hide  some tiles
            if (backgroundIndex == firstBackgroundIndex || loadingProgress > (float)backgroundIndex / childCount || (backgroundIndex == 0 && whiteAlphaTarget == 0.0f))
            {
                // Tile 1 always fades, so the first step starts at once; tile 0, reached after
                // wrapping, fades only once LoadedVignetteAction has set the white target to 0.
                Image currentBackgroundTile = posterInfo[selectedPoster].backgroundTilesGroup.transform.GetChild(backgroundIndex).GetComponent<Image>();
                if (currentBackgroundTile.enabled)
                {
                    // Only one tile fades at a time, at backgroundDisappearSpeed per second.
                    currentAlpha -= Time.deltaTime * backgroundDisappearSpeed;
                    Color tmpColor = currentBackgroundTile.color;
                    tmpColor.a = currentAlpha;
                    currentBackgroundTile.color = tmpColor;

                    if (currentAlpha <= 0.0f)
                    {
                        currentAlpha = 1.0f;
                        // -1 marks the dissolve finished, which turns off the loading condition
                        // above.
                        if (backgroundIndex == 0)
                            backgroundIndex = -1;
                        else
                            changedIndex = true;
                    }
                }
                else
                {
                    // Disabled tiles that DoLayout could not place are skipped at once.
                    changedIndex = true;
                }
            

                if (changedIndex)
                {
                    // The scene load is requested once, when the first tile has finished fading.
                    if (backgroundIndex == firstBackgroundIndex)
                    {
                        VignetteInfo currentVignette = vignetteInfo[posterInfo[selectedPoster].vignetteInfoId];
                        menuManager.LoadScene(currentVignette.sceneId, currentVignette.postfix);
                    }
                    backgroundIndex++;
                    // Wrapping to 0 leaves tile 0 for last and ends isLoading below.
                    if (backgroundIndex == childCount)
                        backgroundIndex = 0;
                }

                if (backgroundIndex == 0) {
                    isLoading = false;
                }

                if (backgroundIndex == -1) {
                    // Once every tile is gone the container's first child is hidden;
                    // UnloadedVignetteAction shows it again.
                    transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }

        Color tmp = whiteBackground.color;
        // Lerp with t = 1.2 * deltaTime closes about 2% of the gap per frame at 60 frames per
        // second, an ease-out toward the target.
        whiteAlpha = tmp.a = Mathf.Lerp(whiteAlpha, whiteAlphaTarget, Time.deltaTime * 1.2f);
        whiteBackground.color = tmp;

        if (isInteractive)
        {
            // Processes the selection made by input in the previous frame.
            UpdatePosterPositions();

            //check touch and movements for mobile platform
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    firstTouch = Input.GetTouch(0).position;
                    changedPage = false;
                } else if (Input.GetTouch(0).phase == TouchPhase.Moved) {
                    touchDelta = Input.GetTouch (0).deltaPosition;

                    // An axis locks once the finger is more than scrollThreshold pixels from the
                    // touch start along it, and only if the other axis is not already locked; X is
                    // tested first, so it wins when both pass in the same frame.
                    if (canMoveY == false) {
                        if (Mathf.Abs (Input.GetTouch (0).position.x - firstTouch.x) > scrollThreshold) {
                            canMoveX = true;
                            hasSwiped = true;
                        }
                    }
                    if (canMoveX == false) {
                        if (Mathf.Abs (Input.GetTouch (0).position.y - firstTouch.y) > scrollThreshold) {
                            canMoveY = true;
                            hasSwiped = true;
                        }
                    }

                    // The content follows the finger with a gain of 2 on Android and 1.5
                    // elsewhere; scrollPosition moves against the finger because the container is
                    // placed at its negative.
                    float factor = 1.5f;
                    if (Application.platform == RuntimePlatform.Android)
                        factor = 2.0f;

                    if (canMoveX)
                        scrollPosition.x -= touchDelta.x * factor;

                    if (canMoveY)
                        scrollPosition.y -= touchDelta.y * factor;
                    
                } else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                    
                    // Total travel of the touch decides the page change; drags below the threshold
                    // leave the selection alone and let the smooth scroll return to the goal.
                    Vector2 deltaTouch = Input.GetTouch (0).position - firstTouch;

                    // A tap on the Credits poster inside the rect of the black tile child named
                    // LogoLanbevia opens a web page, picked by whether the current language is
                    // Italian.
                    if (!hasSwiped) {
                        int currentID = posterInfo [selectedPoster].vignetteInfoId;
                        VignetteIdEnum currentEnum = vignetteInfo [currentID].vignetteId;
                        if (currentEnum == VignetteIdEnum.Credits) {
                            RectTransform logoLanbeviaRect = posterInfo [selectedPoster].blackTilesGroup.transform.FindChild ("LogoLanbevia").GetComponent<RectTransform> ();
                            if (RectTransformUtility.RectangleContainsScreenPoint (logoLanbeviaRect, Input.GetTouch (0).position)) {
                                if (menuManager.GetCurrentLanguage() == (int)SystemLanguage.Italian)
                                    Application.OpenURL ("http://www.museum.example/");
                                else
                                    Application.OpenURL("http://www.museum.example/en/");
                            }                                                                           
                        }
                    }
                    
                    // Dragging the finger left, a negative x travel, brings in the right neighbor;
                    // screen y grows upward, so dragging down brings in the upper poster. Only a
                    // locked axis is considered.
                    if (changedPage == false) {
                        if (canMoveX) {
                            if (deltaTouch.x < -scrollThreshold) {
                                MoveRight ();
                            } else if (deltaTouch.x > scrollThreshold) {
                                MoveLeft ();
                            }
                        }
                        if (canMoveY) {
                            if (deltaTouch.y < -scrollThreshold) {
                                MoveUp ();
                            } else if (deltaTouch.y > scrollThreshold) {
                                MoveDown ();
                            }
                        }
                    }

                    // Drag state is cleared at the end of every touch so the next touch starts
                    // unlocked.
                    hasSwiped = false;
                    canMoveX = false;
                    canMoveY = false;

                    firstTouch = Vector2.zero;
                }
            }

            //keyboard input - for debug and PC build
            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                MoveRight();
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                MoveLeft();
            }
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                MoveUp();
            }
            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                MoveDown();
            }

            if (Input.GetKeyDown(KeyCode.Return))
            {
                // Return starts the selected vignette, subject to the same checks as the play
                // button.
                LoadScene();
            }

            //used for smooth scroll
            if (Input.touchCount == 0)
            {
                // The lerp factor is 10 * deltaTime capped at 0.16: at 60 frames per second 10/60
                // is about 0.167, so the cap applies and each frame covers 16% of the remaining
                // distance. While a finger is down the drag sets scrollPosition directly.
                float scrollSpeed = Mathf.Min(10.0f * Time.deltaTime, 0.16f);
                scrollPosition.x = Mathf.Lerp(scrollPosition.x, scrollGoal.x, scrollSpeed);
                scrollPosition.y = Mathf.Lerp(scrollPosition.y, scrollGoal.y, scrollSpeed);
            }

            // Moving the container by the negative scroll position keeps the poster at
            // scrollPosition on screen, even as recycled posters take ever larger logical
            // positions.
            transform.position = - (Vector3)scrollPosition;
        }
    }

    #region move poster
    /// <summary>
    /// Only selects the slot and sets the scroll target; recycling happens on the next
    /// UpdatePosterPositions call. MoveLeft, MoveUp and MoveDown do the same for their slots.
    /// </summary>
    private void MoveRight() {
        selectedPoster = (int)PosEnum.RIGHT;
        scrollGoal = posterInfo[selectedPoster].position;

    }

    private void MoveLeft() {
        selectedPoster = (int)PosEnum.LEFT;
        scrollGoal = posterInfo[selectedPoster].position;
    }

    private void MoveUp() {
        selectedPoster = (int)PosEnum.UP;
        scrollGoal = posterInfo[selectedPoster].position;

    }

    private void MoveDown() {
        selectedPoster = (int)PosEnum.DOWN;
        scrollGoal = posterInfo[selectedPoster].position;
    }
    #endregion

    #region scene loader
    /// <summary>
    /// Starts the selected poster's vignette when its scene id is not negative and it is unlocked;
    /// vignette ids below zero skip the unlock check. It stops interaction, rewinds the dissolve to
    /// tile 1 for Update, fades the poster's text out and, if enabled, starts shifting tiles.
    /// </summary>
    private void LoadScene()
    {
        VignetteInfo currentVignette = vignetteInfo[posterInfo[selectedPoster].vignetteInfoId];
        int currentSceneId = currentVignette.sceneId;
        VignetteIdEnum currentId = currentVignette.vignetteId;
        bool locked = false;

        if((int)currentId >= 0)
        {
            locked = !menuManager.IsUnlocked ((int)currentId);
        }

        if (currentSceneId >= 0 && !locked)
        {
            isInteractive = false;
            isLoading = true;
            backgroundIndex = firstBackgroundIndex;
            movingImg = null;

            StartCoroutine(FadeText(selectedPoster, false));

            if (moveTilesDuringLoading)
            {
                // The first call runs at once, so tile positions are recorded before any move;
                // LoadedVignetteAction cancels it.
                InvokeRepeating("MoveTile", 0.0f, 0.3f);
            }
        }
    }

    /// <summary>
    /// Handler for the menu manager's loaded event: clears the white overlay target, which also
    /// lets Update dissolve the last tile, and stops MoveTile. CancelInvoke with no arguments stops
    /// every Invoke on this component.
    /// </summary>
    private void LoadedVignetteAction() {
        whiteAlphaTarget = 0.0f;
        if (moveTilesDuringLoading) {
            CancelInvoke ();
        }
    }

    /// <summary>
    /// Handler for the unload event: brings the white overlay back, restores interaction and
    /// rebuilds the selected poster. Tiles return to the positions MoveTile recorded, the hidden
    /// first child is shown again, text and black tiles are set clear, and the background fade-in
    /// then chains black tiles and text in.
    /// </summary>
    private void UnloadedVignetteAction() {
        whiteAlphaTarget = 1.0f;
        isInteractive = true;

        if (moveTilesDuringLoading) {
            int childCount = posterInfo [selectedPoster].backgroundTilesGroup.transform.childCount;
            for (int i = 0; i < childCount; i++) {
                posterInfo [selectedPoster].backgroundTilesGroup.transform.GetChild(i).localPosition = startTilesPosition[i];
            }
            // Clearing the record lets the next load capture positions afresh.
            startTilesPosition = null;
        }

        transform.GetChild(0).gameObject.SetActive(true);
        SetTextAlpha(selectedPoster, 0.0f);
        SetBlackTilesAlpha(selectedPoster, 0.0f);
        StartCoroutine(FadeBackgroundTiles(selectedPoster, true));
    }
    #endregion

    #region generate layout
    //long code block for generate a cover layout
    public void TestLayout (int vignetteIndex) {
        // Builds a single poster for one vignette index, wrapped into the table, after parsing
        // translations and clearing all posters; unlike Start it leaves the selection and scroll
        // state as they are.
        int[] languages = { 3, 4 };
        menuManager.parseTranslation(languages);

        fontScaleFactor = Screen.height / 1920.0f;

        DeletePoster ();

        posterInfo = new PosterInfo[1];
        posterInfo [0] = new PosterInfo ();
        posterInfo [0].vignetteInfoId = vignetteIndex % vignetteInfo.Length;

        // vignetteIdEnum is computed from the index here instead of being read from vignetteInfo.
        posterInfo [0].vignetteIdEnum = (VignetteIdEnum)(posterInfo [0].vignetteInfoId>5 ? posterInfo [0].vignetteInfoId - 8 : posterInfo [0].vignetteInfoId - 1);

        CreateSinglePoster (0);
    }

    /// <summary>
    /// Destroys all children of posterParent. It walks from the last child down because
    /// DestroyImmediate detaches each child at once, which would shift the indices of a forward
    /// loop.
    /// </summary>
    public void DeletePoster() {
        int childCount = posterParent.transform.childCount;
        for (int i = childCount-1; i >= 0; i--) {
            GameObject.DestroyImmediate (posterParent.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Same reverse-order destruction for the children of one poster, leaving the poster object
    /// itself.
    /// </summary>
    private void DeletePoster(int posterIndex) {
        int childCount = posterInfo[posterIndex].posterParent.transform.childCount;
        for (int i = childCount - 1; i >= 0; i--)
        {
            GameObject.DestroyImmediate(posterInfo[posterIndex].posterParent.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Makes the container for posterInfo slot vignetteIndex (a slot, not a vignette id) and runs
    /// its first layout. Cells are square with a side of the parent height over unitsPerPoster.y,
    /// e.g. 1920 / 24 = 80 pixels; this must be set before GenerateLayout, which sizes everything
    /// in cells.
    /// </summary>
    public void CreateSinglePoster(int vignetteIndex) {

        tileUnitSize.y = posterParent.rect.height / unitsPerPoster.y;
        tileUnitSize.x = tileUnitSize.y;

        RectTransform singlePoster = Instantiate (canvasGroupPrefab).GetComponent<RectTransform>();
        singlePoster.transform.SetParent (posterParent);
        singlePoster.gameObject.name = "Poster" + vignetteIndex;
        posterInfo [vignetteIndex].posterParent = singlePoster;

        GenerateLayout (vignetteIndex);
    }

    /// <summary>
    /// Reruns LayoutText on every poster, reusing their text objects, so strings, font sizes and
    /// any non-fixed positions are refreshed; the black tiles are not relaid.
    /// </summary>
    public void UpdateText () {
        for (int i = 0; i < posterInfo.Length; i++)
        {
            CanvasGroup textCanvasGroup = posterInfo [i].textGroup;

            LayoutText (
                ref blackTileMatrix,
                true, 
                textCanvasGroup,
                i,
                ref posterInfo [i].textArray
            );
        }
    }

    /// <summary>
    /// starts layout generation
    /// </summary>
    private void GenerateLayout(int vignetteIndex) {
        //create arrays of sixe (and final super, medium, small)
        ArrayList[] availableTilesArray = new ArrayList[3];
        // Fills a poster in three passes: background tiles on a fresh grid, then texts on a second
        // fresh grid, then black tiles on that same second grid so they avoid the texts. The three
        // groups and their images are created on the first call for a slot and reused when
        // UpdatePosterPositions recycles it.
        availableTilesArray [0] = new ArrayList ();
        availableTilesArray [1] = new ArrayList ();
        availableTilesArray [2] = new ArrayList ();

        ArrayList specialTilesList = new ArrayList ();

        // The pause button is the first special tile, so DoLayout places it first, at its fixed
        // position, before any random tile.
        specialTilesList.Add(pauseButton);

        for (int i = 0; i < posterTiles.Length; i++) {
            if (posterTiles [i].enabled) {
                // Buckets by the shorter side in cells: a 6 by 10 tile goes to the middle bucket,
                // 8 or more to the first, under 4 to the last. A side of 0 counts as 0 here until
                // DoLayout first computes it from the sprite, after which the computed size stays
                // in the tile.
                int tileSize = (int) Mathf.Min (posterTiles [i].tileSize.x, posterTiles [i].tileSize.y);

                if (tileSize >= 8) {
                    availableTilesArray [0].Add (posterTiles [i]);
                } else if (tileSize >= 4) {
                    availableTilesArray [1].Add (posterTiles [i]);
                } else {
                    availableTilesArray [2].Add (posterTiles [i]);
                }
            }
        }

        CanvasGroup backgroundCanvasGroup = posterInfo [vignetteIndex].backgroundTilesGroup;
        // Created once per slot; tilesNumber images are instantiated here and only rearranged on
        // later layouts.
        if (backgroundCanvasGroup == null) {
            backgroundCanvasGroup = (CanvasGroup)Instantiate (canvasGroupPrefab);
            backgroundCanvasGroup.gameObject.name = "backgroundTiles" + vignetteIndex;
            posterInfo [vignetteIndex].backgroundTilesGroup = backgroundCanvasGroup;
            backgroundCanvasGroup.transform.SetParent (posterInfo[vignetteIndex].posterParent);
            posterInfo [vignetteIndex].backgroundTilesArray = new Image[tilesNumber];

            for (int i = 0; i < tilesNumber; i++) {
                Image currentTile = (Image)Instantiate (tilePrefab);
                currentTile.transform.SetParent (backgroundCanvasGroup.transform);
                posterInfo [vignetteIndex].backgroundTilesArray [i] = currentTile;
            }
        }
            
        // Palette follows the vignette, so a recycled poster takes the colors of its new vignette.
        paletteNum = posterInfo[vignetteIndex].vignetteInfoId;

        // expand widens the background grid to the full parent width.
        DoLayout (
            ref backgroundTileMatrix,
            true, 
            availableTilesArray,
            ref posterInfo [vignetteIndex].backgroundTilesArray,
            specialTilesList,
            true
        );

        CanvasGroup textCanvasGroup = posterInfo [vignetteIndex].textGroup;
        if (textCanvasGroup == null) {
            textCanvasGroup = (CanvasGroup)Instantiate (canvasGroupPrefab);
            textCanvasGroup.gameObject.name = "text" + vignetteIndex;

            // ignoreParentGroups makes this group ignore the alpha, interactable and raycast
            // settings of parent CanvasGroups.
            textCanvasGroup.interactable = true;
            textCanvasGroup.ignoreParentGroups = true;
            textCanvasGroup.blocksRaycasts = true;

            textCanvasGroup.transform.SetParent (posterInfo [vignetteIndex].posterParent);
            posterInfo [vignetteIndex].textGroup = textCanvasGroup;
            // Six slots indexed by TxtEnum; LayoutText fills each on first use.
            posterInfo [vignetteIndex].textArray = new GameObject[6];
        }

        // Resets blackTileMatrix and blocks the cells under each text, which the black tile pass
        // below reads.
        LayoutText (
            ref blackTileMatrix,
            true, 
            textCanvasGroup,
            vignetteIndex,
            ref posterInfo [vignetteIndex].textArray
        );

        Vector3 centerBarPosition = new Vector3 ();
        // Centers the unitsPerPoster grid horizontally: with a 1080 pixel screen and 12 cells of
        // 80 pixels, (1080 - 960) / 2 = 60.
        centerBarPosition.x = (Screen.width - unitsPerPoster.x*tileUnitSize.x)/2;
        textCanvasGroup.transform.localPosition = centerBarPosition;

        // Black tiles come from one bucket, so DoLayout never falls back to other sizes for them.
        availableTilesArray = new ArrayList[1];
        availableTilesArray [0] = new ArrayList ();

        specialTilesList.Clear ();
        VignetteInfo currentVignette = vignetteInfo [posterInfo [vignetteIndex].vignetteInfoId];
        // Title and Credits posters get a logo as their first black tile; others get none.
        if (currentVignette.vignetteId == VignetteIdEnum.Title) {
            specialTilesList.Add (logoXXITile);
        } else if (currentVignette.vignetteId == VignetteIdEnum.Credits) {
            specialTilesList.Add (logoLanbeviaTile);
        }

        for (int i = 0; i < blackTiles.Length; i++) {
            if (blackTiles [i].enabled) {

                availableTilesArray [0].Add (blackTiles [i]);
            }
        }

        CanvasGroup blackCanvasGroup = posterInfo [vignetteIndex].blackTilesGroup;
        if (blackCanvasGroup == null) {
            blackCanvasGroup = (CanvasGroup)Instantiate (canvasGroupPrefab);
            blackCanvasGroup.gameObject.name = "blackTiles" + vignetteIndex;
            posterInfo [vignetteIndex].blackTilesGroup = blackCanvasGroup;
            blackCanvasGroup.transform.SetParent (posterInfo[vignetteIndex].posterParent);
            posterInfo [vignetteIndex].blackTilesArray = new Image[blackTilesNumber];

            for (int i = 0; i < blackTilesNumber; i++) {
                Image currentTile = (Image)Instantiate (tilePrefab);
				currentTile.transform.SetParent (blackCanvasGroup.transform);
                posterInfo [vignetteIndex].blackTilesArray [i] = currentTile;
            }
        }

        // resetMatrix false keeps the text cells blocked; expand is off, so black tiles stay
        // within unitsPerPoster.
        DoLayout (
            ref blackTileMatrix,
            false, 
            availableTilesArray,
            ref posterInfo [vignetteIndex].blackTilesArray, 
            specialTilesList
        );

		// Black tiles share the text offset, so both use the same centered grid.
		blackCanvasGroup.transform.localPosition = centerBarPosition;
    }

    /// <summary>
    /// tiles generation, loops across all tiles and select one that fits matrix
    /// </summary>
    private void DoLayout(ref bool[,] tileMatrix, bool resetMatrix, ArrayList[] availableTiles, ref Image[] tilesArray, ArrayList specialTiles = null, bool expand = false) {
        // Assigns each image in tilesArray a tile: special tiles take the first slots in order at
        // their fixed positions, the rest pick a random tile from the current size bucket and try
        // repositionAttempts random even-aligned cells. A tile that finds no free cell leaves its
        // image disabled and moves later slots to the next non-empty bucket, so sizes shrink as
        // the grid fills.
        int tileID = 0;
        Vector2 imagePosition = Vector2.zero;
        Vector2 imageSize = Vector2.zero;
        Vector3 imageRotation = Vector3.zero;
        // An x scale of -1 mirrors a flipped tile horizontally.
        Vector2 tileScale = new Vector3(-1, 1, 1);
        Rect imageBoundings = new Rect();
        Vector2 matrixSize = unitsPerPoster;

        // For example a 1100 pixel parent with 80 pixel cells rounds 13.75 to 14 columns, never
        // fewer than unitsPerPoster.x.
        if (expand)
            matrixSize.x = Mathf.Max(Mathf.RoundToInt(posterParent.rect.width / tileUnitSize.x), unitsPerPoster.x);

        //start with delected tiles
        if(resetMatrix)
            tileMatrix = new bool[(int)(matrixSize.x), (int)(matrixSize.y)];

        // -1 means no special tiles; otherwise the index counts up with each slot, so slot i uses
        // special tile i while any remain.
        int specialTileIndex = -1;
        if (specialTiles != null && specialTiles.Count > 0)
            specialTileIndex = 0;


        // Starts with the first non-empty bucket, the largest tiles when that bucket has any.
        int tilesTypeIndex = 0;
        while(availableTiles [tilesTypeIndex].Count == 0) {
            tilesTypeIndex++;
        }
            
        for (int i = 0; i < tilesArray.Length; i++) {

            Image currentTile = tilesArray [i];
            // Disabled until placed, so a slot that fails stays hidden.
            currentTile.enabled = false;

            // The random pick is made even when a special tile overrides it.
            tileID = UnityEngine.Random.Range (0, availableTiles [tilesTypeIndex].Count);
            PosterTile imageTile = null;
            if (specialTileIndex >=0 && specialTileIndex < specialTiles.Count)
            {
                imageTile = (PosterTile)specialTiles[specialTileIndex];
            }
            else
            {
                imageTile = (PosterTile)availableTiles[tilesTypeIndex][tileID];
            }

            //do not change this, if height is set to 0 it means it has to be calculated from width (could be adapted for multi screen)
            if (imageTile.tileSize.x == 0) {
                // A 0 size is derived from the sprite's texture aspect and written back into the
                // tile: tileSize (0, 4) with a 200 by 100 texture gives ratio 2 and width 8.
                float ratio = (float) imageTile.texture.texture.width / (float)imageTile.texture.texture.height;
                imageTile.tileSize.x = imageTile.tileSize.y * ratio;
            } else if (imageTile.tileSize.y == 0) {
                float ratio = (float) imageTile.texture.texture.width / (float)imageTile.texture.texture.height;
                imageTile.tileSize.y = imageTile.tileSize.x / ratio;
            }
            imageBoundings.width = imageTile.tileSize.x;
            imageBoundings.height = imageTile.tileSize.y;
                
            imageRotation = Vector3.zero;
            int rotationAngle = 0;
            bool flip = false;

            //check if we can randomly rotate the tile
            if (imageTile.canRotate)
            {
                // A random quarter turn; at 90 or 270 degrees the grid footprint swaps width and
                // height.
                rotationAngle = 90*UnityEngine.Random.Range (0, 4);
                imageRotation.z = rotationAngle;
                if(rotationAngle == 90 || rotationAngle == 270)
                {
                    imageBoundings.width = imageTile.tileSize.y;
                    imageBoundings.height= imageTile.tileSize.x; 
                }
            }

            if (imageTile.canFlip) {
                flip = UnityEngine.Random.value > 0.5f;
            }

            //try to generate a position
            int repositionAttempt = 0;
            for (; repositionAttempt < repositionAttempts; repositionAttempt++)
            {
                // Integer Range excludes the upper bound, so the +1 lets the tile sit flush with
                // the far edge: 12 columns and a 4 wide tile give x from 0 to 8.
                int possibleX = UnityEngine.Random.Range(0, (int)(matrixSize.x - imageBoundings.width + 1));
                int possibleY = UnityEngine.Random.Range(0, (int)(matrixSize.y - imageBoundings.height + 1));

                //make width and height coordinates always pair
                possibleX = possibleX % 2 == 1 ? possibleX - 1 : possibleX;
                // An odd value such as 7 becomes 6.
                possibleY = possibleY % 2 == 1 ? possibleY - 1 : possibleY;

                //if we are using a special tile, check for coordinates
                if (specialTileIndex >= 0 && specialTileIndex < specialTiles.Count)
                {
                    // Only values above 0 are taken from the near edge; 0 or negative values count
                    // back from the far edge, so -3 on a 12 column grid gives 9. Every attempt
                    // uses the same cell, so a blocked special tile fails all attempts.
                    possibleX = imageTile.fixedPosition.x > 0.0f ?
                        (int)(imageTile.fixedPosition.x) : 
                        (int)(matrixSize.x + imageTile.fixedPosition.x);

                    possibleY = imageTile.fixedPosition.y > 0.0f ?
                        (int)(imageTile.fixedPosition.y) :
                        (int)(matrixSize.y + imageTile.fixedPosition.y);
                }

                imageBoundings.x = possibleX;
                imageBoundings.y = possibleY;

                //compensate for 1:n tiles
                if(rotationAngle == 90 || rotationAngle == 270) {
                    // Rotation turns the image about its center, so the swapped footprint is
                    // shifted to stay centered on the unrotated one: a 2 by 6 tile at 90 degrees
                    // moves its bounds 2 cells left and 2 up.
                    imageBoundings.x -= Mathf.FloorToInt((imageTile.tileSize.y - imageTile.tileSize.x)/2.0f);
                    imageBoundings.y += Mathf.FloorToInt((imageTile.tileSize.y - imageTile.tileSize.x)/2.0f);
                }

                if (IsPositionFree(ref tileMatrix, imageBoundings))
                {
                    
                    currentTile.enabled = true;
                    currentTile.sprite = imageTile.texture;
                    currentTile.name = imageTile.name;
                    
                    // Pixel size uses the unrotated tile size, since the rotation is applied
                    // through the Euler angles below.
                    imageSize.x = tileUnitSize.x * imageTile.tileSize.x;
                    imageSize.y = tileUnitSize.y * imageTile.tileSize.y;
                    currentTile.rectTransform.sizeDelta = imageSize;

                    // Adds half the image size to the cell corner: a 4 by 2 tile at cell (6, 10)
                    // with 80 pixel cells sits at (480 + 160, 800 + 80) = (640, 880).
                    imagePosition.x = imageSize.x * 0.5f + tileUnitSize.x * possibleX;
                    imagePosition.y = imageSize.y * 0.5f + tileUnitSize.y * possibleY;

                    //compensate for 1:n tiles
                    if(rotationAngle == 90 || rotationAngle == 270) {
                        // When one side is odd and the other even, the grid shift above is off by
                        // half a cell; for a 2 by 3 tile the rotated image must move half a cell
                        // right and down to match its footprint.
                        if (((imageTile.tileSize.x % 2 == 0) && (imageTile.tileSize.y % 2 == 1)) || 
                            ((imageTile.tileSize.x % 2 == 1) && (imageTile.tileSize.y % 2 == 0)))//offset by half minimum side
                        {
                            imagePosition.x += tileUnitSize.x * 0.5f;
                            imagePosition.y -= tileUnitSize.x * 0.5f;
                        }
                    }

					currentTile.rectTransform.localPosition = (Vector3)imagePosition;

					// keepColor tiles are drawn with their sprite colors; others get a random
					// color from this vignette's palette.
					if (imageTile.keepColor) {
						currentTile.color = Color.white;
					} else {
						currentTile.color = colorPalettes[paletteNum].colors[UnityEngine.Random.Range(0, colorPalettes[paletteNum].colors.Length)];
					}

					if (flip) {
						currentTile.rectTransform.localScale = tileScale;
					}
					else {
						currentTile.rectTransform.localScale = Vector3.one;
					}

					currentTile.rectTransform.localEulerAngles = imageRotation;

                    //remove if tile can be used only once
                    if (imageTile.limitToOne)
                    {
                        // Removal lasts only for this layout, since GenerateLayout rebuilds the
                        // buckets each time.
                        availableTiles[tilesTypeIndex].Remove(imageTile);
                    }

                    // Reached only after IsPositionFree, so the bounds lie inside the grid.
                    UpdateMatrix(ref tileMatrix, imageBoundings);

                    //stops reposition attempts
                    break;
                }
            }

            //if we exceed the number of repoition find a new tile based on size
            if (repositionAttempt >= repositionAttempts && tilesTypeIndex < availableTiles.Length-1)
            {
                // Reached only when every attempt failed, since a success breaks out early; the
                // last bucket is never left.
                tilesTypeIndex++;
                while (availableTiles [tilesTypeIndex].Count == 0)
                {
                    tilesTypeIndex++;
                }
            }

            // Special tiles advance per slot whether or not they were placed.
            if (specialTiles != null && specialTiles.Count > 0)
            {
                specialTileIndex++;
            }

        }
    }
    #endregion    

    #region generate layout
    //long code block for generate a cover layout
    //this function is basically a copy of Tile Layout Generation
    private void LayoutText(ref bool[,] tileMatrix, bool resetMatrix, CanvasGroup textCanvasGroup, int vignetteIndex, ref GameObject[] textArray)
    {
        // Places and fills the six text elements of one poster: title, author, description or
        // credits, a coming-soon line for locked vignettes, a play button and a page number. Each
        // object is created on first use and reused on later calls. Positions are grid cells times
        // tileUnitSize, either fixed from the inspector or random within a band of rows, and each
        // element blocks cells in tileMatrix for the black tile pass.
        VignetteInfo currentVignette = vignetteInfo[posterInfo[vignetteIndex].vignetteInfoId];
        bool locked = false;

        VignetteIdEnum currentId = currentVignette.vignetteId;
        if ((int)currentId >= 0)
        {
            // Negative vignette ids are never locked.
            locked = !menuManager.IsUnlocked ((int)currentId);
        }

        string postfix = currentVignette.postfix;

        Rect textBoundings = new Rect();

        if (resetMatrix)
            tileMatrix = new bool[(int)(unitsPerPoster.x), (int)(unitsPerPoster.y)];

        TMPro.TextMeshProUGUI currentText = null;

        //Create text gameobject if not existing
        if (textArray[(int)(TxtEnum.TITLE)] == null)
        {
            currentText = Instantiate(titlePrefab);
            currentText.transform.SetParent(textCanvasGroup.transform);
            textArray[(int)(TxtEnum.TITLE)] = currentText.gameObject;
        }
        else
        {
            currentText = textArray[(int)(TxtEnum.TITLE)].GetComponent<TMPro.TextMeshProUGUI>();
        }


        Vector2 finalPosition = Vector2.zero;
        Vector2 finalSize = Vector2.zero;

        //Select position randomly
        if (fixTextPosition && titlePosition.x >= 0.0f)
        {
            finalPosition.x = tileUnitSize.x * titlePosition.x;
            finalPosition.y = tileUnitSize.y * titlePosition.y;
        }
        else
        {
            // Random cell in the first third of columns and the top tenth of rows: with a 12 by 24
            // grid x is 0 to 3 and y 21 to 23.
            finalPosition.x = tileUnitSize.x * UnityEngine.Random.Range(0, ((int)(unitsPerPoster.x) / 3));
            finalPosition.y = tileUnitSize.y * UnityEngine.Random.Range((int)(unitsPerPoster.y * 0.9f), ((int)unitsPerPoster.y - 0));
        }

        currentText.transform.localPosition = finalPosition;

        //set size and width for textfield
        finalSize.x = tileUnitSize.x * (unitsPerPoster.x - 1);
        finalSize.y = 100;

        currentText.rectTransform.sizeDelta = finalSize;

        //read localized text
        string key = "TITLE_" + postfix;
        string textValue = "";

        // Enum.Parse throws when no StringEnum_ma member matches the key built from the vignette
        // postfix.
        textValue = MenuManager_ma.getString((StringEnum_ma)Enum.Parse(typeof(StringEnum_ma), key));

        currentText.text = textValue;

        //current font is to big bigger for mobile screen, scale it for all text
        currentText.fontSize = (int)(titlePrefab.fontSize * fontScaleFactor);

        // Font size is based on the prefab, not the current object, so relaying does not compound
        // the scaling. The title blocks cells from its preferred size, which depends on the text
        // just set.
        UpdateTextMatrix(
            ref tileMatrix,
            ref textBoundings,
            currentText.preferredWidth,
            currentText.preferredHeight,
            titlePosition
        );

        if (textArray[(int)(TxtEnum.AUTHOR)] == null)
        {
            currentText = Instantiate(authorPrefab);
            currentText.transform.SetParent(textCanvasGroup.transform);
            textArray[(int)(TxtEnum.AUTHOR)] = currentText.gameObject;
        }
        else
        {
            currentText = textArray[(int)(TxtEnum.AUTHOR)].GetComponent<TMPro.TextMeshProUGUI>();
        }

        if (fixTextPosition && authorPosition.x >= 0.0f)
        {
            finalPosition.x = tileUnitSize.x * authorPosition.x;
            finalPosition.y = tileUnitSize.y * authorPosition.y;
        }
        else
        {
            finalPosition.x = tileUnitSize.x * UnityEngine.Random.Range(0, ((int)(unitsPerPoster.x) / 3));
            // Author band is 60 to 70% of the height, below the title band.
            finalPosition.y = tileUnitSize.y * UnityEngine.Random.Range((int)(unitsPerPoster.y * 0.6f), (int)(unitsPerPoster.y * 0.7f));
        }

        currentText.transform.localPosition = finalPosition;
        // Width leaves two columns plus authorPosition.x free on the right.
        finalSize.x = tileUnitSize.x * (unitsPerPoster.x - 2 - authorPosition.x);
        finalSize.y = 50;

        // Vignette id 0 gets a double-height author box.
        if ((int)currentId == 0)//last one
            finalSize.y = 100;

        currentText.rectTransform.sizeDelta = finalSize;

        key = "AUTHOR_" + postfix;
        textValue = "";

        textValue = MenuManager_ma.getString((StringEnum_ma)Enum.Parse(typeof(StringEnum_ma), key));

        currentText.text = textValue;

        //scale author font size
        currentText.fontSize = (int)(authorPrefab.fontSize * fontScaleFactor);

        // Unlike the title, the author blocks cells from its box size rather than its preferred
        // text size.
        UpdateTextMatrix(ref tileMatrix, ref textBoundings, currentText.rectTransform.sizeDelta.x, currentText.rectTransform.sizeDelta.y, authorPosition);

        //description text
        if (textArray[(int)(TxtEnum.DESC)] == null)
        {
            // The prefab is chosen only when the object is first made, so a recycled poster keeps
            // the kind it was first created with.
            if (currentId == VignetteIdEnum.Credits)
            {
                currentText = Instantiate(creditsPrefab);
            }
            else
            {
                currentText = Instantiate(descriptionPrefab);
            }

            currentText.transform.SetParent(textCanvasGroup.transform);


            textArray[(int)(TxtEnum.DESC)] = currentText.gameObject;
        }
        else
        {
            currentText = textArray[(int)(TxtEnum.DESC)].GetComponent<TMPro.TextMeshProUGUI>();
        }

        if (currentId == VignetteIdEnum.Credits)
        {
            finalPosition.x = tileUnitSize.x * appCreditsPosition.x;
            finalPosition.y = tileUnitSize.y * appCreditsPosition.y;
            finalSize.x = tileUnitSize.x * (unitsPerPoster.x - 2 - appCreditsPosition.x);
        }
        else if (fixTextPosition && descPosition.x >= 0.0f)
        {
            finalPosition.x = tileUnitSize.x * descPosition.x;
            finalPosition.y = tileUnitSize.y * descPosition.y;
            finalSize.x = tileUnitSize.x * (unitsPerPoster.x - 2 - descPosition.x);
        }
        else
        {
            // With a random position the width stays as set for the author box.
            finalPosition.x = tileUnitSize.x * UnityEngine.Random.Range(0, ((int)(unitsPerPoster.x) / 4));
            finalPosition.y = tileUnitSize.y * UnityEngine.Random.Range((int)(unitsPerPoster.y * 0.4f), (int)(unitsPerPoster.y * 0.55f));
        }
        
        currentText.transform.localPosition = finalPosition;
        currentText.rectTransform.sizeDelta = finalSize;

        textValue = string.Empty;

        if (currentId == VignetteIdEnum.Credits)
        {
            // Credits posters show the credits string and a blank line before the description.
            textValue = MenuManager_ma.getString((StringEnum_ma)Enum.Parse(typeof(StringEnum_ma), "CREDITS_" + postfix));
            textValue += "\n\n";
        }

        key = "DESC_" + postfix;



        textValue += MenuManager_ma.getString((StringEnum_ma)Enum.Parse(typeof(StringEnum_ma), key));

        currentText.text = textValue;


        //scale description font size
        if (currentId == VignetteIdEnum.Credits)
        {
            currentText.fontSize = (int)(creditsPrefab.fontSize * fontScaleFactor);
            UpdateTextMatrix(ref tileMatrix, ref textBoundings, currentText.preferredWidth, currentText.preferredHeight, appCreditsPosition);
        }
        else {
            currentText.fontSize = (int)(descriptionPrefab.fontSize * fontScaleFactor);
            UpdateTextMatrix(ref tileMatrix, ref textBoundings, currentText.preferredWidth, currentText.preferredHeight, descPosition);
        }

        //coming soon text
        if (textArray[(int)(TxtEnum.COMING)] == null)
        {
            currentText = Instantiate(authorPrefab);
            currentText.transform.SetParent(textCanvasGroup.transform);
            textArray[(int)(TxtEnum.COMING)] = currentText.gameObject;
        }
        else
        {
            currentText = textArray[(int)(TxtEnum.COMING)].GetComponent<TMPro.TextMeshProUGUI>();
        }

        if (fixTextPosition && comingSoonPosition.x >= 0.0f)
        {
            finalPosition.x = tileUnitSize.x * comingSoonPosition.x;
            finalPosition.y = tileUnitSize.y * comingSoonPosition.y;
        }
        else
        {
            finalPosition.x = tileUnitSize.x * UnityEngine.Random.Range(0, ((int)(unitsPerPoster.x) / 3));
            finalPosition.y = tileUnitSize.y * UnityEngine.Random.Range((int)(unitsPerPoster.y * 0.1f), (int)(unitsPerPoster.y * 0.25f));
        }

        currentText.transform.localPosition = finalPosition;
        finalSize.x = tileUnitSize.x * (unitsPerPoster.x * 0.7f);
        currentText.rectTransform.sizeDelta = finalSize;

        if (locked)
        {
            // Locked vignettes show the coming-soon string followed by their unlock date from
            // unlockInfo, read with DateTime.Parse.
            textValue = MenuManager_ma.getString(StringEnum_ma.COMING);

            DateTime date = DateTime.Parse(menuManager.unlockInfo[(int)currentId].unlockTime);

            if (menuManager.GetCurrentLanguage() == (int)SystemLanguage.Italian)
            {
                // Italian puts the day before the month name.
                textValue += " " + date.Day + " " + date.ToString("MMMM", CultureInfo.CreateSpecificCulture("it-IT"));
            }
            else
            {
                int day = date.Day;
                // English puts the month name first and adds an ordinal suffix: 1, 21 and 31 take
                // st, 2 and 22 nd, 3 and 23 rd, while 11, 12, 13 and all other days take th.
                textValue += " " + date.ToString("MMMM", CultureInfo.CreateSpecificCulture("en-US")) + " " + day + (((day%10) == 1 && day!=11) ? "st" : (day % 10) == 2 && day != 12 ? "nd" : (day % 10) == 3 && day != 13 ? "rd" : "th");
            }

            currentText.fontSize = (int)(authorPrefab.fontSize * fontScaleFactor);
            currentText.text = textValue;
            UpdateTextMatrix(ref tileMatrix, ref textBoundings, currentText.rectTransform.sizeDelta.x, currentText.rectTransform.sizeDelta.y, comingSoonPosition);
        }
        else
        {
            // Unlocked vignettes keep the object but with empty text.
            textValue = string.Empty;
            currentText.text = textValue;
        }

        //PlayButton
        Button currentButton = null;
        if (textArray[(int)(TxtEnum.PLAY)] == null)
        {
            currentButton = Instantiate(playButtonPrefab);
            currentButton.transform.SetParent(textCanvasGroup.transform);
            textArray[(int)(TxtEnum.PLAY)] = currentButton.gameObject;

            // The listener is added only at creation; it ignores clicks while a drag is
            // registered.
            currentButton.onClick.AddListener(() => {
                if(hasSwiped == false) {
                    LoadScene();
                }
            });
        }
        else
        {
            currentButton= textArray[(int)(TxtEnum.PLAY)].GetComponent<Button>();
        }

        // The button appears only for unlocked vignettes with ids 0 to 4.
        if (!locked && (int)currentId >= 0 && (int)currentId <= 4)
        {
            currentButton.gameObject.SetActive(true);

            if (fixTextPosition && playButtonPosition.x >= 0.0f)
            {
                finalPosition.x = tileUnitSize.x * playButtonPosition.x;
                finalPosition.y = tileUnitSize.y * playButtonPosition.y;
            }
            else
            {
                // These Range arguments are floats, so the random x can fall between cells.
                finalPosition.x = tileUnitSize.x * UnityEngine.Random.Range(((int)(unitsPerPoster.x) *0.1f), ((int)(unitsPerPoster.x) * 0.7f));
                finalPosition.y = tileUnitSize.y * UnityEngine.Random.Range((int)(unitsPerPoster.y * 0.1f), (int)(unitsPerPoster.y * 0.25f));
            }
            RectTransform currentRectTransform = currentButton.GetComponent<RectTransform>();
            currentRectTransform.localPosition = finalPosition;
            finalSize.x = tileUnitSize.x * playButtonTileSize.x;
            finalSize.y = tileUnitSize.y * playButtonTileSize.y;
            currentRectTransform.sizeDelta = finalSize;
            UpdateTextMatrix(ref tileMatrix, ref textBoundings, finalSize.x, finalSize.y, playButtonPosition);
        }
        else
        {
            currentButton.gameObject.SetActive(false);
        }

        //page number text
        if (textArray[(int)(TxtEnum.NUMBER)] == null)
        {
            currentText = Instantiate(pageNumberPrefab);
            currentText.transform.SetParent(textCanvasGroup.transform);
            textArray[(int)(TxtEnum.NUMBER)] = currentText.gameObject;
        }
        else
        {
            currentText = textArray[(int)(TxtEnum.NUMBER)].GetComponent<TMPro.TextMeshProUGUI>();
        }

        //last one doesn't have a page number
        if ((int)currentId >= 0 && (int)currentId <= 4)
        {
            currentText.enabled = true;

            if (fixTextPosition && pageNumberPosition.x >= 0.0f)
            {
                finalPosition.x = tileUnitSize.x * pageNumberPosition.x;
                finalPosition.y = tileUnitSize.y * pageNumberPosition.y;
            }
            else
            {
                finalPosition.x = tileUnitSize.x * ((int)(unitsPerPoster.x) * 0.7f);
                finalPosition.y = tileUnitSize.y * (unitsPerPoster.y * 0.1f);
            }
            
            currentText.transform.localPosition = finalPosition;
            // Width is 4 cells; the height carries over from the last size set.
            finalSize.x = tileUnitSize.x * (4);
            currentText.rectTransform.sizeDelta = finalSize;

            // Shows the table index over 5, e.g. index 3 gives 3/5.
            currentText.text = string.Empty + posterInfo[vignetteIndex].vignetteInfoId + "/5";

            //scale page number font size
            currentText.fontSize = (int)(pageNumberPrefab.fontSize * fontScaleFactor);

            UpdateTextMatrix(ref tileMatrix, ref textBoundings, currentText.rectTransform.sizeDelta.x, currentText.rectTransform.sizeDelta.y, pageNumberPosition);
        }
        else
        {
            currentText.enabled = false;
        }
    }
    #endregion

    #region matrix operations
    /// <summary>
    /// update blocked tiles on matrix based on text size and position
    /// </summary>
    private void UpdateTextMatrix(ref bool [,] tileMatrix, ref Rect boundings, float preferredWidth, float preferredHeight, Vector2 textPosition) {
        // Turns a text box into grid cells hanging down from its grid position: width is the pixel
        // width in cells rounded down and clamped to the columns left, height is rounded up, and
        // the block ends just below the position row. E.g. 500 by 130 pixels with 80 pixel cells
        // at (1, 22) gives 6 by 2 cells in rows 20 and 21.
        boundings.x = textPosition.x;
        boundings.y = textPosition.y;

        boundings.width = (int)(Mathf.Floor(Mathf.Clamp(preferredWidth / tileUnitSize.x, 0, tileMatrix.GetLength (0) - boundings.x)));
        boundings.height = (int)(Mathf.Ceil(preferredHeight / tileUnitSize.y));
        // Both clamps keep the rows inside the grid.
        boundings.y = Mathf.Clamp(textPosition.y - boundings.height, 0, tileMatrix.GetLength (1));
        boundings.height = Mathf.Clamp(boundings.height, 0, tileMatrix.GetLength (1) - boundings.y);

        UpdateMatrix (ref tileMatrix, boundings);
    }

    /// <summary>
    /// check if position is empty on matrix
    /// </summary>
    private bool IsPositionFree(ref bool [,] tileMatrix, Rect boundings) {
        // Cells outside the grid count as taken, so a tile that sticks out is rejected; the bounds
        // are truncated to ints, and the first taken cell ends the check.
        bool isFree = true;
        for (int x = (int)(boundings.xMin); x < (int)(boundings.xMax); x++) {
            for (int y = (int)(boundings.yMin); y < (int)(boundings.yMax); y++) {
                if (x < 0 || x >= tileMatrix.GetLength(0) || y < 0 || y >= tileMatrix.GetLength(1) || tileMatrix [x, y] == true) {
                    isFree = false;
                    return isFree;
                }
            }
        }

        return isFree;
    }

    /// <summary>
    /// update matrix marking it as occupied
    /// </summary>
    private void UpdateMatrix(ref bool [,] tileMatrix, Rect boundings) {
        // Marks every cell in the bounds; there is no range check here.
        for (int x = (int)(boundings.xMin); x < (int)(boundings.xMax); x++) {
            for (int y = (int)(boundings.yMin); y < (int)(boundings.yMax); y++) {
                tileMatrix [x, y] = true;
            }
        }
    }

    /// <summary>
    /// Builds a text picture of a grid into matrixString, top row first because row indices grow
    /// upward, with one shade character for taken cells and another for free ones.
    /// </summary>
    private void PrintMatrix(ref bool[,] tileMatrix)
    {
        matrixString = string.Empty;
        for (int y = tileMatrix.GetLength(1)-1; y >= 0; y--)
        {
            for (int x = 0; x < tileMatrix.GetLength(0); x++)
            {
                if(tileMatrix[x,y])
                    matrixString += "░";
                else
                    matrixString += "▓";
            }
            matrixString += "\n";
        }
    }

    public string GetMatrixString()
    {
        return matrixString;
    }

    /// <summary>
    /// Public read of isLoading, true from LoadScene until the dissolve wraps past its last tile
    /// index.
    /// </summary>
    public Boolean IsAnimatingForLoading() {
        return isLoading;
    }
    #endregion
}
