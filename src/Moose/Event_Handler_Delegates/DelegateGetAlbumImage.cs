/*
 * Callback returning an album's image, with flags for caching, pixel colour and Amazon.
 */
using System.Drawing;

namespace Moose {
    public delegate Image DelegateGetAlbumImage(Library.Album album, bool bIgnoreCachedVersion, bool bWorkOutSinglePixelColour, bool bAllowAmazon);
}
