/// <summary>
/// Index helpers shared by the vector shapes and the sprite animations.
/// </summary>
public static class MathUtils
{
    /// <summary>
    /// The value wrapped into 0..count-1, negative values included: -1 gives count-1.
    /// </summary>
    public static int CircularModulo(int value, int count)
    {
        return ((value % count) + count) % count;
    }
}
