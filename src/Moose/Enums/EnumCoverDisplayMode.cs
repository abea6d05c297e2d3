/*
 * Selects one of five ways covers are displayed, from artwork to layout.
 */
namespace Moose {
    public enum EnumCoverDisplayMode {
        Artwork = 0,
        Circles = 1,
        Rectangles = 2,
        Text = 3,
        Layout = 4
    }
}
