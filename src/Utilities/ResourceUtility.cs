namespace Brimerel.TriPlusII.Utilities
{
    using System.Drawing;
    using System.IO;
    using System.Resources;

    /// <summary>
    /// The library's own resources: the string table Resources\Strings.resx and the images
    /// embedded as Resources\&lt;key&gt;.png.
    /// </summary>
    public class ResourceUtility
    {
        private const string ResourcePrefix = "TriPlusII.Common.Resources.";

        private static ResourceManager m_ResourceManager = new ResourceManager(ResourcePrefix + "Strings", typeof(ResourceUtility).Assembly);

        /// <summary>
        /// The text for key, or null when the table has none.
        /// </summary>
        public static string GetString(string key)
        {
            return m_ResourceManager.GetString(key);
        }

        /// <summary>
        /// The image for key, or null when there is none.
        /// </summary>
        public static Image GetImage(string key)
        {
            // The stream stays open, as an image read from it needs.
            Stream stream = typeof(ResourceUtility).Assembly.GetManifestResourceStream(ResourcePrefix + key + ".png");
            if (stream == null)
            {
                return null;
            }

            return Image.FromStream(stream);
        }
    }
}
