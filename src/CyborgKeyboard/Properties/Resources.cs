/*
 * Loads the keyboard's hero pictures from PNGs embedded in this assembly; every property read
 * builds a new Bitmap through Load, which the caller owns and must dispose.
 */
using System.Drawing;

namespace CyborgKeyboard.Properties
{
    /// <summary>
    /// Hero pictures of the branded pages, embedded as "CyborgKeyboard.Properties.&lt;name&gt;.png".
    /// </summary>
    internal class Resources
    {
        internal static Bitmap CyborgV7KeyboardHero
        {
            get { return Load("CyborgV7KeyboardHero"); }
        }

        internal static Bitmap GalraZoV7KeyboardHero
        {
            get { return Load("GalraZoV7KeyboardHero"); }
        }

        private static Bitmap Load(string name)
        {
            // For example, "GalraZoV7KeyboardHero" resolves to
            // "CyborgKeyboard.Properties.GalraZoV7KeyboardHero.png".
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream(typeof(Resources).Namespace + "." + name + ".png"));
        }
    }
}
