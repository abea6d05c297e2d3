/*
 * Event signature passing a reply by reference, so handlers can rewrite it.
 */
namespace Moose {
    public delegate void ResponseToMusicIPEventHandler(ref string sReply);
}
