/*
 * Drawing, layout and input handling for the now-playing window, all driven by the shared
 * m_PlayerInfo and m_ServerInfo state. Paint work reads that state to draw the mode text, the time
 * bar, cover art, the playlist frame and track details. Mouse and button handlers turn clicks into
 * text commands that SendMooseCommand raises through FireEvent, and some handlers also update
 * m_PlayerInfo straight away. The cover image is cached in m_imgCover, keyed by
 * m_sPlayingCoverPath and m_sPlayingCoverTrack. Resize and power changes decide which controls are
 * visible, based on form height and on whether each control fits left of labelVolume.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Moose
{
	public partial class NowPlayingForm : MooseBaseForm
	{
		#region Drawing

		/// <summary>
		/// Picks the mode button text by priority: a live server briefly message first, then server
		/// rescanning, then the player mode. If the mode is not Play, Stop or Pause and no server
		/// state applies, the mode button is left as it was. It then refreshes the repeat and
		/// shuffle buttons and the strength label.
		/// </summary>
		public void UpdateButtonText()
		{
			string sMode = m_PlayerInfo.GetMode();
			if ((sMode != null) && (sMode.Length > 0))
			{
				// Upper-cases only the first character so a mode like "pause" becomes "Pause" and
				// matches the comparisons below. The rest of the string is kept, so "PLAY" stays
				// "PLAY" and matches none of them.
				sMode = sMode.Substring(0, 1).ToUpper() + sMode.Substring(1);
			}

			// A briefly message counts while its expiry is now or later. An empty or null text
			// cancels it even before it expires.
			bool bShowingServerBrieflyMessage = m_ServerInfo.ShowBrieflyExpire >= DateTime.Now;
			if (bShowingServerBrieflyMessage && (String.IsNullOrEmpty(m_ServerInfo.ShowBrieflyText)))
				bShowingServerBrieflyMessage = false;

			m_bShowingBriefly = bShowingServerBrieflyMessage;

			if (bShowingServerBrieflyMessage)
			{
				UpdateModeButtonText(m_ServerInfo.ShowBrieflyText, true, m_colModeButtonBriefly);
			}
			else if (m_ServerInfo.Rescanning == "1")
			{
				string sTextToShow = "Server Rescanning";
				// RescanningDetails is read through .Length, so it must be non-null here. An empty
				// value keeps the default "Server Rescanning" text.
				if (m_ServerInfo.RescanningDetails.Length > 0)
				{
					sTextToShow = m_ServerInfo.RescanningDetails;
				}

				UpdateModeButtonText(sTextToShow, true, m_colModeButtonScanning);
			}
			else if (sMode == "Play")
			{
				string sPlaylist = m_PlayerInfo.GetPlaylistName();
				if (!String.IsNullOrEmpty(sPlaylist))
				{
					UpdateModeButtonText("Playing " + sPlaylist, false, m_colModeButtonPlaying);
				}
				else
				{
					UpdateModeButtonText("Playing", false, m_colModeButtonPlaying);
				}
			}
			else if (sMode == "Stop")
			{
				UpdateModeButtonText("Stopped", false, m_colModeButtonStopped);
			}
			else if (sMode == "Pause")
			{
				UpdateModeButtonText("Paused", false, m_colModeButtonPaused);
			}

			string sRepeat = m_PlayerInfo.GetRepeat();
			// The text is assigned only when it differs from what the button already shows.
			if (buttonRepeat.Text != sRepeat)
			{
				buttonRepeat.Text = sRepeat;
			}

			int repvalue = m_PlayerInfo.GetRepeatValue();
			// Repeat icons are offset by 3 in the button's image index, so repeat value 0 gives
			// index 3 and 1 gives index 4. Shuffle, below, uses its value directly.
			buttonRepeat.ImageIndex = repvalue + 3;

			string sShuffle = m_PlayerInfo.GetShuffle();
			if (buttonShuffle.Text != sShuffle)
			{
				buttonShuffle.Text = sShuffle;
			}
			int shufvalue = m_PlayerInfo.GetShuffleValue();
			buttonShuffle.ImageIndex = shufvalue;

			// While a playlist build progress string is set, the strength label shows it and its
			// tooltip says so. Once the string is empty, the tooltip goes back to signal strength
			// and the label shows strength again.
			if (m_sPlaylistBuildProgress != "")
			{
				labelStrength.Text = m_sPlaylistBuildProgress;
				toolTip.SetToolTip(labelStrength, "Playlist Build Progress");
			}
			else
			{
				string strengthTooltip = toolTip.GetToolTip(labelStrength);
				if (strengthTooltip != "Wireless Signal Strength")
				{
					toolTip.SetToolTip(labelStrength, "Wireless Signal Strength");
				}
				// A strength of 0 or less is shown as "Wired". A strength of 73, for example,
				// shows as "73%".
				if (m_PlayerInfo.GetStrength() > 0)
				{
					string sStrength = String.Format(m_PlayerInfo.GetStrength() + "%");
					if (labelStrength.Text != sStrength)
					{
						labelStrength.Text = sStrength;
					}
				}
				else
				{
					string sWired = "Wired";
					if (labelStrength.Text != sWired)
						labelStrength.Text = sWired;
				}
			}
		}

		/// <summary>
		/// Fills the played part of the time rectangle with the position gradient, scaled by time
		/// over duration. The rest of the bar gets a translucent overlay, and a rounded outline
		/// goes around the whole bar. Example: width 200, time 30, duration 120 gives value 50, so
		/// the fill covers pixels 0–50 and the overlay covers 50–200.
		/// </summary>
		private void DrawTimebar(Graphics g)
		{
			// From top of time slider
			// to position of slider's value.
			// Then another slider (remaining time), which is just the darkness scrim
			try
			{
				Rectangle timeb = GetTimeRect();
				int value = 0; // position from left side of slider
				// A duration of 0 or less leaves value at 0, which avoids dividing by zero and
				// makes the whole bar overlay.
				if (m_PlayerInfo.GetDuration() > 0)
					value = (int)((float)timeb.Width * m_PlayerInfo.GetTime() / m_PlayerInfo.GetDuration());

				// Skipped at zero width, because a LinearGradientBrush cannot be built on a
				// rectangle with no width.
				if (value > 0)
				{
					Rectangle position = GetTimeRect();
					position.Width = value;
					LinearGradientBrush positionBrush = new LinearGradientBrush(position, m_positionColour, Blend(m_positionColour, m_positionColour, 10), LinearGradientMode.Vertical);
					positionBrush.InterpolationColors = m_positionBlend;
					g.FillRectangle(positionBrush, position);
					positionBrush.Dispose();
				}

				// Remaining time...
				timeb.X += value;
				// Shrinking the width by the same amount the X moved keeps the remaining
				// rectangle's right edge on the bar's right edge.
				timeb.Width -= value;

				Rectangle remainingRect = GetTimeRect();
				remainingRect.Width *= 4;
				// The overlay is the top and bottom seek-bar colours from the options, at alpha
				// 128 and alpha 80. The brush is laid out on the full bar rather than on the
				// remaining part, so the shade at a given height does not change as playback
				// moves.
				LinearGradientBrush greyscaleBrush = new LinearGradientBrush(remainingRect, Color.FromArgb(128, MooseForm.Options.ColourSeekBarBackTop), Color.FromArgb(80, MooseForm.Options.ColourSeekBarBackBottom), LinearGradientMode.Vertical);
				g.FillRectangle(greyscaleBrush, timeb);

				// Clean up.
				greyscaleBrush.Dispose();
			}
			catch (Exception)
			{
			}

			// An outline around the whole lot.
			{
				// Drawn outside the try, so the outline still appears if filling the bar throws.
				Rectangle r = GetTimeRect();
				System.Drawing.Drawing2D.GraphicsPath path2 = GraphicsUtils.GetRoundedRect(r, 6);
				g.DrawPath(m_penRect, path2);
			}
		}

		private void DrawArtwork(Graphics g)
		{
			// Nothing is drawn without a cached image, when DisplayCoverArt is off, or when the
			// cover mode is None. The image is drawn in panelPicture's bounds, using form
			// coordinates.
			if ((m_imgCover != null) && DisplayCoverArt)
			{
				Rectangle pictureRectanglePlacement = new Rectangle(panelPicture.Location, panelPicture.Size);
				MooseOptions.CoverMode coverMode = MooseForm.Options.CoverDrawMode;

				switch (coverMode)
				{
					case MooseOptions.CoverMode.None:
						return;

					case MooseOptions.CoverMode.Normal:
						m_GraphicsUtils.DrawCoverImage(g, pictureRectanglePlacement, m_imgCover, GraphicsUtils.CoverImageStyle.RoundedOutline, 6);
						break;

					case MooseOptions.CoverMode.Reflection:
						m_GraphicsUtils.DrawCoverImage(g, pictureRectanglePlacement, m_imgCover, GraphicsUtils.CoverImageStyle.RoundedOutline | GraphicsUtils.CoverImageStyle.Reflection, 6);
						break;
				}
			}
		}

		private void DrawPlaylistSurround(Graphics g)
		{
			// The frame is 2 pixels larger on every side, minus 1 on width and height. A grid at
			// (10,20) sized 300x100 gives a frame at (8,18) sized 303x103.
			Rectangle gv = new Rectangle(gvPlaylist.Location, gvPlaylist.Size);
			gv.Inflate(new Size(2, 2));
			gv.Height -= 1;
			gv.Width -= 1;

			// Frame height above 10 means the grid is more than 7 pixels tall, so a collapsed
			// playlist gets no frame.
			if (gv.Height > 10)
			{
				m_GraphicsUtils.DrawBigRoundedRect(g, gv);
			}
		}

		private void DrawPlayingTrackDetailsBackground(Graphics g)
		{
			Rectangle box = GetTrackInfoRect(false);
			m_GraphicsUtils.DrawBigRoundedRect(g, box);
		}

		/// <summary>
		/// Returns false when nothing was drawn, because the box is outside the repaint clip or 40
		/// pixels wide or less. Otherwise it returns the result of drawing the text. DrawText3
		/// draws the time bar only when this returns true.
		/// </summary>
		private bool DrawPlayingTrackDetails(Graphics g)
		{
			// Draw the box to text the track stuff
			Rectangle box = GetTrackInfoRect(false);
			if (box.IntersectsWith(GraphicsUtils.GetClipRect(g)) == false)
				return false;
			if (box.Width <= 40)
				return false;

			DrawPlayingTrackDetailsBackground(g);

			return DrawPlayingTrackDetailsText(g); // the real meat n bones
		}

		/// <summary>
		/// Full paint pass, in this order: playlist frame, then a power check that returns early
		/// when power is off, then track details with the clip restored, then the info buttons if
		/// they are in the clip, then play/pause visibility, then the time bar, then artwork.
		/// </summary>
		public void DrawText3(Graphics g)
		{
			// Setting this to true outlines the label and value rectangles, to help check layout.
			bool bShowDebugBoxes = false;      // DEBUG!!

			if (bShowDebugBoxes)
			{
				g.DrawRectangle(Pens.Black, GetTrackLabelRect());
				g.DrawRectangle(Pens.Black, GetTrackDetailsRect());
				g.DrawRectangle(Pens.Black, GetArtistLabelRect());
				g.DrawRectangle(Pens.Black, GetArtistRect());
				g.DrawRectangle(Pens.Black, GetAlbumLabelRect());
				g.DrawRectangle(Pens.Black, GetAlbumRect());
			}

			// The shared m_drawFormat is reset on every paint, so it starts from centred,
			// untrimmed settings whatever earlier drawing left in it.
			m_drawFormat.Alignment = StringAlignment.Center;
			m_drawFormat.Trimming = StringTrimming.None;
			m_drawFormat.LineAlignment = StringAlignment.Center;

			DrawPlaylistSurround(g);

			if (PartyMode == false)
			{
				// A false result from DrawModeButtonPowerStatus is treated as power off. The label
				// buttons are then hidden and the rest of the paint is skipped.
				bool bPowerStatus = DrawModeButtonPowerStatus(g);
				if (bPowerStatus == false)
				{
					ShowLabelButtons(false);
					// The flag makes Invalidate fire only once for each power transition. Without
					// it, every paint while power is off would invalidate again and the form would
					// repaint over and over.
					if (m_bLastTimePowerWasOff == false)
					{
						m_bLastTimePowerWasOff = true;
						Invalidate(); // Draw all the bits for when power is OFF.
					}
					return; // Don't update the playlist listview etc when power is off
				}
				if (m_bLastTimePowerWasOff)
				{
					Invalidate(); // Draw all the bits for when power is back on!
					m_bLastTimePowerWasOff = false;
				}

				ShowLabelButtons(true);
			}


			bool bNeedTimeUpdate = false;
			if (panelTrackDetails.Height > 5)
			{
				// The clip is saved and restored around track-details drawing, so any clip change
				// made there does not limit the drawing that follows.
				Region oldRegion = g.Clip;
				bNeedTimeUpdate = DrawPlayingTrackDetails(g);
				g.Clip = oldRegion;
			}

			if (PartyMode == false)
			{
				// Draw the 3 button boxes (labels)
				RectangleF info2PanelRect = new RectangleF(0, buttonLibrary2.Location.Y, this.Width, buttonLibrary2.Height);
				if (info2PanelRect.IntersectsWith(g.ClipBounds))
				{
					DrawInfoButtons(g);
				}
			}

			UpdatePlayButton();

			if (panelTrackDetails.Height > 5)
			{
				Rectangle timeRect = GetTimeRect();
				// The time bar is drawn only when it lies fully above the bottom of
				// panelTrackDetails, and only if the track details were drawn.
				if (timeRect.Bottom < panelTrackDetails.Bottom)
				{
					if (bNeedTimeUpdate)
					{
						DrawTimebar(g);
					}
				}
			}

			// Artwork needs a picture panel taller than 20 pixels and a playing title.
			if (panelPicture.Height > 20 && m_PlayerInfo.PlayingTitle != null)
			{
				DrawArtwork(g);
			}
		}

		/// <summary>
		/// Read-only check that mirrors the test in UpdateCoverImage. The cover is out of date when
		/// there is no image or the path or track changed. It is also out of date when the current
		/// image source may not be shown and the image has an alpha channel, which forces a reload.
		/// </summary>
		public bool CoverImageOutOfDate(string sPlayingPath, string sPlayingTrack)
		{
			bool bCoverIsOutOfDate = false;

			if ((m_imgCover == null) || (m_sPlayingCoverPath != sPlayingPath) || (m_sPlayingCoverTrack != sPlayingTrack))
			{
				bCoverIsOutOfDate = true;
			}
			else if (AllowBitmapToBeDisplayed(m_sImageSource) == false) // If this image can't/shouldn't be shown on the remote
			{
				if (m_GraphicsUtils.ImageHasAlpha(m_imgCover)) // And it has an alpha channel (could be resource intensive)
				{
					bCoverIsOutOfDate = true; // Then force an update (in case a server image is no longer being used etc)
				}
			}

			return bCoverIsOutOfDate;
		}

		/// <summary>
		/// When there is no image or the path or track differs, the old image is disposed and a new
		/// one is fetched from ImageURL. The fetch happens only if both path and track are
		/// non-empty. The method returns true whenever that branch runs, even if the fetch gives
		/// null. While no image is held, every call runs the branch and reports a change.
		/// </summary>
		public bool UpdateCoverImage(string sUsername, string sPassword, string sPlayingPath, string sPlayingTrack)
		{
			bool bImageChanged = false;
			try
			{
				if ((m_imgCover == null) || (m_sPlayingCoverPath != sPlayingPath) || (m_sPlayingCoverTrack != sPlayingTrack))
				{
					if (m_imgCover != null)
					{
						m_imgCover.Dispose();
					}
					m_imgCover = null;

					if (sPlayingPath == "" || sPlayingTrack == "")
					{
						m_sPlayingCoverPath = sPlayingPath;
						m_sPlayingCoverTrack = sPlayingTrack;
					}
					else
					{
						Image imgCover = null;
						if(String.IsNullOrEmpty(ImageURL))
						{
							MooseOptions.AddToLog("UpdateCoverImage - No coverart for currently playing item (or server bug)");
						}
						else
						{
							imgCover = m_imageGetter.Get(ImageURL, sUsername, sPassword);
						}

						// On a null fetch, the stored path and track are left unchanged, so the
						// next call still sees a mismatch and tries again.
						if (imgCover != null)
						{
							m_imgCover = imgCover;
							m_sPlayingCoverPath = sPlayingPath;
							m_sPlayingCoverTrack = sPlayingTrack;
						}
					}

					bImageChanged = true;
				}
			}
			catch (Exception e)
			{
				// Exceptions are only logged. If one is thrown after the dispose, m_imgCover stays
				// null and the method returns false.
				MooseOptions.AddToLog("EXCEPTION: UpdateCoverImage - (" + sPlayingPath + ") (" + sPlayingTrack + ") (" + ImageURL + ")");
				MooseOptions.AddToLog("EXCEPTION: UpdateCoverImage -> " + e.Message);
			}
			return bImageChanged;
		}

		#endregion

		/// <summary>
		/// Any exception during re-layout is logged, and the form keeps its current layout.
		/// </summary>
		private void NowPlayingForm_Resize(object sender, EventArgs e)
		{
			try
			{
				MooseOptions.AddToLog("NowPlayingForm_Resize");
				SortOutButtonsOnResize();
				SortOutPlaylistHeaders();
			}
			catch
			{
				MooseOptions.AddToLog("EXCEPTION: NowPlayingForm_Resize");
			}
		}

		/// <summary>
		/// Places splitter1 below the track details at a height set by the form height and
		/// m_dSplitterRatio. The position is held between the minimum distances from the bottom and
		/// top of the form, then PositionPanels lays out the panels. Optionally, button rows are
		/// hidden as the form nears MinimumSize.
		/// </summary>
		private void SortOutButtonsOnResize()
		{
			this.SuspendLayout();

			int min_height_for_new_style_buttons = 100;
			// increase min height if splitter ratio moves splitter lower down on the screen than the above min height
			if ((this.Height > 150) && (m_dSplitterRatio != 0))
			{
				// Example: Height 450 and ratio 2.0 give 140 + 300 / 2 = 290. A ratio of 0 keeps
				// the default of 100, which also avoids dividing by zero.
				min_height_for_new_style_buttons = 140 + (int)((Height - 150) / m_dSplitterRatio);
			}

			int splitterY = panelTrackDetails.Location.Y + min_height_for_new_style_buttons + 6;
			// The bottom limit is applied before the top limit, so on a form too short for both,
			// the top limit wins.
			if (splitterY > Height - m_nMinSplitterDistanceFromBottomOfForm)
			{
				splitterY = Height - m_nMinSplitterDistanceFromBottomOfForm;
			}
			if (splitterY < m_nMinSplitterDistanceFromTopOfForm)
			{
				splitterY = m_nMinSplitterDistanceFromTopOfForm;
			}
			splitter1.SetBounds(this.ClientRectangle.X + m_splitterMargin, splitterY, this.ClientRectangle.Width - m_splitterMargin * 2, m_nSplitterHeight);

			PositionPanels();



			// Rows appear one at a time as the form grows past MinimumSize. At exactly MinimumSize
			// all three rows are hidden. At +1 only the bottom row shows, at +2 the bottom two
			// rows show, and from +3 all rows show.
			if (m_bDisableButtonsDependingOnFormHeight)
			{
				// Bottom row
				if (Height > MinimumSize.Height)
				{
					buttonNext3.Visible = true;
					buttonPlay3.Visible = true;
				}
				else
				{
					buttonNext3.Visible = false;
					buttonPlay3.Visible = false;
				}

				// Next row up
				if (Height > MinimumSize.Height + 1)
				{
					buttonPower3.Visible = true;
					buttonPrevious3.Visible = true;

				}
				else
				{
					buttonPower3.Visible = false;
					buttonPrevious3.Visible = false;
				}

				// From Top 
				if (Height > MinimumSize.Height + 2)
				{
					labelMode.Visible = true;
					buttonRepeat.Visible = true;
					buttonShuffle.Visible = true;
					buttonPopcorn4.Visible = true;
					labelStrength.Visible = true;
				}
				else
				{
					labelMode.Visible = false;
					buttonPopcorn4.Visible = false;
					labelStrength.Visible = false;
					buttonRepeat.Visible = false;
					buttonShuffle.Visible = false;
				}
			}
			// Pairs with the SuspendLayout at the start, so layout runs once after all the
			// changes.
			this.ResumeLayout();
		}

		public bool LabelButtonsVisible()
		{
			// labelMode's visibility is used to stand for all the label buttons.
			return labelMode.Visible;
		}

		/// <summary>
		/// Each control follows bShow only when the form is at least 304 tall and the control's
		/// right edge does not pass labelVolume's left edge. Otherwise the control is hidden
		/// whatever bShow says. Visible is assigned only when it changes.
		/// </summary>
		public void ShowLabelButtons(bool bShow)
		{
			const int ButtonsMinY = 304; // Happens to be where button railings fit in vertically too
			// REMEMBER pairs!!
			if ((Height >= ButtonsMinY) && (buttonShuffle.Location.X + buttonShuffle.Width <= labelVolume.Location.X))
			{
				if (buttonShuffle.Visible != bShow)
					buttonShuffle.Visible = bShow;
			}
			else
			{
				buttonShuffle.Visible = false;
			}

			if ((Height >= ButtonsMinY) && (buttonRepeat.Location.X + buttonRepeat.Width <= labelVolume.Location.X))
			{
				if (buttonRepeat.Visible != bShow)
					buttonRepeat.Visible = bShow;
			}
			else
			{
				buttonRepeat.Visible = false;
			}

			if ((Height >= ButtonsMinY) && (buttonPopcorn4.Location.X + buttonPopcorn4.Width <= labelVolume.Location.X))
			{
				if (buttonPopcorn4.Visible != bShow)
					buttonPopcorn4.Visible = bShow;
			}
			else
			{
				buttonPopcorn4.Visible = false;
			}

			if ((Height >= ButtonsMinY) && (labelStrength.Location.X + labelStrength.Width <= labelVolume.Location.X))
			{
				if (labelStrength.Visible != bShow)
					labelStrength.Visible = bShow;
				// Text longer than 5 characters widens the label to 64. "Wired" and "100%" fit in
				// 37, while longer build-progress text uses 64.
				if (labelStrength.Text.Length > 5)
				{
					labelStrength.Width = 64;
				}
				else
				{
					labelStrength.Width = 37;
				}
			}
			else
			{
				labelStrength.Visible = false;
			}

			// buttonLibrary2 depends only on height, not on bShow: it is hidden below 300 pixels
			// and shown otherwise.
			if (Height < ButtonsMinY - 4) // Hack hack hack
			{
				buttonLibrary2.Visible = false;
			}
			else if (buttonLibrary2.Visible == false)
			{
				buttonLibrary2.Visible = true;
			}

			// labelVolume's fit is judged by buttonLibrary2's right edge, not its own.
			if ((Height >= ButtonsMinY) && (buttonLibrary2.Location.X + buttonLibrary2.Width <= labelVolume.Location.X))
			{
				if (labelVolume.Visible != bShow)
					labelVolume.Visible = bShow;
			}
			else
			{
				labelVolume.Visible = false;
			}

			if ((Height >= ButtonsMinY) && (buttonLibrary2.Location.X + buttonLibrary2.Width <= buttonVolume.Location.X))
			{
				if (buttonVolume.Visible != bShow)
					buttonVolume.Visible = bShow;
				// The volume step buttons also need party mode off and touch-screen mode on.
				buttonVolUp.Visible = bShow && (!PartyMode) && TouchScreenMode;
				buttonVolDown.Visible = bShow && (!PartyMode) && TouchScreenMode;
			}
			else
			{
				buttonVolume.Visible = false;
				buttonVolUp.Visible = false;
				buttonVolDown.Visible = false;
			}

			UpdateModeButtonPosition();
		}


		private bool AllowedToSeek()
		{
			// Seeking is refused only in party mode with PartySeeking turned off.
			if (PartyMode)
			{
				if (MooseForm.Options.PartySeeking == false)
					return false;
			}
			return true;
		}

		/// <summary>
		/// A Control-click on the cover clears the cached image and its key, so the next cover
		/// update sees a mismatch and fetches again. Outside the picture, the hit areas are tried
		/// in this order: time, volume, title/artist/album, rating. The first match wins.
		/// </summary>
		private void NowPlayingForm_DoMouseUp(object sender, MouseEventArgs e)
		{
			PointF ptClicked = new PointF(e.X, e.Y);
			RectangleF picRect = new RectangleF(panelPicture.Location, panelPicture.Size);
			if (picRect.Contains(e.X, e.Y) && DisplayCoverArt)
			{
				// If ctrl clicked on the picture, delete the existing image, force new image to be grabbed
				if (ModifierKeys == Keys.Control)
				{
					m_sPlayingCoverPath = "";
					m_sPlayingCoverTrack = "";
					if (m_imgCover != null)
					{
						m_imgCover.Dispose();
					}
					m_imgCover = null;
					return;
				}
			}
			else
			{
				RectangleF timeRect = GetTimeRect();
				RectangleF volRect = new RectangleF(labelVolume.Location, labelVolume.Size);
				RectangleF songRect = GetTitleRect();
				RectangleF artistRect = GetArtistRect();
				RectangleF albumRect = GetAlbumRect();
				RectangleF ratingRect = GetTrackRatingRect();

				// Check if the time label was clicked.
				if (timeRect.Contains(ptClicked) && AllowedToSeek())
				{
					int iX = 0;
					int iTime = 0;
					double duration = 0;
					try
					{
						duration = m_PlayerInfo.GetDuration();
						iX = e.X - (int)timeRect.Location.X;
						// The seek target is proportional to the click position. A duration of 240
						// on a 200-pixel bar clicked 50 pixels in gives 60. The local time is
						// updated at once, without waiting for the player to report it.
						iTime = Convert.ToInt32(duration * iX / timeRect.Width);
						SendMooseCommand("time " + iTime);
						m_PlayerInfo.UpdateTime(iTime);
						RefreshPlayingInfo(false, false);
					}
					catch
					{
						MooseOptions.AddToLog("EXCEPTION: timebar click - (" + iX + ") (" + iTime + ") (" + duration + ")");
					}
				}
				else if (volRect.Contains(ptClicked))
				{
					// Check if the volume label was clicked.
					double doubleVolume = m_PlayerInfo.GetVolume();
					// A negative volume is handled by sending only the muting command, with no
					// level change.
					if (doubleVolume < 0)
					{
						SendMooseCommand("mixer muting");
						return;
					}

					if (labelVolume.Width > 0 && e.Button == MouseButtons.Left)
					{
						int iX = e.X - labelVolume.Location.X;
						// The percentage uses integer division, so 57 pixels into a 120-pixel
						// label gives 5700 / 120 = 47. Values above 95 snap to 100 and values
						// below 5 snap to 0.
						int iVolume = Convert.ToInt32(100 * iX / labelVolume.Width);
						if (iVolume > 95)
						{
							iVolume = 100;
						}
						if (iVolume < 5)
						{
							iVolume = 0;
						}
						SendMooseCommand("mixer volume " + iVolume);
						m_PlayerInfo.UpdateVolume(iVolume);
						RefreshVolume(iVolume);
					}
					else // Right-clicked on our volume label, decrease by 10 instead
					{
						// Any non-left click, or a zero-width label, lowers the volume by 10. The
						// local value stops at 0, so 7 becomes 0.
						SendMooseCommand("mixer volume -10");
						double dTen = doubleVolume - 10;
						if (dTen < 0) dTen = 0;
						m_PlayerInfo.UpdateVolume(dTen);
						RefreshVolume(dTen);
					}
				}
				else if (songRect.Contains(ptClicked) || artistRect.Contains(ptClicked) || albumRect.Contains(ptClicked))
				{
					// The toggle is stored in the shared options and the whole form is repainted.
					NormaliseText = !NormaliseText;
					Invalidate();
				}
				else if (ratingRect.Contains(ptClicked))
				{
					// A rating of -1 means ratings are not available, so the click is ignored.
					if (m_PlayerInfo.PlayingRating != -1)
					{
						int iNewRating = 0;
						int newRatingPercentage = 0;

						if (e.Button == MouseButtons.Left)
						{
							double dX = ptClicked.X - ratingRect.Location.X;
							// Stars are the click fraction times 5, plus 1. A 100-pixel area
							// clicked at 45 gives 2 + 1 = 3 stars and 45 + 1 = 46%. Clicking at
							// 99.9 gives 5 stars and 102%, which is then clamped to 100. A
							// non-left click leaves both at 0 and sends rating 0.
							iNewRating = (int)((dX / ratingRect.Width) * 5) + 1;
							newRatingPercentage = (int)((dX / ratingRect.Width) * 102) + 1;
							MooseOptions.AddToLog("Rating clicked: " + dX + ", " + iNewRating + ", " + newRatingPercentage + "%");
						}
						if (newRatingPercentage < 0)
							newRatingPercentage = 0;
						if (newRatingPercentage > 100)
							newRatingPercentage = 100;
						SendMooseCommand("setrating " + iNewRating);
						if (PercentRatings == true)
						{
							// Also send the rating as a percentage.
							SendMooseCommand("setrating " + newRatingPercentage + "%");
						}
						m_PlayerInfo.PlayingRating = iNewRating;
						m_PlayerInfo.PlayingRatingPercentage = newRatingPercentage;
						// Only the rating area is repainted.
						Invalidate(GetTrackRatingRect(), false);
					}
				}
			}
		}

		private void ClickModeButton()
		{
			// The mode is lower-cased before the switch. When power is "0", the only command sent
			// is power. Modes other than stop, pause and play send nothing.
			string sMode = m_PlayerInfo.GetMode().ToLower();
			string sPower = m_PlayerInfo.GetPower();

			if (sPower == "0")
			{
				SendMooseCommand("power");
				return;
			}

			switch (sMode)
			{
				case "stop":
					SendMooseCommand("play");
					break;

				case "pause":
					SendMooseCommand("play");
					break;

				case "play":
					SendMooseCommand("pause");
					break;
			}
		}

		/// <summary>
		/// The command is raised as a PlayerEventArgs through FireEvent. With no subscriber, it is
		/// dropped without notice.
		/// </summary>
		public void SendMooseCommand(string sCommand)
		{
			if (FireEvent != null)
			{
				PlayerEventArgs e = new PlayerEventArgs(sCommand);
				FireEvent(this, e);
			}
		}

		/// <summary>
		/// Reads and writes the shared options directly, so any change is seen by everything else
		/// that reads MooseForm.Options.
		/// </summary>
		public bool DisplayTags
		{
			get { return MooseForm.Options.UseTagsForNowPlaying; }
			set { MooseForm.Options.UseTagsForNowPlaying = value; }
		}

		public bool NormaliseText
		{
			get { return MooseForm.Options.NormaliseNowPlayingDisplay; }
			set { MooseForm.Options.NormaliseNowPlayingDisplay = value; }
		}

		private void SortOutPlaylistHeaders()
		{
		}

		#region Menu Item Handlers

		private void buttonOpenTagger_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open tagger");
		}

		private void buttonOpenFolder_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open folder");
		}

		private void buttonBrowser_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open browser");
		}

		private void buttonOpenLibrary_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open library library");
		}

		private void openCoverChooserToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open library coverchooser");
		}


		private void menuOpenTree_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open library tree");
		}


		private void menuOpenLibraryList_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open library library");
		}

		private void menuOpenLibraryTree_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open library tree");
		}

		private void menuOpenLibraryCovers_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open library coverchooser");
		}

		private void menuOpenLibraryJukebox_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open library jukebox");
		}

		private void openJukeboxToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open library jukebox");
		}

		private void buttonAbout_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open about");
		}

		private void buttonOptions_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open options");
		}

		#endregion

		#region Simple Buttons

		// BUTTONS
		private void buttonRemotePower_Click(object sender, EventArgs e)
		{
			SendMooseCommand("button power");
		}

		private void buttonRemotePopcorn_Click(object sender, EventArgs e)
		{
			SendMooseCommand("button popcorn");
		}

		private void buttonRemotePrevious_Click(object sender, EventArgs e)
		{
			SendMooseCommand("button jump_rew");
		}

		private void buttonRemotePlay_Click(object sender, EventArgs e)
		{
			// With power off, "button power" is sent before "play", in that order. The mode
			// comparison below is case-sensitive and matches only lower-case modes.
			if (m_PlayerInfo.Power == false)
			{
				SendMooseCommand("button power");
				SendMooseCommand("play");
				return;
			}

			string sMode = m_PlayerInfo.GetMode();
			switch (sMode)
			{
				case "stop":
					SendMooseCommand("play");
					break;

				case "pause":
					SendMooseCommand("play");
					break;

				case "play":
					SendMooseCommand("pause");
					break;
			}
		}

		private void buttonRemoteNext_Click(object sender, EventArgs e)
		{
			SendMooseCommand("button jump_fwd");
		}

		private void buttonRemoteStop_Click(object sender, EventArgs e)
		{
			SendMooseCommand("stop");
		}

		// BUTTONS
		private void buttonPower_Click(object sender, EventArgs e)
		{
			SendMooseCommand("button power");
		}

		private void buttonPopcorn_Click(object sender, EventArgs e)
		{
			SendMooseCommand("button popcorn");
		}

		private void buttonPrevious_Click(object sender, EventArgs e)
		{
			SendMooseCommand("button jump_rew");
		}

		private void buttonStop_Click(object sender, EventArgs e)
		{
			SendMooseCommand("stop");
		}

		/// <summary>
		/// The pause button shows while playing and the play button shows otherwise. In party mode
		/// both are left as they are.
		/// </summary>
		private void UpdatePlayButton()
		{
			if (!PartyMode)
			{
				string mode = m_PlayerInfo.GetMode().ToLower();
				switch (mode)
				{
					case "play":
						buttonPlay3.Visible = false;
						buttonPause3.Visible = true;
						break;

					default:
						buttonPlay3.Visible = true;
						buttonPause3.Visible = false;
						break;
				}
			}
		}

		private void buttonPlay_Click(object sender, EventArgs e)
		{
			if (m_PlayerInfo.Power == false)
			{
				SendMooseCommand("button power");
				SendMooseCommand("play");
				return;
			}

			string sMode = m_PlayerInfo.GetMode();
			switch (sMode)
			{
				case "stop":
					SendMooseCommand("play");
					break;

				case "pause":
					SendMooseCommand("play");
					break;

				case "play":
					SendMooseCommand("pause");
					break;
			}
		}

		private void buttonNext_Click(object sender, EventArgs e)
		{
			SendMooseCommand("button jump_fwd");
		}
		#endregion

		#region Playlist Buttons

		// PLAYLIST BUTTONS

		// Instant Mix
		private void menuRandomSong_Click(object sender, EventArgs e)
		{
			// Each command that replaces the playlist is sent right after saveundo.
			SendMooseCommand("saveundo");
			SendMooseCommand("randomplay tracks");
		}

		private void menuRandomAlbum_Click(object sender, EventArgs e)
		{
			SendMooseCommand("saveundo");
			SendMooseCommand("randomplay albums");
		}

		private void menuRandomArtist_Click(object sender, EventArgs e)
		{
			SendMooseCommand("saveundo");
			SendMooseCommand("randomplay artists");
		}

		private void menuRandomYear_Click(object sender, EventArgs e)
		{
			SendMooseCommand("saveundo");
			SendMooseCommand("randomplay year");
		}

		private void menuRandomMix_Click(object sender, EventArgs e)
		{
			SendMooseCommand("saveundo");
			SendMooseCommand("randomplay tracks");
		}

		private void buttonRefresh_Click(object sender, EventArgs e)
		{
			SendMooseCommand("refresh playlist");
		}

		private void buttonClear_Click(object sender, EventArgs e)
		{
			SendMooseCommand("saveundo");
			SendMooseCommand("playlist clear");
		}

		private void buttonRemove_Click(object sender, EventArgs e)
		{
			RemoveSelectedItemFromPlaylist();
		}

		#endregion
		
		#region Drawing
		private void NowPlayingForm_Paint(object sender, PaintEventArgs e)
		{
			// All painting goes through DrawOnScreen.
			DrawOnScreen(e);
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open playlistsave");
		}

		private void buttonLoad_Click(object sender, EventArgs e)
		{
			SendMooseCommand("open playlistload");
		}

		#endregion

	#region Display Strings
		public string NormaliseDisplayString(string sInput)
		{
			// Delegates to PlayerInfo, so this form applies no text normalisation of its own.
			return this.PlayerInfo.NormaliseDisplayString(sInput);
		}

		#endregion

		private void NowPlayingForm_MouseDown(object sender, MouseEventArgs e)
		{
		}


		#region Tooltips
		private void ShowTooltip(string sText, int x, int y)
		{
			toolTip.Show(sText, this, x, y);
		}

		private void HideTooltip()
		{
			// Only a tooltip tagged "rating" is hidden, so the strength label's tooltip is not
			// affected.
			if (toolTip.Active && m_toolTipTag == "rating")
			{
				toolTip.Hide(this);
				m_toolTipTag = "";
			}
		}
		#endregion

		private void NowPlayingForm_MouseMove(object sender, MouseEventArgs e)
		{
			// Ignored while an edge resize is in progress. In the body, the cursor becomes a hand
			// over the rating area, with a percentage tooltip when percent ratings are on and not
			// running on Mono. It becomes a resize cursor over the 12-pixel bottom-right grip, and
			// a hand over the volume or time areas when the label buttons are visible.
			if (Sizing != SizingDirection.None)
				return;
			if (CursorInEdgeSizingArea(e.Location) == SizingDirection.None) // (Not on the edge - dragging)
			{
				int buttonSize = 12;
				RectangleF resizeButtonRect = new RectangleF(ClientRectangle.Width - buttonSize, (ClientRectangle.Height - buttonSize) , buttonSize, buttonSize);
				RectangleF volRect = new RectangleF(labelVolume.Location, labelVolume.Size);
				RectangleF timeRect = new RectangleF(GetTimeRect().Location, GetTimeRect().Size);
				RectangleF ratingRect = GetTrackRatingRect();
				if (ratingRect.Contains(e.X, e.Y))
				{
					int percentRating = this.PlayerInfo.PlayingRatingPercentage;
					int starRating = this.PlayerInfo.PlayingRating;
					if (starRating > -1)
					{
						Cursor = Cursors.Hand;
						// The tooltip needs a percentage from 0 to 100. A percentage of 0 is shown
						// only when the star rating is also 0.
						if ((percentRating != 0 || starRating == 0) && (percentRating > -1 && percentRating <= 100))
						{
							this.m_toolTipTag = "rating";
							if (this.PercentRatings && !MooseForm.Mono)
							{
								string newText = percentRating.ToString() + "%";
								int x = (int)(ratingRect.Location.X + ratingRect.Width - 20);
								int y = (int)(ratingRect.Location.Y + ratingRect.Height + 10);
								ShowTooltip(newText, x, y);
							}
						}
					}
				}
				else
				{
					if (MooseForm.Mono == false)
					{
						HideTooltip();
					}
					if (resizeButtonRect.Contains(e.X, e.Y))
					{
						Cursor = Cursors.SizeNWSE;
					}
					else if (LabelButtonsVisible() && (volRect.Contains(e.X, e.Y) || timeRect.Contains(e.X, e.Y)))
					{
						Cursor = Cursors.Hand;
					}
					else
					{
						Cursor = Cursors.Default;
					}
				}
			}
			// (Showing menu when mouse is near top in fullscreen)

			if (FullScreenMode && !PartyMode)
			{
				// Every move event at y = 0 toggles the menu, so moving along the top edge flips
				// it back and forth.
				if (e.Y == 0)
				{
					if (!this.menuStrip.Visible)
					{
						ShowMenuStrip();
					}
					else
					{
						HideMenuStrip();
					}
				}
			}
		}

		private void ShowMenuStrip()
		{
			if (!menuStrip.Visible)
			{
				menuStrip.Visible = true;
				// The menu is shown across the full width at the top, and the panels are laid out
				// again to make room for it.
				menuStrip.SetBounds(0, 0, Width, menuStrip.Height);
				PositionPanels();
			}
		}

		private void HideMenuStrip()
		{
			if (menuStrip.Visible)
			{
				menuStrip.Visible = false;
				// When hidden, the menu is moved up above the client area by the title bar height,
				// and the panels are laid out again.
				menuStrip.Location = new Point(m_nSizingMarginX, -m_nTitleBarHeight);
				PositionPanels();
			}
		}


		private void menuStrip_MenuDeactivate(object sender, EventArgs e)
		{
			// In full-screen mode, closing a menu also hides the strip.
			if (FullScreenMode)
			{
				HideMenuStrip();
			}
		}
	} // end of NowPlayingForm
}
