using System.Collections;

namespace Moose
{
    /// <summary>
    /// A player known to the server, from the "players" reply.
    /// </summary>
    public class PlayerClient
    {
        public int Index;
        public string MAC = "";
        public string IP = "";
        public string Name = "";
        public string Model = "";
        public string Display = "";
        public bool Connected;

        // MACs of the players this one is synced with ("sync ?")
        public ArrayList SyncedClients = new ArrayList();
    }
}
