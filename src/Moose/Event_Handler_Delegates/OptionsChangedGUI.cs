/*
 * Parameterless event signature for option changes that affect the GUI.
 */
namespace Moose {
    public delegate void OptionsChangedGUIEventHandler();
}
