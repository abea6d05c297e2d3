/*
 * Chooses between an XP-style look and the normal one.
 */
namespace Moose {
    public enum Style {
        XpStyle = 0,
        Normal = 1
    }
}
