/*
 * The units for displayed values; each has a force label and a torque label.
 */
namespace X65._cbe74543_4508_462f_85b3_6e55f23781ca.settings
{
    public enum ForceUnit
    {
        Kilograms,
        NewtonMeters,
        FootPounds
    }
}
