/*
 * Callback given a reply string by reference, so it can replace it.
 */
namespace Moose {
    public delegate void PopulateMusicIPList(ref string sReply);
}
