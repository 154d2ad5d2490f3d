/// <summary>
/// The colours a poster's background tiles are drawn from; one palette per carousel entry.
/// </summary>
[System.Serializable]
public class ColorPalette
{
    public UnityEngine.Color[] colors;
}
