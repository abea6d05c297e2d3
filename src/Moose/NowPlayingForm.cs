/*
 * Runs the now-playing window's system tray icon and tray menu, its global and media-key hotkeys,
 * screensaver blocking, docking of the library window over the playlist area, and its menu
 * commands. Most actions become text commands passed to SendMooseCommand, and each settings
 * property stores its backing field and then sends a matching "set" command. Tray clicks are
 * sorted into single and double clicks by a timer that runs for the system double-click time,
 * working with flags set in MouseDown, Click and the timer's Elapsed handler. Hotkey objects are
 * created under this.components and released by the TurnOff methods, which TrayIcon_Dispose also
 * calls. Menu checkmarks and the play/pause hotkey read m_PlayerInfo's power string, where "1"
 * means on, and its mode string.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO.Ports;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace Moose
{
	public partial class NowPlayingForm : MooseBaseForm
	{
        /// <summary>
        /// In full screen mode, a click on the empty part of the menu strip, to the right of its
        /// last item, hides the strip. The code sums each item's width plus the strip's left
        /// margin. For example, three items 40 wide with a margin of 2 give 126, so the click's X
        /// must exceed Location.X + 126 + Padding.Left + 5 before the strip is hidden.
        /// </summary>
        private void menuStrip_MouseClick(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (FullScreenMode)
            {
                int menuwidth = 0;
                foreach (ToolStripMenuItem mi in menuStrip.Items)
                {
                    menuwidth += mi.Width + menuStrip.Margin.Left;
                }

                if (e.Location.X > menuStrip.Location.X + menuwidth + menuStrip.Padding.Left + 5)
                {
                    HideMenuStrip();
                }
            }
        }

        /// <summary>
        /// While a resize drag is in progress (Sizing is not None), the mouse-up that ends it is
        /// swallowed so the release is not handled as a click.
        /// </summary>
        private void NowPlayingForm_MouseUp(System.Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (Sizing != SizingDirection.None)
            {
                return;
            }

            NowPlayingForm_DoMouseUp(sender, e);
        }

        #region tray icon and "hotkey" stuff

        /// <summary>
        /// The menu must be built before the icon, because TrayIcon_BuildTrayIcon assigns
        /// m_menuTray as the icon's context menu. Reversing the order would attach a null menu.
        /// </summary>
        protected void TrayIcon_Initialise()
        {
            TrayIcon_BuildMenu();
            TrayIcon_BuildTrayIcon();
            TrayIcon_BuildMinimiseToTrayIcon();
        }

        /// <summary>
        /// The icon is hidden before it is disposed so it leaves the tray at once. The timer is
        /// then set to null, which makes every tray handler that checks m_trayClickTimer skip its
        /// click logic. Finally all three hotkey groups are released.
        /// </summary>
        protected void TrayIcon_Dispose()
        {
            if (m_notifyicon != null)
            {
                m_notifyicon.Visible = false;
                m_notifyicon.Dispose();
            }

            if (m_trayClickTimer != null)
            {
                m_trayClickTimer.Stop();
                m_trayClickTimer.Dispose();
                m_trayClickTimer = null;
            }

            TurnOffMediaKeys();
            TurnOffMediaKeysVolume();
            TurnOffHotKeys();
        }

        private void TrayIcon_BuildMinimiseToTrayIcon()
        {
        }

        private void TrayIcon_BuildTrayIcon()
        {
			m_notifyicon = new NotifyIcon();
            m_notifyicon.Text = "Moose v" + MooseForm.m_sVersion;
			// The icon starts visible only when the always-show setting is on. Otherwise
			// ShowTrayIcon makes it visible when the window is sent to the tray.
			m_notifyicon.Visible = m_bAlwaysShowTrayIcon;

            SetStyle(ControlStyles.StandardDoubleClick , true);

            // Versions below 5, and 5.0 itself, get TrayIcon.ico; 5.1 and later get App.ico. For
            // example, 5.0 selects TrayIcon.ico and 6.1 selects App.ico. Both icons are embedded
            // resources found relative to this form's type.
            bool isXP = true;
            OperatingSystem os = Environment.OSVersion;
            Version ver = os.Version;
            if (ver.Major < 5)
            {
                isXP = false;
            }
            if ((ver.Major == 5) && (ver.Minor == 0))
            {
                isXP = false;
            }
            if (!isXP)
            {
                m_notifyicon.Icon = new Icon(this.GetType(), "TrayIcon.ico");
            }
            else
            {
                m_notifyicon.Icon = new Icon(this.GetType(), "App.ico");
            }
			m_notifyicon.ContextMenu  = m_menuTray;
			m_notifyicon.DoubleClick += new EventHandler(TrayIcon_DoubleClick);
			m_notifyicon.Click += new EventHandler(TrayIcon_Click);
			m_notifyicon.MouseUp += new MouseEventHandler(TrayIcon_MouseUp);
			m_notifyicon.MouseDown += new MouseEventHandler(TrayIcon_MouseDown);
            m_notifyicon.MouseMove += new System.Windows.Forms.MouseEventHandler(TrayIcon_MouseMove);

            // The interval equals the system double-click time, so a press that gets no second
            // press within that window counts as a single click. The timer stays disabled until
            // MouseDown starts it. SynchronizingObject makes Elapsed run on the UI thread, so its
            // handler can touch the form and the icon.
            m_trayClickTimer = new System.Timers.Timer(SystemInformation.DoubleClickTime);
            m_trayClickTimer.Enabled = false;
            m_trayClickTimer.Elapsed += new System.Timers.ElapsedEventHandler(m_trayClickTimer_Elapsed);
            m_trayClickTimer.SynchronizingObject = this;
        }



        /// <summary>
        /// The timer is used one-shot, so it stops here and records that the double-click window
        /// has passed. If Click has already arrived, meaning the button was released, the single
        /// click is acted on now. If not, MouseUp sees m_trayClickTimerFired and acts instead.
        /// Either way the action runs at whichever of timer expiry or release comes last.
        /// </summary>
        private void m_trayClickTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (m_trayClickTimer != null)
            {
                m_trayClickTimer.Stop();
                m_trayClickTimerFired = true;
                if (m_trayClickFired)
                {
                    TrayIcon_OnSingleClick(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Any running timer is stopped so the same click cannot be handled twice. A click that
        /// arrives after the tray menu popped up is consumed by clearing m_bTrayMenuOpen. Otherwise
        /// the click acts like the mode button, but only when the icon-pause setting is on.
        /// </summary>
        private void TrayIcon_OnSingleClick(EventArgs e)
        {
            if ((m_trayClickTimer != null) && (m_trayClickTimer.Enabled))
            {
                m_trayClickTimer.Stop();
                m_trayClickTimerFired = false;
            }


            if (m_bTrayMenuOpen)
            {
                m_bTrayMenuOpen = false;
                return;
            }

            if (TrayIconPause)
            {
                ClickModeButton();
            }
        }

        /// <summary>
        /// Stopping the timer and clearing the fired flag cancels the pending single click, so
        /// MouseUp will not also fire it. The double click then toggles the window between hidden
        /// and shown.
        /// </summary>
        private void TrayIcon_DoubleClick(object sender, EventArgs e)
        {
            if ((m_trayClickTimer != null) && (m_trayClickTimer.Enabled) )
            {
                m_trayClickTimer.Stop();
                m_trayClickTimerFired = false;
            }

            if (!Visible)
            {
                TrayIcon_Unminimise();
            }
            else
            {
                this.Hide();
            }
        }

        /// <summary>
        /// Setting MinimiseToTrayOnStartup to false also sends its "set" command. A minimized
        /// window is restored to Normal, and the maximise button is shown in place of the restore
        /// button. Panels are laid out again before the repaint.
        /// </summary>
        public void TrayIcon_Unminimise()
        {
            this.Show();

			if (!m_bAlwaysShowTrayIcon )
			{
				m_notifyicon.Visible = false;
			}
            Activate();
            MinimiseToTrayOnStartup = false;
            if (WindowState == FormWindowState.Minimized)
            {
                WindowState = FormWindowState.Normal;
                buttonNewMax.Visible = true;
                buttonNewRestore.Visible = false;
            }
            PositionPanels();
            Invalidate();
        }

        /// <summary>
        /// This only records that a full click completed. m_trayClickTimer_Elapsed uses the flag to
        /// decide whether the single click can fire yet.
        /// </summary>
        private void TrayIcon_Click(object sender, EventArgs e)
        {
            m_trayClickFired = true;
        }

        /// <summary>
        /// This timer is used one-shot. The toast is requested only if the cursor is still exactly
        /// where MouseMove armed the timer, meaning the pointer has rested over the icon.
        /// </summary>
        private void m_NotifyPopupTimer_Tick(System.Object sender, System.EventArgs e)
        {
            System.Drawing.Point newMPos = Cursor.Position;

            m_NotifyPopupTimer.Stop();

            if (newMPos == m_MousePosWhenOverTrayIcon)
            {
                SendMooseCommand("dotoasttooltip");
            }
        }

        /// <summary>
        /// Repeated move events at the same position are ignored so they do not keep restarting the
        /// timer. In toast mode the icon text is blanked so the standard tooltip stays hidden, and
        /// every real movement restarts a 200 ms timer. The toast therefore appears only after the
        /// pointer has rested for 200 ms.
        /// </summary>
        private void TrayIcon_MouseMove(object sender, MouseEventArgs e)
        {
            System.Drawing.Point newMPos = Cursor.Position;

            if (m_MousePosWhenOverTrayIcon == newMPos)
            {
                return;
            }

            m_NotifyPopupTimer.Stop();
            
            if (m_bToastInsteadOfTooltips)
            {
                m_notifyicon.Text = "";
                m_NotifyPopupTimer.Interval = 200;
                m_MousePosWhenOverTrayIcon = newMPos;
                m_NotifyPopupTimer.Start();
            }
        }

        /// <summary>
        /// Right presses are ignored so opening the context menu does not start single-click
        /// timing. Each left press clears both flags. A first press (Clicks &lt; 2) starts the
        /// timer, and the second press of a double click stops it.
        /// </summary>
        private void TrayIcon_MouseDown(object sender, MouseEventArgs e)
        {
	        if (e.Button == MouseButtons.Right)
		        return;

            if (m_trayClickTimer != null)
            {
                m_trayClickFired = false;
                m_trayClickTimerFired = false;
                if (e.Clicks < 2)
                {
                    m_trayClickTimer.Start();
                }
                else
                {
                    m_trayClickTimer.Stop();
                    m_trayClickTimerFired = false;
                }
            }
        }
        /// <summary>
        /// This fires a single click only when the timer has already expired, that is, when the
        /// button was held longer than the double-click time. In the normal case Elapsed fires it,
        /// after Click has set m_trayClickFired.
        /// </summary>
        private void TrayIcon_MouseUp(object sender, MouseEventArgs e)
        {
            if ((m_trayClickTimer != null) && (m_trayClickTimerFired))
            {
                TrayIcon_OnSingleClick(new EventArgs());
            }
        }

        // Where we actually build the menu itself
		protected void TrayIcon_BuildMenu()
		{
			// Fields are kept for the menu items whose Checked state TrayIcon_Menu_Popup refreshes
			// each time the menu opens. The other items only need their click handlers.
			m_menuTray = new ContextMenu();

			// Add new submenu thingy
			MenuItem mitem = m_menuTray.MenuItems.Add("Windows");
            mitem.MenuItems.Add("Now Playing...", new EventHandler(TrayIcon_Show_Click));
			mitem.MenuItems.Add("Library...", new EventHandler(TrayIcon_Library_Click));
            mitem.MenuItems.Add("Cover Chooser...", new EventHandler(TrayIcon_CoverChooser_Click));
            mitem.MenuItems.Add("Options...", new EventHandler(TrayIcon_Options_Click));

			m_menuTray.MenuItems.Add("-");
			MenuItem currparent = m_menuTray.MenuItems.Add("Controls");
			m_menuTrayPower = currparent.MenuItems.Add("Power", new EventHandler(TrayIcon_Power_Click));
			currparent.MenuItems.Add("-");
			m_menuTrayPlay = currparent.MenuItems.Add("Play", new EventHandler(TrayIcon_Play_Click));
			m_menuTrayPause = currparent.MenuItems.Add("Pause", new EventHandler(TrayIcon_Pause_Click));
			m_menuTrayStop = currparent.MenuItems.Add("Stop", new EventHandler(TrayIcon_Stop_Click));
			currparent.MenuItems.Add("-");
			currparent.MenuItems.Add("Next track", new EventHandler(TrayIcon_Next_Click));
			currparent.MenuItems.Add("Previous track", new EventHandler(TrayIcon_Previous_Click));

			m_menuTray.MenuItems.Add("-");
            m_menuHotKeys = m_menuTray.MenuItems.Add("Global Hot Keys", new EventHandler(TrayIcon_HotKeys_Click));
            m_menuMediaKeys = m_menuTray.MenuItems.Add("Media Keys Controls", new EventHandler(TrayIcon_MediaKeys_Click));
            m_menuMediaKeysVolume = m_menuTray.MenuItems.Add("Media Keys Volume", new EventHandler(TrayIcon_MediaKeysVolume_Click));
			m_menuTrayIconPause = m_menuTray.MenuItems.Add("Icon Pause", new EventHandler(TrayIcon_TrayIconPause_Click));
			m_menuStartMinimized = m_menuTray.MenuItems.Add("Start Minimized", new EventHandler(TrayIcon_StartMinimized_Click));
			
			m_menuTray.MenuItems.Add("-");
			m_menuTray.MenuItems.Add("About Moose...", new EventHandler(TrayIcon_About_Click));
			m_menuTray.MenuItems.Add("Exit", new EventHandler(TrayIcon_Exit_Click));

			m_menuTray.Popup += new EventHandler(TrayIcon_Menu_Popup);
		}

		/// <summary>
		/// Setting m_bTrayMenuOpen makes the next single click be eaten. The four playback checks
		/// are cleared first, so if a player query throws, the empty catch leaves them unchecked
		/// and keeps whatever was set before the failure.
		/// </summary>
		private void TrayIcon_Menu_Popup(object sender, EventArgs e)
		{
            m_bTrayMenuOpen = true;
			m_menuTrayPower.Checked=false;
			m_menuTrayPlay.Checked= false;
			m_menuTrayPause.Checked= false;
			m_menuTrayStop.Checked= false;

            try
            {
                m_menuHotKeys.Checked = GlobalHotkeys;
                m_menuMediaKeys.Checked = MediaKeys;
                m_menuMediaKeysVolume.Checked = MediaKeysVolume;
                m_menuTrayIconPause.Checked = TrayIconPause;
                m_menuStartMinimized.Checked = StartMinimized;

                // Only the exact string "1" counts as powered on. Any other value leaves Power and
                // all mode items unchecked.
                string sPower = m_PlayerInfo.GetPower();
                if (sPower != "1")
                {
                    m_menuTrayPower.Checked = false;
                }
                else
                {
                    m_menuTrayPower.Checked = true;
                }

                m_menuTrayPlay.Checked = false;
                m_menuTrayPause.Checked = false;
                m_menuTrayStop.Checked = false;
                if (m_menuTrayPower.Checked)
                {
                    // The mode is lowercased before matching. A mode other than play, pause or
                    // stop leaves all three items unchecked.
                    string sMode = m_PlayerInfo.GetMode().ToLower();
                    switch (sMode)
                    {
                        case ("play"):
                            m_menuTrayPlay.Checked = true;
                            break;
                        case ("pause"):
                            m_menuTrayPause.Checked = true;
                            break;
                        case ("stop"):
                            m_menuTrayStop.Checked = true;
                            break;
                    }
                }
            }
            catch
            {
            }
		}



        /// <summary>
        /// Setting MinimiseToTrayOnStartup to true also sends its "set" command. The tooltip text
        /// is refreshed because the icon may only now be shown.
        /// </summary>
        public void ShowTrayIcon()
        {
            this.Hide();
            m_notifyicon.Visible = true;
            MinimiseToTrayOnStartup = true;
            UpdateTrayIconText();
        }

        private void TrayBtn_clicked(object sender, EventArgs e)
        {
            ShowTrayIcon();
        }

		protected void TrayIcon_Power_Click(object sender, EventArgs e)
		{
            SendMooseCommand("power");
		}

		protected void TrayIcon_Play_Click(object sender, EventArgs e)
		{
			SendMooseCommand("play");
		}

		protected void TrayIcon_Stop_Click(object sender, EventArgs e)
		{
            SendMooseCommand("stop");
		}
		protected void TrayIcon_Pause_Click(object sender, EventArgs e)
		{
			SendMooseCommand("pause");
		}

		protected void TrayIcon_Next_Click(object sender, EventArgs e)
		{
            // Next and previous use the same "button jump_fwd" and "button jump_rew" commands as
            // the hotkeys.
            SendMooseCommand("button jump_fwd");
		}
		protected void TrayIcon_Previous_Click(object sender, EventArgs e)
		{
            SendMooseCommand("button jump_rew");
		}


		protected void TrayIcon_About_Click(object sender, EventArgs e)
		{
            SendMooseCommand("open about");
		}

        protected void TrayIcon_Options_Click(object sender, EventArgs e)
        {
            SendMooseCommand("open options");
        }

        protected void TrayIcon_Library_Click(object sender, EventArgs e)
        {
            SendMooseCommand("open library");
        }

        protected void TrayIcon_CoverChooser_Click(object sender, EventArgs e)
        {
            SendMooseCommand("open cover chooser");
        }

		protected void TrayIcon_HotKeys_Click(object sender, EventArgs e)
		{
			// Toggling through the properties, not the fields, runs the setters' side effects: the
			// hotkeys are registered or released and the "set" command is sent.
			GlobalHotkeys = !GlobalHotkeys;
		}

        protected void TrayIcon_MediaKeys_Click(object sender, EventArgs e)
        {
            MediaKeys = !MediaKeys;
        }

        protected void TrayIcon_MediaKeysVolume_Click(object sender, EventArgs e)
        {
            MediaKeysVolume = !MediaKeysVolume;
        }

        protected void TrayIcon_TrayIconPause_Click(object sender, EventArgs e)
		{
			TrayIconPause = !TrayIconPause;
		}
		protected void TrayIcon_StartMinimized_Click(object sender, EventArgs e)
		{
			StartMinimized = !StartMinimized;
		}
		protected void TrayIcon_Exit_Click(object sender, EventArgs e)
		{
			// The icon is hidden before exit so it does not stay in the tray. The shutdown command
			// is sent before Application.Exit.
			m_notifyicon.Visible = false;
            SendMooseCommand("shutdown");
			Application.Exit();
		}
		protected void TrayIcon_Hide_Click(object sender, EventArgs e)
		{
			ShowTrayIcon();
		}

		protected void TrayIcon_Show_Click(object sender, EventArgs e)
		{
            // Unlike TrayIcon_Unminimise, this neither restores a minimized window state nor
            // repositions the panels.
            Show();
			if (!m_bAlwaysShowTrayIcon )
			{
				m_notifyicon.Visible = false;
			}
			BringToFront();
			MinimiseToTrayOnStartup = false;
        }


        public bool MinimiseToTrayOnStartup
		{
			get
			{ return m_bMinimiseToTrayOnStartup; }
            // The command is sent on every assignment, even when the value is unchanged.
            set
            {
                m_bMinimiseToTrayOnStartup = value;
                if (m_bMinimiseToTrayOnStartup)
                {
                    SendMooseCommand("set MinimiseToTray true");
                }
                else
                {
                    SendMooseCommand("set MinimiseToTray false");
                }
            }
		}

		/// <summary>
		/// This does nothing before the icon exists. In toast mode the text is kept empty, and
		/// otherwise it is assigned only when it differs from the player's tooltip text.
		/// </summary>
		public void UpdateTrayIconText()
		{
            if (m_notifyicon == null)
            {
                return;
            }

            if (m_bToastInsteadOfTooltips)
            {
                m_notifyicon.Text = "";
                return;
            }

			string sText = m_PlayerInfo.GetTrayTooltipText();

			if (m_notifyicon.Text != sText)
			{
				m_notifyicon.Text = sText;
			}
		}

        /// <summary>
        /// This raises the shell's association-changed notification with no item pointers.
        /// </summary>
        public void RefreshDesktop()
        {
            SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }

        public bool TrayIconPause
		{
			get
			{ return m_bTrayIconPause; }
            // The setting is sent as 1 or 0 on every assignment.
            set 
			{
				m_bTrayIconPause = value;
				if (m_bTrayIconPause)
				{
					SendMooseCommand("set trayiconpause 1");
				}
				else
				{
					SendMooseCommand("set trayiconpause 0");
				}
			}
		}

        public bool StartMinimized
		{
			get
			{ return m_bStartMinimized; }
			// As with TrayIconPause, the value is sent as 1 or 0 on every assignment.
			set
			{
				m_bStartMinimized = value;
				if (m_bStartMinimized)
				{
					SendMooseCommand("set startminimized 1");
				}
				else
				{
					SendMooseCommand("set startminimized 0");
				}
			}
		}
		#endregion


        /// <summary>
        /// When DisableScreensavers is on, this looks for the two system commands the log text
        /// describes as screensaver or monitor standby. If the window is visible and not minimized,
        /// it returns without calling base.WndProc, so default handling never runs and the request
        /// is dropped. In every other case the message is logged if it matched and then passed on.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Listen for system screensavers
            if (m.Msg == WM_SYSCOMMAND && DisableScreensavers)
            {
                // Screen saver trying to start?
                int wParam = m.WParam.ToInt32();
                if (wParam == 0xF140 || m.WParam.ToInt32() == 0xF170)
                {
                    if (WindowState == FormWindowState.Minimized || this.Visible == false)
                    {
                        MooseOptions.AddToLog("Screensaver or monitor standby detected, but NP minimized or not visible");
                    }
                    else
                    {

                        MooseOptions.AddToLog("Screensaver or monitor standby detected - disallowing");
                        return;
                    }
                }
            }

            base.WndProc(ref m);
        }



        protected void SavePlaylistHeaderWidths()
        {
        }

        protected void LoadPlaylistHeaderWidths()
        {
        }


		public string ColumnHeaderSizes
		{
			get
			{ return m_sColumnHeaderSizes; }
			set
			{ m_sColumnHeaderSizes = value; }
		}


        #region "OS-level hotkeys"
        /// <summary>
        /// The hotkey toggles playback. It pauses only when power is "1" and the lowercased mode is
        /// "play", and sends play otherwise. For example, power "1" with mode "Play" sends pause,
        /// while power "0" sends play.
        /// </summary>
        private void systemHotkey_Play_Pressed(System.Object sender, System.EventArgs e)
        {
			string sMode = m_PlayerInfo.GetMode();
            sMode = sMode.ToLower();
			string sPower= m_PlayerInfo.GetPower();
			if ((sPower == "1") && (sMode == "play"))
			{
				SendMooseCommand("pause");
			}
			else
			{
				SendMooseCommand("play");
			}
        }

        private void systemHotkey_Stop_Pressed(System.Object sender, System.EventArgs e)
        {
            SendMooseCommand("stop");
        }

        private void systemHotkey_Next_Pressed(System.Object sender, System.EventArgs e)
        {
            SendMooseCommand("button jump_fwd");
        }

        private void systemHotkey_Previous_Pressed(System.Object sender, System.EventArgs e)
        {
            SendMooseCommand("button jump_rew");
        }

        private void systemHotkey_Mute_Pressed(Object sender, System.EventArgs e)
        {
            SendMooseCommand("mixer muting");
        }

        private void systemHotkey_VolUp_Pressed(Object sender, System.EventArgs e)
        {
            // Each press changes the volume by a fixed step of 10.
            SendMooseCommand("mixer volume +10");
        }

        private void systemHotkey_VolDown_Pressed(Object sender, System.EventArgs e)
        {
            SendMooseCommand("mixer volume -10");
        }

        /// <summary>
        /// Existing hotkeys are disposed first so enabling twice does not leave two sets. Each
        /// hotkey is added to this.components. The bindings are Ctrl+P play/pause, Ctrl+S stop,
        /// Ctrl+F next, Ctrl+B previous, F8 mute, F9 volume down and F10 volume up. Because one try
        /// covers everything, an exception leaves the earlier hotkeys active and the later ones
        /// unset, with no error shown.
        /// </summary>
        private void TurnOnHotKeys()
        {
            try
            {
                TurnOffHotKeys();
                systemHotkeyPlay = new CodeProject.SystemHotkey.SystemHotkey(this.components);
                systemHotkeyStop = new CodeProject.SystemHotkey.SystemHotkey(this.components);
                systemHotkeyNext = new CodeProject.SystemHotkey.SystemHotkey(this.components);
                systemHotkeyPrevious = new CodeProject.SystemHotkey.SystemHotkey(this.components);
                systemHotkeyMute = new CodeProject.SystemHotkey.SystemHotkey(this.components);
                systemHotkeyVolUp = new CodeProject.SystemHotkey.SystemHotkey(this.components);
                systemHotkeyVolDown = new CodeProject.SystemHotkey.SystemHotkey(this.components);

                systemHotkeyPlay.Shortcut = System.Windows.Forms.Shortcut.CtrlP;
                systemHotkeyPlay.Pressed += new System.EventHandler(systemHotkey_Play_Pressed);

                systemHotkeyStop.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
                systemHotkeyStop.Pressed += new System.EventHandler(systemHotkey_Stop_Pressed);

                systemHotkeyNext.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
                systemHotkeyNext.Pressed += new System.EventHandler(systemHotkey_Next_Pressed);

                systemHotkeyPrevious.Shortcut = System.Windows.Forms.Shortcut.CtrlB;
                systemHotkeyPrevious.Pressed += new System.EventHandler(systemHotkey_Previous_Pressed);

                systemHotkeyMute.Shortcut = System.Windows.Forms.Shortcut.F8;
                systemHotkeyMute.Pressed += new System.EventHandler(systemHotkey_Mute_Pressed);

                systemHotkeyVolUp.Shortcut = System.Windows.Forms.Shortcut.F10;
                systemHotkeyVolUp.Pressed += new EventHandler(systemHotkey_VolUp_Pressed);

                systemHotkeyVolDown.Shortcut = System.Windows.Forms.Shortcut.F9;
                systemHotkeyVolDown.Pressed += new EventHandler(systemHotkey_VolDown_Pressed);
            }
            catch
            {
            }
        }

        /// <summary>
        /// One try covers all seven disposals, so an exception in one silently skips the rest.
        /// </summary>
        private void TurnOffHotKeys()
        {
            try
            {
                if (systemHotkeyPlay != null)
                {
                    systemHotkeyPlay.Dispose();
                }

                if (systemHotkeyStop != null)
                {
                    systemHotkeyStop.Dispose();
                }

                if (systemHotkeyNext != null)
                {
                    systemHotkeyNext.Dispose();
                }

                if (systemHotkeyPrevious != null)
                {
                    systemHotkeyPrevious.Dispose();
                }

                if (systemHotkeyMute != null)
                {
                    systemHotkeyMute.Dispose();
                }

                if (systemHotkeyVolUp != null)
                {
                    systemHotkeyVolUp.Dispose();
                }

                if (systemHotkeyVolDown != null)
                {
                    systemHotkeyVolDown.Dispose();
                }
            }
            catch
            {
            }
        }


		public bool GlobalHotkeys
		{
			get
			{ return m_bGlobalHotkeys; }
			set
			{
				// The backing field is stored before the hotkeys change, and the command is sent
				// after, on every assignment.
				m_bGlobalHotkeys = value;
				if (m_bGlobalHotkeys)
				{
					TurnOnHotKeys();
					SendMooseCommand("set globalhotkeys 1");
				}
				else
				{
					TurnOffHotKeys();
					SendMooseCommand("set globalhotkeys 0");
				}
			}
		}


        /// <summary>
        /// Media keys are registered by raw key code rather than through Shortcut. They reuse the
        /// Ctrl-hotkey handlers, so play/pause toggles the same way.
        /// </summary>
        private void TurnOnMediaKeys()
        {
            try
            {
				TurnOffMediaKeys();
                MediaKeyPlay = new CodeProject.SystemHotkey.SystemHotkey(this.components);
                MediaKeyStop = new CodeProject.SystemHotkey.SystemHotkey(this.components);
                MediaKeyNext = new CodeProject.SystemHotkey.SystemHotkey(this.components);
                MediaKeyPrevious = new CodeProject.SystemHotkey.SystemHotkey(this.components);

                MediaKeyPlay.RegisterRawHotkey((int)Keys.MediaPlayPause);
                MediaKeyPlay.Pressed += new System.EventHandler(systemHotkey_Play_Pressed);

                MediaKeyStop.RegisterRawHotkey((int)Keys.MediaStop);
                MediaKeyStop.Pressed += new System.EventHandler(systemHotkey_Stop_Pressed);

                MediaKeyNext.RegisterRawHotkey((int)Keys.MediaNextTrack);
                MediaKeyNext.Pressed += new System.EventHandler(systemHotkey_Next_Pressed);

                MediaKeyPrevious.RegisterRawHotkey((int)Keys.MediaPreviousTrack);
                MediaKeyPrevious.Pressed += new System.EventHandler(systemHotkey_Previous_Pressed);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Volume keys form a separate group with their own property, so they can be turned on or
        /// off independently of the playback media keys.
        /// </summary>
        private void TurnOnMediaKeysVolume()
        {
            try
            {
				TurnOffMediaKeysVolume();
                MediaKeyMute = new CodeProject.SystemHotkey.SystemHotkey(this.components);
                MediaKeyVolUp = new CodeProject.SystemHotkey.SystemHotkey(this.components);
                MediaKeyVolDown = new CodeProject.SystemHotkey.SystemHotkey(this.components);

                MediaKeyMute.RegisterRawHotkey((int)Keys.VolumeMute);
                MediaKeyMute.Pressed += new System.EventHandler(systemHotkey_Mute_Pressed);

                MediaKeyVolUp.RegisterRawHotkey((int)Keys.VolumeUp);
                MediaKeyVolUp.Pressed += new System.EventHandler(systemHotkey_VolUp_Pressed);

                MediaKeyVolDown.RegisterRawHotkey((int)Keys.VolumeDown);
                MediaKeyVolDown.Pressed += new System.EventHandler(systemHotkey_VolDown_Pressed);
            }
            catch
            {
            }
        }



        private void TurnOffMediaKeys()
        {
            try
            {
                if (MediaKeyPlay != null)
                {
                    MediaKeyPlay.Dispose();
                }

                if (MediaKeyStop != null)
                {
                    MediaKeyStop.Dispose();
                }

                if (MediaKeyNext != null)
                {
                    MediaKeyNext.Dispose();
                }

                if (MediaKeyPrevious != null)
                {
                    MediaKeyPrevious.Dispose();
                }
            }
            catch
            {
            }
        }

        private void TurnOffMediaKeysVolume()
        {
            try
            {
                if (MediaKeyMute != null)
                {
                    MediaKeyMute.Dispose();
                }

                if (MediaKeyVolUp != null)
                {
                    MediaKeyVolUp.Dispose();
                }

                if (MediaKeyVolDown != null)
                {
                    MediaKeyVolDown.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The setter registers or releases the playback media keys and sends "set mediakeys" with
        /// 1 or 0.
        /// </summary>
        public bool MediaKeys
        {
            get
            { return m_bMediaKeys; }
            set
            {
                m_bMediaKeys = value;
                if (m_bMediaKeys)
                {
                    TurnOnMediaKeys();
                    SendMooseCommand("set mediakeys 1");
                }
                else
                {
                    TurnOffMediaKeys();
                    SendMooseCommand("set mediakeys 0");
                }
            }
        }

        /// <summary>
        /// The setter registers or releases the volume media keys and sends "set mediakeys volume"
        /// with 1 or 0.
        /// </summary>
        public bool MediaKeysVolume
        {
            get
            { return m_bMediaKeysVolume; }
            set
            {
                m_bMediaKeysVolume = value;
                if (m_bMediaKeysVolume)
                {
                    TurnOnMediaKeysVolume();
                    SendMooseCommand("set mediakeys volume 1");
                }
                else
                {
                    TurnOffMediaKeysVolume();
                    SendMooseCommand("set mediakeys volume 0");
                }
            }
        }

        #endregion


        private void buttonTray_Click(Object sender, EventArgs e)
        {
            TrayBtn_clicked(sender, e);
        }

        /// <summary>
        /// A right-button release on the tray button exits the program instead of minimising to the
        /// tray.
        /// </summary>
        private void buttonNewTray_MouseUp(Object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
                DoExit();
        }

		private void menuPlaylist_Click(object sender, EventArgs e)
		{
		}

		private void menuAbout_Click(object sender, EventArgs e)
		{
            SendMooseCommand("open about");
		}

		private void menuLibrary_Click(object sender, EventArgs e)
		{
            SendMooseCommand("open library library");
		}

		private void menuTagger_Click(object sender, EventArgs e)
		{
            SendMooseCommand("open tagger");
		}

		private void menuFolder_Click(object sender, EventArgs e)
		{
            SendMooseCommand("open folder");
		}

		private void menuOptions_Click(object sender, EventArgs e)
		{
            SendMooseCommand("open options");
		}

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoExit();
        }

        /// <summary>
        /// Each loop resizes the form 20 times (500 to 595 in steps of 5), repainting and pumping
        /// messages on every step. The first loop sets Width and Height separately and the second
        /// sets Size at once. The elapsed milliseconds for both are then shown.
        /// </summary>
        private void TimedLayout()
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            for (int i = 500; i < 600; i += 5)
            {
                Width = i;
                Height = i;
                Invalidate();
                Application.DoEvents();
            }
            stopwatch.Stop();
            Stopwatch sw2 = new Stopwatch();
            sw2.Start();
            for (int i = 500; i < 600; i += 5)
            {
                Size = new Size(i, i);
                Invalidate();
                Application.DoEvents();
            }
            sw2.Stop();
            MessageBox.Show(string.Format("Trial 1 {0}\r\nTrial 2 {1}", stopwatch.ElapsedMilliseconds, sw2.ElapsedMilliseconds));
        }

		// BEGIN embedded library

		public bool EmbedLibrary
		{
			get
			{ return m_bEmbedLibrary; }
			set
			{
				// bChanged is used in the undock branch so the saved floating position and size
				// are restored only when the value really changed. The field is updated even when
				// the early return below is taken.
				bool bChanged = m_bEmbedLibrary != value;
				m_bEmbedLibrary = value;
                // Setting false while the library is already floating does not return here. It
                // runs the undock branch with bChanged false, which keeps the window's current
                // position.
                if (m_frmLib == null || (m_bEmbedLibrary && m_frmLib.Owner == this)) return; // nothing to dock, or docked already
                // The library is hidden while its owner, parent and top-level state change, and
                // each branch shows it again at the end.
                m_frmLib.Visible = false;
				if (m_frmLib != null && m_bEmbedLibrary && m_frmLib.Owner != this)
				{
                    // The floating position and size are saved before docking, so a later undock
                    // can put the window back.
                    m_pntOldLibraryPos = m_frmLib.Location;
                    m_sizeOldLibrarySize = m_frmLib.Size;
                    if (m_frmLib.WindowState == System.Windows.Forms.FormWindowState.Maximized)
                    {
                        m_frmLib.DoMaximize();
                    }
                    m_frmLib.Owner = this;
					// Owner is set and TopLevel cleared before the form is added to Controls,
					// because WinForms will not add a top-level form as a child control.
					m_frmLib.TopLevel = false;
                    if (!this.Controls.Contains(m_frmLib))
                    {
                        this.Controls.Add(m_frmLib);
                    }
					m_frmLib.RemoveWindowFurniture(true);
                    // ResizeEmbedded fits the library over the playlist's bounds and decides
                    // whether it shows.
                    ResizeEmbedded();
                    m_frmLib.Show();
                    m_frmLib.PositionTitleButtons();
				}
				else
				{
                    if (this.Controls.Contains(m_frmLib))
                    {
                        this.Controls.Remove(m_frmLib);
                    }
					// The form is removed from Controls before it becomes top-level again, and the
					// playlist grid is made visible again beneath it.
					m_frmLib.TopLevel = true;
					m_frmLib.Owner = null;
                    if (bChanged)
                    {
                        m_frmLib.Location = m_pntOldLibraryPos;
                        m_frmLib.Size = m_sizeOldLibrarySize;
                    }
				    gvPlaylist.Visible = true;
					m_frmLib.RemoveWindowFurniture(false);
					m_frmLib.TopMost = false;
                    m_frmLib.Parent = null;
                    m_frmLib.Show();
				    m_frmLib.SortOutAfterUndock();
                    PositionPanels();

                    m_frmLib.PositionTitleButtons();
                }
			}
		}

        public bool EmbeddedLibraryHidden
        {
            get
            { return m_bEmbeddedLibraryHidden; }
            set
            {
                // The playlist's visibility follows the flag: hiding the library shows the
                // playlist.
                gvPlaylist.Visible = value;
                m_bEmbeddedLibraryHidden = value;
                PositionPanels();
                // The library's visibility changes only when it already equals the new value.
                // Hiding always hides it; showing only happens while it is owned (docked). For
                // example, true with the library visible hides it, and false with a floating
                // hidden library leaves it hidden.
                if (m_frmLib.Visible == value)
                {
                    if (value || m_frmLib.Owner != null)
                    {
                        m_frmLib.Visible = !value;
                    }
                }
            }
        }

        public void ResizeEmbedded()
		{
            // This acts only while the library is docked and not hidden. The library takes the
            // playlist's exact bounds and the playlist is hidden beneath it. The library shows
            // only when that area is taller than 60 px, so a 50 px playlist area leaves it hidden.
            if (EmbedLibrary && m_frmLib != null && !EmbeddedLibraryHidden && m_frmLib.Owner != null)
            {
                bool bShowLib = gvPlaylist.Height > 60;
			    gvPlaylist.Visible = false;
				// We need to setbounds for this to work correctly
				m_frmLib.SetBounds(gvPlaylist.Location.X,gvPlaylist.Location.Y,gvPlaylist.Size.Width,gvPlaylist.Size.Height);
				if (m_frmLib.Visible != bShowLib)
                {
					m_frmLib.Visible = bShowLib;
                }
            }
		}
		//END embedded library

		private void buttonLibrary_Click(object sender, EventArgs e)
		{
            SendMooseCommand("open library last");
        }

		private void labelMode_Click(object sender, EventArgs e)
		{
            ClickModeButton();
        }

		private void labelTags_Click(object sender, EventArgs e)
		{
			// The display changes only after the form repaints.
			DisplayTags = !DisplayTags;
			Invalidate();
		}

		private void menuSqueezeSlave_Click(object sender, EventArgs e)
		{
            SendMooseCommand("open squeezeslave");
		}

		private void menuSqueezeSlaveClose_Click(object sender, System.EventArgs e)
		{
            SendMooseCommand("close squeezeslave");
		}

		private void menuSoftSqueeze_Click(object sender, EventArgs e)
		{
            SendMooseCommand("open softsqueeze");
		}

        private void menuSqueezePlay_Click(object sender, EventArgs e)
        {
            SendMooseCommand("open squeezeplay");
        }

		private void menuBiography_Click(object sender, System.EventArgs e)
		{
            SendMooseCommand("open biography");
		}
		private void menuAlbumReview_Click(object sender, System.EventArgs e)
		{
            SendMooseCommand("open albumreview");
		}

        private void getLookupDetails(out string sAlbum, out string sArtist)
        {
            // Values taken from the playing file's path are used unless they are null or
            // DisplayTags is on; then tag values are used instead. Any null left over becomes ""
            // so callers can concatenate safely. For example, a null path artist with tags off
            // falls back to the tag artist.
            sArtist = NormaliseDisplayString(m_PlayerInfo.PlayingPathArtist);
            sAlbum = NormaliseDisplayString(m_PlayerInfo.PlayingPathAlbum);

            if (sArtist == null || DisplayTags)
            {
                sArtist = NormaliseDisplayString(m_PlayerInfo.PlayingArtist);
            }

            if (sAlbum == null || DisplayTags)
            {
                sAlbum = NormaliseDisplayString(m_PlayerInfo.PlayingAlbum);
            }

            if (sAlbum == null)
            {
                sAlbum = "";
            }

            if (sArtist == null)
            {
                sArtist = "";
            }
        }

        private void menuAmazonLookup_Click(object sender, EventArgs e)
        {
            string sAlbum = "";
            string sArtist = "";

            getLookupDetails(out sAlbum, out sArtist);

            AmazonLookup amazonLookup = new AmazonLookup();
            // The lookup URL is built from the configured service address plus artist and album. A
            // null or empty result opens nothing.
            string url = amazonLookup.GetURL(AmazonSoapURL, sArtist, sAlbum);
            if (url != null && url != "")
            {
                SendMooseCommand("open url " + url);
            }
        }

        public string AmazonSoapURL
        {
            get
            { return m_sAmazonSoapURL; }
            set
            { m_sAmazonSoapURL = value; }
        }


        private void menuYahooLookup_Click(object sender, EventArgs e)
        {
            string sAlbum = "";
            string sArtist = "";

            getLookupDetails(out sAlbum, out sArtist);

            // Both values are encoded with ClientEncode before they are put into the query string.
            // Album comes first, then artist, joined by '+'.
            sArtist = MooseForm.ClientEncode(sArtist);
            sAlbum = MooseForm.ClientEncode(sAlbum);

            string url = "http://search.music.yahoo.com/search/?m=all&p=" + sAlbum + "+" + sArtist;
            if (url != null && url != "")
            {
                SendMooseCommand("open url " + url);
            }
        }

        private void menuMSNLookup_Click(object sender, EventArgs e)
        {
            string sAlbum = "";
            string sArtist = "";

            getLookupDetails(out sAlbum, out sArtist);

            // Both values are encoded with ClientEncode. Here the artist comes first and the album
            // follows, wrapped in %22, the encoded double quote.
            sArtist = MooseForm.ClientEncode(sArtist);
            sAlbum = MooseForm.ClientEncode(sAlbum);

            string url = "http://music.msn.com/search/all/?ss=" + sArtist + "%22" + sAlbum + "%22";
            if (url != null && url != "")
            {
                SendMooseCommand("open url " + url);
            }

        }
    }
}
