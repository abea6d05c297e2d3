/*
 * Callback that takes a library entry for favourites and returns a bool.
 */
namespace Moose {
    public delegate bool DelegateAddToFavourites(Library.BaseEntry entry);

}
