// Stand-in for easy_socket.tcp (Jacquelin Potier's easy_socket library, modified copy used by Moose),
// which no package registry serves. Only the members Moose calls: an asynchronous TCP client that
// raises connected / data-arrival / closed-by-remote-side / error events from a background thread.
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace easy_socket.tcp
{
    public delegate void Socket_Data_Error_EventHandler(Socket_Data sender, EventArgs_Exception e);
    public delegate void Socket_Data_DataArrival_EventHandler(Socket_Data sender, EventArgs_ReceiveDataSocket e);
    public delegate void Socket_Data_Closed_by_Remote_Side_EventHandler(Socket_Data sender, EventArgs e);
    public delegate void Socket_Data_Connected_To_Remote_Host_EventHandler(Socket_Data sender, EventArgs e);

    public class EventArgs_ReceiveDataSocket : EventArgs
    {
        public byte[] buffer;
        public int buffer_size;
        public EventArgs_ReceiveDataSocket(byte[] buffer, int buffer_size)
        {
            this.buffer = buffer;
            this.buffer_size = buffer_size;
        }
    }

    public class EventArgs_Exception : EventArgs
    {
        public Exception exception;
        public EventArgs_Exception(Exception exception)
        {
            this.exception = exception;
        }
    }

    public class Socket_Data
    {
        public event Socket_Data_Error_EventHandler event_Socket_Data_Error;
        public event Socket_Data_DataArrival_EventHandler event_Socket_Data_DataArrival;
        public event Socket_Data_Closed_by_Remote_Side_EventHandler event_Socket_Data_Closed_by_Remote_Side;
        public event Socket_Data_Connected_To_Remote_Host_EventHandler event_Socket_Data_Connected_To_Remote_Host;

        private Socket m_socket;
        private volatile bool m_bConnected;
        private volatile bool m_bConnecting;
        private volatile bool m_bClosed;
        private bool m_bFirstConnect = true;

        public bool Connected { get { return m_bConnected; } }
        public bool Connecting { get { return m_bConnecting; } }
        public bool bfirst_connect { get { return m_bFirstConnect; } }

        // returns at once; the connection and the receive loop run on a background thread
        public void connect(string ip, int port)
        {
            m_bFirstConnect = false;
            m_bClosed = false;
            m_bConnecting = true;
            Thread t = new Thread(delegate () { ConnectAndReceive(ip, port); });
            t.IsBackground = true;
            t.Start();
        }

        private void ConnectAndReceive(string ip, int port)
        {
            Socket s;
            try
            {
                TcpClient client = new TcpClient();
                client.Connect(ip, port);
                s = client.Client;
                m_socket = s;
                m_bConnected = true;
            }
            catch (Exception e)
            {
                m_bConnecting = false;
                if (!m_bClosed && event_Socket_Data_Error != null)
                    event_Socket_Data_Error(this, new EventArgs_Exception(e));
                return;
            }
            m_bConnecting = false;
            if (m_bClosed)
            {
                s.Close();
                return;
            }
            if (event_Socket_Data_Connected_To_Remote_Host != null)
                event_Socket_Data_Connected_To_Remote_Host(this, EventArgs.Empty);

            byte[] buffer = new byte[8192];
            while (true)
            {
                int n;
                try
                {
                    n = s.Receive(buffer);
                }
                catch (Exception e)
                {
                    m_bConnected = false;
                    if (m_bClosed)
                        return;
                    SocketException se = e as SocketException;
                    if (se != null && se.SocketErrorCode == SocketError.ConnectionReset)
                        break;
                    if (event_Socket_Data_Error != null)
                        event_Socket_Data_Error(this, new EventArgs_Exception(e));
                    return;
                }
                if (n <= 0)
                    break;
                if (event_Socket_Data_DataArrival != null)
                    event_Socket_Data_DataArrival(this, new EventArgs_ReceiveDataSocket(buffer, n));
            }
            m_bConnected = false;
            if (!m_bClosed && event_Socket_Data_Closed_by_Remote_Side != null)
                event_Socket_Data_Closed_by_Remote_Side(this, EventArgs.Empty);
        }

        public void send(string s)
        {
            try
            {
                byte[] data = Encoding.Default.GetBytes(s);
                m_socket.Send(data);
            }
            catch (Exception e)
            {
                if (event_Socket_Data_Error != null)
                    event_Socket_Data_Error(this, new EventArgs_Exception(e));
            }
        }

        public void close()
        {
            m_bClosed = true;
            m_bConnected = false;
            Socket s = m_socket;
            m_socket = null;
            if (s != null)
            {
                try { s.Shutdown(SocketShutdown.Both); } catch { }
                s.Close();
            }
        }
    }
}
