using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Moose.Util.Network
{
    /// <summary>
    /// A background connection to the server CLI that subscribes with "listen 1" and hands
    /// every line the server pushes to the sink
    /// </summary>
    public class SlimListener
    {
        private NetworkClientSink sink_;
        private string ip_;
        private int port_;
        private Thread thread_;

        public SlimListener(NetworkClientSink sink, string ip, int port)
        {
            sink_ = sink;
            ip_ = ip;
            port_ = port;
            thread_ = new Thread(listen);
            thread_.IsBackground = true;
            thread_.Start();
        }

        /// <summary>
        /// A server with a user and password set takes nothing on a new connection before "login"
        /// </summary>
        internal static void login(NetworkStream stream, StreamReader reader)
        {
            MooseOptions options = MooseForm.Options;
            if (options == null || options.m_sUserName.Length == 0 || options.m_sPassword.Length == 0)
                return;

            byte[] data = Encoding.UTF8.GetBytes("login " + options.m_sUserName + " " + options.m_sPassword + "\n");
            stream.Write(data, 0, data.Length);
            if (reader.ReadLine() == null)
                throw new IOException("Login refused by server");
        }

        private void listen()
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(ip_, port_);
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                    login(stream, reader);
                    byte[] data = Encoding.UTF8.GetBytes("listen 1\n");
                    stream.Write(data, 0, data.Length);

                    reader.ReadLine(); // the echo of "listen 1"
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        sink_.notifyDataReceived(line + "\n");
                    }
                }
                sink_.notifyExceptionOccurred(new IOException("Listener connection closed by server"));
            }
            catch (Exception e)
            {
                sink_.notifyExceptionOccurred(e);
            }
        }
    }
}
