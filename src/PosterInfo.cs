/*
 * The state of one of the five live posters: where it stands, which carousel entry it shows, and its
 * three layers (background tiles, texts, black tiles) with their contents.
 */
using UnityEngine;
using UnityEngine.UI;

public class PosterInfo
{
    public Vector2 position;
    public int vignetteInfoId;
    public VignetteIdEnum vignetteIdEnum;
    public RectTransform posterParent;
    public CanvasGroup backgroundTilesGroup;
    public CanvasGroup textGroup;
    public CanvasGroup blackTilesGroup;
    public Image[] backgroundTilesArray;
    public Image[] blackTilesArray;
    public GameObject[] textArray;
}
