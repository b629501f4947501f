namespace Zalvazo.Branding.BaseBrands.CyborgRAT
{
    /// <summary>
    /// None is zero, and the modes that follow number from 1 to 4. The mice's pages name the same numbers
    /// NONE, LOW, MED, HIGH, EXT (the M.M.O.7) and UserMode, One to Four (the R.A.T. 5 to 9).
    /// </summary>
    public enum DPI_Mode
    {
        None = 0,
        Mode1,
        Mode2,
        Mode3,
        Mode4,
        NONE = None, LOW = Mode1, MED = Mode2, HIGH = Mode3, EXT = Mode4,
        UserMode = None, One = Mode1, Two = Mode2, Three = Mode3, Four = Mode4
    }
}
