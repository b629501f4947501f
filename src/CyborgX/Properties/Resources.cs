namespace CyborgX.Properties
{
    using System.Drawing;

    /// <summary>
    /// Hero pictures of the branded pages, embedded as "CyborgX.Properties.&lt;name&gt;.png".
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// The hero picture of the Cyborg skin.
        /// </summary>
        internal static Bitmap CyborgXHero
        {
            get { return Load("CyborgXHero"); }
        }

        /// <summary>
        /// The hero picture of the GalraZo Silver skin, without the device text.
        /// </summary>
        internal static Bitmap Fly5Hero
        {
            get { return Load("Fly5Hero"); }
        }

        /// <summary>
        /// Reads an embedded picture.
        /// </summary>
        /// <param name="name">The picture's name.</param>
        /// <returns>The picture.</returns>
        private static Bitmap Load(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream(typeof(Resources).Namespace + "." + name + ".png"));
        }
    }
}
