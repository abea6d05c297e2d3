/*
 * Part of the MooseOptions form: the enums for option values, plus handlers for the database guess
 * button, the IR device tree, the custom buttons grid and the colour and seek bar settings. The
 * database guess reads the server's reported preferences from MooseForm.NowPlaying.ServerInfo and
 * fills in the scan method and connection fields. Each custom button row carries its CustomButton
 * in Row.Tag, and cell edits are written back to that object. Colour buttons write a chosen colour
 * into a field by ref and raise FireGUIChangedEvent, and the seek outline track bars and text
 * boxes mirror each other using trackBarMoving.
 */
using System;
using System.Windows.Forms;
using System.Collections; // For ArrayList

namespace Moose
{
	public partial class MooseOptions : MooseBaseForm
	{
		public static bool m_bLog = false;
		public enum BackgroundMode
		{
			Flat = 0,
			Graduated = 1,
			Normal = 2,
			Pretty = 3,
			Crazy = 4,
			Insane = 5,
			Complex = 6,
			BitmapScaled = 7,
			BitmapTiled = 8,
			Bubbles = 9,
		}

		public enum SORT_MODE
		{
                        NAME = 0,
                        DATE = 1,
                        YEAR = 2,
                        TRACKS = 3,
                        FORMAT = 4,
                        GENRE = 5,
                        COLOUR = 6,
                        RANDOM = 7,
                        ARTIST = 8,
                        /// <summary>
                        /// Takes the next value after ARTIST, so 9.
                        /// </summary>
                        ARTISTSORT,
		}
		public enum ToastDisplay
		{
			Inactive = 0,
			TrayPopup = 1,
			FadeIn = 2,
			Instant = 3,
			RightSlide = 4,
			/// <summary>
			/// UpThenRight and OnlyAsTooltip continue as 5 and 6; None and Off are aliases for
			/// Inactive, value 0.
			/// </summary>
			UpThenRight,
			OnlyAsTooltip,
			None = Inactive,
			Off = Inactive,
		}

		public enum CoverMode
		{
			Normal,
			Reflection,
			None,
		}

		public enum EnterMode
		{
			Inactive,
			Play,
			Add,
			Insert,
			/// <summary>
			/// Nothing is an alias for Inactive.
			/// </summary>
			Nothing = Inactive
		}
		public enum ColourSortMode
		{
			Hue,
			Brightness,
			Saturation,
			Red,
			Green,
			Blue,
			CombinedRGB,
			Average,
		}
		
        public enum ScanMethod
        {
            Folder,
            MySql,
            SQLite,
            MySqlLive,
            Unknown,
        }

		public enum LibraryFocus
		{
			Search,
			Artist,
			Album,
		}

		public enum AmazonRegion
		{
			Canada,
			France,
			Germany,
			Japan,
			US,
			UK
		}

		/// <summary>
		/// These fields are static, so every MooseOptions instance shares them.
		/// </summary>
		private static bool m_bCycleBackgroundColours = true;
		private static ArrayList m_listClients = new ArrayList();
		private static CustomButtons m_CustomButtons = new CustomButtons();
		
		private void buttonGuessDB_Click(object sender, EventArgs e)
		{
			if (MooseForm.NowPlaying != null && MooseForm.NowPlaying.ServerInfo != null)
			{
				// Details are filled in only when the queried server matches ServerIP; otherwise
				// the user is told to reopen preferences.
				if (MooseForm.NowPlaying.ServerInfo.PrefQueriedServer != ServerIP)
				{
					MessageBox.Show("Close and reopen the preferences to connect and get db details from " + ServerIP);
					return;
				}
				
				string sPrefDBSource = MooseForm.NowPlaying.ServerInfo.PrefDBSource;
				if (!string.IsNullOrEmpty(sPrefDBSource))
				{
					// The lower-cased source decides the method: containing sqlite picks SQLite
					// with copy-before-scan on and copy-before-check off, and containing mysql
					// picks MySql. Any other source changes no fields but still refreshes the
					// radio buttons.
					sPrefDBSource = sPrefDBSource.ToLower();
					if (sPrefDBSource.Contains("sqlite"))
					{
						ScanningMethod = ScanMethod.SQLite;
						CopySQLiteDB = true;
		                checkCopyBeforeScan.Checked = CopySQLiteDB;
		                CopySQLiteDBForCheck = false;
		                checkCopyBeforeChecking.Checked = CopySQLiteDBForCheck;
						
						// Keeps everything after the first '='; with no '=' IndexOf gives -1 and
						// the whole string is kept. For example, sqlite:dbname=c:\music\lib.db
						// yields c:\music\lib.db.
						string sPrefDBName = sPrefDBSource.Substring(sPrefDBSource.IndexOf('=')+1);
						// If the remainder still contains '=', ';' or '?', or its first ':' sits
						// beyond index 4, the path is built from the server's cache directory
						// instead, with the file name chosen by server version.
						if (sPrefDBName.IndexOfAny(new char[]{'=',';','?'}) != -1 || sPrefDBName.IndexOf(':') > 4)
						{
							if (MooseForm.NowPlaying.ServerInfo.VersionSevenPointSixPointOneOrGreater())
							{
								textBoxDB.Text = MooseForm.NowPlaying.ServerInfo.PrefCacheDir + "\\library.db";
							}
							else
							{
								textBoxDB.Text = MooseForm.NowPlaying.ServerInfo.PrefCacheDir + "\\squeezebox.db";
							}
						}
						else
						{
							textBoxDB.Text = sPrefDBName;
						}
					}
					else if (sPrefDBSource.Contains("mysql"))
					{
						ScanningMethod = ScanMethod.MySql;
						// Example: in host=a;port=3306;x=y, the 5 skips "port=" and the text up to
						// the next ';' gives 3306; when no ';' follows, the port box is left
						// unchanged.
						int n = sPrefDBSource.IndexOf("port=");
						if (n != -1)
						{
							string sPrefPort = sPrefDBSource.Substring(n+5);
							int nn = sPrefPort.IndexOf(";");
							if (nn != -1)
							{
								sPrefPort = sPrefPort.Substring(0,nn);
								textBoxMySqlPort.Text = sPrefPort;
							}
						}
						textBoxMySqlDBName.Text = MooseForm.NowPlaying.ServerInfo.PrefDBUserName;
						textBoxMySqlUser.Text = MooseForm.NowPlaying.ServerInfo.PrefDBUserName;
						textBoxMySqlPassword.Text = MooseForm.NowPlaying.ServerInfo.PrefDBPassword;
					}
					SortOutScannerRadioButtonsAndGreying();
				}
			}
		}
		
		public void UpdateButtons ()
		{
			// The library name is appended in brackets only when the server reports a non-empty
			// one.
			string sButtonLabel = "Guess database details for server " + ServerIP;
			if (MooseForm.NowPlaying != null)
			{
				if (MooseForm.NowPlaying.ServerInfo != null)
				{
					string sLibraryName = MooseForm.NowPlaying.ServerInfo.PrefLibraryName;
					if (!string.IsNullOrEmpty(sLibraryName))
					{
						sButtonLabel = sButtonLabel + " [" + sLibraryName +"]";
					}
				}
			}
			
			buttonGuessDB.Text = sButtonLabel;
		}
		
		private void treeIRDevices_AfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode node = e.Node;
			// Only button nodes have a parent; the button node's Tag is the raw button code and
			// the parent's Tag is the IRDevice, which builds the CLI command shown in textIRCLI.
			if (node.Parent != null)
			{
				TreeNode parentNode = e.Node.Parent;
				
				IRDevice device = parentNode.Tag as IRDevice;
				string sButtonCode = node.Tag as string;
				
				string sCLICommand = device.GetCLICommand(sButtonCode);
				textIRCLI.Text = sCLICommand;
			}
		}
		
		public void UpdateIRDevicesControl()
		{
			try
			{
				// The tree is rebuilt from scratch; each button node shows the decoded name but
				// keeps the raw code in Tag for treeIRDevices_AfterSelect.
				treeIRDevices.Nodes.Clear();
				if (MooseForm.NowPlaying != null && MooseForm.NowPlaying.ServerInfo != null && MooseForm.NowPlaying.ServerInfo.IRDevices != null)
				{
					foreach (IRDevice device in MooseForm.NowPlaying.ServerInfo.IRDevices.m_lstDevices)
					{
						TreeNode deviceNode = new TreeNode(device.DisplayableName);
						deviceNode.Tag = device;
						
						foreach (string sButton in device.m_lstButtons)
						{
							TreeNode buttonNode = new TreeNode(MooseForm.stringDecode(sButton));
							buttonNode.Tag = sButton;
							deviceNode.Nodes.Add(buttonNode);
						}
						treeIRDevices.Nodes.Add(deviceNode);
					}
				}
				else
				{
					AddToLog ("No server info yet");
				}
			}
			catch (Exception e)
			{
				AddToLog ("EXCEPTION: UpdateIRDevicesControl " + e.Message);
			}
		}
		
		private void buttonIRBlasterTest_Click(object sender, EventArgs e)
		{
			if (MooseForm.NowPlaying != null)
			{
				// The text box content is sent as typed, so it can be edited before testing.
				MooseForm.NowPlaying.SendMooseCommand("MACRO:" + textIRCLI.Text);
			}
		}
		
		//********************************************************************
		// Custom Buttons Notes
		//********************************************************************
		public void UpdateCustomButtonsControl()
		{
			try
			{
				// Cells 0 to 3 hold Visible, Name, Macro and Description in that order, and
				// gvButtons_CellEndEdit maps edits back by these same indexes.
				gvButtons.Rows.Clear();
	
				int nIndex = 0;
				foreach (CustomButton button in CustomButtonList.m_lstButtons)
				{
					DataGridViewRow row = new DataGridViewRow();
					row.Tag = button;
					row.CreateCells(gvButtons);
					row.Cells[0].Value = button.Visible;
					row.Cells[1].Value = button.Name;
					row.Cells[2].Value = button.Macro;
					row.Cells[3].Value = button.Description;
					
					gvButtons.Rows.Add(row);
					nIndex++;
				}
			}
			catch
			{
			}
		}
		
		void gvButtons_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				CustomButton cb = gvButtons.Rows[e.RowIndex].Tag as CustomButton;
				// A row with no CustomButton in its Tag gets a new button, which is added to
				// CustomButtonList.
				if (cb == null)
				{
					cb = new CustomButton();
					gvButtons.Rows[e.RowIndex].Tag = cb;
					CustomButtonList.Add(cb);
				}
				if (e.ColumnIndex == 0)
				{
					// Column 0 holds a bool; columns 1 to 3 are cast to string, and a failed cast
					// is caught and logged.
					bool bVisible = (bool)gvButtons.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
					cb.Visible = bVisible;
					return;
				}
				string sText = (string)gvButtons.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
				switch (e.ColumnIndex)
				{
					case 1:
						cb.Name = sText;
						return;
					case 2: 
						cb.Macro = sText;
						return;
					case 3: 
						cb.Description = sText;
						return;
				}
				return;
			}
			catch (Exception ex)
			{
				AddToLog("EXCEPTION: gvButtons_CellEndEdit " + ex.Message);
			}
		}
		
		private void buttonCBDelete_Click(object sender, EventArgs e)
		{
			try
			{
	
				if (gvButtons.SelectedCells.Count > 0)
				{
					// Acts on the row of the first selected cell and rebuilds the grid after
					// deleting that row's button.
					int nRowIndex = gvButtons.SelectedCells[0].RowIndex;
					CustomButton button = gvButtons.Rows[nRowIndex].Tag as CustomButton;
					if (button != null)
					{
						CustomButtonList.Delete(button);
						UpdateCustomButtonsControl();
					}
				}
			}
			catch
			{
			}
		}
		
		private void buttonCBAdd_Click(object sender, EventArgs e)
		{
			try
			{
				// The name uses the count before adding, so an empty list gives "New button 0";
				// the grid is then rebuilt and editing starts on the Name cell of its last row.
				string sName = "New button " + CustomButtonList.m_lstButtons.Count;
				CustomButton button = new CustomButton(sName, "");
				CustomButtonList.Add(button);
				UpdateCustomButtonsControl();
				gvButtons.CurrentCell = gvButtons.Rows[gvButtons.Rows.Count-1].Cells[1];
				gvButtons.BeginEdit(true);
			}
			catch
			{
			}
		}
		
		private void buttonCBEdit_Click(object sender, EventArgs e)
		{
			try
			{
				if (gvButtons.CurrentCell != null)
				{
					gvButtons.BeginEdit(true);
				}
			}
			catch
			{
			}
		}
		
		private void buttonCBTest_Click(object sender, EventArgs e)
		{
			try
			{
				if (gvButtons.SelectedCells.Count > 0)
				{
					int nRowIndex = gvButtons.SelectedCells[0].RowIndex;
					CustomButton button = gvButtons.Rows[nRowIndex].Tag as CustomButton;
					if (button != null && MooseForm.NowPlaying != null)
					{
						MooseForm.NowPlaying.SendMooseCommand("MACRO:" + button.Macro);
					}
				}
			}
			catch
			{
			}
		}
				
		//********************************************************************
		// Colour Tab Notes
		//********************************************************************
		void UpdateWindowColours()
		{
			// Copies the four window colours into GraphicsUtils' static fields.
			GraphicsUtils.m_colTitleBarActive = ColourTitleBarActive;
			GraphicsUtils.m_colTitleBarPassive = ColourTitleBarPassive;
			GraphicsUtils.m_colInnerBorder = ColourInnerBorder;
			GraphicsUtils.m_colOuterBorder = ColourOuterBorder;
		}
		
		void buttonOuterBorderColour_Click(object sender, EventArgs e)
		{
			// ShowColourDialog stores the choice in the field by ref; the copy to GraphicsUtils
			// and the event follow so the change takes effect at once.
			ShowColourDialog(buttonOuterBorderColour, ref m_colOuterBorder);
			UpdateWindowColours();
			FireGUIChangedEvent();
		}

		void buttonInnerBorderColour_Click(object sender, EventArgs e)
		{
			ShowColourDialog(buttonInnerBorderColour, ref m_colInnerBorder);
			UpdateWindowColours();
			FireGUIChangedEvent();
		}

		void buttonTitleInactiveColour_Click(object sender, EventArgs e)
		{
			ShowColourDialog(buttonTitleInactiveColour, ref m_colTitleBarPassive);
			UpdateWindowColours();
			FireGUIChangedEvent();
		}

		void buttonTitleActiveColour_Click(object sender, EventArgs e)
		{
			ShowColourDialog(buttonTitleActiveColour, ref m_colTitleBarActive);
			UpdateWindowColours();
			FireGUIChangedEvent();
		}
		
		void buttonSeekBarColour_Click(object sender, EventArgs e)
		{
			// Seek bar colours skip UpdateWindowColours; only the GUI changed event is raised.
			ShowColourDialog(buttonSeekBarColour, ref m_colSeekBar);
			FireGUIChangedEvent();
		}

		void buttonSeekBarHiBottom_Click(object sender, EventArgs e)
		{
			ShowColourDialog(buttonSeekBarHiBottom, ref m_colSeekBarHighlightBottom);
			FireGUIChangedEvent();
		}

		void buttonSeekBarHiTop_Click(object sender, EventArgs e)
		{
			ShowColourDialog(buttonSeekBarHiTop, ref m_colSeekBarHighlightTop);
			FireGUIChangedEvent();
		}

		void buttonSeekBarSurround_Click(object sender, EventArgs e)
		{
			ShowColourDialog(buttonSeekBarSurround, ref m_colSeekBarSurround);
			FireGUIChangedEvent();
		}

		void buttonSeekBarBackTop_Click(object sender, EventArgs e)
		{
			ShowColourDialog(buttonSeekBarBackTop, ref m_colSeekBarBackTop);
			FireGUIChangedEvent();
		}

		void buttonSeekBarBackBottom_Click(object sender, EventArgs e)
		{
			ShowColourDialog(buttonSeekBarBackBottom, ref m_colSeekBarBackBottom);
			FireGUIChangedEvent();
		}
		
		void trackBarSeekOutlineWidth_ValueChanged(object sender, EventArgs e)
		{
			// trackBarMoving stops the two controls updating each other in a loop: while the text
			// is set from the track bar, the TextChanged handler does not write back to the track
			// bar.
			if (trackBarMoving)
				return;
				
			trackBarMoving = true;
			
			try
			{
				textSeekOutlineWidth.Text = trackBarSeekOutlineWidth.Value.ToString();
			}
			catch
			{
			}
			
			trackBarMoving = false;
		}

		void textSeekOutlineWidth_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (!trackBarMoving)
				{
					// Non-numeric or out-of-range text throws and is ignored; the width is then
					// read from the track bar in every case, saved and broadcast.
					trackBarSeekOutlineWidth.Value = Convert.ToInt32(textSeekOutlineWidth.Text);
				}
			}
			catch
			{
			}
			
			m_SeekBarSurroundWidth = trackBarSeekOutlineWidth.Value;
			SaveRegistry();
			FireGUIChangedEvent();
		}

		void textSeekOutlineOpacity_TextChanged(object sender, EventArgs e)
		{
			try
			{
				if (!trackBarMoving)
				{
					// Same pattern as the outline width: a bad value leaves the track bar
					// unchanged, and the opacity is still read from it and saved.
					trackBarSeekOutlineOpacity.Value = Convert.ToInt32(textSeekOutlineOpacity.Text);
				}
			}
			catch
			{
			}
			
			m_SeekBarSurroundOpacity = trackBarSeekOutlineOpacity.Value;
			SaveRegistry();
			FireGUIChangedEvent();
		}

		void trackBarSeekOutlineOpacity_ValueChanged(object sender, EventArgs e)
		{
			if (trackBarMoving)
				return;
				
			trackBarMoving = true;
			
			try
			{
				textSeekOutlineOpacity.Text = trackBarSeekOutlineOpacity.Value.ToString();
			}
			catch
			{
			}
			
			trackBarMoving = false;
		}

		void trackBarRenderQuality_Scroll(object sender, EventArgs e)
		{
			// Each scroll saves and broadcasts the new quality at once.
			RenderQualityNP = trackBarRenderQuality.Value;
			SaveRegistry();
			FireGUIChangedEvent();
		}	
		
		void trackBarRenderQualityCA_Scroll(object sender, EventArgs e)
		{
			RenderQualityCA = trackBarRenderQualityCA.Value;
			SaveRegistry();
			FireGUIChangedEvent();
		}			
	}
}
