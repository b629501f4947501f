/*
 * Names the three axes; unit labels treat Z as torque, and X and Y as force.
 */
namespace X65._cbe74543_4508_462f_85b3_6e55f23781ca.settings
{
    public enum ForceAxis
    {
        X,
        Y,
        Z
    }
}
