/*
 * Sends one command at a time to the server over a single lazily opened TCP connection, with each
 * send running on the worker thread passed in. sendCommand only queues a CommandRunnable; execute,
 * on the worker, connects and logs in if needed, writes the command and reads exactly one reply
 * line for the sink. Any failure drops the connection so the next command reconnects, and after
 * shutdown the sink is no longer called.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Moose.Util.Threading;

namespace Moose.Util.Network
{
    /// <summary>
    /// Sends CLI commands to the server one at a time on the worker thread, over one connection
    /// that is (re)opened when needed, and hands each reply line to the sink
    /// </summary>
    public class SlimConnector<T> where T : WorkerThread
    {
        /// <summary>
        /// Milliseconds a ReadLine may wait for the reply before the socket read fails with an
        /// IOException.
        /// </summary>
        private const int ReplyTimeout = 10000;

        private T worker_;
        private string ip_;
        private int port_;
        private TcpClient client_;
        private StreamReader reader_;
        private object clientLock_ = new object();
        /// <summary>
        /// Volatile because shutdown sets it on another thread while execute reads it on the
        /// worker.
        /// </summary>
        private volatile bool stopped_ = false;

        public SlimConnector(T worker, string ip, int port)
        {
            worker_ = worker;
            ip_ = ip;
            port_ = port;
        }

        private class CommandRunnable : Runnable
        {
            private SlimConnector<T> connector_;
            private string command_;
            private NetworkClientSink sink_;

            public CommandRunnable(SlimConnector<T> connector, string command, NetworkClientSink sink)
            {
                connector_ = connector;
                command_ = command;
                sink_ = sink;
            }

            public void run()
            {
                connector_.execute(command_, sink_);
            }
        }

        public void sendCommand(string command, NetworkClientSink sink)
        {
            worker_.enqueue(new CommandRunnable(this, command, sink));
        }

        private void execute(string command, NetworkClientSink sink)
        {
            if (stopped_)
                return;

            string reply;
            try
            {
                StreamReader reader;
                NetworkStream stream;
                lock (clientLock_)
                {
                    // The connection is opened on first use or after closeConnection nulled it;
                    // login runs once on each new connection, before any command is written.
                    if (client_ == null)
                    {
                        client_ = new TcpClient();
                        client_.Connect(ip_, port_);
                        client_.ReceiveTimeout = ReplyTimeout;
                        reader_ = new StreamReader(client_.GetStream(), Encoding.UTF8);
                        SlimListener.login(client_.GetStream(), reader_);
                    }
                    // Reader and stream are copied out so the blocking write and read happen
                    // outside the lock; shutdown can then take the lock and close the client,
                    // which makes a blocked read fail.
                    reader = reader_;
                    stream = client_.GetStream();
                }

                if (!command.EndsWith("\n"))
                    command += "\n";
                byte[] data = Encoding.UTF8.GetBytes(command);
                stream.Write(data, 0, data.Length);

                reply = reader.ReadLine();
                if (reply == null)
                    throw new IOException("Connection closed by server");
            }
            catch (Exception e)
            {
                closeConnection();
                // After shutdown the exception is swallowed, since it is then usually the result
                // of shutdown closing the connection.
                if (!stopped_)
                    sink.notifyExceptionOccurred(e);
                return;
            }
            if (!stopped_)
                sink.notifyDataReceived(reply + "\n");
        }

        private void closeConnection()
        {
            lock (clientLock_)
            {
                if (client_ != null)
                {
                    client_.Close();
                    client_ = null;
                    reader_ = null;
                }
            }
        }

        public void shutdown()
        {
            stopped_ = true;
            closeConnection();
            // not joined here: the worker may be handing a reply to the UI thread at this moment
            ThreadPool.QueueUserWorkItem(delegate { worker_.shutdown(); });
        }
    }
}
