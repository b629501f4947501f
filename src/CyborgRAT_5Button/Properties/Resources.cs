/*
 * Loads the edition pictures from PNG files embedded in this assembly, and each property read
 * builds a new Bitmap.
 */
using System.Drawing;

namespace CyborgRAT_5Button.Properties
{
    /// <summary>The product pictures of the editions, embedded as Properties.NAME.png.</summary>
    internal static class Resources
    {
        static Bitmap Picture(string name)
        {
            // The resource name is fixed text plus the given name, so "RAT3" reads
            // CyborgRAT_5Button.Properties.RAT3.png. The name must match the embedded one exactly.
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("CyborgRAT_5Button.Properties." + name + ".png"));
        }

        internal static Bitmap GalraZo_RAT3 { get { return Picture("GalraZo_RAT3"); } }
        internal static Bitmap GalraZo_RAT3_GlossBlack_Hero { get { return Picture("GalraZo_RAT3_GlossBlack_Hero"); } }
        internal static Bitmap GalraZo_RAT3_GlossRed_Hero { get { return Picture("GalraZo_RAT3_GlossRed_Hero"); } }
        internal static Bitmap GalraZo_RAT3_GlossWhite_Hero { get { return Picture("GalraZo_RAT3_GlossWhite_Hero"); } }
        internal static Bitmap RAT3 { get { return Picture("RAT3"); } }
    }
}
