/// <summary>
/// The six text objects of a poster, in the order they are created.
/// </summary>
public enum TxtEnum
{
    TITLE,
    AUTHOR,
    DESC,
    COMING,
    PLAY,
    NUMBER
}
