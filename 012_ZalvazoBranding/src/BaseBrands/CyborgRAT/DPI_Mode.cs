namespace Zalvazo.Branding.BaseBrands.CyborgRAT
{
    /// <summary>
    /// None is zero, and the modes that follow number from 1 to 4.
    /// </summary>
    public enum DPI_Mode
    {
        None = 0,
        Mode1,
        Mode2,
        Mode3,
        Mode4
    }
}
