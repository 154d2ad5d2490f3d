/// <summary>
/// Swipe directions; None is the zero default, meaning no swipe.
/// </summary>
public enum Swipe
{
    None,
    Up,
    Down,
    Left,
    Right
}
