using System;

namespace Moose.Util.Network
{
    /// <summary>
    /// Receives what comes back from the server over a SlimConnector or SlimListener
    /// </summary>
    public interface NetworkClientSink
    {
        void notifyDataReceived(byte[] data);
        void notifyDataReceived(string data);
        void notifyExceptionOccurred(Exception e);
    }
}
