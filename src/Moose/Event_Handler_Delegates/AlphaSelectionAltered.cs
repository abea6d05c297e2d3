/*
 * Event signature carrying the chosen alpha string and the strip mode.
 */
namespace Moose
{
    public delegate void AlphaSelectionAlteredEventHandler(string sAlpha, EnumAlphaStripMode eMode);
}
