/// <summary>
/// The states a following character moves between, one at a time.
/// </summary>
public enum CharacterFollowerState
{
    Idling,
    Following,
    Avoiding,
    Turning
}
