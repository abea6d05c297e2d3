/*
 * Declares the callback that receives player info to refresh a playlist view.
 */
namespace Moose {
    public delegate void UpdatePlaylistViewEventHandler(PlayerInfo m_PlayerInfo);
}
