namespace FenvaLix
{
    /// <summary>
    /// Stencil reference bits for the masked sprite shaders; StencilMaskSettings can write the inverse.
    /// </summary>
    public enum StencilLayer
    {
        None = 0,
        Layer1 = 1,
        Layer2 = 2,
        Layer3 = 4,
        Layer4 = 8
    }
}
