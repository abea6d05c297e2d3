/*
 * Tests the socket layer against throwaway loopback servers. Serve opens a one-shot TCP listener
 * on a free port and runs a scripted conversation on a background thread. SlimConnector and
 * SlimListener talk to that server and report into a RecordingSink. Because the clients deliver
 * from their own threads, the sink stores lines and exceptions under locks and wakes a polling
 * wait. A last test checks that ServiceThread.cleanShutdown lets its queued Runnables finish in
 * enqueue order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Moose.Util.Network;
using Moose.Util.Threading;
using Xunit;

namespace Moose.Tests
{
    // in the WinForms collection: the connections log in with MooseForm.Options' user, which MooseFormTests set
    [Collection("WinForms")]
    public class NetworkTests
    {
        /// <summary>
        /// A NetworkClientSink that can be used from several threads. Each string line or exception
        /// is added under a lock on its own list, and then Signal is set so WaitFor rechecks its
        /// condition at once. Raw byte data is ignored.
        /// </summary>
        class RecordingSink : NetworkClientSink
        {
            public List<string> Lines = new List<string>();
            public List<Exception> Errors = new List<Exception>();
            public AutoResetEvent Signal = new AutoResetEvent(false);

            public void notifyDataReceived(byte[] data) { }
            public void notifyDataReceived(string data) { lock (Lines) Lines.Add(data); Signal.Set(); }
            public void notifyExceptionOccurred(Exception e) { lock (Errors) Errors.Add(e); Signal.Set(); }

            /// <summary>
            /// Rechecks done until it holds or five seconds pass, waking on Signal or after at most
            /// 100 ms. It returns false on timeout, so a missing reply fails the assertion instead
            /// of hanging the test.
            /// </summary>
            public bool WaitFor(Func<bool> done)
            {
                DateTime end = DateTime.Now.AddSeconds(5);
                while (!done())
                {
                    if (DateTime.Now > end) return false;
                    Signal.WaitOne(100);
                }
                return true;
            }
        }

        /// <summary>
        /// A Runnable that sleeps 20 ms before logging its number. A queue that ran items out of
        /// order, or was cut short by the shutdown, would show up in the log.
        /// </summary>
        class Step : Runnable
        {
            List<int> log_; int n_;
            public Step(List<int> log, int n) { log_ = log; n_ = n; }
            public void run() { Thread.Sleep(20); lock (log_) log_.Add(n_); }
        }

        // a one-connection CLI server on 127.0.0.1: runs 'serve' on the accepted connection
        static int Serve(Action<StreamReader, StreamWriter, TcpClient> serve)
        {
            // Port 0 lets the OS choose a free port. The port is read back from LocalEndpoint
            // before the accept thread starts, so the caller can connect as soon as Serve returns.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Thread t = new Thread(delegate ()
            {
                try
                {
                    // Only one connection is accepted, and the listener is stopped in finally, so
                    // any later connect is refused. An IOException from the client hanging up ends
                    // the thread quietly.
                    using (TcpClient c = listener.AcceptTcpClient())
                    {
                        StreamReader r = new StreamReader(c.GetStream(), Encoding.ASCII);
                        StreamWriter w = new StreamWriter(c.GetStream(), Encoding.ASCII);
                        w.AutoFlush = true;
                        // Replies end with a bare \n, and the expected lines in the tests carry
                        // that same ending.
                        w.NewLine = "\n";
                        serve(r, w, c);
                    }
                }
                catch (IOException) { }
                finally { listener.Stop(); }
            });
            // The thread is a background thread so that a server still blocked in Accept or
            // ReadLine does not keep the test process alive.
            t.IsBackground = true;
            t.Start();
            return port;
        }

        [Fact]
        public void SlimConnector_DeliversEachReplyLineToTheSink_InOrder()
        {
            int port = Serve(delegate (StreamReader r, StreamWriter w, TcpClient c)
            {
                string line;
                while ((line = r.ReadLine()) != null)
                    w.WriteLine(line.Replace("?", "7.3.2"));
            });
            RecordingSink sink = new RecordingSink();
            SlimConnector<ServiceThread> connector = new SlimConnector<ServiceThread>(new ServiceThread(), "127.0.0.1", port);

            // One command ends with \n and one does not. The test still expects one echoed reply
            // for each, with the ? replaced, so 'version ?' comes back to the sink as 'version
            // 7.3.2\n'.
            connector.sendCommand("version ?\n", sink);
            connector.sendCommand("player count ?", sink);

            Assert.True(sink.WaitFor(() => sink.Lines.Count == 2));
            Assert.Equal(new[] { "version 7.3.2\n", "player count 7.3.2\n" }, sink.Lines);
            Assert.Empty(sink.Errors);
            connector.shutdown();
        }

        [Fact]
        public void SlimConnector_RefusedOrDroppedConnection_ReachesNotifyExceptionOccurred()
        {
            // Binding port 0 and stopping at once gives a port that nothing listens on, so this
            // connector's connect is refused.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int closedPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            RecordingSink refused = new RecordingSink();
            new SlimConnector<ServiceThread>(new ServiceThread(), "127.0.0.1", closedPort).sendCommand("version ?\n", refused);

            // the server reads the command and hangs up without a reply (e.g. a wrong login)
            int port = Serve(delegate (StreamReader r, StreamWriter w, TcpClient c) { r.ReadLine(); });
            RecordingSink dropped = new RecordingSink();
            new SlimConnector<ServiceThread>(new ServiceThread(), "127.0.0.1", port).sendCommand("login a b\n", dropped);

            // Both the refused connect and the dropped connection must reach
            // notifyExceptionOccurred exactly once and must deliver no lines.
            Assert.True(refused.WaitFor(() => refused.Errors.Count == 1));
            Assert.True(dropped.WaitFor(() => dropped.Errors.Count == 1));
            Assert.Empty(refused.Lines);
            Assert.Empty(dropped.Lines);
        }

        [Fact]
        public void SlimListener_SubscribesWithListen_AndDeliversPushedLines()
        {
            string first = null;
            // The server records the first line the listener sends, echoes a 'listen 1' reply and
            // pushes two event lines. It then pauses 200 ms before closing, so the pushed lines
            // are read before the hang-up.
            int port = Serve(delegate (StreamReader r, StreamWriter w, TcpClient c)
            {
                first = r.ReadLine();
                w.WriteLine("listen 1");
                w.WriteLine("00%3A04%3A20%3A12%3A34%3A56 playlist newsong Song 3");
                w.WriteLine("00%3A04%3A20%3A12%3A34%3A56 mixer volume 40");
                Thread.Sleep(200);
            });
            RecordingSink sink = new RecordingSink();

            new SlimListener(sink, "127.0.0.1", port);

            // The echoed 'listen 1' is not among the expected lines. The connection closing after
            // the server's pause is expected to reach the sink as a single exception.
            Assert.True(sink.WaitFor(() => sink.Lines.Count == 2 && sink.Errors.Count == 1));
            Assert.Equal("listen 1", first);
            Assert.Equal(new[] { "00%3A04%3A20%3A12%3A34%3A56 playlist newsong Song 3\n", "00%3A04%3A20%3A12%3A34%3A56 mixer volume 40\n" }, sink.Lines);
        }

        [Fact]
        public void ServiceThread_CleanShutdown_FinishesQueuedItemsInOrder()
        {
            List<int> log = new List<int>();
            ServiceThread worker = new ServiceThread();
            for (int i = 1; i <= 3; i++)
                worker.enqueue(new Step(log, i));

            // cleanShutdown must return only after all three items have run in enqueue order, even
            // though each one sleeps 20 ms.
            worker.cleanShutdown();

            Assert.Equal(new[] { 1, 2, 3 }, log);
        }
    }
}
