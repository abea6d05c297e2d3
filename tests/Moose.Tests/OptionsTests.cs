/*
 * Checks that MooseOptions settings survive a save followed by a load in a new instance. It also
 * covers the dialog's field validation, player address parsing, the players tab, the sync popup
 * and colour scheme files. A static constructor moves Mono's per-user registry store to a
 * temporary path. Each instance swaps the static MooseOptions.Clients for an empty list, restores
 * it in Dispose, and gets a scratch folder for scheme files. Controls are reached by field name
 * and changed in place, so their handlers and validation run as they do for a user.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Moose.Tests
{
    // The Options dialog: settings kept through SaveRegistry/LoadRegistry, the server fields' checks,
    // the player address rules, the players tab and its sync popup, colour schemes
    [Collection("WinForms")]
    public class OptionsTests : IDisposable
    {
        /// <summary>
        /// A unique folder for each test instance, removed in Dispose with any error ignored.
        /// </summary>
        private readonly string m_sTemp = Path.Combine(Path.GetTempPath(), "moose-options-" + Guid.NewGuid().ToString("N"));
        private readonly ArrayList m_listOldClients;

        static OptionsTests()
        {
            // Mono keeps HKCU in files under $HOME/.mono/registry (HOME is read once at start-up): if no key
            // is open yet, point Mono's user store somewhere temporary so the tests keep off the user's settings
            Type tKeyHandler = typeof(object).Assembly.GetType("Microsoft.Win32.KeyHandler");
            FieldInfo fStore = tKeyHandler?.GetField("user_store", BindingFlags.Static | BindingFlags.NonPublic);
            FieldInfo fOpen = tKeyHandler?.GetField("key_to_handler", BindingFlags.Static | BindingFlags.NonPublic);
            if (fStore != null && fOpen != null && ((Hashtable)fOpen.GetValue(null)).Count == 0)
                fStore.SetValue(null, Path.Combine(Path.GetTempPath(), "moose-tests-registry-" + System.Diagnostics.Process.GetCurrentProcess().Id));
        }

        /// <summary>
        /// MooseOptions.Clients is static, so the existing list is set aside and each test fills a
        /// fresh, empty one.
        /// </summary>
        public OptionsTests()
        {
            Directory.CreateDirectory(m_sTemp);
            m_listOldClients = MooseOptions.Clients;
            MooseOptions.Clients = new ArrayList();
        }

        public void Dispose()
        {
            MooseOptions.Clients = m_listOldClients;
            try { Directory.Delete(m_sTemp, true); } catch { }
        }

        private static T Field<T>(object o, string sName)
        {
            return (T)o.GetType().GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        /// <summary>
        /// Built with a null argument and shown without an owner. DoEvents lets OnLoad finish
        /// before the test reads any controls.
        /// </summary>
        private static MooseOptions ShowDialog()
        {
            MooseOptions opts = new MooseOptions(null);
            opts.Show();           // OnLoad: LoadRegistry and fill the controls
            Application.DoEvents();
            return opts;
        }

        private static PlayerClient Player(string sMac, string sName)
        {
            PlayerClient client = new PlayerClient();
            client.MAC = sMac;
            client.Name = sName;
            client.Model = "squeezebox3";
            client.IP = "127.0.0.1:3483";
            client.Connected = true;
            return client;
        }

        [Fact]
        public void Dialog_OkKeepsServerPortScanMethodAndColourAcrossARestart()
        {
            // OK must both save and hide the dialog. The second dialog is a new instance, and its
            // load must show the saved values in its properties and its fields. Choosing SQLite
            // leaves the MySQL user box disabled.
            Color colTitle = Color.FromArgb(255, 10, 120, 30);
            using (MooseOptions opts = ShowDialog())
            {
                Field<TextBox>(opts, "textBoxTelnetIP").Text = "127.0.0.2";
                Field<TextBox>(opts, "textBoxPort").Text = "9191";
                Field<RadioButton>(opts, "radioButtonSQLite").Checked = true;
                opts.ColourTitleBarActive = colTitle;
                Field<Button>(opts, "buttonOk").PerformClick();
                Assert.False(opts.Visible);
            }

            // a restart: a new instance loads what OK saved, and its dialog shows it
            using (MooseOptions opts = ShowDialog())
            {
                Assert.Equal("127.0.0.2", opts.ServerIP);
                Assert.Equal("9191", opts.m_sPort);
                Assert.Equal(MooseOptions.ScanMethod.SQLite, opts.ScanningMethod);
                Assert.Equal(colTitle.ToArgb(), opts.ColourTitleBarActive.ToArgb());
                Assert.Equal("127.0.0.2", Field<TextBox>(opts, "textBoxTelnetIP").Text);
                Assert.Equal("9191", Field<TextBox>(opts, "textBoxPort").Text);
                Assert.True(Field<RadioButton>(opts, "radioButtonSQLite").Checked);
                Assert.False(Field<TextBox>(opts, "textBoxMySqlUser").Enabled);
                opts.Close();
            }
        }

        [Fact]
        public void Registry_KeepsDoubleClickAndPartyModes()
        {
            using (MooseOptions opts = new MooseOptions(null))
            {
                // These values are saved without showing a dialog and loaded explicitly. The party
                // modes are read back through their properties, while the double-click mode is
                // read from its field.
                opts.m_eDoubleClickMode = MooseOptions.EnterMode.Insert;
                opts.m_ePartyPlayMode = MooseOptions.EnterMode.Play;
                opts.m_ePartyDropMode = MooseOptions.EnterMode.Inactive;
                opts.SaveRegistry();
            }
            using (MooseOptions opts = new MooseOptions(null))
            {
                opts.LoadRegistry();
                Assert.Equal(MooseOptions.EnterMode.Insert, opts.m_eDoubleClickMode);
                Assert.Equal(MooseOptions.EnterMode.Play, opts.PartyPlayMode);
                Assert.Equal(MooseOptions.EnterMode.Inactive, opts.PartyDropMode);
            }
        }

        [Fact]
        public void ServerFields_NonNumericPortAndEmptyAddressAreFlagged()
        {
            using (MooseOptions opts = ShowDialog())
            {
                ErrorProvider errors = Field<ErrorProvider>(opts, "errorProvider");
                TextBox port = Field<TextBox>(opts, "textBoxPort");
                TextBox web = Field<TextBox>(opts, "textBoxServer");
                TextBox ip = Field<TextBox>(opts, "textBoxTelnetIP");

                // Errors appear as soon as the text changes, without the field losing focus. Valid
                // values (a numeric port, a non-empty web field and an IP) clear each message back
                // to an empty string.
                port.Text = "90x0";
                web.Text = "";
                ip.Text = "";
                Assert.NotEqual("", errors.GetError(port));
                Assert.NotEqual("", errors.GetError(web));
                Assert.NotEqual("", errors.GetError(ip));

                port.Text = "9090";
                web.Text = "9000";
                ip.Text = "127.0.0.1";
                Assert.Equal("", errors.GetError(port));
                Assert.Equal("", errors.GetError(web));
                Assert.Equal("", errors.GetError(ip));
                opts.Close();
            }
        }

        [Fact]
        public void PlayerAddress_MacIsTrimmedAndLowered_IpIsKept()
        {
            using (MooseOptions opts = new MooseOptions(null))
            {
                // A full MAC passes, while a host:port and a two-group prefix fail. A bare name is
                // not accepted as an IP.
                Assert.True(opts.IsMAC("00:04:20:AB:CD:EF"));
                Assert.False(opts.IsMAC("127.0.0.1:3483"));
                Assert.False(opts.IsMAC("00:04"));
                Assert.True(opts.IsIP("127.0.0.1"));
                Assert.False(opts.IsIP("kitchen"));

                // GetPlayerAddress uses the slot chosen by m_nPlayer. A MAC keeps only its
                // address, dropping ' (Lounge)', and is lower-cased, while an IP is returned as
                // given.
                opts.m_sPlayer1 = "127.0.0.1";
                opts.m_sPlayer2 = "00:04:20:AB:CD:EF (Lounge)";
                opts.m_nPlayer = 2;
                Assert.Equal("00:04:20:ab:cd:ef", opts.GetPlayerAddress());
                opts.m_nPlayer = 1;
                Assert.Equal("127.0.0.1", opts.GetPlayerAddress());
            }
        }

        [Fact]
        public void PlayersTab_ListsThePlayersAndSelectingOneAllowsSync()
        {
            // Column 1 shows the name and column 2 the MAC. Both players fill the player 1 combo,
            // and syncing is enabled only once a row is selected.
            MooseOptions.Clients.Add(Player("00:04:20:00:00:01", "Kitchen"));
            MooseOptions.Clients.Add(Player("00:04:20:00:00:02", "Lounge"));
            using (MooseOptions opts = ShowDialog())
            {
                ListView list = Field<ListView>(opts, "listPlayers");
                Button sync = Field<Button>(opts, "buttonAddSynced");
                Assert.Equal(2, list.Items.Count);
                Assert.Equal("Lounge", list.Items[1].SubItems[1].Text);
                Assert.Equal("00:04:20:00:00:02", list.Items[1].SubItems[2].Text);
                Assert.Equal(2, Field<ComboBox>(opts, "comboBoxPlayer1").Items.Count);
                Assert.False(sync.Enabled);

                list.Items[0].Selected = true;
                Assert.True(sync.Enabled);
                opts.Close();
            }
        }

        [Fact]
        public void SyncPopup_OffersTheOtherPlayersTicksTheSyncedAndReturnsTheTicked()
        {
            // Kitchen is already synced with Lounge. The popup leaves out Kitchen itself, ticks
            // its synced partner and returns the ticked players in list order. With Kitchen left
            // out, Study is at index 1, so ticking it adds Study after Lounge.
            PlayerClient kitchen = Player("00:04:20:00:00:01", "Kitchen");
            PlayerClient lounge = Player("00:04:20:00:00:02", "Lounge");
            PlayerClient study = Player("00:04:20:00:00:03", "Study");
            kitchen.SyncedClients.Add("00:04:20:00:00:02");

            using (OptionsSyncPopup popup = new OptionsSyncPopup())
            {
                popup.PopulatePlayers(kitchen, new ArrayList { kitchen, lounge, study });
                CheckedListBox list = Field<CheckedListBox>(popup, "listPlayers");
                Assert.Equal(2, list.Items.Count);
                Assert.Equal(new ArrayList { lounge }, popup.GetSelectedPlayers());

                list.SetItemChecked(1, true);
                Assert.Equal(new ArrayList { lounge, study }, popup.GetSelectedPlayers());
            }
        }

        [Fact]
        public void ColourScheme_SavedFileReadsBackIntoAnotherInstance()
        {
            // WriteSchemeFile is private and is called through reflection. A fresh instance
            // reading the file must get the same colours, compared by ARGB because Color equality
            // also compares how the colour was made, and the same outline width.
            string sFile = Path.Combine(m_sTemp, "scheme.xml");
            using (MooseOptions opts = new MooseOptions(null))
            {
                opts.ColourPLFore = Color.FromArgb(255, 1, 2, 3);
                opts.ColourTitleBarActive = Color.FromArgb(255, 200, 100, 50);
                opts.NPOutlineWidth = 42;
                typeof(MooseOptions).GetMethod("WriteSchemeFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(opts, new object[] { sFile });
            }
            using (MooseOptions opts = new MooseOptions(null))
            {
                opts.ReadSchemeFile(sFile);
                Assert.Equal(Color.FromArgb(255, 1, 2, 3).ToArgb(), opts.ColourPLFore.ToArgb());
                Assert.Equal(Color.FromArgb(255, 200, 100, 50).ToArgb(), opts.ColourTitleBarActive.ToArgb());
                Assert.Equal(42, opts.NPOutlineWidth);
            }
        }
    }
}
