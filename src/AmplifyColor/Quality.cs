/*
 * Two AmplifyColor quality levels: Mobile and Standard.
 */
namespace AmplifyColor
{
    public enum Quality
    {
        Mobile,
        Standard
    }
}
