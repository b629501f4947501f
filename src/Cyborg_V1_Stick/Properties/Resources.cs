namespace Cyborg_V1_Stick.Properties {

    /// <summary>
    /// Hero picture of the branded pages, embedded as "Cyborg_V1_Stick.Properties.V1_Hero.png".
    /// </summary>
    internal class Resources {
        internal static System.Drawing.Bitmap V1_Hero { get { return new System.Drawing.Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("Cyborg_V1_Stick.Properties.V1_Hero.png")); } }
    }
}
