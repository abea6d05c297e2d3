/*
 * Selects whether an alpha strip works by artist, by album, or not at all.
 */
namespace Moose {
    public enum EnumAlphaStripMode {
        None = 0,
        Artist = 1,
        Album = 2
    }
}
