/*
 * Runs the real MooseForm end to end against FakeCli, a small CLI server on loopback whose port
 * the operating system chooses. FakeCli accepts each connection on a background thread and records
 * every line. It closes the connection on a bad login and otherwise answers with canned startup
 * replies or an escaped echo. MooseRun builds the form on an STA thread, points its static options
 * at the fake server in the Load handler and runs Application.Run. Each test waits on the command
 * log with WaitFor, drives the form through Invoke, and ends with Shutdown, which also resets the
 * static state so the next test starts clean. The "WinForms" collection keeps these tests from
 * running at the same time as each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Moose.Tests
{
    // The main window as Program.Main runs it, against a CLI server on 127.0.0.1 that the test opens.
    [Collection("WinForms")]
    public class MooseFormTests
    {
        /// <summary>
        /// This is the player id that the canned "players 0 8" reply returns, in percent-escaped
        /// form.
        /// </summary>
        const string Mac = "00:04:20:12:34:56";
        /// <summary>
        /// These reflection flags reach private fields of both kinds, such as the static
        /// m_frmPlaying and the instance field m_sTextForStatusBar.
        /// </summary>
        static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        // a CLI server: records every command line and answers it like the Squeezebox CLI (the echo, then values)
        class FakeCli
        {
            /// <summary>
            /// Commands is locked on itself; Connections and m_clients are locked on the FakeCli
            /// instance.
            /// </summary>
            public List<string> Commands = new List<string>();
            public int Connections;
            public int Port;
            public string Password = "p";
            /// <summary>
            /// Port 0 lets the operating system pick a free port, which the constructor reads back
            /// from LocalEndpoint.
            /// </summary>
            TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
            List<TcpClient> m_clients = new List<TcpClient>();

            public FakeCli()
            {
                m_listener.Start();
                Port = ((IPEndPoint)m_listener.LocalEndpoint).Port;
                Thread t = new Thread(Accept);
                t.IsBackground = true;
                t.Start();
            }

            void Accept()
            {
                try
                {
                    // The loop has no exit of its own; when Stop stops the listener,
                    // AcceptTcpClient throws and the catch ends the thread.
                    while (true)
                    {
                        TcpClient c = m_listener.AcceptTcpClient();
                        lock (this) { Connections++; m_clients.Add(c); }
                        Thread t = new Thread(() => Serve(c));
                        t.IsBackground = true;
                        t.Start();
                    }
                }
                catch (Exception) { }
            }

            void Serve(TcpClient c)
            {
                try
                {
                    StreamReader r = new StreamReader(c.GetStream(), Encoding.ASCII);
                    // AutoFlush sends each reply as soon as it is written, and "\n" is used as the
                    // line end.
                    StreamWriter w = new StreamWriter(c.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\n" };
                    string line;
                    while ((line = r.ReadLine()) != null)
                    {
                        lock (Commands) Commands.Add(line);
                        // The login line is recorded first, so a test can see the attempt even
                        // though a wrong login only gets the connection closed.
                        if (line.StartsWith("login") && line != "login u " + Password) { c.Close(); return; }
                        w.WriteLine(Reply(line));
                    }
                }
                catch (Exception) { }
            }

            static string Reply(string line)
            {
                // Echoing the login with the password masked lets a correct login look like a
                // normal CLI answer.
                if (line.StartsWith("login")) return "login u ******";
                if (line == "player count ?") return "player count 1";
                if (line == "version ?") return "version 7.3.2";
                if (line == "players 0 8")
                    return "players 0 8 count%3A1 playerindex%3A0 playerid%3A00%3A04%3A20%3A12%3A34%3A56 ip%3A127.0.0.1%3A3483 name%3ALiving%20Room model%3Asqueezebox2 connected%3A1";
                string[] words = line.Split(' ');
                // Any other command is echoed with each space-separated word escaped, so "mixer
                // volume 33" comes back unchanged and a ":" becomes %3A.
                return string.Join(" ", words.Select(x => Uri.EscapeDataString(x)));
            }

            // the server goes away: every open connection is dropped
            public void DropAll()
            {
                // Clearing the list after closing the clients means later connections are the only
                // ones tracked.
                lock (this) { foreach (TcpClient c in m_clients) c.Close(); m_clients.Clear(); }
            }

            public int Count(string command)
            {
                // Counts only exact matches, so "login u p" and "login u wrong" are counted
                // separately.
                lock (Commands) return Commands.Count(x => x == command);
            }

            /// <summary>
            /// The listener stops first so that no new client is accepted while the old ones are
            /// being dropped.
            /// </summary>
            public void Stop() { m_listener.Stop(); DropAll(); }
        }

        // Program.Main's start: the form with its switches, run by Application.Run on its own thread
        class MooseRun
        {
            public MooseForm Form;
            public Thread UI;
            public Exception Failure;

            public MooseRun(FakeCli cli, string user, string password)
            {
                // Set once the form exists, or once creating it has failed, so the constructor
                // does not return with Form still null; the wait gives up after 10 s.
                ManualResetEvent created = new ManualResetEvent(false);
                UI = new Thread(delegate ()
                {
                    try
                    {
                        Form = new MooseForm();
                        Form.UseThisServerAtStartup = "127.0.0.1";
                        Form.UseThisPlayerAtStartup = Mac;
                        // after OnLoad has read the registry, before the first connect
                        Form.Load += delegate
                        {
                            // Options is static, so these values outlive the form, and Shutdown
                            // resets the user name and password afterwards.
                            MooseForm.Options.m_sPort = cli.Port.ToString();
                            MooseForm.Options.m_sUserName = user;
                            MooseForm.Options.m_sPassword = password;
                            MooseForm.Options.m_bTelnet = true;
                            MooseForm.Options.m_bNowPlaying = true;
                            MooseForm.Options.UseSlimConnector = false;
                        };
                        // Signalled before Application.Run because Run blocks until the form
                        // closes.
                        created.Set();
                        Application.Run(Form);
                    }
                    catch (Exception e) { Failure = e; created.Set(); }
                });
                // WinForms needs a single-threaded apartment, and a background thread does not
                // keep the test process alive.
                UI.SetApartmentState(ApartmentState.STA);
                UI.IsBackground = true;
                UI.Start();
                created.WaitOne(10000);
            }

            // a command from the Now Playing window, as its buttons and menus send them
            public void Send(string command)
            {
                // Invoke runs the command on the UI thread, which owns the static NowPlaying
                // window.
                Form.Invoke(new MethodInvoker(() => MooseForm.NowPlaying.SendMooseCommand(command)));
            }
        }

        /// <summary>
        /// Polls every 50 ms and returns false on timeout instead of throwing, so Assert.True can
        /// report the failure with a message.
        /// </summary>
        static bool WaitFor(Func<bool> done, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// Sends "shutdown" only while the UI thread is still alive, because a test may already
        /// have shut it down.
        /// </summary>
        static void Shutdown(MooseRun run)
        {
            if (run.Form != null && run.UI.IsAlive)
                run.Send("shutdown");
            run.UI.Join(10000);
            // Clearing the static m_frmPlaying field by reflection makes the next test's form
            // start without the old Now Playing window.
            typeof(MooseForm).GetField("m_frmPlaying", Any).SetValue(null, null);
            MooseForm.Options.m_sUserName = "";
            MooseForm.Options.m_sPassword = "";
        }

        [Fact]
        public void Start_HidesMainForm_LogsIn_LearnsServerAndPlayers_AndShutdownQuits()
        {
            FakeCli cli = new FakeCli();
            MooseRun run = new MooseRun(cli, "u", "p");
            try
            {
                Assert.Null(run.Failure);
                // "listen 1" is the last command of the startup sequence, so seeing it once means
                // startup is complete.
                Assert.True(WaitFor(() => cli.Count("listen 1") == 1, 15), string.Join(" | ", cli.Commands));

                string[] start = cli.Commands.Take(4).ToArray();
                // The first four commands must arrive in exactly this order.
                Assert.Equal(new[] { "login u p", "player count ?", "version ?", "pref audiodir ?" }, start);
                Assert.Contains("players 0 8", cli.Commands);
                Assert.True(WaitFor(() => MooseForm.NowPlaying.ServerInfo.Version == "7.3.2", 5));
                Assert.True(WaitFor(() => MooseOptions.FindPlayerClient(Mac) != null, 5));
                Assert.Equal("Living Room", MooseOptions.FindPlayerClient(Mac).Name);
                // The main form's Visible property is read on its own thread through Invoke; it
                // must become hidden while the Now Playing window stays shown.
                Assert.True(WaitFor(() => !(bool)run.Form.Invoke(new Func<bool>(() => run.Form.Visible)), 5));
                Assert.True((bool)run.Form.Invoke(new Func<bool>(() => MooseForm.NowPlaying.Visible)));

                run.Send("shutdown");
                // Join returns true only if Application.Run has returned.
                Assert.True(run.UI.Join(10000), "Application.Run did not return after shutdown");
            }
            finally
            {
                Shutdown(run);
                cli.Stop();
            }
        }

        [Fact]
        public void ServerGoesAway_MooseReconnectsAndLogsInAgain()
        {
            FakeCli cli = new FakeCli();
            MooseRun run = new MooseRun(cli, "u", "p");
            try
            {
                Assert.True(WaitFor(() => cli.Count("listen 1") == 1, 15));

                cli.DropAll();

                // the reconnect timer runs every 5 s
                Assert.True(WaitFor(() => cli.Connections == 2 && cli.Count("listen 1") == 2, 15), string.Join(" | ", cli.Commands));
                // Two logins with the same credentials confirm that the reconnect logs in again.
                Assert.Equal(2, cli.Count("login u p"));
            }
            finally
            {
                Shutdown(run);
                cli.Stop();
            }
        }

        [Fact]
        public void WrongPassword_ReportsTheFailedLogin()
        {
            FakeCli cli = new FakeCli();
            MooseRun run = new MooseRun(cli, "u", "wrong");
            try
            {
                Assert.True(WaitFor(() => cli.Count("login u wrong") == 1, 15));

                Assert.True(WaitFor(() => (string)typeof(MooseForm).GetField("m_sTextForStatusBar", Any).GetValue(run.Form)
                    == "Failed to login to server - password correct ?", 12));   // the 1 s poll may overwrite it until the 5 s retry
                // After a failed login, no further startup queries are sent.
                Assert.DoesNotContain("player count ?", cli.Commands);
            }
            finally
            {
                Shutdown(run);
                cli.Stop();
            }
        }

        [Fact]
        public void Macro_SendsEachCommandOnceToItsPlayer()
        {
            FakeCli cli = new FakeCli();
            // With an empty user and password, FakeCli's login check only applies if a line
            // starting with "login" is actually sent.
            MooseRun run = new MooseRun(cli, "", "");
            try
            {
                Assert.True(WaitFor(() => cli.Count("listen 1") == 1, 15));

                // The macro holds two commands separated by ";"; the PLAYER: command is sent with
                // the player's MAC in front, and the SERVER: command is sent bare.
                run.Send("MACRO:PLAYER:mixer volume 33;SERVER:rescan");

                Assert.True(WaitFor(() => cli.Count("rescan") == 1, 5), string.Join(" | ", cli.Commands));
                // The short pause gives a duplicate command time to arrive before the counts are
                // checked.
                Thread.Sleep(300);
                Assert.Equal(1, cli.Count(Mac + " mixer volume 33"));
                Assert.Equal(1, cli.Count("rescan"));
            }
            finally
            {
                Shutdown(run);
                cli.Stop();
            }
        }

        [Fact]
        public void LibraryItems_PlaylistLoadsGenreInserts_ViewsUpdateLocally()
        {
            FakeCli cli = new FakeCli();
            MooseRun run = new MooseRun(cli, "", "");
            try
            {
                Assert.True(WaitFor(() => cli.Count("listen 1") == 1, 15));

                run.Form.Invoke(new MethodInvoker(() =>
                {
                    // Playlist id 100 with Play is expected to become "load", and genre id 7 with
                    // Insert to become "insert".
                    run.Form.PlayLibraryItem(new Library.SSPlaylist("Evening", 100), QueueMode.Play);
                    run.Form.PlayLibraryItem(new Library.Genre("Folk", 7), QueueMode.Insert);
                }));
                // This command is handled inside Moose; the check below confirms it never reaches
                // the server.
                run.Send("updateplaylistviews");
                // The rescan is sent after the others, so waiting for it gives the earlier
                // commands time to arrive.
                run.Send("MACRO:SERVER:rescan");

                Assert.True(WaitFor(() => cli.Count("rescan") == 1, 5), string.Join(" | ", cli.Commands));
                Assert.Equal(1, cli.Count(Mac + " playlistcontrol cmd:load playlist_id:100"));
                Assert.Equal(1, cli.Count(Mac + " playlistcontrol cmd:insert genre_id:7"));
                Assert.DoesNotContain(cli.Commands, x => x.Contains("updateplaylistviews"));
            }
            finally
            {
                Shutdown(run);
                cli.Stop();
            }
        }

        [Fact]
        public void OpenLink_OnUnix_RunsTheBrowserWithTheWholeAddress()
        {
            // On any platform other than Unix the test returns at once and counts as passed.
            if (Environment.OSVersion.Platform != PlatformID.Unix)
                return;
            string dir = Path.Combine(Path.GetTempPath(), "moose-browser-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string log = Path.Combine(dir, "opened.txt");
            string browser = Path.Combine(dir, "gnome-open");
            // The script stands in for gnome-open and writes its first argument to the log, so the
            // test can see exactly what address it received.
            File.WriteAllText(browser, "#!/bin/sh\necho \"$1\" > '" + log + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + browser).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                // The query holds "&" and ":" characters, so the whole address must reach the
                // browser as a single argument.
                string url = "http://127.0.0.1:9000/setup.html?page=BASIC_PLAYER_SETTINGS&playerid=00:04:20:12:34:56";

                Assert.True(MooseForm.OpenLink(url));

                // Trim removes the newline that echo adds.
                Assert.True(WaitFor(() => File.Exists(log) && File.ReadAllText(log).Trim() == url, 5));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Directory.Delete(dir, true);
            }
        }
    }
}
