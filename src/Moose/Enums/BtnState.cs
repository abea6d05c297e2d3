/*
 * Names four button states, from inactive through pushed, with explicit values.
 */
namespace Moose {
    public enum BtnState {
        Inactive = 0,
        Normal = 1,
        MouseOver = 2,
        Pushed = 3
    }
}
