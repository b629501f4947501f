/*
 * Four modes numbered from 1, so each value can directly index the per-mode default tables.
 */
namespace X65._cbe74543_4508_462f_85b3_6e55f23781ca.settings
{
    public enum ForceMode
    {
        Mode1 = 1,
        Mode2,
        Mode3,
        Mode4
    }
}
