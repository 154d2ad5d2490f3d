namespace VectorShapes
{
    /// <summary>
    /// What a shape command draws from; no command is written yet.
    /// </summary>
    public class ShapeDrawState
    {
    }
}
