/// <summary>
/// Each value is a power of two, so layers combine as bits in a mask.
/// </summary>
public enum NavMeshLayer
{
    Default = 1,
    NotWalkable = 2,
    Jump = 4,
    Conditional = 8
}
