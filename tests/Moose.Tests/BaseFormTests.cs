/*
 * Checks three helpers from the base form on their own: the VolumeSlider's range and change
 * events, GetImage downloading a cover over HTTP with basic credentials, and FormState saving and
 * restoring a window's bounds in the registry. Each test builds what it needs locally and removes
 * it afterwards: a slider, a loopback HttpListener serving a generated PNG, or a uniquely named
 * registry key. Being in the WinForms collection keeps these tests from running in parallel with
 * the other form tests.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Moose.Tests
{
    // The base form's helpers that jobs rest on: the volume slider's muted values, cover download
    // with the server's web login, and window placement kept in the registry.
    [Collection("WinForms")]
    public class BaseFormTests
    {
        /// <summary>
        /// Three assignments give three events even though the last repeats the value, so
        /// ValueChanged fires on every set and not only on a change. A negative value is kept as it
        /// is, and 150 is clamped to 100.
        /// </summary>
        [Fact]
        public void VolumeSlider_KeepsMutedNegativeValue_AndRaisesValueChangedOnEverySet()
        {
            VolumeSlider slider = new VolumeSlider();
            int nChanged = 0;
            slider.ValueChanged += delegate { nChanged++; };

            slider.Value = 40;
            slider.Value = -40;                // the server's "muted at 40"
            Assert.Equal(-40, slider.Value);
            slider.Value = -40;                // same value again: NowPlayingForm relies on the event to reset its flag
            Assert.Equal(3, nChanged);

            slider.Value = 150;
            Assert.Equal(100, slider.Value);
        }

        [Fact]
        public void GetImage_DownloadsWithBasicAuth_AndGivesNullWhenRefused()
        {
            // A free port is found by binding port 0 and releasing it, because HttpListener needs
            // a fixed prefix.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int nPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            byte[] png;
            // A 7x5 PNG built in memory, so the downloaded image can be recognised by its size.
            using (Bitmap bmp = new Bitmap(7, 5))
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                png = ms.ToArray();
            }
            // The only header the server accepts: Basic followed by base64 of user:password in
            // UTF-8.
            string sExpected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("moose:secret"));

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + nPort + "/");
            listener.Start();
            Thread server = new Thread(() =>
            {
                // The loop ends when the finally block below closes the listener; GetContext then
                // throws and the bare catch lets the thread exit.
                try
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        // Only the exact expected header gets the image. Anything else gets 401
                        // with a Basic challenge, so a client that sends credentials only after a
                        // challenge still succeeds with the right password.
                        if (ctx.Request.Headers["Authorization"] == sExpected)
                        {
                            ctx.Response.ContentType = "image/png";
                            ctx.Response.OutputStream.Write(png, 0, png.Length);
                        }
                        else
                        {
                            ctx.Response.StatusCode = 401;
                            ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"SqueezeCenter\"");
                        }
                        ctx.Response.Close();
                    }
                }
                catch
                {
                }
            });
            server.IsBackground = true;
            server.Start();
            try
            {
                string sURL = "http://127.0.0.1:" + nPort + "/music/12/cover.png";
                Image img = new GetImage().Get(sURL, "moose", "secret");
                Assert.NotNull(img);
                Assert.Equal(new Size(7, 5), img.Size);

                // With a wrong password the server keeps answering 401, and Get is expected to
                // return null rather than throw.
                Assert.Null(new GetImage().Get(sURL, "moose", "wrong"));
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void FormState_RestoresSavedPlacement_ButSavesNothingWhileDisabled()
        {
            // A new key under HKCU for each run keeps saved placements from different runs apart;
            // finally deletes the whole tree even if an assertion fails.
            string sKey = "Software\\MooseTests-" + Guid.NewGuid().ToString("N");
            try
            {
                Rectangle rectSaved = new Rectangle(120, 90, 420, 310);
                using (Form form = new Form())
                {
                    // FormState attaches to the form when constructed. Bounds set after Show are
                    // what the test expects to find saved once the form closes.
                    new FormState(form, sKey);
                    form.StartPosition = FormStartPosition.Manual;
                    form.Show();
                    form.Bounds = rectSaved;
                    form.Close();
                }

                using (Form form = new Form())
                {
                    // A second form using the same key must appear at the saved bounds as soon as
                    // it is shown.
                    FormState state = new FormState(form, sKey);
                    form.Show();
                    Assert.Equal(rectSaved, form.Bounds);

                    state.DisableSave = true;      // e.g. full screen
                    // With DisableSave set, these bounds must not be written on close, so the
                    // registry should still hold the first form's values.
                    form.Bounds = new Rectangle(10, 10, 300, 200);
                    form.Close();
                }

                // Placement is read back from a Form subkey holding separate values, of which
                // Width and Left are checked.
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(sKey + "\\Form"))
                {
                    Assert.Equal(rectSaved.Width, (int)key.GetValue("Width"));
                    Assert.Equal(rectSaved.Left, (int)key.GetValue("Left"));
                }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(sKey, false);
            }
        }
    }
}
