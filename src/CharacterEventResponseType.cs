/// <summary>
/// Responses a character makes to an event: four actions, each with a matching Clear.
/// </summary>
public enum CharacterEventResponseType
{
    MoveTo,
    LookAt,
    Follow,
    WalkOnly,
    ClearMove,
    ClearLook,
    ClearFollow,
    ClearWalkOnly
}
