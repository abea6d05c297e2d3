/*
 * Callback that sets status text for a named pane, with an option to make it global.
 */
namespace Moose {
    public delegate void DelegateSetStatusText(string sMessage, string sPane, bool bGlobalMessage);

}
