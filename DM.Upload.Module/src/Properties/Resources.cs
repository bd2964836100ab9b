namespace DM.Upload.Module.Properties
{
    using System.Drawing;

    /// <summary>
    /// The module's images, embedded in its assembly.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap loading
        {
            get { return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("DM.Upload.Module.Resources.loading.png")); }
        }
    }
}
