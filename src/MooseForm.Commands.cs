/*
 * Turns command strings raised by the main form's child windows into local actions or CLI lines
 * for the music server, and finds cover art for albums. NowPlayingEvent is the dispatcher.
 * Commands it does not handle locally fall through to TelnetSend. TelnetSend either writes
 * straight to the connection or, when queued CLI is on, pushes onto TelnetQueue so commands go out
 * one at a time through DequeueNextTelnetCommand. GetAlbumImage searches the thumbnail cache and
 * library folders, then a remote lookup, then the server, and CacheCover writes a resized JPEG
 * back to the cache. Albums whose lookup fails go into m_CoverBlacklist and are not retried until
 * ClearCoverBlacklist runs.
 */
namespace Moose
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using System.Resources;
	using System.Text.RegularExpressions;
	using System.Web;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using Moose.Properties;
	using Moose.Util.Network;
	using Moose.Util.Threading;
	using System.Diagnostics;

	public partial class MooseForm : MooseBaseForm
	{
		/// <summary>
		/// Parses one sync reply. It splits on m_regSpace and decodes each token. Token 0 names the
		/// player, token 1 (its address) is skipped, and every later token is a comma-separated
		/// list of client ids added to that player's SyncedClients. For example, decoded tokens
		/// "p1", "addr", "a,b", "c" give SyncedClients a, b, c. If the player is not found, the
		/// remaining tokens are read but nothing is added.
		/// </summary>
		public void DecodeSyncReply(string sData, bool bLineTerminated)
		{
			try
			{
				//Decode reply
				int nCount = 0;
				PlayerClient player = null;

				string[] anArray = m_regSpace.Split(sData);

				foreach (string aData in anArray)
				{
					string sDecodedData = stringDecode(aData, false);

					if (nCount == 0) // Player name
					{
						player = MooseOptions.FindPlayerClient(sDecodedData);
						if (player != null)
						{
							// Clearing as soon as the player is found makes each reply replace the
							// previous sync list rather than merge with it.
							player.SyncedClients.Clear();
						}
					}
					else if (nCount == 1) // Player address
					{
					}
					else
					{
						if (player != null)
						{
							Regex regComma = new Regex(",");
							string[] aMac = regComma.Split(sDecodedData);

							foreach (string sMac in aMac)
							{
								player.SyncedClients.Add(sMac);
							}
						}
					}
					
					++nCount;
				}
			}
			catch
			{
				// A parse failure is only logged. The players control below is still refreshed
				// with whatever was added before the failure.
				MooseOptions.AddToLog("EXCEPTION: decoding sync");
			}

			if (m_frmOptions != null)
			{
				// Invoke runs the refresh on the thread that owns this form and waits for it to
				// finish, so this method can be called from a non-UI thread.
				this.Invoke(new MethodInvoker(m_frmOptions.UpdatePlayersControl));
			}
		}

		/// <summary>
		/// Closing the window never ends the form: the close is cancelled and the form is hidden,
		/// which is why the shutdown command calls Dispose after Close. The position is saved to
		/// the current user's registry only while the form is visible and not minimised, so a
		/// minimised or hidden state is never stored.
		/// </summary>
		private void MooseForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if ((Visible) && (WindowState != FormWindowState.Minimized))
			{
				Moose.Util.Positioning.Save(this, RegistryHive.CurrentUser, "Software\\Moose\\MainForm");
			}

			e.Cancel = true;
			Visible = false;
		}

		/// <summary>
		/// The two rescan menu items differ only in the flag passed to DoStandardRescan: false
		/// here, true for the database rescan.
		/// </summary>
		private void menuItemRescan_Click(object sender, System.EventArgs e)
		{
			DoStandardRescan(false);
		}

		private void menuItemRescanDB_Click(object sender, System.EventArgs e)
		{
			DoStandardRescan(true);
		}

		private void menuItem13_Click(object sender, System.EventArgs e)
		{
			DoAboutDialog();
		}

		/// <summary>
		/// Builds the about text from m_sVersion and, when found, the last write date of moose.exe
		/// as a long date on a second line. Only assemblies whose CodeBase starts with filePrefix
		/// are converted to local paths. The loop stops at the first path containing moose.exe past
		/// position 0; if none matches, the dialog shows the version alone.
		/// </summary>
		private void DoAboutDialog()
		{
			string version = "Version " + m_sVersion;

			// Get build date
			System.Reflection.Assembly[] assemblies =
				System.AppDomain.CurrentDomain.GetAssemblies();
			foreach (System.Reflection.Assembly asm in assemblies)
			{
				String file = asm.CodeBase;
				if (file.StartsWith(MooseForm.filePrefix))
				{
					// LocalPath turns the URI form of CodeBase into a file system path that
					// File.GetLastWriteTime can read.
					file = new Uri(file).LocalPath;
					DateTime time = File.GetLastWriteTime(file);
					if (file.ToLower().LastIndexOf("moose.exe") > 0)
					{
						version += "\n" + time.ToLongDateString();
						break;
					}
				}
			}

			// The dialog is modal. m_frmAbout is disposed and reset to null afterwards, so it
			// refers to a dialog only while one is open.
			m_frmAbout = new AboutDialog(version);
			m_frmAbout.ShowDialog();
			m_frmAbout.Dispose();
			m_frmAbout = null;
		}

		/// <summary>
		/// Returns the local folder of the playing track. It returns "" when no library is loaded,
		/// the library is scanned by folders, nothing is playing, the file does not exist, or any
		/// step throws.
		/// </summary>
		private string GetAbsolutePlayingAlbumPath()
		{
			EnsureLibraryLoaded(new ProgressChangedEventHandler(LoadLibraryProgressChanged));
			string sPath = "";

			if (m_Library != null
				&& m_Library.ScanningMethod != Library.ScanMethod.Folders
				&& m_sPlayingPath != ""
				)
			{
				try
				{
					// Check file location, maybe map
					UriBuilder uri = new UriBuilder(m_sPlayingPath);
					// The playing path is treated as a URI. Its path part is unescaped, forward
					// slashes become backslashes, and shortcuts are resolved before any mapping.
					string sPlayingTrackPath = uri.Path;

					sPlayingTrackPath = Uri.UnescapeDataString(sPlayingTrackPath);
					sPlayingTrackPath = sPlayingTrackPath.Replace("/", "\\");

					sPlayingTrackPath = this.ResolveShortcuts(sPlayingTrackPath);

					DirectoryInfo diPlayingTrack = new DirectoryInfo(sPlayingTrackPath);

					// Mapping happens only when both the server audio directory and the local
					// library path are set. For example, audio dir D:/Music, library E:\Lib and
					// track D:\Music\A\B\1.mp3 give E:\Lib\A\B\1.mp3, whose folder E:\Lib\A\B is
					// returned.
					if (NowPlaying.ServerInfo.m_sAudioDir != ""
						&& m_frmOptions.m_sLibraryPath != "")
					{
						// If the track path startswith the m_sAudirDir then 
						// Create a new path from the m_frmOptions.m_sLibraryPath
						// and the remainder of the track path aftr the AudioDir

						string sFilePathCheck = NowPlaying.ServerInfo.m_sAudioDir;
						sFilePathCheck = sFilePathCheck.Replace("/", "\\");

						DirectoryInfo diFilePathCheck = new DirectoryInfo(sFilePathCheck);

						string sLibDir = m_frmOptions.m_sLibraryPath;
						sLibDir = sLibDir.Replace("/", "\\");

						DirectoryInfo diLibDir = new DirectoryInfo(sLibDir);

						// The prefix match ignores case. The remainder is cut by the prefix
						// length, and a leading backslash is added if missing so the join does not
						// run two folder names together.
						if (diPlayingTrack.ToString().ToLower().StartsWith(diFilePathCheck.ToString().ToLower()))
						{
							string sTrailingPath = diPlayingTrack.ToString().Substring(diFilePathCheck.ToString().Length);
							if (!sTrailingPath.StartsWith("\\"))
							{
								sTrailingPath = "\\" + sTrailingPath;
							}

							DirectoryInfo attempted = new DirectoryInfo(diLibDir.ToString() + sTrailingPath);

							sPlayingTrackPath = attempted.ToString();
						}
					}

					// From here must be ok
					FileInfo fiPlayingTrack = new FileInfo(sPlayingTrackPath);
					// DirectoryName is read before the existence check. A missing file still
					// resets the result to "".
					sPath = fiPlayingTrack.DirectoryName;

					if (!fiPlayingTrack.Exists)
						sPath = "";
				}
				catch
				{
					sPath = "";
				}
			}

			return sPath;
		}
		/// <summary>
		/// Dispatches command strings from the child forms. Commands matched inside the try block
		/// are handled locally and return; an exception there is logged and the command is dropped.
		/// Everything else falls through: "refresh playlist" starts a playlist refresh, and any
		/// other string is sent verbatim to the server for the current player. An empty command
		/// does nothing.
		/// </summary>
		private void NowPlayingEvent(object sender, PlayerEventArgs e)
		{
			if (e.Command != "")
			{
				try
				{
					// Teardown order: background threads are aborted, this handler is unhooked
					// from the library and playing forms, and child forms are closed. Then the
					// connection is dropped and the poll timer stopped before this form closes.
					if (e.Command == "shutdown")
					{
						if (m_loadThread != null)
						{
							m_loadThread.Abort();
						}

						if (m_optionsThread != null)
						{
							m_optionsThread.Abort();
						}

						if (m_frmLibrary != null)
						{
							m_frmLibrary.FireEvent -= new NowPlayingEventHandler(NowPlayingEvent);
						}

						if (m_frmOptions != null)
						{
							m_frmOptions.Close();
						}
						if (m_frmProgress != null)
						{
							m_frmProgress.Close();
						}
						if (m_frmPlaying != null)
						{
							m_frmPlaying.FireEvent -= new NowPlayingEventHandler(NowPlayingEvent);
							m_frmPlaying.Close();
						}

						this.DisconnectTelnet(true);
						m_sTelnetCommand = "";
						if (m_timerCLIPoll.Enabled)
						{
							m_timerCLIPoll.Stop();
						}
						if (m_frmToast != null)
						{
							m_frmToast.Close();
						}
						m_frmToast = null;
						
						Close();
						// Dispose is needed because MooseForm_Closing cancels every close and only
						// hides the form.
						this.Dispose();

						return;
					}

					else if (e.Command == "undo")
					{
						LoadUndoPlaylist();
						return;
					}
					else if (e.Command == "saveundo")
					{
						SaveUndoPlaylist();
						return;
					}
					else if (e.Command.StartsWith("open browser"))
					{
						OpenBrowser(e.Command);
						return;
					}
					else if (e.Command == "open library")
					{
						// This command is consumed here so it is never sent to the server.
						return;
					}
					else if (e.Command == "open cover chooser")
					{
						OpenCoverChooser();
						return;
					}
					else if (e.Command == "open library last")
					{
						OpenLibraryForm("last");
						return;
					}
					else if (e.Command == "open library tree")
					{
						OpenLibraryForm("tree");
						return;
					}
					else if (e.Command == "open library library")
					{
						OpenLibraryForm("library");
						return;
					}
					else if (e.Command == "open library coverchooser")
					{
						OpenLibraryForm("coverchooser");
						return;
					}
					else if (e.Command == "open library coverexplorer")
					{
						OpenLibraryForm("coverexplorer");
						return;
					}
					else if (e.Command == "open library jukebox")
					{
						OpenLibraryForm("jukebox");
						return;
					}
					else if (e.Command == "open tagger")
					{
						OpenTaggerForPlayingItem();
						return;
					}
					else if (e.Command == "open folder")
					{
						OpenFolderForPlayingItem();
						return;
					}
					else if (e.Command == "open options")
					{
						DoOptions();
						return;
					}
					else if (e.Command == "open about")
					{
						DoAboutDialog();
						return;
					}
					else if (e.Command == "open playlistload")
					{
						// On Mono a playlist picker dialog is shown; otherwise the library window
						// opens on its tree view.
						if (MooseForm.Mono)
							DoPlaylistLoad();
						else
							OpenLibraryForm("tree");
						return;
					}
					else if (e.Command == "open playlistsave")
					{
						DoPlaylistSave();
						return;
					}
					else if (e.Command == "open nowplaying")
					{
						ShowNowPlayingDialog();
						return;
					}
					else if (e.Command == "open softsqueeze")
					{
						OpenSoftSqueeze();
						return;
					}
					else if (e.Command == "open squeezeplay")
					{
						OpenSqueezePlay();
						return;
					}
					else if (e.Command == "open squeezeslave")
					{
						OpenSqueezeSlave();
						return;
					}
					else if (e.Command == "close squeezeslave")
					{
						CloseSqueezeSlave();
						return;
					}
					else if (e.Command == "open biography")
					{
						OpenBiographyPluginPage();
						return;
					}
					else if (e.Command == "open albumreview")
					{
						OpenAlbumReviewPluginPage();
						return;
					}
					else if (e.Command.StartsWith("open url "))
					{
						// Substring(9) drops the nine-character prefix "open url ". URLs of three
						// characters or fewer are ignored.
						string sUrl = e.Command.Substring(9);
						if (sUrl.Length > 3)
						{
							OpenLink(sUrl);
						}
						return;
					}
					else if (e.Command.StartsWith("open songinfo "))
					{
						const string sKey = "open songinfo ";
						string sTrackId = e.Command.Substring(sKey.Length);

						OpenSongInfoPage(sTrackId);

						return;
					}
					else if (e.Command == "export library")
					{
						ExportLibrary();
						return;
					}
					else if (e.Command == "dotoast" || e.Command == "dotoasttooltip")
					{
						// A toast already on screen is left alone.
						if (m_frmToast != null)
						{
							if (m_frmToast.Visible)
							{
								return;
							}
						}

						// With display method None nothing is shown. OnlyAsTooltip, or the
						// explicit "dotoasttooltip" command, forces the Instant style; otherwise
						// the configured method is used.
						if (m_frmOptions.ToastDisplayMethod != MooseOptions.ToastDisplay.None)
						{
							if (m_frmOptions.ToastDisplayMethod == MooseOptions.ToastDisplay.OnlyAsTooltip || e.Command == "dotoasttooltip")
							{
								DoToast(MooseOptions.ToastDisplay.Instant);
							}
							else
							{
								DoToast(m_frmOptions.ToastDisplayMethod);
							}
						}
						return;
					}
					else if (e.Command.StartsWith("set columnheadersizes"))
					{
						const string sKey = "set columnheadersizes";
						// The text after the key is trimmed and stored as is: "set
						// columnheadersizes 120,80" stores "120,80".
						string sColumnHeaderSizes = e.Command.Substring(sKey.Length);
						m_frmOptions.ColumnHeaderSizes = sColumnHeaderSizes.Trim();
						return;
					}
					else if (e.Command.StartsWith("set MinimiseToTray"))
					{
						// For these on/off settings, only the exact off form ("false" here, "0"
						// for the others) turns the option off. Any other suffix, including none,
						// turns it on.
						if (e.Command == "set MinimiseToTray false")
							m_frmOptions.MinimiseToTray = false;
						else
							m_frmOptions.MinimiseToTray = true;

						return;
					}
					else if (e.Command.StartsWith("set globalhotkeys"))
					{
						if (e.Command == "set globalhotkeys 0")
							m_frmOptions.GlobalHotKeys = false;
						else
							m_frmOptions.GlobalHotKeys = true;

						return;
					}
					else if (e.Command.StartsWith("set mediakeys volume"))
					{
						if (e.Command == "set mediakeys volume 0")
							m_frmOptions.MediaKeysVolume = false;
						else
							m_frmOptions.MediaKeysVolume = true;

						return;
					}
					else if (e.Command.StartsWith("set mediakeys"))
					{
						if (e.Command == "set mediakeys 0")
							m_frmOptions.MediaKeys = false;
						else
							m_frmOptions.MediaKeys = true;

						return;
					}
					else if (e.Command.StartsWith("set trayiconpause"))
					{
						if (e.Command == "set trayiconpause 0")
							m_frmOptions.TrayIconPause = false;
						else
							m_frmOptions.TrayIconPause = true;

						return;
					}
					else if (e.Command.StartsWith("set startminimized"))
					{
						if (e.Command == "set startminimized 0")
							m_frmOptions.AlwaysStartMinimized = false;
						else
							m_frmOptions.AlwaysStartMinimized = true;

						return;
					}
					else if (e.Command.StartsWith("changeplayer"))
					{
						const string sKey = "changeplayer";
						// Skips the key and the following space. A bare "changeplayer" throws here
						// and is logged by the catch below. "rescan" only resets; a MAC or IP
						// becomes player 1 and is saved to the registry before the reset; any
						// other name is consumed without effect.
						string sName = e.Command.Substring(sKey.Length + 1);

						// Player change
						if (sName == "rescan")
						{
							DoResetAfterChangingOptions();
						}
						else if (m_frmOptions.IsMAC(sName) || m_frmOptions.IsIP(sName))
						{
							m_frmOptions.m_sPlayer1 = sName;
							m_frmOptions.m_nPlayer = 1;

							m_frmOptions.SaveRegistry();

							DoResetAfterChangingOptions();
						}

						return;
					}

					else if (e.Command.StartsWith("MACRO:"))
					{
						ProcessMacroCommand(e.Command.Substring("MACRO:".Length));
						return;
					}

					else if (e.Command.StartsWith("setrating"))
					{
						const string sKey = "setrating";
						// The rating is the text after "setrating " and is passed unparsed for the
						// playing track.
						string sRating = e.Command.Substring(sKey.Length + 1);

						TrackStatSetRating(PlayingTrackID, sRating);

						return;
					}

					else if (e.Command.StartsWith("refresh") || e.Command == "updateplaylistviews")
					{
						// Only three forms are handled here. Other refresh commands, such as
						// "refresh playlist" or anything starting with "refresh radio", leave the
						// chain and continue below.
						if (e.Command.StartsWith("refresh nowplaying"))
						{
							UpdatePlayerForm(true);
							return;
						}
						else if (e.Command.StartsWith("refresh dynamicplaylists"))
						{
							DoTelnetStuff("refresh_dynamicplaylists");
							return;
						}
						else if (!e.Command.StartsWith("refresh radio") && e.Command.EndsWith("updateplaylistviews"))
						{
							UpdatePlaylistViews();
							return;
						}
					}
				}
				catch (Exception err)
				{
					MooseOptions.AddToLog("EXCEPTION in NowPlayingEvent: " + err.Message);
					return;
				}


				// Reached only for commands no branch above returned from.
				if (e.Command == "refresh playlist")
				{
					InitiatePlaylistRefresh();
				}
				else
				{
					// The command is remembered in m_sTelnetCommand and sent as the player
					// address, a space, the command and a newline.
					m_sTelnetCommand = e.Command;
					TelnetSend(m_frmOptions.GetPlayerAddress() + " " + m_sTelnetCommand + "\n");
				}

				// m_sTelnetCommand was just set for any sent command, so a status request follows
				// only "refresh playlist", and only when m_sTelnetCommand is still empty.
				if (m_sTelnetCommand == "")
				{
					DoTelnetStuff("status");
				}
			}
		}
		/// <summary>
		/// Returns silently if the library cannot be loaded. After the user confirms, the current
		/// playlist is saved for undo first, then the server is told to load the chosen playlist by
		/// its ID. An OK with no selection sends nothing.
		/// </summary>
		private void DoPlaylistLoad()
		{
			if (EnsureLibraryLoaded(new ProgressChangedEventHandler(LoadLibraryProgressChanged)) == null)
			{
				return;
			}

			PlaylistSelectForm dlg = new PlaylistSelectForm();
			dlg.Playlists = Library.ListPlaylists;
			dlg.Text = "Select Playlist to Load";
			dlg.GreyTextBox = true;
			DialogResult dr = dlg.ShowDialog();

			if (dr == DialogResult.OK)
			{
				SaveUndoPlaylist();

				Library.SSPlaylist ssPlaylist = dlg.m_SelectedPlaylist;
				if (ssPlaylist != null)
				{
					string sPlayerAddress = m_frmOptions.GetPlayerAddress();
					TelnetSend(sPlayerAddress + " playlistcontrol cmd:load playlist_id:" + ssPlaylist.ID + "\n");
				}
			}
		}

		/// <summary>
		/// Returns silently if the library cannot be loaded. A confirmed name is passed through
		/// EncodeAsUtf8String before being put into the space-separated save command. A null name
		/// sends nothing.
		/// </summary>
		private void DoPlaylistSave()
		{
			if (EnsureLibraryLoaded(new ProgressChangedEventHandler(LoadLibraryProgressChanged)) == null)
			{
				return;
			}

			PlaylistSelectForm dlg = new PlaylistSelectForm();
			dlg.Playlists = Library.ListPlaylists;
			dlg.Text = "Select Playlist to Save";
			dlg.GreyTextBox = false;
			DialogResult dr = dlg.ShowDialog();

			if (dr == DialogResult.OK)
			{
				string sPlaylistName = dlg.PlaylistName;
				if (sPlaylistName != null)
				{
					string sPlayerAddress = m_frmOptions.GetPlayerAddress();

					sPlaylistName = EncodeAsUtf8String(sPlaylistName);

					TelnetSend(sPlayerAddress + " playlist save " + sPlaylistName + "\n");
				}
			}
		}

		/// <summary>
		/// Returns the cache folder with a trailing separator, creating it if needed, so callers
		/// can append file names directly. It returns "" when no cache is configured or the folder
		/// cannot be created, and callers treat "" as no cache.
		/// </summary>
		public static string GetThumbnailFolderRoot()
		{
			string sThumbnailFolderRoot = m_frmOptions.m_sThumbnailCache;
			if (sThumbnailFolderRoot == "")
			{
				return "";
			}

			if (!sThumbnailFolderRoot.EndsWith("\\") 
				&& !sThumbnailFolderRoot.EndsWith("/")
				)
			{
				sThumbnailFolderRoot += Path.DirectorySeparatorChar;
			}

			DirectoryInfo di = new DirectoryInfo(sThumbnailFolderRoot);
			if (!di.Exists)
			{
				try
				{
					di.Create();
				}
				catch (Exception err)
				{
					MooseOptions.AddToLog("EXCEPTION: GetThumbnailFolderRoot - " + err.Message);
					return "";
				}
			}

			return sThumbnailFolderRoot;
		}

		/// <summary>
		/// Gets the Cover Image file for the specified Album
		/// The Album's artwork colour may be updated on the way
		/// This implements lazy evaluation of the Artwork - good huh?
		/// </summary>
		/// <param name="album">The Album</param>
		/// <param name="bIgnoreCachedVersion">If true, skips the cached and local artwork and requests it from the server</param>
		/// <param name="bWorkOutSinglePixelColour">If true, will work out the single pixel colour of the artwork</param>
		/// <param name="bAllowAmazonLookup">If true, will download via amazon if necessary</param>
		/// <returns>Image of arwork or null if no artwork is available</returns>
		public Image GetAlbumImage(Library.Album album, bool bIgnoreCachedVersion, bool bWorkOutSinglePixelColour, bool bAllowAmazonLookup)
		{
			// Special case
			if (album.Name == "No Album")
			{
				// The placeholder album name "No Album" is never looked up.
				MooseOptions.AddToLog("GetAlbumImage: Special case for No Album");
				return null;
			}
			
			string sArtistEncoded = ClientEncode(album.Artist.Name);
			string sAlbumEncoded = ClientEncode(album.Name);

			// The safe file name is the album's cache key. It names the cached files and is the
			// blacklist entry.
			string sSafeFileName = GetSafeFilename(album.Artist.Name, album.Name);

			MooseOptions.AddToLog("Checking bitmap cache for " + album.Name + " [" + sSafeFileName + "]  (" + album.AlbumArtworkID + ")");

			// A blacklisted album returns null at once, skipping disk and network. Entries are
			// added at the end of this method after the server lookup fails.
			if (IsInCoverBlacklist(sSafeFileName))
			{
				MooseOptions.AddToLog(" - Cover blacklisted");
				return null;
			}

			string sThumbnailFolderRoot = GetThumbnailFolderRoot();
			if (sThumbnailFolderRoot == "")
			{
				MooseOptions.AddToLog("Issues with thumbnail folder");
				return null;
			}

			// s collects one marker per step reached, so an exception log line shows how far the
			// lookup got.
			string s = "1";
			FileInfo fi = null;

			// Load cached cover - should have been resized already
			if (!bIgnoreCachedVersion)
			{
				try
				{
					// Cache search order: <safe>.jpg, then <safe> - 100.jpg (skipped when the
					// album height option exceeds 100), then the amazon-tagged name, then the bare
					// safe name. Last come folder.jpg, thumb.jpg and cover.jpg inside an
					// artist\album folder in the cache or, failing that, in the library.
					fi = new FileInfo(sThumbnailFolderRoot + sSafeFileName + ".jpg");
					if (!fi.Exists)
					{
						s = "2";
						fi = new FileInfo(sThumbnailFolderRoot + sSafeFileName + " - " + 100 + ".jpg");
						if (!fi.Exists  
							|| (m_frmOptions.GetAlbumHeight()) > 100
							)
						{
							s = "3";
							s = "4";
							String sSafeFilenameAmazon = GetSafeFilename(album.Artist.Name, album.Name, ".jpg", "amazon");
							fi = new FileInfo(sThumbnailFolderRoot + sSafeFilenameAmazon);
							if (!fi.Exists)
							{
								s = "5";
								fi = new FileInfo(sThumbnailFolderRoot + sSafeFileName);
								if (!fi.Exists)
								{
									s = "6";
									// The artist and album names are escaped with ClientEncode to
									// form a folder under the cache root.
									string sPath = sThumbnailFolderRoot + sArtistEncoded + "\\" + sAlbumEncoded + "\\";

									DirectoryInfo di = new DirectoryInfo(sPath);
									if (!di.Exists)
									{
										// Return the real answer, if nec.
										s = "7";
										Library.Artist artist = album.Artist;

										if (artist != null && m_frmOptions.m_sLibraryPath != "")
										{
											s = "8";
											// If it doesn't exist, check in actual artwork locations...
											sPath = m_frmOptions.m_sLibraryPath;
											if (sPath.Length > 0 && !sPath.EndsWith("\\"))
											{
												sPath += "\\";
											}

											sPath += artist.ParentDir;
											if (sPath.Length > 0 && !sPath.EndsWith("\\"))
											{
												sPath += "\\";
											}

											sPath += artist.Name;
											if (sPath.Length > 0 && !sPath.EndsWith("\\"))
											{
												sPath += "\\";
											}

											sPath += album.Name;
											if (sPath.Length > 0 && !sPath.EndsWith("\\"))
											{
												sPath += "\\";
											}

											ResolveShortcuts(sPath);

											di = new DirectoryInfo(sPath);
										}

									}

									if (di.Exists)
									{
										s += "9";
										fi = new FileInfo(sPath + "folder.jpg");
										if (!fi.Exists)
										{
											s += "A";
											fi = new FileInfo(sPath + "thumb.jpg");
											if (!fi.Exists)
											{
												s += "B";
												fi = new FileInfo(sPath + "cover.jpg");
											}
										}
									}
								}
							}
						}
					}
					s += "C";
					// If no candidate exists, fi still holds the last name tried and this test
					// fails, so control drops to the remote lookups.
					if (fi.Exists) // This is much faster when the file doesn't exist
					{
						s += "D";

						Bitmap btm = new Bitmap(fi.FullName);
						if (btm != null)
						{
							s += "E";

							// A file that is not 100 pixels tall goes through CacheCover, which
							// writes a thumbnail and returns either the original or the thumbnail.
							// A 100-pixel file is returned as is, with the single-pixel colour
							// computed only on request.
							if (btm.Height != 100)
							{								
								s += "F";

								return CacheCover(btm, album, sThumbnailFolderRoot, bWorkOutSinglePixelColour);
							}
							else
							{
								s += "G";

								// Only do this work out if not 476 - else already done before and stored in Library
								if (bWorkOutSinglePixelColour)
								{
									s += "H";

									// Work this out since we can only get it as AlbumArt at the moment
									Color col = m_GraphicsUtils.GetSinglePixelColour(btm);

									album.AlbumArtworkColour = col;

									s += "I";
								}

								return btm;
							}
						}
					}
					s += "J";
				}
				catch (Exception err)
				{
					MooseOptions.AddToLog("EXCEPTION: (" + s + ") " + err.Message);
				}
			}

			s += "K";
			// If we don't have cached version, or no AlbumArtwork is specified then try amazon
			if (!album.HasArtwork)
			{
				if (bWorkOutSinglePixelColour)
				{
					if (bAllowAmazonLookup)
					{
						s += "L";
						if (m_frmOptions.CoverArtAmazon
							&& !string.IsNullOrEmpty(album.Artist.Name)
							&& !string.IsNullOrEmpty(album.Name)
							)
						{
							s += "M";
							AmazonLookup al = new AmazonLookup();

							// The service URL comes from the options. An empty result means no
							// match, and null is returned below.
							string sURL = al.GetImageURL(m_frmOptions.AmazonSoapURL, album.Artist.Name, album.Name);

							s += "N";

							if (!string.IsNullOrEmpty(sURL))
							{
								s += "O";

								Image cover = m_imageGetter.Get(sURL, m_frmOptions.m_sUserName, m_frmOptions.m_sPassword);

								if (cover != null)
								{
									s += "P";

									cover = CacheCover(cover, album, sThumbnailFolderRoot, bWorkOutSinglePixelColour);

									s += "Q";

									if (cover != null)
									{
										return cover;
									}
								}
							}
						}
						return null;
					}
				}
			}

			s += "R";
			if (!album.HasArtwork)
			{
				// We've already checked for album archived artwork
				// So if we explicity reach here then no artwork exists
				return null;
			}

			try
			{
				// Reached only when the album has server artwork. For example, an artwork ID of
				// 26010 requests ServerPath + "music/26010/" followed by CoverRequestURL, with a
				// slash added after ServerPath if missing.
				if (m_bConnectedToServer)
				{
					s += "S";

					string sImageURL = m_frmOptions.ServerPath;

					if (!sImageURL.EndsWith("\\") && !sImageURL.EndsWith("/"))
					{
						sImageURL += "/";
					}

					// Look for show_artwork - "/music/26010/cover48x48_m.png";
					sImageURL += "music/" + album.AlbumArtworkID + "/" + m_frmOptions.CoverRequestURL;

					MooseOptions.AddToLog("Requesting " + sImageURL);
					
					s += "T";

					Image cover = m_imageGetter.Get(sImageURL, m_frmOptions.m_sUserName, m_frmOptions.m_sPassword);

					s += "U";

					if (cover != null)
					{
						s += "V";

						cover = CacheCover(cover, album, sThumbnailFolderRoot, bWorkOutSinglePixelColour);

						s += "W";

						if (cover != null)
						{
							return cover;
						}
					}
				}
				else
				{
					s += "X";
					MooseOptions.AddToLog("Not connected to server - can't request artwork for '" + album.Name + "' by '" + album.Artist.Name + "'");
				}
			}
			catch (Exception err)
			{
				MooseOptions.AddToLog("EXCEPTION: GetAlbumImage (" + s + ") - (" + album.AlbumArtworkID + ", " + sSafeFileName + ") " + err.Message);
			}

			// Reached when the server returns no image, caching yields null, the server is not
			// connected, or a request throws. The album is then blacklisted so later calls return
			// null at once until ClearCoverBlacklist runs.
			AddToCoverBlacklist(sSafeFileName);

			return null;
		}


		public bool IsInCoverBlacklist(string sFilename)
		{
			// Only the key is checked.
			if (m_CoverBlacklist.ContainsKey(sFilename))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Adding a name already present throws from the dictionary's Add. That exception is caught
		/// and logged, and the existing entry stays.
		/// </summary>
		public void AddToCoverBlacklist(string sFilename)
		{
			try
			{
				m_CoverBlacklist.Add(sFilename, "1");
			}
			catch
			{
				MooseOptions.AddToLog("EXCEPTION: AddToCoverBlacklist - (" + sFilename + ") ");
			}
		}

		/// <summary>
		/// Lets previously blacklisted albums be looked up again on their next request.
		/// </summary>
		public void ClearCoverBlacklist()
		{
			m_CoverBlacklist.Clear();
		}
		/// <summary>
		/// Writes a square thumbnail, ThumbnailCacheHeight pixels on each side, to &lt;cache
		/// root&gt;&lt;safe name&gt;.jpg and returns the image to display. Images with an alpha
		/// channel are disposed and rejected with null. The cover is stretched to fill the square
		/// regardless of its aspect ratio. Any exception returns the cover as passed.
		/// </summary>
		private Image CacheCover(Image cover, Library.Album album, string sThumbnailFolderRoot, bool bWorkOutSinglePixelColour)
		{
			if (cover != null)
			{
				try
				{
					// Correctly loaded
					int flags = cover.Flags;
					if ((flags & (int)ImageFlags.HasAlpha) > 0)
					{
						// Don't allow images with an alpha channel
						cover.Dispose();
						return null;
					}

					// Resize image..
					Size size = new Size(m_frmOptions.ThumbnailCacheHeight, m_frmOptions.ThumbnailCacheHeight);

					// Save cached copy of new file.
					string sFilename = GetSafeFilename(album.Artist.Name, album.Name);

					// Work out new filename
					string sNewFilename = sThumbnailFolderRoot + sFilename;

					// The colour is computed only when the album has none yet and the caller asked
					// for it.
					if (album.AlbumArtworkColour.IsEmpty)
					{
						// Only do this work out if not 476 - else already done before and stored in Library
						if (bWorkOutSinglePixelColour)
						{
							// Work this out since we can only get it as AlbumArt at the moment
							Color col = m_GraphicsUtils.GetSinglePixelColour(cover);
							album.AlbumArtworkColour = col;
						}
					}

					// Create thumbnail
					Bitmap thumbnail = new Bitmap(size.Width, size.Height);
					Graphics graphics = Graphics.FromImage(thumbnail);
					Rectangle rectangle = new Rectangle(0, 0, size.Width, size.Height);

					GraphicsUtils.ApplyRenderQuality(graphics, 100);
					graphics.DrawImage(cover, rectangle);
					graphics.Dispose();

					// Save it
					sNewFilename += ".jpg";
					thumbnail.Save(sNewFilename, System.Drawing.Imaging.ImageFormat.Jpeg);

					MooseOptions.AddToLog("Saved: " + sNewFilename);

					// If the album height option exceeds the thumbnail size, the full cover is
					// returned. Otherwise the cover is disposed and the thumbnail returned. For
					// example, cache height 100 with album height 150 returns the original, while
					// album height 100 returns the 100x100 thumbnail.
					if ((m_frmOptions.GetAlbumHeight()) > size.Height)
					{
						return cover;
					}
					else
					{
						cover.Dispose(); // Explicit dispose here
						return thumbnail;
					}
					
				}
				catch
				{
				}
			}

			return cover;
		}

		private void menuItemSaveLibrary_Click(object sender, System.EventArgs e)
		{
			// Saving is skipped when no library exists or m_loadThread is set.
			if (m_Library != null)
			{
				if (m_loadThread == null)
				{
					SaveLibrary(m_Library, m_frmOptions.m_sLibraryCachePath);
				}
			}
		}

		public void UpdateTrayIconText()
		{
			NowPlaying.UpdateTrayIconText();
		}

		/// <summary>
		/// Read from the options on every call, so changing the option changes the path the next
		/// TelnetSend takes.
		/// </summary>
		public bool UsingTelnetQueue
		{
			get
			{
				return m_frmOptions.QueuedCLI;
			}
		}

		public Queue TelnetQueue
		{
			get
			{
				return m_TelnetQueue;
			}
			set
			{
				m_TelnetQueue = value;
			}
		}
		/// <summary>
		/// Holds an Environment.TickCount value in milliseconds; TickCount is an int and wraps
		/// roughly every 24.9 days.
		/// </summary>
		public long TimeOfLastTelnetCommandDequeue
		{
			get
			{
				return m_TimeOfLastDequeue;
			}
			set
			{
				m_TimeOfLastDequeue = value;
			}
		}
		/// <summary>
		/// Resets queue state for a new or closed connection. The dequeue time is set to now and no
		/// command counts as outstanding. In queued mode, pending commands are also discarded under
		/// the lock.
		/// </summary>
		private void InitialiseTelnetQueue()
		{
			TimeOfLastTelnetCommandDequeue = Environment.TickCount;
			m_sLastDequeuedCommand = "";

			if (UsingTelnetQueue)
			{
				MooseOptions.AddToLog("Clearing telnet queue");

				lock (m_TelnetQueueLock)
				{
					TelnetQueue.Clear();
				};
			}
		}

		/*
		 * If we are using a queued command system then we must wait until the last command has been responded to, before we can send the next command
		 */
		private void QueueTelnetCommand(string sCommand)
		{
			if (UsingTelnetQueue)
			{
				MooseOptions.AddToLog("Queuing: " + sCommand);

				lock (m_TelnetQueueLock)
				{
					TelnetQueue.Enqueue(sCommand);
				};

				// A dequeued command stays in m_sLastDequeuedCommand. Commands enqueued behind it
				// therefore wait for the next DequeueNextTelnetCommand call instead of starting a
				// send here.
				if (TelnetQueue.Count == 1 && m_sLastDequeuedCommand == "")
				{
					DequeueNextTelnetCommand();
				}
			}
		}
		/// <summary>
		/// Sends the oldest queued command and returns true. It returns false when not in queued
		/// mode, when the queue is empty, or when the connection is not ok; in that last case the
		/// command stays queued. A newline is appended if missing. The dequeue time is refreshed
		/// before sending, and the send happens while m_TelnetQueueLock is held.
		/// </summary>
		private bool DequeueNextTelnetCommand()
		{
			if (UsingTelnetQueue)
			{
				lock (m_TelnetQueueLock)
				{
					if (TelnetQueue.Count > 0)
					{
						if (!IsConnectedOk())
						{
							return false;
						}

						// kludge to get out of waiting for reply to first command
						TimeOfLastTelnetCommandDequeue = Environment.TickCount;

						m_sLastDequeuedCommand = (string)TelnetQueue.Dequeue();
						MooseOptions.AddToLog("CLI dequeue: " + m_sLastDequeuedCommand);

						if (!m_sLastDequeuedCommand.EndsWith("\n"))
						{
							m_sLastDequeuedCommand += "\n";
						}
						ActuallySendCommand(m_sLastDequeuedCommand);
						return true;
					}
				};
			}
			return false;
		}
		/// <summary>
		/// Sends every CLI command issued in this file. In queued mode the connection check waits
		/// until dequeue time. In direct mode, a command sent while not connected is dropped
		/// without a log line.
		/// </summary>
		private void TelnetSend(string sCommand)
		{
			if (UsingTelnetQueue)
			{
				QueueTelnetCommand(sCommand);
			}
			else
			{
				if (!IsConnectedOk())
				{
					return;
				}

				MooseOptions.AddToLog("CLI send: " + sCommand);
				ActuallySendCommand(sCommand);
			}
		}
		/// <summary>
		/// The transport is chosen from the current option on each call, so it must match what
		/// TelnetConnect set up. Connector replies go to m_sink.
		/// </summary>
		private void ActuallySendCommand(string sCommand)
		{
			if (m_frmOptions.UseSlimConnector)
			{
				m_connector.sendCommand(sCommand, m_sink);
			}
			else
			{
				m_clt.send(sCommand);
			}
		}
		/// <summary>
		/// Clears queued state, then releases whichever transport exists. Each field is set to null
		/// so TelnetConnected reports false and TelnetConnect builds fresh objects.
		/// </summary>
		private void TelnetClose()
		{
			InitialiseTelnetQueue();
			MooseOptions.AddToLog("CLI: (close)");
			if (m_clt != null)
			{
				m_clt.close();
				m_clt = null;
			}

			if (m_listener != null)
			{
				m_listener = null;
			}
			if (m_connector != null)
			{
				m_connector.shutdown();
				m_connector = null;
			}
			if (m_sink != null)
			{
				m_sink = null;
			}
		}

		/// <summary>
		/// Sets up the transport chosen by UseSlimConnector. The connector path reuses any existing
		/// connector and sink, clears the queue and calls PostTelnetConnection at once. The socket
		/// path builds a new socket, wires its closed, connected, data and error events, clears the
		/// queue and starts connecting; completion arrives through those handlers. Both paths set
		/// m_bDoLogin.
		/// </summary>
		private void TelnetConnect(string sServerIP, int nPort)
		{
			if (m_frmOptions.UseSlimConnector)
			{
				MooseOptions.AddToLog("Using Slimconnector");

				if (m_connector == null)
				{
					m_connector = new SlimConnector<ServiceThread>(new ServiceThread(), sServerIP, nPort);
				}

				if (m_sink == null)
				{
					m_sink = new SlimSink(this);
				}

				InitialiseTelnetQueue();
				MooseOptions.AddToLog("Slimconnector: (" + sServerIP + ":" + nPort + ")");
				m_bDoLogin = true;

				PostTelnetConnection();
			}
			else
			{
				MooseOptions.AddToLog("Not Using Slimconnector");

				m_clt = new easy_socket.tcp.Socket_Data();
				m_clt.event_Socket_Data_Closed_by_Remote_Side += new easy_socket.tcp.Socket_Data_Closed_by_Remote_Side_EventHandler(socket_closed_by_remote_side);
				m_clt.event_Socket_Data_Connected_To_Remote_Host += new easy_socket.tcp.Socket_Data_Connected_To_Remote_Host_EventHandler(socket_connected_to_remote_host);
				m_clt.event_Socket_Data_DataArrival += new easy_socket.tcp.Socket_Data_DataArrival_EventHandler(socket_data_arrival);
				m_clt.event_Socket_Data_Error += new easy_socket.tcp.Socket_Data_Error_EventHandler(socket_error);

				InitialiseTelnetQueue();

				MooseOptions.AddToLog("CLI: (connect: " + sServerIP + ":" + nPort + ")");
				m_bDoLogin = true;

				if (m_frmOptions.m_bTelnet || m_clt != null)
				{
					if (m_clt.Connecting)
					{
						MooseOptions.AddToLog("TelnetConnect: Bad - already connecting");
					}

					if (!m_clt.bfirst_connect)
					{
						MooseOptions.AddToLog("TelnetConnect: Reconnect");
					}
					m_clt.connect(sServerIP, nPort);

					if (m_clt.Connecting)
					{
						MooseOptions.AddToLog("TelnetConnect: Bad - already connecting");
					}
				}
				else
				{
					MooseOptions.AddToLog("TelnetConnect: m_bTelnet:" + m_frmOptions.m_bTelnet);
				}
			}
		}
		/// <summary>
		/// For the socket this is the socket's own Connected state. For the connector it only
		/// checks that the connector and sink objects exist.
		/// </summary>
		private bool TelnetConnected()
		{
			if (!m_frmOptions.UseSlimConnector)
			{
				if (m_clt == null)
				{
					return false;
				}
				else
				{
					return m_clt.Connected;
				}
			}
			else
			{
				if (m_connector == null || m_sink == null)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}

		/// <summary>
		/// Forgets the stored process once it has exited, so the next open starts a new one.
		/// Returns true only for a process that has not exited.
		/// </summary>
		public static bool IsSqueezeSlaveRunning()
		{
			if (m_pSqueezeSlave != null)
			{
				if (m_pSqueezeSlave.HasExited)
				{
					m_pSqueezeSlave = null;
				}
			}

			if (m_pSqueezeSlave != null)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Kills the child process if it is still running, then forgets it. Errors, such as the
		/// process ending between the check and Kill, are swallowed.
		/// </summary>
		private void CloseSqueezeSlave()
		{
			try
			{
				if (m_pSqueezeSlave != null)
				{
					if (!m_pSqueezeSlave.HasExited)
					{
						m_pSqueezeSlave.Kill();
					}
					m_pSqueezeSlave = null;
				}
			}
			catch
			{
			}
		}
		/// <summary>
		/// Starts at most one external player process, and only when none is stored or the stored
		/// one has exited. It runs the configured executable with the server IP as the first
		/// argument, then the configured arguments, with no window and no shell. On failure the
		/// error is logged and m_pSqueezeSlave keeps its previous value.
		/// </summary>
		private void OpenSqueezeSlave()
		{
			if (m_pSqueezeSlave == null || m_pSqueezeSlave.HasExited)
			{
				string sPath = m_frmOptions.SqueezeSlavePath;
				string sArgs = m_frmOptions.SqueezeSlaveArgs;

				try
				{
					ProcessStartInfo psi = new ProcessStartInfo(sPath, m_frmOptions.ServerIP + " " + sArgs);
					psi.CreateNoWindow = true;
					psi.UseShellExecute = false;

					m_pSqueezeSlave = Process.Start(psi);
				}
				catch (Exception err)
				{
					MooseOptions.AddToLog("EXCEPTION: OpenSqueezeSlave: " + sPath + " " + m_frmOptions.ServerIP + " " + sArgs + ", " + err.Message);
				}
			}
		}

		/// <summary>
		/// Builds the launch file URL under ServerPath, adding a slash if missing, and opens it
		/// through OpenLink. Errors are logged with the URL built so far.
		/// </summary>
		private void OpenSoftSqueeze()
		{
			string sURL = m_frmOptions.ServerPath;
			try
			{
				if (!sURL.EndsWith("/"))
				{
					sURL += "/";
				}
				sURL += "html/softsqueeze/softsqueeze.jnlp";

				OpenLink(sURL);
			}
			catch (Exception err)
			{
				MooseOptions.AddToLog("EXCEPTION: OpenSoftSqueeze: " + sURL + ", " + err.Message);
			}
		}
	}
}
