/*
 * Loads the hero pictures from PNGs embedded in this assembly. Each read creates a new Bitmap for
 * the caller to dispose.
 */
using System.Drawing;

namespace Cyborg_V1_Keyboard.Properties
{
    /// <summary>
    /// Hero pictures of the branded pages, embedded as "Cyborg_V1_Keyboard.Properties.&lt;name&gt;.png".
    /// </summary>
    internal class Resources
    {
      internal static Bitmap v1_Cyborg_Hero   { get { return Load("v1_Cyborg_Hero"); } }
      internal static Bitmap v5_Cyborg_Hero   { get { return Load("v5_Cyborg_Hero"); } }
      internal static Bitmap v5_GalraZo_Hero  { get { return Load("v5_GalraZo_Hero"); } }

      static Bitmap Load(string name)
      {
        // The prefix is this class's namespace, so moving the class renames every lookup.
        return(new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream(typeof(Resources).Namespace + "." + name + ".png")));
      }
    }
}
