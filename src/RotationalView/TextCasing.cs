/*
 * Enumerates text casing choices: unchanged, upper case, or lower case.
 */
namespace RotationalView
{
    public enum TextCasing
    {
        NONE = 0,
        UPPER = 1,
        LOWER = 2
    }
}
