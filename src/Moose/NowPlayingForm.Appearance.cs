/*
 * Sets up and paints the look of the now-playing window. On load it wires the playlist grid's drop
 * and open-file delegates, builds the seek-bar gradient, resolves the info and label font families
 * (falling back to a generic sans-serif) and applies the tooltip option. Painting goes through
 * DrawOnScreen, which has the shared m_GraphicsUtils helper draw the background, then adds the
 * button plinth and gripper and passes text drawing to DrawText3. A timer handler advances
 * background animation at a rate set by the background mode and polls the server's brief message.
 * Most properties store a value, mirror it onto m_GraphicsUtils where it has a counterpart and
 * invalidate the form so the next paint uses it.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Timers;
using System.Windows.Forms;


namespace Moose
{
	public partial class NowPlayingForm : MooseBaseForm
	{
		#region Constructors etc


		#endregion

		#region NowPlaying specific Event Handlers
		/// <summary>
		/// Runs once when the form loads. The order matters: playlist delegates are assigned before
		/// gvPlaylist.InitialiseEventHandlers, and font families are built before UpdateSeekBar and
		/// the first paint that reads them.
		/// </summary>
		private void NowPlayingForm_Load(object sender, System.EventArgs e)
		{
			// The alpha strip renderers are only installed when MooseForm.Mono is false; otherwise
			// the strips keep their default renderer.
			if (!MooseForm.Mono)
			{
				menuStrip.Renderer = new AlphaStripRenderer();
				contextPlaylist.Renderer = new AlphaStripRenderer();
				contextPicture.Renderer = new AlphaStripRenderer();
				contextLibrary.Renderer = new AlphaStripRenderer();
			}
			// Places the menu strip just below the title bar, inset by the sizing margin, 20
			// pixels tall.
			menuStrip.Bounds = new System.Drawing.Rectangle(m_nSizingMarginX, m_nTitleBarHeight+1, this.ClientRectangle.Width, 20);

			// Hook gvPlaylist's drop events
			if (PlayDroppedItem != null)
				gvPlaylist.PlayDroppedItem += new DelegatePlayDroppedItem(PlayDroppedItem);
			// Each `new Delegate(...)` wraps the form event's invocation list as it is at load
			// time, so handlers that subscribe to the form later are not relayed to gvPlaylist.
			if (AddDroppedItem != null)
				gvPlaylist.AddDroppedItem += new DelegateAddDroppedItem(AddDroppedItem);
			if (FireEvent != null)
				gvPlaylist.FireEvent += new NowPlayingEventHandler(FireEvent);

			// The form's own delegate and the grid's DoOpenFile both point at OpenFile, so opening
			// a file from the grid takes the same path as from the form.
			m_DelegateOpenFile = new DelegateOpenFile(OpenFile);
			gvPlaylist.DoOpenFile = new DelegateOpenFile(OpenFile);
			gvPlaylist.InitialiseEventHandlers();
			gvPlaylist.ContextMenuStrip = contextPlaylist;

			Application.EnableVisualStyles();  // enables XP visual styles for menus

			LoadPlaylistHeaderWidths();

			if (BackgroundCycleMode == MooseOptions.BackgroundMode.Flat)
			{
				m_penRect = new Pen(Color.FromArgb(MooseForm.Options.SeekBarSurroundOpacity, MooseForm.Options.ColourSeekBarSurround), MooseForm.Options.SeekBarSurroundWidth);
			}
			else
				m_penRect = new Pen(Color.FromArgb(MooseForm.Options.SeekBarSurroundOpacity, MooseForm.Options.ColourSeekBarSurround), MooseForm.Options.SeekBarSurroundWidth);

			// One StringFormat is shared by every text draw below. The draw methods change its
			// Alignment, Trimming and FormatFlags in place, so whatever one call leaves set
			// carries into the next.
			m_drawFormat = new StringFormat();
			m_drawFormat.Alignment = StringAlignment.Center;
			m_drawFormat.Trimming = StringTrimming.None;
			m_drawFormat.LineAlignment = StringAlignment.Center;

			// The family is only created when still null, so a family already set through the
			// FontInfo setter is kept. An unknown name throws, and the catch substitutes
			// GenericSansSerif and logs the name.
			if (m_fontFamily == null)
			{
				try
				{
					m_fontFamily = new System.Drawing.FontFamily(FontInfo);
				}
				catch
				{
					m_fontFamily = System.Drawing.FontFamily.GenericSansSerif;
					MooseOptions.AddToLog("EXCEPTION: " + FontInfo + " not a valid font - defaulting to GenericSansSerif");
				}
			}
			if (m_fontFamilyLabel == null)
			{
				try
				{
					m_fontFamilyLabel = new System.Drawing.FontFamily(FontLabel);
				}
				catch
				{
					m_fontFamilyLabel = System.Drawing.FontFamily.GenericSansSerif;
					MooseOptions.AddToLog("EXCEPTION: " + FontLabel + " not a valid font - defaulting to GenericSansSerif");
				}
			}
			// Builds the seek-bar gradient from the option colours; this must run before any paint
			// that uses m_positionBlend.
			UpdateSeekBar(MooseForm.Options.ColourSeekBar, MooseForm.Options.ColourSeekBarHighlightTop, MooseForm.Options.ColourSeekBarHighlightBottom);

			this.Title = "Moose v" + MooseForm.m_sVersion;
			this.Text = Title;

			BuildPlayersMenu();
			Console.WriteLine("NowPlayingForm_Load after buildplayersmenu");

			// Pixel size of the sizing grip area.
			m_nSizingGripSize = 12;

			SortOutTooltips();
			Console.WriteLine("NowPlayingForm_Load finished");
		
		}

		/// <summary>
		/// Builds a six-stop vertical gradient for the seek bar. The first four stops blend the
		/// base colour toward the top highlight by 80, 90, 30 and 0 percent, and the last two
		/// toward the bottom highlight by 8 and 15 percent. For example, base (0,0,200) with a
		/// white top highlight at 80% gives (204,204,244).
		/// </summary>
		void UpdateSeekBar(Color colSeekBar, Color colSeekBarHighlightTop, Color colSeekBarHighlightBottom)
		{
			m_positionColour = colSeekBar;

			m_positionColourArray = new Color[] { Blend(m_positionColour, colSeekBarHighlightTop, 80), 
													Blend(m_positionColour, colSeekBarHighlightTop, 90), 
													Blend(m_positionColour, colSeekBarHighlightTop, 30), 
													Blend(m_positionColour, colSeekBarHighlightTop, 0), 

													Blend(m_positionColour, colSeekBarHighlightBottom, 8), 
													Blend(m_positionColour, colSeekBarHighlightBottom, 15)};
			// GDI+ requires ColorBlend.Colors and Positions to have the same length, with
			// positions starting at 0 and ending at 1. Both arrays here have six entries.
			m_positionArray = new float[] { 0.0f, 0.15f, 0.4f, 0.65f, 0.8f, 1.0f };
			m_positionBlend = new ColorBlend();
			m_positionBlend.Colors = m_positionColourArray;
			m_positionBlend.Positions = m_positionArray;
		}

		/// <summary>
		/// Toggles both ToolTip components from the ShowTooltips option. ToolStrip items show their
		/// ToolTipText independently of any ToolTip component, so when tooltips are off each menu
		/// and context item's text is also blanked.
		/// </summary>
		void SortOutTooltips()
		{
			toolTip.Active = MooseForm.Options.ShowTooltips;
			toolTipTitle.Active = MooseForm.Options.ShowTooltips;

			if (!MooseForm.Options.ShowTooltips)
			{
				menuRefresh.ToolTipText = "";
				menuLoadPlaylist.ToolTipText = "";
				menuSavePlaylist.ToolTipText = "";
				menuRemoveAll.ToolTipText = "";
				menuRemoveSelected.ToolTipText = "";
				menuRemoveAllExcept.ToolTipText = "";
				menuRemoveAllBefore.ToolTipText = "";
				menuRemoveAllAfter.ToolTipText = "";
				menuLibrary.ToolTipText = "";
				menuOpenTree.ToolTipText = "";
				openCoverChooserToolStripMenuItem.ToolTipText = "";
				menuBiography.ToolTipText = "";
				menuAlbumReview.ToolTipText = "";
				menuTagger.ToolTipText = "";
				menuFolder.ToolTipText = "";
				menuBrowser.ToolTipText = "";
				menuOptions.ToolTipText = "";
				menuAbout.ToolTipText = "";
				contextRefresh.ToolTipText = "";
				contextRemoveAll.ToolTipText = "";
				contextRemoveSelected.ToolTipText = "";
				contextRemoveAllExcept.ToolTipText = "";
				contextRemoveAllBefore.ToolTipText = "";
				contextRemoveAllAfter.ToolTipText = "";
				contextSavePlaylist.ToolTipText = "";
				contextLoadPlaylist.ToolTipText = "";
			}
		}
		#endregion
		#region Standard Overrides
		/// <summary>
		/// Decides how much of the form to repaint after the playing info changes. A mode change
		/// repaints the playlist grid and the whole form. Static backgrounds repaint only the
		/// affected regions, and animated modes repaint the whole form.
		/// </summary>
		public void RefreshPlayingInfo(bool bUpdateCover, bool bModeChange)
		{
			if (bModeChange)
			{
				gvPlaylist.Invalidate();
				this.Invalidate();
			}
			else
			{
				// For the four static background modes a partial invalidate is enough. The other
				// modes redraw the whole background anyway.
				if
				(
					(BackgroundCycleMode == MooseOptions.BackgroundMode.Flat) ||
					(BackgroundCycleMode == MooseOptions.BackgroundMode.Graduated) ||
					(BackgroundCycleMode == MooseOptions.BackgroundMode.BitmapScaled) ||
					(BackgroundCycleMode == MooseOptions.BackgroundMode.BitmapTiled)
				)
				{
					// m_bLastRefreshPlayingInfoHadCover records whether the previous call showed
					// cover art. A change in either direction forces a full repaint, because the
					// text layout shifts.
					if (m_bLastRefreshPlayingInfoHadCover != DisplayCoverArt)
					{
						this.Invalidate();
					}
					if (DisplayCoverArt == false)
					{
						// Without cover art, a band across the full form width at the details
						// panel's height is repainted.
						this.Invalidate(new Rectangle(0, panelTrackDetails.Location.Y, this.Width, panelTrackDetails.Height));
						m_bLastRefreshPlayingInfoHadCover = false;
					}
					else
					{
						if (m_bLastRefreshPlayingInfoHadCover != DisplayCoverArt)
						{
							// In the first refresh after the cover appears, the invalidated band
							// starts 20 pixels left of the details panel and is widened by the
							// same amount.
							this.Invalidate(new Rectangle(panelTrackDetails.Location.X - 20, panelTrackDetails.Location.Y, panelTrackDetails.Size.Width + 20, panelTrackDetails.Height), false);
						}
						else
						{
							this.Invalidate(new Rectangle(panelTrackDetails.Location, panelTrackDetails.Size), false);
						}
						if (bUpdateCover)
						{
							// Inflate(8, 5) grows each side, so a 100x100 picture panel
							// invalidates a 116x110 area around it.
							Rectangle rectPicture = new Rectangle(panelPicture.Location, panelPicture.Size);
							rectPicture.Inflate(8, 5);
							this.Invalidate(rectPicture, false);
						}
						m_bLastRefreshPlayingInfoHadCover = true;
					}
				}
				else
				{
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Runs on the UI thread through RefreshVolume's Invoke. m_bValueChangedByServer is raised
		/// before the value is assigned, so anything reacting to the assignment sees the change
		/// marked as coming from the server.
		/// </summary>
		public void SetVolumeValue()
		{
			m_bValueChangedByServer = true;
			buttonVolume.Value = m_nVolumeValue;
			toolTip.SetToolTip(buttonVolume, "Volume");
		}
		/// <summary>
		/// Ignored while the user is dragging the volume control, so server updates do not move it
		/// under the mouse. The double is truncated toward zero (42.9 becomes 42). Invoke marshals
		/// the update to the UI thread, and any exception, such as the window handle not existing
		/// yet, is swallowed.
		/// </summary>
		public void RefreshVolume(double dVolume)
		{
			if (!buttonVolume.IsDragging())
			{
				try
				{
					m_nVolumeValue = (int)dVolume;
					this.Invoke(new MethodInvoker(SetVolumeValue));
				}
				catch
				{
				}
			}
		}
		#endregion // helper methods from NowPlayingForm

		#region Background cycling stuff
		/// <summary>
		/// System.Timers.Timer raises Elapsed on a pool thread. The timer is stopped for the whole
		/// handler and restarted at the end, so ticks cannot overlap. Resulting intervals: Crazy
		/// and Insane 100 ms, Normal and Pretty 500 ms, Bubbles 200 ms, Complex and every other
		/// mode 10 s, and 100 ms for any mode while a brief message shows.
		/// </summary>
		private void m_timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			m_timer.Stop();

			// While the window is being resized, every tick forces a full repaint.
			if (Sizing != SizingDirection.None)
			{
				this.Invalidate();
			}

			if
			(BackgroundCycleMode == MooseOptions.BackgroundMode.Normal ||
				BackgroundCycleMode == MooseOptions.BackgroundMode.Crazy ||
				BackgroundCycleMode == MooseOptions.BackgroundMode.Pretty ||
				BackgroundCycleMode == MooseOptions.BackgroundMode.Insane)
			{
				m_GraphicsUtils.UpdateBackgroundColours();
				if (BackgroundCycleMode == MooseOptions.BackgroundMode.Crazy || BackgroundCycleMode == MooseOptions.BackgroundMode.Insane)
				{
					m_timer.Interval = 100;
				}
				else
				{
					m_timer.Interval = 500;
				}
			}
			else if (BackgroundCycleMode == MooseOptions.BackgroundMode.Bubbles)
			{
				// Bubbles move on every tick. The 200 ms rate is only set when no brief message
				// shows, because that case is forced to 100 ms below.
				m_GraphicsUtils.UpdateComplexBackgroundMoving();
				if (!m_bShowingBriefly)
				{
					m_timer.Interval = 200;
				}
			}
			else if (BackgroundCycleMode == MooseOptions.BackgroundMode.Complex)
			{
				// The complex background is not regenerated while a brief message is on screen.
				if (!m_bShowingBriefly)
				{
					m_GraphicsUtils.UpdateComplexBackground();
					m_timer.Interval = 10000;
				}
			}
			else
			{
				m_timer.Interval = 10000;
			}
			// m_bShowingBriefly is set and cleared by DrawModeButtonPowerStatus during painting.
			// Here it only speeds up polling. The label text and position are refreshed until
			// ShowBrieflyExpire passes.
			if (m_bShowingBriefly)
			{
				m_timer.Interval = 100;
				if (m_ServerInfo.ShowBrieflyExpire > DateTime.Now)
				{
					UpdateButtonText();
					UpdateModeButtonPosition();
					this.Invalidate();
				}
			}
			m_timer.Start();
		}
		#endregion // Background cycling stuff

		#region Auto size track details
		/// <summary>
		/// Derives the info and label font sizes from the height of the track info rectangle. For
		/// example, a height of 200 gives a track size of (200-106)/6.75 ≈ 13.9, an artist/album
		/// size of 15.3 and a label size of 7.7, which is raised to 11. A height of 150 gives an
		/// artist/album size of 7.2, which is clamped to 13 and sets bReachedMinimum. When
		/// AutoSizeInfoHeight is off, bReachedMinimum is left as the caller passed it.
		/// </summary>
		public void CheckTrackDetailsTextFits(ref bool bReachedMinimum)
		{
			if (AutoSizeInfoHeight)
			{
				Rectangle rect = GetTrackInfoRect(true);

				float fTrackFontSize = (rect.Height - 106f) / (8f - 1.25f);	// rectangle is (nearly) 106 tall if its a really big font
				float fArtistAlbumFontSize = fTrackFontSize * 1.1f;
				float fLabelFontSize = fTrackFontSize / 1.8f;

				// Reset before the clamps, so only the artist/album floor reports true.
				bReachedMinimum = false;

				if (fLabelFontSize < 11) fLabelFontSize = 11;
				if (fArtistAlbumFontSize < 13)
				{
					fArtistAlbumFontSize = 13; // going any lower just doesnt look right
					bReachedMinimum = true;
				}
				// FontInfoSize receives the artist/album figure. Sizes are pushed and the panel
				// invalidated only when a value differs, so repeated calls at an unchanged height
				// cause no repaint.
				if (fArtistAlbumFontSize != FontInfoSize || fLabelFontSize != FontLabelSize)
				{
					FontInfoSize = fArtistAlbumFontSize;
					FontLabelSize = fLabelFontSize;

					panelTrackDetails.Invalidate();
				}
			}
		}
		#endregion

		#region Properties
		#region Background Style
		/// <summary>
		/// Reports Flat until m_GraphicsUtils exists, so code that runs before it is created gets a
		/// defined mode. The setter needs m_GraphicsUtils to be non-null.
		/// </summary>
		public MooseOptions.BackgroundMode BackgroundCycleMode
		{
			get
			{
				if (m_GraphicsUtils != null)
				{
					return m_GraphicsUtils.BackgroundCycleMode;
				}
				else
				{
					return MooseOptions.BackgroundMode.Flat;
				}
			}
			set
			{
				m_GraphicsUtils.BackgroundCycleMode = value;
				this.Invalidate();
			}
		}
		/// <summary>
		/// With auto display on, cover art is suppressed when there is no image, or when the image
		/// has alpha and its source is neither a web address nor marked external. When
		/// m_bDisplayCoverArt is false, nothing else is checked.
		/// </summary>
		public bool DisplayCoverArt
		{
			get
			{
				if (m_bDisplayCoverArt == false)
				{
					return false;
				}
				if (AutoDisplayCoverArt == true)
				{
					if (m_imgCover == null)
					{
						return false;
					}
					if (m_GraphicsUtils.ImageHasAlpha(m_imgCover) && AllowBitmapToBeDisplayed(m_sImageSource) == false)
					{
						return false;
					}
				}
				return m_bDisplayCoverArt;
			}
			set
			{
				m_bDisplayCoverArt = value;
				this.Invalidate();
			}
		}
		bool AllowBitmapToBeDisplayed(String sImageSource)
		{
			if (String.IsNullOrEmpty(sImageSource))
			{
				return false;
			}
			if (sImageSource.StartsWith("http"))
			{
				return true;
			}
			if (sImageSource.StartsWith("External"))
			{
				return true;
			}
			return false;
		}
		public bool AutoDisplayCoverArt
		{
			get
			{
				return m_bAutoDisplayCoverArt;
			}
			set
			{
				m_bAutoDisplayCoverArt = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Write-only; the value lives in m_GraphicsUtils, and the form is invalidated to redraw
		/// the highlight.
		/// </summary>
		public bool DisplayBackgroundHighlight
		{
			set
			{
				m_GraphicsUtils.DisplayBackgroundHighlight = value;
				this.Invalidate();
			}
		}
		public bool CoverArtAmazon
		{
			get
			{
				return m_bCoverArtAmazon;
			}
			set
			{
				m_bCoverArtAmazon = value;
				this.Invalidate();
			}
		}
		public String BackgroundBitmapPath
		{
			set
			{
				m_GraphicsUtils.BackgroundBitmapPath = value;
				this.Invalidate();
			}
		}
		#endregion
		#region Sizing Style
		/// <summary>
		/// Unlike the background properties, this setter does not invalidate; the new value only
		/// applies when something else triggers a layout or repaint.
		/// </summary>
		public bool PlaylistSimple
		{
			get { return m_bPlaylistSimple; }
			set
			{
				m_bPlaylistSimple = value;
			}
		}
		#endregion
		
		#region Track Details Font
		public bool TextOutline
		{
			get
			{
				return m_GraphicsUtils.TextOutline;
			}
			set
			{
				m_GraphicsUtils.TextOutline = value;
			}
		}
		/// <summary>
		/// Kept both here and on m_GraphicsUtils. The local copy decides in
		/// DrawPlayingTrackDetailsText whether long text gets ellipsis trimming.
		/// </summary>
		public bool AutoSizeInfo
		{
			get
			{
				return m_bAutoSizeInfo;
			}
			set
			{
				m_bAutoSizeInfo = value;
				m_GraphicsUtils.AutoSizeInfo = value;
			}
		}

		public bool AutoSizeInfoHeight
		{
			get
			{
				return m_bAutoSizeInfoHeight;
			}
			set
			{
				m_bAutoSizeInfoHeight = value;
			}
		}


		public bool AutoSizePlaylist
		{
			get
			{
				return m_bAutoSizePlaylist;
			}
			set
			{
				m_bAutoSizePlaylist = value;
			}
		}

		/// <summary>
		/// Disposes the previous family before building the new one. An invalid name falls back to
		/// GenericSansSerif and is logged, as on load.
		/// </summary>
		public String FontInfo
		{
			get
			{
				return m_sFontInfo;
			}
			set
			{
				m_sFontInfo = value;
				if (m_fontFamily != null) m_fontFamily.Dispose();
				try
				{
					m_fontFamily = new System.Drawing.FontFamily(FontInfo);
				}
				catch
				{
					m_fontFamily = System.Drawing.FontFamily.GenericSansSerif;
					MooseOptions.AddToLog("EXCEPTION: " + FontInfo + " not a valid font - defaulting to GenericSansSerif");
				}
			}
		}
		/// <summary>
		/// Mirrored onto m_GraphicsUtils, which draws the strings; CheckTrackDetailsTextFits writes
		/// it here.
		/// </summary>
		public float FontInfoSize
		{
			get
			{
				return m_nFontInfoSize;
			}
			set
			{
				m_nFontInfoSize = value;
				m_GraphicsUtils.FontInfoSize = value;
			}
		}
		public float FontLabelSize
		{
			get
			{
				return m_nFontLabelSize;
			}
			set
			{
				m_nFontLabelSize = value;
				m_GraphicsUtils.FontLabelSize = value;
			}
		}
		public bool DisableScreensavers
		{
			get
			{
				return m_bDisableScreensavers;
			}
			set
			{
				m_bDisableScreensavers = value;
			}
		}
		public int RenderQualityNP
		{
			get
			{
				return m_nRenderQualityNP;
			}
			set
			{
				m_nRenderQualityNP = value;
			}
		}
		public int RenderQualityCA
		{
			get
			{
				return m_nRenderQualityCA;
			}
			set
			{
				m_nRenderQualityCA = value;
			}
		}
		#endregion
		#region Playlist Font
		/// <summary>
		/// The grid font is rebuilt only when its size differs. The size is cast to int, so 9.5 is
		/// built as 9. If GetFont throws, the grid keeps its old font.
		/// </summary>
		public float FontPlaylistSize
		{
			get
			{
				return m_fFontPlaylistSize;
			}
			set
			{
				m_fFontPlaylistSize = value;
				if (gvPlaylist.Font.Size != m_fFontPlaylistSize)
				{
					try
					{
						gvPlaylist.Font = GetFont(FontPlaylist, (int)FontPlaylistSize, FontStyle.Regular);
					}
					catch { }
				}
			}
		}
		/// <summary>
		/// Rebuilt only when the grid's font name differs, using the current FontPlaylistSize.
		/// Setting the name before the size therefore builds the font at the old size first.
		/// </summary>
		public String FontPlaylist
		{
			get
			{
				return m_sFontPlaylist;
			}
			set
			{
				m_sFontPlaylist = value;
				if (gvPlaylist.Font.Name != m_sFontPlaylist)
				{
					try
					{
						gvPlaylist.Font = GetFont(FontPlaylist, (int)FontPlaylistSize, FontStyle.Regular);
					}
					catch { }
				}
			}
		}
		#endregion
		#region Button Font
		public String FontLabel
		{
			get
			{
				return m_sFontLabel;
			}
			set
			{
				m_sFontLabel = value;
				if (m_fontFamilyLabel != null) m_fontFamilyLabel.Dispose();
				try
				{
					m_fontFamilyLabel = new System.Drawing.FontFamily(FontLabel);
				}
				catch
				{
					m_fontFamilyLabel = System.Drawing.FontFamily.GenericSansSerif;
					MooseOptions.AddToLog("EXCEPTION: " + FontLabel + " not a valid font - defaulting to GenericSansSerif");
				}
			}
		}
		/// <summary>
		/// Computed, not stored: 5 pixels above the play button, or 5 pixels above the client
		/// bottom in party mode. Assignments are ignored.
		/// </summary>
		public int ButtonPlinthTop
		{
			get
			{
				int nMargin = 5;
				if (PartyMode)
				{
					return ClientRectangle.Height - nMargin;
				}
				return buttonPlay3.Location.Y - nMargin;
			}
			set { }
		}
		/// <summary>
		/// Fills a translucent band behind the buttons using the background colour.
		/// </summary>
		private void DrawButtonPlinth(Graphics g)
		{
			int nButtonPlinthTop = ButtonPlinthTop;
			int alpha = 160;

			if (alpha == 0)
			{
				SolidBrush brushFlat = new SolidBrush(BackgroundColour);
				Rectangle rect = new Rectangle(
						this.ClientRectangle.Left,
						nButtonPlinthTop,
						this.ClientRectangle.Width,
						this.ClientRectangle.Y + (this.ClientRectangle.Height - nButtonPlinthTop)
					);
				g.FillRectangle(brushFlat, rect);
				brushFlat.Color = Color.FromArgb(150, BackgroundColour);
				rect = new Rectangle(
						this.ClientRectangle.Left,
						nButtonPlinthTop - 1,
						this.ClientRectangle.Width,
						1
					);
				g.FillRectangle(brushFlat, rect);
				brushFlat.Color = Color.FromArgb(100, BackgroundColour);
				rect = new Rectangle(
						this.ClientRectangle.Left,
						nButtonPlinthTop - 2,
						this.ClientRectangle.Width,
						1
					);
				g.FillRectangle(brushFlat, rect);
				brushFlat.Dispose();
				return;
			}
			// The band starts two pixels above ButtonPlinthTop and runs to the bottom of the
			// client area at alpha 160 of 255. With ClientRectangle (0,0,w,400) and a top of 350,
			// the fill starts at 348 and is 52 pixels tall.
			nButtonPlinthTop -= 2;
			SolidBrush brushButtonPlinth = new SolidBrush(Color.FromArgb(alpha, BackgroundColour));
			Rectangle rectButtonPlinth = new Rectangle(
					this.ClientRectangle.Left,
					nButtonPlinthTop,
					this.ClientRectangle.Width,
					this.ClientRectangle.Y + (this.ClientRectangle.Height - nButtonPlinthTop)
				);
			g.FillRectangle(brushButtonPlinth, rectButtonPlinth);
			brushButtonPlinth.Dispose();
		}
		/// <summary>
		/// A flat background never gets a plinth, even when one is enabled. Other modes follow
		/// m_bDrawButtonPlinth.
		/// </summary>
		public bool ButtonPlinth
		{
			get
			{
				if (m_bDrawButtonPlinth == true && BackgroundCycleMode == MooseOptions.BackgroundMode.Flat)
				{
					return false;
				}
				return m_bDrawButtonPlinth;
			}
			set
			{
				m_bDrawButtonPlinth = value;
			}
		}
		#endregion // Button Font
		#endregion
		#region OnScreen functions and utilities
		/// <summary>
		/// Paint order is background, plinth, gripper and then text, so each layer draws over the
		/// previous one. Paint is skipped while the form is hidden or has zero client width, and
		/// any exception is swallowed so a failed paint does not propagate out of the paint
		/// handler.
		/// </summary>
		void DrawOnScreen(PaintEventArgs e)
		{
			try
			{
				if (!this.Visible) return;
				if (this.ClientRectangle.Width == 0) return;

				Rectangle rectBackground = GetBackgroundRect();

				Graphics g = e.Graphics;
				// Any RenderQualityNP above 0 also switches on high-quality smoothing after the
				// helper's own settings are applied.
				GraphicsUtils.ApplyRenderQuality(g, RenderQualityNP);
				if (RenderQualityNP > 0)
				{
					g.SmoothingMode = SmoothingMode.HighQuality;
				}

				if (g != null)
				{
					m_GraphicsUtils.DrawBackground(g, rectBackground, e);

					if (ButtonPlinth)
					{
						DrawButtonPlinth(g);
					}

					if (this.WindowState != FormWindowState.Maximized)
					{
						GraphicsUtils.DrawGripper(g, GetClientRectangle());
					}

					DrawText3(g);
				}
			}
			catch
			{
			}
		}


		// http://msdn.microsoft.com/msdnmag/issues/03/09/GDIPlus/default.aspx
		static Color Blend(Color SColor, Color DColor, int Percentage)
		{
			// Interpolates each channel linearly with integer division, and the result is opaque.
			// S=(100,50,0), D=(200,250,100) at 30 gives (130,110,30). Percentage must stay within
			// 0..100, because values outside can push a channel beyond 0..255, which
			// Color.FromArgb rejects.
			int red = SColor.R + (DColor.R - SColor.R) * Percentage / 100;
			int green = SColor.G + (DColor.G - SColor.G) * Percentage / 100;
			int blue = SColor.B + (DColor.B - SColor.B) * Percentage / 100;
			return Color.FromArgb(red, green, blue);
		}

		/// <summary>
		/// Checks to see the power state of the player, to update the 'mode' label with something more interesting than just Play/Stop
		/// OR returns whether or not anything is playing, so that drawing of tracks etc doesnt occur if we are not playing
		/// </summary>
		public bool DrawModeButtonPowerStatus(Graphics g)
		{
			// "?" returns false and leaves the mode label untouched. Any value other than "?", "0"
			// or "" returns true, meaning track drawing may go ahead.
			String sPower = m_PlayerInfo.GetPower();
			if (sPower == "?")
			{
				return false;
			}
			// "0" means the player is off, and "" means no player has reported yet. Both update
			// the mode label and return false.
			if (sPower == "0" || sPower == "")
			{
				Color col;
				if (m_ServerInfo.Rescanning == "1")
				{
					col = m_colModeButtonScanning;
				}
				else
				{
					col = m_colModeUnpowered;
				}
				String sState = "Awaiting Server Response";
				// if power is "" then we havent yet heard from the player, so there must be none in our playerlist
				if (sPower.Length == 0)
				{
					String sVersion = m_ServerInfo.Version;
					if (sVersion != null && sVersion != "")
					{
						sState = "Connected to Server (" + sVersion + ")  -  Awaiting Player";
					}
				}
				else
				{
					sState = "Player Off";
				}
				// A rescan overrides the player state text, and the server's rescan details
				// override the generic wording when present.
				if (m_ServerInfo.Rescanning == "1")
				{
					sState = "Server Rescanning";
					if (m_ServerInfo.RescanningDetails.Length > 0)
					{
						sState = m_ServerInfo.RescanningDetails;
					}
				}

				// A current brief message overrides every other state. m_bShowingBriefly is what
				// switches the timer handler to 100 ms polling, and the flag is cleared here once
				// the message expires or is empty.
				bool bShowBriefly = m_ServerInfo.ShowBrieflyExpire >= DateTime.Now;
				if (bShowBriefly == true && String.IsNullOrEmpty(m_ServerInfo.ShowBrieflyText) == false)
				{
					sState = m_ServerInfo.ShowBrieflyText;
					m_bShowingBriefly = true;
				}
				else
				{
					m_bShowingBriefly = false;
				}


				UpdateModeButtonText(sState, true, col);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Clips drawing to the track info rectangle and draws the title, artist and album plus
		/// their labels. It returns false when all three texts are null, or when artist and album
		/// are empty and there is no secondary text. When artist and album are both empty, the
		/// secondary text goes in the artist slot with a "Playing" label.
		/// </summary>
		bool DrawPlayingTrackDetailsText(Graphics g)
		{
			g.SetClip(GetTrackInfoRect(true));

			int n = (int)m_nFontInfoSize;
			Font f = GetFont(m_fontFamily.Name, n, FontStyle.Bold);

			m_drawFormat.Alignment = StringAlignment.Near;
			// When auto-size is on, trimming is left as already set on the shared format.
			if (AutoSizeInfo == false) m_drawFormat.Trimming = StringTrimming.EllipsisCharacter;

			String sTrack = m_PlayerInfo.GetTrackDisplayableText();
			String sArtist = m_PlayerInfo.GetArtistDisplayableText();
			String sAlbum = m_PlayerInfo.GetAlbumDisplayableText(true);
			if (sTrack == null && sArtist == null && sAlbum == null)
			{
				return false;
			}
			Rectangle rectTrack = GetTrackDetailsRect();
			Rectangle rectArtist = GetArtistRect();
			Rectangle rectAlbum = GetAlbumRect();

			m_drawFormat.LineAlignment = StringAlignment.Center;
			m_GraphicsUtils.DrawStringToWindow(g, f, rectTrack, m_drawFormat, sTrack, true);

			bool bSpecialCase = false;

			if (String.IsNullOrEmpty(sArtist) == true && String.IsNullOrEmpty(sAlbum) == true)
			{
				String sSecondary = m_PlayerInfo.GetSecondaryDisplayableText();
				if (String.IsNullOrEmpty(sSecondary) == false)
				{
					m_drawFormat.LineAlignment = StringAlignment.Near;
					m_GraphicsUtils.DrawStringToWindow(g, f, rectArtist, m_drawFormat, sSecondary, true);
					n = (int)m_nFontLabelSize;
					f = GetFont(m_fontFamilyLabel.Name, n, FontStyle.Regular);
					m_GraphicsUtils.DrawStringToWindow(g, f, GetArtistLabelRect(), m_drawFormat, "Playing", false);
					bSpecialCase = true;
				}
			}
			else
			{
				if (String.IsNullOrEmpty(sAlbum))
				{
					// The album slot falls back to the secondary text, and the "Album" label is
					// then drawn if that text is non-empty.
					sAlbum = m_PlayerInfo.GetSecondaryDisplayableText();
				}
				// When the album shares the artist's line, it is right-aligned in its rectangle so
				// the two do not overlap from the same edge.
				if (ShowAlbumOnSameLineAsArtist())
				{
					m_drawFormat.Alignment = StringAlignment.Far;
				}
				else
				{
					m_drawFormat.Alignment = StringAlignment.Near;
				}
				m_GraphicsUtils.DrawStringToWindow(g, f, rectAlbum, m_drawFormat, sAlbum, true);

				// NoWrap stays on the shared format after this call, for every later draw that
				// uses it.
				m_drawFormat.FormatFlags = StringFormatFlags.NoWrap;
				m_drawFormat.Alignment = StringAlignment.Near;
				m_GraphicsUtils.DrawStringToWindow(g, f, rectArtist, m_drawFormat, sArtist, true);

				bSpecialCase = true;
			}

			if (bSpecialCase == true)
			{
				n = (int)m_nFontLabelSize;
				f = GetFont(m_fontFamilyLabel.Name, n, FontStyle.Regular);
				if (String.IsNullOrEmpty(sTrack) == false)
				{
					String sIndex = m_PlayerInfo.GetTrackIndexDisplayableText();
					m_GraphicsUtils.DrawStringToWindow(g, f, GetTrackLabelRect(), m_drawFormat, sIndex, false);
				}
				if (String.IsNullOrEmpty(sArtist) == false)
				{
					m_GraphicsUtils.DrawStringToWindow(g, f, GetArtistLabelRect(), m_drawFormat, "Artist", false);
				}
				if (String.IsNullOrEmpty(sAlbum) == false)
				{
					if (ShowAlbumOnSameLineAsArtist())
					{
						m_drawFormat.Alignment = StringAlignment.Far;
						m_GraphicsUtils.DrawStringToWindow(g, f, GetAlbumLabelRect(), m_drawFormat, "Album", false);
						m_drawFormat.Alignment = StringAlignment.Near;
					}
					else
					{
						m_GraphicsUtils.DrawStringToWindow(g, f, GetAlbumLabelRect(), m_drawFormat, "Album", false);
					}
				}
				DrawBitrate(g);
				DrawPlayingTrackTimeNumerics(g);
				// Stars are only drawn when the info area is wider than 250 pixels.
				if (GetTrackInfoRect(false).Width > 250)
				{
					DrawTrackRating(g);
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Draws five stars right to left from the right edge of the rating rectangle. Star i is
		/// full when i is at most the rating and the rating is nonzero. With a rating of 3, the two
		/// rightmost stars are empty and the three leftmost are full. A rating of 0 gives five
		/// empty stars and anything above 5 gives five full. Negative ratings draw nothing.
		/// </summary>
		private void DrawTrackRating(Graphics g)
		{
			int nRating = this.PlayerInfo.PlayingRating;
			if (nRating == -1)
			{
				return;
			}
			try
			{
				if (nRating > -1)
				{
					Rectangle rectTrackRating = GetTrackRatingRect();
					System.Reflection.Assembly ass = System.Reflection.Assembly.GetAssembly(this.GetType());
					// Both star images are loaded from embedded resources on every paint and
					// disposed at the end of the loop.
					Bitmap bitmapStarFull = new Bitmap(ass.GetManifestResourceStream("Moose.icons.star3a12.png"));
					Bitmap bitmapStarEmpty = new Bitmap(ass.GetManifestResourceStream("Moose.icons.star3b12.png"));
					int i;
					int nStarIndex;
					int nX = rectTrackRating.Location.X + rectTrackRating.Width - bitmapStarFull.Width;
					Rectangle rect;
					for (i = 5; i > 0; i--)
					{
						nStarIndex = 0;
						if (i > nRating)
						{
							nStarIndex = 1;
						}
						if (nRating == 0)
						{
							nStarIndex = 1;
						}
						rect = new Rectangle(nX, rectTrackRating.Location.Y, bitmapStarFull.Width, bitmapStarFull.Height);
						if (nStarIndex == 0)
						{
							g.DrawImage(bitmapStarFull, rect);
						}
						else
						{
							g.DrawImage(bitmapStarEmpty, rect);
						}
						nX -= bitmapStarFull.Width;
					}
					bitmapStarFull.Dispose();
					bitmapStarEmpty.Dispose();
				}
			}
			catch
			{
				MooseOptions.AddToLog("EXCEPTION: Drawing track rating info");
			}
		}
		/// <summary>
		/// Draws nothing for an empty bitrate text. It uses the shared format's current alignment,
		/// which the details method leaves at Near before calling it.
		/// </summary>
		private void DrawBitrate(Graphics g)
		{
			String sText = m_PlayerInfo.GetBitrateDisplayableText();
			try
			{
				if (String.IsNullOrEmpty(sText) == false)
				{
					Font f = GetFont(m_fontFamilyLabel.Name, (int)m_nFontLabelSize, FontStyle.Regular);
					Rectangle rect = GetBitrateRect();
					m_GraphicsUtils.DrawStringToWindow(g, f, rect, m_drawFormat, sText, false);
				}
			}
			catch
			{
				MooseOptions.AddToLog("EXCEPTION: Drawing bitrate info");
			}
		}
		/// <summary>
		/// Sets Far alignment to right-align the time, and leaves it set;
		/// DrawPlayingTrackDetailsText resets alignment to Near at the start of the next paint.
		/// Failures are logged with the text that failed.
		/// </summary>
		private void DrawPlayingTrackTimeNumerics(Graphics g)
		{
			String sText = m_PlayerInfo.GetTimeDisplayableText();
			try
			{
				Font f = GetFont(m_fontFamilyLabel.Name, (int)m_nFontLabelSize, FontStyle.Regular);
				Rectangle rect = GetTimeTotalRect();
				m_drawFormat.Alignment = StringAlignment.Far;
				m_GraphicsUtils.DrawStringToWindow(g, f, rect, m_drawFormat, sText, false);
			}
			catch (Exception ex)
			{
				MooseOptions.AddToLog("EXCEPTION: Drawing time (" + sText + ") " + ex.Message);
			}
		}
		void DrawInfoButtons(Graphics g)
		{
			UpdateButtonText();
		}

		/// <summary>
		/// Colour and text are only assigned when they differ from the label's current values;
		/// ForeColor is reassigned on every call. bLarge is stored for UpdateModeButtonPosition,
		/// which caps the label's width when it is false.
		/// </summary>
		void UpdateModeButtonText(String sText, bool bLarge, Color col)
		{
			if (labelMode.ColorBase != col)
			{
				labelMode.ColorBase = col;
			}
			labelMode.ForeColor = MooseForm.Options.ForeColor;
			if (labelMode.Text != sText)
			{
				labelMode.Text = sText;
			}

			m_bLargeModeButton = bLarge;
		}
		/// <summary>
		/// Fits the mode label between the left button group and the right controls. nEnd holds a
		/// width, not an edge. With the library button at X 100, width 90 and a margin of 10, the
		/// start is 200; with the power button at 600 the width is 600-200-10 = 390, capped at
		/// m_nModeButtonMinWidth for a small label.
		/// </summary>
		void UpdateModeButtonPosition()
		{
			int nStart;
			int nEnd;

			nStart = buttonLibrary2.Location.X + buttonLibrary2.Width + m_nModeButtonMargin;
			if (labelStrength.Visible || buttonShuffle.Visible)
			{
				nStart = labelStrength.Location.X + labelStrength.Width + m_nModeButtonMargin;
			}
			nEnd = buttonPower3.Location.X - nStart - m_nModeButtonMargin;
			if (labelVolume.Visible || buttonVolume.Visible)
			{
				nEnd = labelVolume.Location.X - nStart - m_nModeButtonMargin;
			}

			// A negative width means the neighbours overlap, so the label is hidden. It is
			// re-shown on a later call only outside party mode.
			if (nEnd >= 0)
			{
				if (!m_bLargeModeButton)
				{
					if (nEnd > m_nModeButtonMinWidth)
					{
						nEnd = m_nModeButtonMinWidth;
					}
				}
				if (labelMode.Location.X != nStart || labelMode.Width != nEnd)
				{
					labelMode.SetBounds(nStart, labelMode.Location.Y, nEnd, labelMode.Height);
				}
				if (labelMode.Visible == false && !PartyMode)
				{
					labelMode.Visible = true;
				}
			}
			else
			{
				if (labelMode.Visible)
				{
					labelMode.Visible = false;
				}
			}
		}
		#endregion // OnScreen functions and utilities
	}	// end of class
}	// end of namespace
