/*
 * Gives typed access to the bitmaps embedded in this assembly under the name
 * Moose.Properties.Resources. One ResourceManager is created on first use, and each image property
 * looks its bitmap up by name through it, using the Culture override.
 */
namespace Moose.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The images held in Moose.Properties.Resources.resources (src/Resources; blank placeholders).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first access, not when the type loads, and reused after that.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("Moose.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Null by default, which makes GetObject use the current UI culture.
        /// </summary>
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        private static Bitmap GetBitmap(string sName)
        {
            // Each property read fetches the object again. A name not in the resources gives null,
            // which the cast passes through; an object of another type throws
            // InvalidCastException.
            return (Bitmap)ResourceManager.GetObject(sName, resourceCulture);
        }

        internal static Bitmap New_Moose_Icon_16 { get { return GetBitmap("New_Moose_Icon_16"); } }
        internal static Bitmap media_play16 { get { return GetBitmap("media_play16"); } }
        internal static Bitmap mute1a { get { return GetBitmap("mute1a"); } }
        internal static Bitmap speaker0a { get { return GetBitmap("speaker0a"); } }
        internal static Bitmap speaker1a { get { return GetBitmap("speaker1a"); } }
        internal static Bitmap speaker2a { get { return GetBitmap("speaker2a"); } }
        internal static Bitmap speaker3a { get { return GetBitmap("speaker3a"); } }
        internal static Bitmap up { get { return GetBitmap("up"); } }
        internal static Bitmap down { get { return GetBitmap("down"); } }
    }
}
