/*
 * Parses the space-separated, percent-encoded replies of a player server's text protocol and turns
 * them into client state. DecodeCurrentStatusReply walks the key/value tokens of a status reply,
 * updating the now-playing view. While a playlist build is under way, it also feeds one track at a
 * time into m_currentPlaylist. Builds are chunked: InitiatePlaylistRefresh asks for the first
 * chunk, and each decoded reply requests the next "status from count tags" chunk until the track
 * total is reached, with an optional first pass that appends items and a second that fills them
 * in. The IR-blaster decoders rebuild the device list and then request and store each device's
 * buttons. DecodePlayersReply rebuilds MooseOptions.Clients, after which QueueSyncRefresh asks
 * each connected player for its sync state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Moose
{
	public partial class MooseForm : MooseBaseForm
	{
		/// <summary>
		/// Decodes one status reply in token order. Player-wide keys update fields at once, while
		/// track keys accumulate in the locals below until the next "playlist%20index" token or the
		/// end of the data flushes them. Afterwards it pushes now-playing info to the view,
		/// advances the playlist build and sends the request for the next chunk. bLineTerminated
		/// says whether the last track in sData is complete and may be flushed.
		/// </summary>
		public void DecodeCurrentStatusReply(string sData, bool bLineTerminated)
		{	
			MooseOptions.AddToLog("DecodeCurrentStatusReply: bLineTerminated: " + bLineTerminated);
			int nCurrentIndex = 0;
			// The header result is checked twice: "-" clears the playlist name, and "0" forces an
			// early view refresh during a build.
			string sBuildWhat = DecodeCurrentStatusReply_Header(sData);
			// Index of the last track flushed to the playlist; the progress and next-chunk logic
			// after the loop work from nIndex + 1.
			int nIndex = 0;
			// Index of the track whose tags are being read. It starts at 0, so tokens before any
			// "playlist%20index" are compared with m_nPlayingIndex as if they belonged to track 0.
			int nBuildingIndex = 0;
			string sID = "";
			string sTitle = "";
			string sPath = "";
			string sArtist = "";
			string sAlbum = "";
			int nDuration = 0;
			string sYear = "";
			string sTrackNum = "";
			string sPlayingTitle = "";
			string sPlayingArtist = "";
			string sPlayingAlbum = "";
			int nYear = 0;
			int nTrackNum = 0;
			// Set when a "playlist%20index" equals the playing index; together with a
			// current_title it decides whether the collected playing-track values are applied
			// after the loop.
			bool bIndexMatches = false;
			string sRescanning = "";
			string sBitrate = ""; // <---1.2.2--->
			string sCurrentTitle = "";
			List<string> listGenres = new List<string>();
			string sComment = "";
			string sAlbumReplayGain = "";
			string sReplayGain = "";
			string sType = "";
			int nDisc = 0;
			int iRating = -1;
			string sBand = "";
			string sComposer = "";
			string sConductor = "";
			string sAlbumArtist = "";
			string sTrackArtist = "";
			// Set when the playing track's url is seen, so its artist, album, title and track
			// number overwrite the stored ones even when empty.
			bool bTrackAddedFromURL = false;
			bool bPlaylistRefreshNeeded = false;
			bool bIndexChanged = false;

			if (sBuildWhat == "-")
			{
				m_sCurrentPlaylistName = "";
			}
			
			// Each token is matched on its own, and the try makes a token that fails to parse
			// (such as a non-numeric year) be skipped without ending the loop.
			foreach( string s in m_regSpace.Split(sData))
			{
				try
				{
					Match m = m_regKeyValue.Match(s);
					if (m.Success)
					{
						// Only the value is decoded; keys stay percent-encoded, which is why cases
						// such as "mixer%20volume" carry %20 for the space.
						string sKey = m.Groups["key"].Value.ToLower();
						string sValue = ClientDecode(m.Groups["value"].Value);
						switch(sKey)
						{
							case "player_name":
							{
								string title =  "Moose " + m_sVersion + " - " + sValue;
								if (m_frmPlaying.Title != title)
									m_frmPlaying.Title =  "Moose " + m_sVersion + " - " + sValue;
								m_frmPlaying.PlayerInfo.PlayerName = sValue;
							} break;
							
							case "player_connected":
							{
								m_sConnected = sValue;
							} break;

							case "power":
							{
								m_sPower = sValue;
								m_frmPlaying.PlayerInfo.UpdatePowerInformation(m_sPower);

								// Power off stops any build and empties the shown playlist and
								// indices if a playlist exists. Power on with no playlist marks a
								// refresh as needed after the loop.
								if(m_sPower == "0")
								{
									m_bBuildingPlaylist = false;
									m_nPlaylistBuildingPass = 0;
									if(m_frmPlaying.PlayerInfo.PlayerPlaylist != null && m_frmPlaying.PlayerInfo.PlayerPlaylist.Items != null)
									{
										m_frmPlaying.PlayerInfo.PlayerPlaylist.Items.Clear();
										m_frmPlaying.PlayerInfo.PlayerPlaylist = null;
										m_nLastRefreshedPlaylistCount = 0;
										MooseOptions.AddToLog("UpdatePlaylist control as power's off");
										UpdatePlaylistViews();
										m_frmPlaying.PlaylistBuildProgress = "";
										m_nPlayingIndex = -1;
										m_nPlayingTotal = -1;
									}
								}
								else if(m_frmPlaying.PlayerInfo.PlayerPlaylist == null)
									bPlaylistRefreshNeeded = true;
							} break;
							case "mode":
							{
								m_sMode = sValue;
							} break;
							case "time":
							{
								// Invariant culture keeps parsing independent of the user's
								// locale, so "12.5" reads as 12.5.
								double dTime = System.Convert.ToDouble(sValue, System.Globalization.CultureInfo.InvariantCulture);
								m_frmPlaying.PlayerInfo.UpdateTime(dTime);
							} break;
							case "duration":
							{
								double dLength = System.Convert.ToDouble(sValue, System.Globalization.CultureInfo.InvariantCulture);
								
								// During pass 1 durations are ignored; in pass 2 or outside a
								// build nDuration is kept for the next flushed track.
								if (m_bBuildingPlaylist && m_nPlaylistBuildingPass !=2)
									break;
								
								nDuration = (int)dLength;
								
								// Only the playing track's duration reaches the player view.
								if ( (nBuildingIndex != m_nPlayingIndex))
									break;

								m_frmPlaying.PlayerInfo.UpdateDuration(dLength);

							} break;
							case "mixer%20volume":
							{
								double dVol = System.Convert.ToDouble(sValue, System.Globalization.CultureInfo.InvariantCulture);
								
								// The view is touched only when the volume actually changed.
								if (m_frmPlaying.PlayerInfo.GetVolume() != dVol)
								{
									m_frmPlaying.PlayerInfo.UpdateVolume(dVol);
									m_frmPlaying.RefreshVolume(dVol);
								}
							} break;

							// Treble, bass and pitch keys are recognised but not used.
							case "mixer%20treble":
							{
							} break;

							case "mixer%20bass":
							{
							} break;

							case "mixer%20pitch":
							{
							} break;
							
							case "playlist%20repeat":
							{
								// Maps the numeric repeat code to a label; codes other than 0, 1
								// and 2 leave the setting unchanged.
								if (sValue == "0")
								{
									m_frmPlaying.PlayerInfo.UpdateRepeat("Off", 0);
								}
								else if (sValue == "1")
								{
									m_frmPlaying.PlayerInfo.UpdateRepeat("Song", 1);
								}
								else if (sValue == "2")
								{
									m_frmPlaying.PlayerInfo.UpdateRepeat("All", 2);
								}
							} break;

							case "playlist%20shuffle":
							{
								// Same mapping for shuffle, with 1 meaning songs and 2 albums.
								if (sValue == "0")
								{
									m_frmPlaying.PlayerInfo.UpdateShuffle("Off", 0);
								}
								else if (sValue == "1")
								{
									m_frmPlaying.PlayerInfo.UpdateShuffle("Songs", 1);
								}
								else if (sValue == "2")
								{
									m_frmPlaying.PlayerInfo.UpdateShuffle("Albums", 2);
								}

							} break;

							case "playlist_cur_index":
							{
								// The new index is stored at once, so the track tokens that follow
								// are compared with it; a change makes the views refresh after the
								// loop.
								nCurrentIndex = System.Convert.ToInt32(sValue);
								bIndexChanged = m_nPlayingIndex != nCurrentIndex;
								m_nPlayingIndex = nCurrentIndex;
							} break;

							// A new index closes the previous track. While building, that track is
							// appended in pass 1 or used to update the existing item in pass 2,
							// but only if it had a title.
							case "playlist%20index":
							{
								if(m_bBuildingPlaylist)
								{
									if (sTitle.Length > 0)
									{
										// 7.0.7b2. Be smarter about what we add
										if (m_nPlaylistBuildingPass == 1)
										{
											nIndex = nBuildingIndex;
											m_currentPlaylist.AppendToPlaylist(nBuildingIndex,
												sID,
												sTitle, sPath,
												sArtist, sAlbum,
												sYear, sTrackNum,
												nDuration,
												listGenres,
												sComment,
												sBitrate,
												sType,
												nDisc,
												iRating,
												sBand,
												sComposer,
												sConductor,
												sAlbumArtist,
												sTrackArtist,
												sReplayGain,
												sAlbumReplayGain
											);
										}
										else if (m_nPlaylistBuildingPass == 2)
										{
											nIndex = nBuildingIndex;
											m_currentPlaylist.UpdateItem(nBuildingIndex,
												sID,
												sTitle, sPath,
												sArtist, sAlbum,
												sYear, sTrackNum,
												nDuration,
												listGenres,
												sComment,
												sBitrate,
												sType,
												nDisc,
												iRating,
												sBand,
												sComposer,
												sConductor,
												sAlbumArtist,
												sTrackArtist,
												sReplayGain,
												sAlbumReplayGain
											);
										}
									}
								}
								// An unparsable index becomes -1.
								try
								{
									nBuildingIndex = System.Convert.ToInt32(sValue);
								}
								catch
								{
									nBuildingIndex = -1;
								}

								if(nBuildingIndex == m_nPlayingIndex)
								{
									bIndexMatches = true;
								}

								// Clears the collected text values, genres, disc and rating for
								// the new track; nDuration, nYear and nTrackNum carry over.
								sID = "";
								sTitle = "";
								sPath = "";
								sArtist = "";
								sAlbum = "";
								sYear = "";
								sTrackNum = "";
								sType = "";
								listGenres.Clear();
								sBand = "";
								sComposer = "";
								sAlbumArtist = "";
								sConductor = "";
								sTrackArtist = "";
								sComment = "";
								sReplayGain = "";
								sAlbumReplayGain = "";
								sBitrate = "";
								nDisc = 0;
								iRating = -1;

								// Outside pass 1, reaching the playing track clears the stored
								// bitrate, so only a "bitrate" token later in this track sets it
								// again.
								if ((nBuildingIndex == m_nPlayingIndex) && (m_nPlaylistBuildingPass != 1))
									m_sBitrate = "";
							} break;

							case "playlist_tracks":
							{
								// A changed track count means the playlist is out of date; a
								// refresh is requested after the loop if no build pass is running.
								int iPlayingTotal = System.Convert.ToInt32(sValue);
								if (m_nPlayingTotal != iPlayingTotal)
								{
									bPlaylistRefreshNeeded = true;
								}
								m_nPlayingTotal = iPlayingTotal;

							} break;

							case "id":
							{
								sID = sValue;
								// Values of the playing track also go into playing-track fields or
								// locals; other tracks only fill the locals used for the playlist.
								if(nBuildingIndex == m_nPlayingIndex)
								{
									PlayingTrackID = sValue;
								}
							} break;
							case "album_id":
							{
								if(nBuildingIndex == m_nPlayingIndex)
								{
									m_sAlbumID = sValue;
								}
							} break;
							case "artist_id":
							{
								if(nBuildingIndex == m_nPlayingIndex)
								{
									m_sArtistID = sValue;
								}
							} break;
							case "title":
							{
								sTitle = sValue;
								if(nBuildingIndex == m_nPlayingIndex)
								{
									sPlayingTitle = sTitle;
								}
							} break;

							case "artist":
							{
								sArtist = sValue;
								if(nBuildingIndex == m_nPlayingIndex)
								{
									sPlayingArtist = sArtist;
								}
							} break;

							case "album":
							{
								sAlbum = sValue;
								if(nBuildingIndex == m_nPlayingIndex)
								{
									sPlayingAlbum = sAlbum;
								}
							} break;

							case "rescan":
							{
								sRescanning = sValue;
								// An active rescan ("1") asks the server for rescan progress.
								if (sValue == "1")
									DoTelnetStuff("rescanprogress");
							} break;

							case "signalstrength":
							{
								double dSignal = System.Convert.ToDouble(sValue, System.Globalization.CultureInfo.InvariantCulture);
								m_frmPlaying.PlayerInfo.UpdateStrength(dSignal);
							} break;

							case "url":
							{
								sPath = sValue;
								if(nBuildingIndex == m_nPlayingIndex)
								{
									// 7.0.7b2. Allow for track shenanigans
									bTrackAddedFromURL = true;
									// end of section
									m_sPlayingPath = sValue;
									m_sPlayingPath = stringDecode(m_sPlayingPath, false);
									m_sPlayingPathFile = "";
									m_sPlayingPathAlbum = "";
									m_sPlayingPathArtist = "";

									// The artwork URL is cleared first, so a later coverart or
									// artwork_url token in the same reply sets it for the new
									// track.
									m_frmPlaying.PlayerInfo.PlayingArtworkURL = "";
									// The decoded path is split on '/' and its last three parts
									// taken as file, album folder and artist folder, e.g.
									// "/m/A/B/t.mp3" gives "t.mp3", "B" and "A". With fewer than
									// three parts all three stay empty.
									string[] directories = m_sPlayingPath.Split('/');
									if (directories != null && directories.GetLength(0) > 2)
									{
										m_sPlayingPathFile = directories[directories.GetLength(0)-1];
										m_sPlayingPathAlbum = directories[directories.GetLength(0)-2];
										m_sPlayingPathArtist = directories[directories.GetLength(0)-3];
									}
									
									m_frmPlaying.PlayerInfo.PlayingPathAlbum = m_sPlayingPathAlbum;
									m_frmPlaying.PlayerInfo.PlayingPathFile = m_sPlayingPathFile;
									m_frmPlaying.PlayerInfo.PlayingPathArtist = m_sPlayingPathArtist;
								}
							} break;

							case "coverart":
							{
								if (nBuildingIndex == m_nPlayingIndex)
								{
									// "0" means no cover art, "1" means art exists without
									// replacing the URL, and any other value is decoded and used
									// as the artwork URL.
									if (sValue == "0")
										m_bCoverart = false;
									else
									{
										m_bCoverart = true;
									
										if (sValue != "1")
										{
											m_frmPlaying.PlayerInfo.PlayingArtworkURL = stringDecode(sValue, false);
										}
									}
								}
							} break;

							case "year":
							{
								// sYear keeps the text for the playlist before conversion; a
								// non-numeric year throws and only the numeric playing-track value
								// is lost.
								sYear = sValue;
								if(nBuildingIndex == m_nPlayingIndex)
								{
									{
										int v = System.Convert.ToInt32(sValue);
										nYear = v;
									}

								}
							} break;

							case "tags":
							{
							} break;

							case "tracknum":
							{
								sTrackNum = sValue;
								if(nBuildingIndex == m_nPlayingIndex)
								{
									{
										int v = System.Convert.ToInt32(sValue);
										nTrackNum = v;
									}
								}
							} break;

							case "current_title":
							{
								sCurrentTitle = sValue;
							} break;
							//<---1.2.2--->
							case "bitrate":
							{
								sBitrate = sValue;
								if (nBuildingIndex == m_nPlayingIndex)
								{
									m_sBitrate = sValue;
								}
							} break;

							case "sync_master":
							{
								if (nBuildingIndex == m_nPlayingIndex)
								{
								}
							} break;
							
							case "sync_slaves":
							{
								if (nBuildingIndex == m_nPlayingIndex)
								{
								}
							} break;

							//<---1.2.4--->
							case "artwork_url":
							{
								// Same handling as the "coverart" key.
								if (nBuildingIndex == m_nPlayingIndex)
								{
									if (sValue == "0")
										m_bCoverart = false;
									else
									{
										m_bCoverart = true;

										if (sValue != "1")
										{
											m_frmPlaying.PlayerInfo.PlayingArtworkURL = stringDecode(sValue, false);
										}
									}
								}
							} break;

							case "type":
							{
								sType = sValue;
							} break;

							case "genre":
							{
								// Genres are deduplicated across both the "genre" and "genres"
								// keys.
								if( ! listGenres.Contains(sValue) )
									listGenres.Add(sValue);
							} break;

							case "genres":
							{
								if( ! listGenres.Contains(sValue) )
									listGenres.Add(sValue);
							} break;

							case "disc":
							{
								// An unparsable disc becomes 0, matching the value the new-track
								// reset uses.
								int v = 0;
								try
								{
									v = System.Convert.ToInt32(sValue);
									nDisc = v;
								}
								catch
								{
									nDisc = 0;
								}
							} break;

							case "comment":
							{
								sComment = sValue;
							} break;

							case "rating":
							{
								// An unparsable rating becomes -1, matching the new-track reset.
								int v = -1;
								try
								{
									v = System.Convert.ToInt32(sValue);
									iRating = v;
								}
								catch
								{
									iRating = -1;
								}
							} break;

							case "album_replay_gain":
							{
								sAlbumReplayGain = sValue;
							} break;
							
							case "replay_gain":
							{
								sReplayGain = sValue;
							} break;
							
							case "showbriefly":
							{
								// Commas become " - ", then one pass collapses double spaces; the
								// text expires two seconds from now. UpdateButtonText goes through
								// Invoke so it runs on the form's UI thread.
								m_frmPlaying.ServerInfo.ShowBrieflyText = sValue.Replace(",", " - ");
								m_frmPlaying.ServerInfo.ShowBrieflyText = m_frmPlaying.ServerInfo.ShowBrieflyText.Replace("  ", " ");
								m_frmPlaying.ServerInfo.ShowBrieflyExpire = DateTime.Now.AddSeconds(2);
								this.Invoke(
									new MethodInvoker(
									m_frmPlaying.UpdateButtonText));
								SetStatusText(sValue);
							} break;

							case "band":
							{
								sBand = sValue;
							} break;
							
							case "composer":
							{
								sComposer = sValue;
							} break;
							
							case "conductor":
							{
								sConductor = sValue;
							} break;
							
							case "albumartist":
							{
								sAlbumArtist = sValue;
							} break;
							
							case "trackartist":
							{
								sTrackArtist = sValue;
							} break;
							
							case "playlist_name":
							{
								m_sCurrentPlaylistName = sValue;
							} break;
						}
					}
				}
				catch(Exception)
				{
				}
			}

			// The last track is flushed only when the line was complete; an unterminated reply
			// leaves it unflushed.
			if (m_bBuildingPlaylist)
			{
				// New item to add
				if(bLineTerminated && sTitle.Length > 0)
				{
					if (m_nPlaylistBuildingPass == 1)
					{
						nIndex = nBuildingIndex;
						m_currentPlaylist.AppendToPlaylist(nBuildingIndex,
							sID,
							sTitle, sPath,
							sArtist, sAlbum,
							sYear, sTrackNum,
							nDuration,
							listGenres,
							sComment,
							sBitrate,
							sType,
							nDisc,
							iRating,
							sBand,
							sComposer,
							sConductor,
							sAlbumArtist,
							sTrackArtist,
							sReplayGain,
							sAlbumReplayGain
						);
					}
					else if (m_nPlaylistBuildingPass == 2)
					{
						nIndex = nBuildingIndex;
						m_currentPlaylist.UpdateItem(nBuildingIndex,
							sID,
							sTitle, sPath,
							sArtist, sAlbum,
							sYear, sTrackNum,
							nDuration,
							listGenres,
							sComment,
							sBitrate,
							sType,
							nDisc,
							iRating,
							sBand,
							sComposer,
							sConductor,
							sAlbumArtist,
							sTrackArtist,
							sReplayGain,
							sAlbumReplayGain
						);
					}
				}
			}

			// Playing-track values apply when the reply covered the playing index or carried a
			// current_title. Artist, album, track number and title overwrite only when non-empty
			// unless the track came from a url token; PlayingYear is always set.
			if (bIndexMatches || !String.IsNullOrEmpty(sCurrentTitle))
			{
				if (sPlayingArtist.Length > 0 || bTrackAddedFromURL )
				{
					m_sPlayingArtist = sPlayingArtist;
				}
				
				if (sPlayingAlbum.Length > 0 || bTrackAddedFromURL )
				{
					m_sPlayingAlbum = sPlayingAlbum;
				}
				
				m_frmPlaying.PlayerInfo.PlayingYear = nYear;
				
				if ((nTrackNum != 0) || bTrackAddedFromURL )
				{
					m_frmPlaying.PlayerInfo.PlayingTrackNum = nTrackNum;
				}
				
				if (sPlayingTitle.Length > 0 || bTrackAddedFromURL )
				{
					m_sPlayingTitle = sPlayingTitle;
				}

				// A current_title overwrites every playing field, empty ones included.
				if (sCurrentTitle.Length > 0)
				{
					m_sCurrentTitle = sCurrentTitle;
					m_sPlayingArtist = sPlayingArtist;
					m_sPlayingAlbum = sPlayingAlbum;
					m_frmPlaying.PlayerInfo.PlayingYear = nYear;
					m_frmPlaying.PlayerInfo.PlayingTrackNum = nTrackNum;
					m_sPlayingTitle = sPlayingTitle;
				}
			}
			
			// Rescanning is pushed when a rescan value arrived or the power state is known.
			if (sRescanning != "" || m_sPower != "")
			{
				m_frmPlaying.ServerInfo.Rescanning = sRescanning;
			}
			
			// The mode change is judged against the view's mode before SetInfo runs; SetInfo's
			// result tells whether the track changed.
			bool bModeChanged = m_frmPlaying.PlayerInfo.GetMode() != m_sMode;

			bool changedTrack = NowPlaying.PlayerInfo.SetInfo(m_sPlayingTitle, m_sPlayingArtist, m_sPlayingAlbum
                , m_sPlayingPath, m_sCurrentTitle, m_sCurrentPlaylistName, m_sMode
                , m_nPlayingIndex
				, m_nPlayingTotal
				, m_sBitrate
             );
			
			m_frmPlaying.RefreshPlayingInfo(false, bModeChanged);
			if (bModeChanged)
			{
				this.DoPlayingModeChanged(m_sMode);
			}
			
			if (changedTrack)
			{
				m_frmPlaying.ChangedTrackInfo();
			}
	
			MooseOptions.AddToLog("DecodeCurrentStatusReply: m_bBuildingPlaylist:" + m_bBuildingPlaylist);
			if (m_bBuildingPlaylist)
			{
				// The view is given the playlist being built, so partial content can be shown.
				m_frmPlaying.PlayerInfo.PlayerPlaylist = m_currentPlaylist;
				
				// Example: total 250 and last flushed index 249 gives 250 >= 250, so this pass is
				// complete.
				if( (nIndex + 1) >= m_nPlayingTotal)
				{
					// Reading current playlist complete
					m_nLastRefreshedPlaylistCount = m_currentPlaylist.Items.Count;
					MooseOptions.AddToLog("UpdatePlaylist control as we've got all the playlist items");
					MooseOptions.AddToLog("pass = " + m_nPlaylistBuildingPass);
					UpdatePlaylistViews();
					m_frmPlaying.PlaylistBuildProgress = "";
				}
				else
				{
					int idx = nIndex + 1;
					string s = String.Format("{0} of {1}", idx, m_nPlayingTotal);
					m_frmPlaying.PlaylistBuildProgress = s;

					// A baseline above the current position means a new pass started from 0, so
					// the refresh baseline is reset.
					if (nIndex + 1 < m_nLastRefreshedPlaylistCount)
						m_nLastRefreshedPlaylistCount = 0;

					// Example: total 500, nIndex 15, baseline 0 gives numDiff 16; since nIndex <=
					// 20, numDiff > 10 and total > 50, the views refresh and the baseline becomes
					// 16.
					int numDiff = nIndex + 1 - m_nLastRefreshedPlaylistCount;

					if (
						  (numDiff > 100) // Update every 100 rows added
						  || (sBuildWhat == "0") // First try. To avoid multiple fetches of 0-100
						  || (
								(nIndex <= 20) // Only for first few lines
								&& (numDiff > 10)  //update after 10 lines added
								&& (m_nPlayingTotal > 50)
							)
					   )
					{
						m_nLastRefreshedPlaylistCount = nIndex + 1;
						UpdatePlaylistViews();
						MooseOptions.AddToLog("UpdatePlaylist control as we've got some new items to show");
						MooseOptions.AddToLog("pass = " + m_nPlaylistBuildingPass);
					}
				}
			}
			
			if (bIndexChanged)
			{
				UpdatePlaylistViews();
			}
			
			MooseOptions.AddToLog("pass = " + m_nPlaylistBuildingPass);
			// A needed refresh is signalled only when no build pass is running; otherwise a
			// running build goes on to its next chunk.
			if ( bPlaylistRefreshNeeded && m_nPlaylistBuildingPass == 0)
			{
				PlayerEventArgs evt = new PlayerEventArgs("refresh playlist");
				NowPlayingEvent(this, evt);
			}
			else if (m_bBuildingPlaylist)
			{
				MooseOptions.AddToLog("pass = " + m_nPlaylistBuildingPass);
				if((nIndex + 1) >= m_nPlayingTotal)
				{
					// The end of pass 1 starts pass 2 from index 0 by setting nIndex to -1; the
					// end of pass 2 finishes the build.
					if( m_nPlaylistBuildingPass == 1)
					{
						m_nPlaylistBuildingPass = 2;
						nIndex = -1;
					}
					else if (m_nPlaylistBuildingPass == 2)
					{
						m_nPlaylistBuildingPass = 0;
						m_frmPlaying.PlaylistBuildProgress = "";
					}
				}
				
				if (m_nPlaylistBuildingPass != 0)
				{
					// Requests at most PlaylistChunkItems tracks from nIndex + 1. Example: total
					// 250, chunk 100, nIndex 99 gives 151, capped to 100, so "status 100 100
					// tags%3A..." is sent.
					int stopPos = m_nPlayingTotal - nIndex;
					if(m_nPlaylistBuildingPass == 1 && stopPos > m_frmOptions.PlaylistChunkItems)
						stopPos = m_frmOptions.PlaylistChunkItems;
					if(m_nPlaylistBuildingPass == 2 && stopPos > m_frmOptions.PlaylistChunkItems)
						stopPos = m_frmOptions.PlaylistChunkItems;
					int from = nIndex + 1;
					string tags = GetPlaylistRequestTags(m_nPlaylistBuildingPass);
					string sMessage = "status " + from + " " + stopPos + tags;
					// m_sTelnetCommand keeps the last chunk request sent.
					m_sTelnetCommand = sMessage;
					TelnetSend(m_frmOptions.GetPlayerAddress() + " " + sMessage + "\n");
				}
			}
			UpdateTrayIconText();
			// A changed track flags a toast unless toasts are off or shown only as a tooltip.
			if (changedTrack && m_frmOptions.ToastDisplayMethod != MooseOptions.ToastDisplay.None && m_frmOptions.ToastDisplayMethod != MooseOptions.ToastDisplay.OnlyAsTooltip)
			{
				ToastCooking = true;
			}
			if (changedTrack)
			{
				// The rating is reset to -1 before asking the server for the new track's rating.
				m_frmPlaying.PlayerInfo.PlayingRating = -1;
				TrackStatRequestRating(PlayingTrackID);
			}
		}

		/// <summary>
		/// Starts a rebuild: pass 1 when multipass is enabled, else straight to pass 2, with a
		/// fresh playlist and a request for the first chunk from index 0. Later chunks are
		/// requested by DecodeCurrentStatusReply.
		/// </summary>
		void InitiatePlaylistRefresh()
		{
			int stopPos = m_frmOptions.PlaylistChunkItems;
			if(m_frmOptions.PlaylistMultipass)
				m_nPlaylistBuildingPass = 1;
			else
				m_nPlaylistBuildingPass = 2;

			m_currentPlaylist = new Playlist("current");
			string sPlayerAddress = m_frmOptions.GetPlayerAddress();
			
			TelnetSend(sPlayerAddress + " status 0 " + stopPos + GetPlaylistRequestTags(m_nPlaylistBuildingPass) + "\n");
		}

		/// <summary>
		/// Resetting the pass to 0 means DecodeCurrentStatusReply sends no further chunk request;
		/// the partial playlist is dropped.
		/// </summary>
		void CancelPlaylistRefresh()
		{
			m_nPlaylistBuildingPass = 0;
			m_frmPlaying.PlaylistBuildProgress = "";
			m_currentPlaylist = null;
		}

		/// <summary>
		/// Returns the tag list for a pass prefixed with " tags%3A", the percent-encoded "tags:";
		/// any other pass value gives an empty list after the prefix.
		/// </summary>
		string GetPlaylistRequestTags(int nBuildPass)
		{
			string tags = "";

			switch (nBuildPass)
			{
				// For Normal status. Used when fetching the playlist after a rescan due to no playlist update
				case 0:
					tags = m_frmPlaying.ServerInfo.StatusRequestTags;
					break;

				// Updating info where we are first adding to playlist
				case 1:
					tags = m_frmPlaying.ServerInfo.PlaylistBuildingTagsPass1;
					break;

				// Updating info where we are updating existing playlist
				case 2:
					tags = m_frmPlaying.ServerInfo.PlaylistBuildingTagsPass2;
					break;
			}

			tags = " tags%3A" + tags;
			return tags;
		}
		//<---1.2.5--->
		public void DecodeIRBlasterReply(string sData, bool bLineTerminated)
		{
			if ( sData.StartsWith("irblaster buttons") )
			{
				DecodeIRBlasterButtonsReply(sData, bLineTerminated);
			}
			else if ( sData.StartsWith("irblaster devices") )
			{
				DecodeIRBlasterDevicesReply(sData, bLineTerminated);
			}
		}

		/// <summary>
		/// Parses "irblaster buttons &lt;device&gt; buttons%3A&lt;list&gt;", clears that device's
		/// buttons and adds each entry of the list split on "%2C", an encoded comma. Unknown
		/// devices are ignored and exceptions are logged.
		/// </summary>
		public void DecodeIRBlasterButtonsReply(string sData, bool bLineTerminated)
		{
			if(NowPlaying.ServerInfo != null && NowPlaying.ServerInfo.IRDevices != null)
			{
				try
				{
					string sDevice = "";
					string sButtons = "";
					Regex regExp = new Regex("irblaster buttons (?<device>[^ ]+) buttons%3A(?<buttons>[^ ]+)");
					Match m = regExp.Match(sData);
					if (m.Success)
					{
						sDevice = m.Groups["device"].Value;
						sButtons = m.Groups["buttons"].Value;
						IRDevice mDevice = NowPlaying.ServerInfo.IRDevices.GetItem(sDevice);
						if (mDevice != null)
						{
							mDevice.Reset();
							string[] delimiters = { "%2C" };
							string[] buttons = sButtons.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
							foreach( string but in buttons )
							{
								mDevice.AddButton(but);
							}
						}
					}
				}
				catch
				{
					MooseOptions.AddToLog("EXCEPTION: exception thrown for: " + sData);
				}
			}
		}
		/// <summary>
		/// Clears the device list before parsing, then adds each device and asks the server for its
		/// buttons.
		/// </summary>
		public void DecodeIRBlasterDevicesReply(string sData, bool bLineTerminated)
		{
			if(NowPlaying.ServerInfo != null && NowPlaying.ServerInfo.IRDevices != null)
			{
				NowPlaying.ServerInfo.IRDevices.Reset();
				try
				{
					string sDevices = "";
					Regex regExp = new Regex("irblaster devices devices%3A(?<devices>[^ ]+)");
					string s1 = sData;
					Match m = regExp.Match(s1);
					if (m.Success)
					{
						sDevices = m.Groups["devices"].Value;
						string[] delimiters = { "%2C" };
						string[] devices = sDevices.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
						// The decrement happens before the check, so the tenth device brings the
						// count to 0 and stops the loop: at most nine devices are added.
						int nMaxCount = 10;
						foreach( string device in devices )
						{
							if ( (--nMaxCount) <= 0 )
								break;
							NowPlaying.ServerInfo.IRDevices.AddItem(device);
							TelnetSend("irblaster buttons " + device + "\n");
						}
					}
				}
				catch
				{
					MooseOptions.AddToLog("EXCEPTION: exception thrown for: " + sData);
				}
			}
		}
		//<---1.2.5--->
		static bool IsValidRegex(string pattern)
		{
			if(string.IsNullOrEmpty(pattern))
			{
				return false;
			}	

			try
			{
				Regex.Match("", pattern);
			}	
			catch(ArgumentException)
			{
				return false;
			}	
	
			return true;
		}	
	
		//<---1.2.5--->
		public void DecodePlayersReply(string sData, bool bLineTerminated)
		{
			MooseOptions.AddToLog("DecodePlayersReply: " + sData);
			string sResponse = sData;
			string sStart = "";
			string sItems = "";
			Regex regExp = new Regex("players (?<start>[^ ]+) (?<items>[^ ]+) ");
			Match m = regExp.Match(sResponse);
			if (m.Success)
			{
				sStart = m.Groups["start"].Value;
				sItems = m.Groups["items"].Value;
				MooseOptions.AddToLog("DecodePlayersReply: start: " + sStart + "   " + "Items: " + sItems);
			}
			else
			{
				MooseOptions.AddToLog("DecodePlayersReply: !mCommand.Success");
			}

			MooseOptions.Clients.Clear();
			this.Invoke(new MethodInvoker(
				m_frmPlaying.BuildPlayersMenu));
			string pattern = "(?<key>.+)" + "%3A" + "(?<value>.+)";
			// RightToLeft lets the greedy value group take as much as possible, so the key ends at
			// the first "%3A": "playerid%3Aaa%3Abb" yields key "playerid" and value "aa%3Abb".
			Regex regKeyValue = new Regex(pattern, RegexOptions.RightToLeft);
			if(regKeyValue == null)
			{
				MooseOptions.AddToLog("DecodePlayersReply: regKeyValue == null");
			}	
			bool bValidRegex = IsValidRegex(pattern);	
			MooseOptions.AddToLog("DecodePlayersReply: bValidRegex == " + bValidRegex);	
			// Keys seen before the first playerindex fill this client, which is never added to the
			// list.
			PlayerClient client = new PlayerClient();
			foreach (string sItem in m_regSpace.Split(sResponse))
			{
				MooseOptions.AddToLog("DecodePlayersReply: sItem: " + sItem);
				try
				{
					Match mKeyValue = regKeyValue.Match(sItem);
					if (mKeyValue.Success)
					{
						MooseOptions.AddToLog("DecodePlayersReply: m.Success");
						string sKey = mKeyValue.Groups["key"].Value.ToLower();
						string sValue = stringDecode(mKeyValue.Groups["value"].Value, false);
						switch(sKey)
						{
							case "count":
							{
							}
							break;
							case "playerindex":
							{
								client = new PlayerClient();
								client.Index = System.Convert.ToInt32(sValue);
								MooseOptions.Clients.Add(client);
							} break;
							case "playerid":
							{
								client.MAC = sValue;
							} break;
							case "ip":
							{
								client.IP = sValue;
							} break;
							case "name":
							{
								client.Name = sValue;
							} break;
							case "model":
							{
								// Capitalises the first letter and shows "Squeezebox2" as
								// "Squeezebox"; an empty value throws and is logged by the catch.
								string sModel = sValue[0].ToString().ToUpper();
								sModel += sValue.Substring(1);
								if(sModel == "Squeezebox2")
								{
									client.Model = "Squeezebox";
								}	
								else
								{
									client.Model = sModel;
								}	
							} break;
							case "displaytype":
							{
								client.Display = sValue;
							} break;
							case "connected":
							{
								// Only "0" counts as disconnected.
								client.Connected = sValue == "0" ? false : true;
							}
							break;
						}
					}
				}
				catch (Exception e)
				{
					MooseOptions.AddToLog("EXCEPTION: exception thrown for: " + sItem.ToString());
					MooseOptions.AddToLog("DecodePlayersReply: " + e.Message);
				}
			}
			QueueSyncRefresh();
			this.Invoke(new MethodInvoker(
				m_frmPlaying.BuildPlayersMenu));
		}

		/// <summary>
		/// Sends "sync ?" for every connected client that has a MAC; any exception is logged.
		/// </summary>
		public void QueueSyncRefresh()
		{
			try
			{
				foreach(PlayerClient client in MooseOptions.Clients)
				{
					if(client.Connected)
					{
						if(!String.IsNullOrEmpty(client.MAC))
						{
							string sCommand = "sync ?";
							string sRequest = client.MAC;
							TelnetSend(sRequest + " " + sCommand + "\n"); //1.2.5
						}	
					}	
				}	
			}
			catch
			{
				MooseOptions.AddToLog("EXCEPTION: queuing up sync refreshes");
			}
		}

		/// <summary>
		/// Unsyncs the client with "sync -" first, then syncs it with each listed client that has a
		/// MAC, then requests the player list again. A client without a MAC is left alone.
		/// </summary>
		public void SyncPlayers(PlayerClient client, ArrayList listClients)
		{
			if(String.IsNullOrEmpty(client.MAC))
			{
				return;
			}	
	
			try
			{
				string sClient = client.MAC;
				TelnetSend(sClient + " " + "sync -" + "\n");
				if(listClients != null)
				{
					foreach(PlayerClient otherClient in listClients)
					{
						if(!String.IsNullOrEmpty(otherClient.MAC))
						{
							TelnetSend(sClient + " " + "sync " + otherClient.MAC + "\n");
						}	
					}	
				}	
				RefreshPlayers();
			}
			catch
			{
				MooseOptions.AddToLog("EXCEPTION: syncing players");
			}
		}

		public void RefreshPlayers()
		{
			DoTelnetStuff("players");
		}
	}
}
