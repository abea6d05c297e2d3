using System;

namespace Moose
{
    /// <summary>
    /// A Moose command ("play", "playlist delete 3", "MACRO:...") sent from a window to the main form.
    /// </summary>
    public class PlayerEventArgs : EventArgs
    {
        private string m_sCommand;

        public PlayerEventArgs(string sCommand)
        {
            m_sCommand = sCommand;
        }

        public string Command
        {
            get { return m_sCommand; }
        }
    }
}
