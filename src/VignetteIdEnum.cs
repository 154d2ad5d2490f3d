/// <summary>
/// Mini-games are 0 to 4 and screens are negative; the order differs from SceneEnum, where
/// TalveRia is 1.
/// </summary>
public enum VignetteIdEnum
{
    Credits = -2,
    Title = -1,
    FenvaLix = 0,
    LOCK = 1,
    Neighbor = 2,
    TalveRia = 3,
    WormRoom = 4
}
