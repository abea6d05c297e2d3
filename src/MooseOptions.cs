/*
 * Handles the options form's player list, toast, library, party-mode and appearance controls: most
 * handlers copy a control's value into a backing field and persist it with SaveRegistry, and
 * appearance handlers also raise the static OptionsChangedGUI event so subscribers are told the
 * look changed. Colour buttons share one colour dialog that writes the chosen colour back through
 * a ref parameter and repaints the button as a swatch with readable text. Colour schemes
 * round-trip through an XML file: WriteSchemeFile emits Colour and Setting elements, and
 * ReadSchemeFile walks them, assigns fields by lower-cased attribute name, then saves and
 * refreshes the swatches. A shared trackBarMoving flag stops paired track bars and text boxes from
 * echoing each other's updates, and m_bInOnLoad silences the change event during loading.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Xml;

using Microsoft.Win32;

namespace Moose
{
	/// <summary>
	/// Interface for setting the options
	/// </summary>
	public partial class MooseOptions : MooseBaseForm
	{
        /// <summary>
        /// Enables or disables the sync, unsync and control buttons and their matching context-menu
        /// items from the current player-list selection, so the buttons and the menu always show
        /// the same state. Only the first selected item is examined, and its Tag must be a
        /// PlayerClient or the cast throws.
        /// </summary>
        private void DoPlayersButtonGreying()
        {
            // Stays false unless the selected player reports synced clients, so with no selection
            // or a null Tag the unsync actions are disabled.
            bool bSynced = false;
            if (listPlayers.SelectedItems.Count > 0)
            {
                ListViewItem lvi = listPlayers.SelectedItems[0];
                if (lvi.Tag != null)
                {
                    PlayerClient client = (PlayerClient)lvi.Tag;
                    bSynced = (client.SyncedClients.Count > 0);
                    // A single synced entry whose string form is exactly one character long is not
                    // counted, so the unsync actions stay disabled in that case even though the
                    // list is not empty.
                    if ((client.SyncedClients.Count == 1) && (client.SyncedClients[0].ToString().Length == 1)) bSynced = false;
                }
            }

            // Syncing needs a selection and at least one other player in the list to sync with;
            // with a single player the button is disabled even when it is selected.
            buttonAddSynced.Enabled = ((listPlayers.SelectedItems.Count != 0) && (listPlayers.Items.Count > 1));
            buttonRemoveSynced.Enabled = ((listPlayers.SelectedItems.Count != 0) && (bSynced == true));
            buttonControlThisPlayer.Enabled  = (listPlayers.SelectedItems.Count != 0);

            // Same rules as the buttons above, applied to the context-menu items.
            menuSyncPlayer.Enabled = ((listPlayers.SelectedItems.Count != 0) && (listPlayers.Items.Count > 1));
            menuUnsyncPlayer.Enabled = ((listPlayers.SelectedItems.Count != 0) && (bSynced == true)); 
            controlThisPlayerToolStripMenuItem.Enabled=(listPlayers.SelectedItems.Count != 0);
        }

        /// <summary>
        /// Re-evaluates the button and menu states on every selection change, including when an
        /// item is deselected.
        /// </summary>
        private void listPlayers_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            DoPlayersButtonGreying();
        }

        private void controlThisPlayerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ControlThisPlayer();
       }

        /// <summary>
        /// Makes the selected player the one this program controls by storing its MAC as player 1,
        /// selecting player 1 in the combo box and radio buttons, saving, and asking the main form
        /// to reload its players. Does nothing when nothing is selected or the item has no Tag.
        /// </summary>
        private void ControlThisPlayer()
        {
            if (listPlayers.SelectedItems.Count > 0)
            {
                ListViewItem lvi = listPlayers.SelectedItems[0];
                if (lvi.Tag != null)
                {
                    PlayerClient client = (PlayerClient)lvi.Tag;

                    // Player 1 is always chosen here and the player-2 radio is cleared, whichever
                    // slot was active before.
                    m_nPlayer = 1;
                    m_sPlayer1 = client.MAC;
                    comboBoxPlayer1.Text = m_sPlayer1;
                    radioButtonPlayer1.Checked = true;
                    radioButtonPlayer2.Checked = false;
                    // Saving comes before the refresh, so the main form reads the new player 1
                    // setting when it reloads.
                    SaveRegistry();
                    // The main form reference can be null, in which case the choice is only saved.
                    if (m_frmMain != null)
                    {
                        m_frmMain.RefreshPlayers();
                    }
                }
            }
        }

        /// <summary>
        /// The button, the context-menu item and a double-click on the list all go through
        /// ControlThisPlayer, so they behave the same way.
        /// </summary>
        private void buttonControlThisPlayer_Click(object sender, EventArgs e)
        {
            ControlThisPlayer();
        }

        private void listPlayers_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ControlThisPlayer();
        }

        /// <summary>
        /// The chosen colour is written straight into m_colBackground through the ref parameter; if
        /// the dialog is cancelled the field is left as it was.
        /// </summary>
        private void buttonBackgroundColour_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonBackgroundColour, ref m_colBackground);
        }

        private void checkCopyBeforeScan_CheckedChanged(object sender, EventArgs e)
        {
        }

        private void tabMisc_Click(object sender, EventArgs e)
        {

        }

        #region Built in Player Options

        /// <summary>
        /// Each toast track bar copies its value into the matching field and saves at once, so the
        /// registry is written on every scroll step, not only when the user releases the bar.
        /// </summary>
        private void trackHold_Scroll(object sender, EventArgs e)
        {
            m_nToastHoldTime = trackHold.Value;
            SaveRegistry();
        }

        private void trackFadeIn_Scroll(object sender, EventArgs e)
        {
            m_nToastShowRate = trackFadeIn.Value;
            SaveRegistry();
        }

        private void trackTransparency_Scroll(object sender, EventArgs e)
        {
            m_nToastOpacity = trackTransparency.Value;
            SaveRegistry();
        }

        private void trackFadeOut_Scroll(object sender, EventArgs e)
        {
            m_nToastHideRate = trackFadeOut.Value;
            SaveRegistry();
        }

        private void trackFadeStep_Scroll(object sender, EventArgs e)
        {
            m_nToastFadeStep = trackFadeStep.Value;
            SaveRegistry();
        }
        #endregion

        /// <summary>
        /// The combo box items must be in the same order as the LibraryFocus values, because the
        /// selected index is cast straight to the enum; with no selection the index is -1 and is
        /// cast as is.
        /// </summary>
        private void comboBoxInitialFocus_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nSel = comboBoxInitialFocus.SelectedIndex;
            m_eLibraryFocus = (LibraryFocus)nSel;
            SaveRegistry();
        }

        /// <summary>
        /// After the new setting is saved, the main form re-checks its bind address so the change
        /// takes effect without a restart; the form reference may be null, in which case the
        /// setting is only saved.
        /// </summary>
        private void checkUnbindDB_CheckedChanged(object sender, EventArgs e)
        {
            UnbindDB = checkUnbindDB.Checked;
            SaveRegistry();
            if (m_frmMain != null)
            {
                m_frmMain.CheckAndSetBindAddress();
            }
        }

        private void labelPlaylistFontName_Click(object sender, EventArgs e)
        {

        }

        #region Now Playing GUI

        /// <summary>
        /// Shows the shared colour dialog seeded with the current colour and, on OK only, writes
        /// the pick back through the ref argument, repaints the given button and raises the
        /// GUI-changed event. Returns true on OK and false on cancel; no handler in this file uses
        /// the return value.
        /// </summary>
        private bool ShowColourDialog(Button b, ref System.Drawing.Color col)
        {
            colorDialog1.Color = col;
            colorDialog1.AllowFullOpen = true;
            colorDialog1.AnyColor = true;
            colorDialog1.FullOpen = true;
            colorDialog1.SolidColorOnly = false;
            DialogResult res = colorDialog1.ShowDialog();
            if (res == DialogResult.OK)
            {
                col = colorDialog1.Color;
                // Repaints the button with the dialog's colour, which is the same value just
                // stored in col.
                SetBackgroundColour(b, colorDialog1.Color);
                FireGUIChangedEvent();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Paints a button as a colour swatch and picks a dark or light text colour so its caption
        /// stays readable against that background.
        /// </summary>
        private void SetBackgroundColour(Button b, Color c)
        {
            b.BackColor = c;
            // Compares the plain sum of the red, green and blue channels with 384, three times the
            // mid value of 128. For example, RGB 100,100,100 sums to 300, below 384, so the text
            // is light; RGB 200,200,200 sums to 600, so the text is dark. Alpha is ignored.
            if ((c.R + c.G + c.B) < (128 * 3))
            {
                b.ForeColor = Color.AliceBlue;
            }
            else
            {
                b.ForeColor = Color.MidnightBlue;
            }

        }

        #endregion


        /// <summary>
        /// Static, so subscribers receive changes from any instance of this form, and they stay
        /// attached until they remove themselves.
        /// </summary>
        public static event OptionsChangedGUIEventHandler OptionsChangedGUI;

        /// <summary>
        /// Notifies OptionsChangedGUI subscribers that appearance settings changed.
        /// </summary>
        private void FireGUIChangedEvent()
        {
            // Skipped while the form is still loading, so setting control values during loading
            // does not send a flood of change events.
            if (m_bInOnLoad == true)
                return;

            // If a subscriber throws, the exception is logged and the handlers after it in the
            // invocation list are not called for this change.
            try
            {
                if (OptionsChangedGUI != null)
                {
                    OptionsChangedGUI();
                }
            }
            catch (Exception e)
            {
                AddToLog("EXCEPTION: Failed to call OptionsChangedGUI. Reason: " + e.Message);
            }
        }
        
        #region Colour customisation
        /// <summary>
        /// Each colour button below follows the same pattern: open the dialog seeded from its own
        /// field and, on OK, store the pick in that field and repaint that button.
        /// </summary>
        private void buttonNowPlayingOutlineColour_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonNowPlayingOutlineColour, ref m_colNPOutline);
        }

        private void buttonNowPlayingFillColour1_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonNowPlayingFillColour1, ref m_colNPFill1);
        }

        private void buttonNowPlayingFillColour2_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonNowPlayingFillColour2, ref m_colNPFill2);
        }

        private void buttonPlaylistForeColour_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistForeColour, ref m_colPLFore);
        }

        private void buttonPlaylistBackColour1_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistBackColour1, ref m_colPLBack1);
        }

        private void buttonPlaylistBackColour2_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistBackColour2, ref m_colPLBack2);
        }

        private void buttonPlaylistForeColourPlaying_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistForeColourPlaying, ref m_colPLForePlaying);
        }

        private void buttonPlaylistBackColour1Playing_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistBackColour1Playing, ref m_colPLBackPlaying1);
        }

        private void buttonPlaylistBackColour2Playing_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistBackColour2Playing, ref m_colPLBackPlaying2);
        }

        private void buttonPlaylistForeColourSelected_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistForeColourSelected, ref m_colPLForeSel);
        }

        private void buttonPlaylistBackColour1Selected_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistBackColour1Selected, ref m_colPLBackSel1);
        }

        private void buttonPlaylistBackColour2Selected_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistBackColour2Selected, ref m_colPLBackSel2);
        }

        private void buttonPlaylistForeColourPlaySel_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistForeColourPlaySel, ref m_colPLForeSelPlaying);
        }

        private void buttonPlaylistBackColour1PlaySel_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistBackColour1PlaySel, ref m_colPLBackSelPlaying1);
        }

        private void buttonPlaylistBackColour2PlaySel_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistBackColour2PlaySel, ref m_colPLBackSelPlaying2);
        }

        private void buttonPlaylistHeaderText_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistHeaderText, ref m_colPLHeaderText);
        }

        private void buttonPlaylistHeaderFill1_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistHeaderFill1, ref m_colPLHeaderFill1);
        }

        private void buttonPlaylistHeaderFill2_Click(object sender, EventArgs e)
        {
            ShowColourDialog(buttonPlaylistHeaderFill2, ref m_colPLHeaderFill2);
        }

        #endregion

        /// <summary>
        /// Repaints every appearance swatch button from its colour field, pushes the stored widths
        /// and opacities into their track bars, then raises the GUI-changed event once. The
        /// background colour button is not included; ReadSchemeFile paints it separately.
        /// </summary>
        private void SetButtonBackgroundColours()
        {
            SetBackgroundColour(buttonNowPlayingOutlineColour, m_colNPOutline);
            SetBackgroundColour(buttonNowPlayingFillColour1, m_colNPFill1);
            SetBackgroundColour(buttonNowPlayingFillColour2, m_colNPFill2);
            SetBackgroundColour(buttonPlaylistForeColour, m_colPLFore);
            SetBackgroundColour(buttonPlaylistBackColour1, m_colPLBack1);
            SetBackgroundColour(buttonPlaylistBackColour2, m_colPLBack2);
            SetBackgroundColour(buttonPlaylistForeColourPlaying, m_colPLForePlaying);
            SetBackgroundColour(buttonPlaylistBackColour1Playing, m_colPLBackPlaying1);
            SetBackgroundColour(buttonPlaylistBackColour2Playing, m_colPLBackPlaying2);
            SetBackgroundColour(buttonPlaylistForeColourSelected, m_colPLForeSel);
            SetBackgroundColour(buttonPlaylistBackColour1Selected, m_colPLBackSel1);
            SetBackgroundColour(buttonPlaylistBackColour2Selected, m_colPLBackSel2);
            SetBackgroundColour(buttonPlaylistForeColourPlaySel, m_colPLForeSelPlaying);
            SetBackgroundColour(buttonPlaylistBackColour1PlaySel, m_colPLBackSelPlaying1);
            SetBackgroundColour(buttonPlaylistBackColour2PlaySel, m_colPLBackSelPlaying2);
            SetBackgroundColour(buttonPlaylistHeaderText, m_colPLHeaderText);
            SetBackgroundColour(buttonPlaylistHeaderFill1, m_colPLHeaderFill1);
            SetBackgroundColour(buttonPlaylistHeaderFill2, m_colPLHeaderFill2);  
            SetBackgroundColour(buttonOuterBorderColour, m_colOuterBorder);
            SetBackgroundColour(buttonInnerBorderColour, m_colInnerBorder);
            SetBackgroundColour(buttonTitleInactiveColour, m_colTitleBarPassive);
            SetBackgroundColour(buttonTitleActiveColour, m_colTitleBarActive);
            SetBackgroundColour(buttonSeekBarColour, m_colSeekBar);
            SetBackgroundColour(buttonSeekBarHiBottom, m_colSeekBarHighlightBottom);
            SetBackgroundColour(buttonSeekBarHiTop, m_colSeekBarHighlightTop);
            SetBackgroundColour(buttonSeekBarSurround, m_colSeekBarSurround);
            SetBackgroundColour(buttonSeekBarBackTop, m_colSeekBarBackTop);
            SetBackgroundColour(buttonSeekBarBackBottom, m_colSeekBarBackBottom);

            // TrackBar.Value throws when the value is outside the bar's Minimum to Maximum range,
            // so a stored or imported value out of range is skipped and the bar keeps its previous
            // position.
            try{
                trackBarSeekOutlineWidth.Value = m_SeekBarSurroundWidth;
            }catch{}
            try{
                trackBarSeekOutlineOpacity.Value = m_SeekBarSurroundOpacity;
            }catch{}


            try{
                trackBarOutlineWidth.Value = m_NPOutlineWidth;
            }catch{}
            try{
                trackBarOutlineOpacity.Value = m_NPOutlineOpacity;
            }catch{}
            try{
                trackBarFillOpacity.Value = m_NPFillOpacity;
            }catch{}

            FireGUIChangedEvent();
        }

        /// <summary>
        /// Resets the colour fields to their defaults and then repaints the swatches so the buttons
        /// match the new values; the order matters because the repaint reads the fields.
        /// </summary>
        private void buttonDefaultColours_Click(object sender, EventArgs e)
        {
            SetDefaultColours();
            SetButtonBackgroundColours();
        }

        /// <summary>
        /// Each check box below stores its state in the matching property, saves, and raises the
        /// GUI-changed event so the new look is applied at once.
        /// </summary>
        private void checkDrawWithOutline_CheckedChanged(object sender, EventArgs e)
        {
            TextOutline = checkDrawWithOutline.Checked;
            SaveRegistry();
            FireGUIChangedEvent();
        }


        private void checkAutoSizePlaylist_CheckedChanged(object sender, EventArgs e)
        {
            AutoSizePlaylist = checkAutoSizePlaylist.Checked;
            SaveRegistry();
            FireGUIChangedEvent();
        }

        private void checkAutoSizeHeight_CheckedChanged(object sender, EventArgs e)
        {
            AutoSizeInfoHeight = checkAutoSizeHeight.Checked;
            SaveRegistry();
            FireGUIChangedEvent();

        }

        private void checkAutoSizeInfo_CheckedChanged(object sender, EventArgs e)
        {
            AutoSizeInfo = checkAutoSizeInfo.Checked;
            SaveRegistry();
            FireGUIChangedEvent();
        }

        private void checkCoverArt_CheckedChanged(object sender, EventArgs e)
        {
            DisplayCoverArt = checkCoverArt.Checked;
            SaveRegistry();
            FireGUIChangedEvent();
        }

        private void checkUseIDForCoverArt_CheckedChanged(object sender, EventArgs e)
        {
            UseIDForNowPlayingCover = checkUseIDForCoverArt.Checked;
            SaveRegistry();
            FireGUIChangedEvent();
        }

        /// <summary>
        /// Copies the track bar position into its text box. Setting trackBarMoving first means the
        /// text box's TextChanged handler sees the flag and does not write the value back to the
        /// track bar, which would start a loop between the two controls.
        /// </summary>
        private void trackBarOutlineWidth_ValueChanged(object sender, EventArgs e)
        {
            if(trackBarMoving == false){
                trackBarMoving = true;
                textOutlineWidth.Text = trackBarOutlineWidth.Value.ToString();
                trackBarMoving = false;
            }
        }

        private void trackBarOutlineOpacity_ValueChanged(object sender, EventArgs e)
        {
            if(trackBarMoving == false){
                trackBarMoving = true;
                textOutlineOpacity.Text = trackBarOutlineOpacity.Value.ToString();
                trackBarMoving = false;
            }

        }

        /// <summary>
        /// Accepts a typed outline width: when the change did not come from the track bar, the text
        /// is parsed and pushed into the track bar. The field is then always taken from the track
        /// bar, so non-numeric or out-of-range text leaves the stored width unchanged; for example,
        /// typing "abc" fails to parse, the exception is swallowed, and the track bar's current
        /// value is saved again.
        /// </summary>
        private void textOutlineWidth_TextChanged(object sender, EventArgs e)
        {
            try{
                if(trackBarMoving == false)
                    trackBarOutlineWidth.Value = Convert.ToInt32(textOutlineWidth.Text);
            }catch{}

            // Runs whether the text came from the user or from the track bar, so both paths save
            // the setting and notify subscribers.
            m_NPOutlineWidth = trackBarOutlineWidth.Value;
            SaveRegistry();
            FireGUIChangedEvent();
        }

        /// <summary>
        /// Same two-way sync as the width box: typed text drives the track bar, and the field
        /// always mirrors the track bar after any parse or range failure is ignored.
        /// </summary>
        private void textOutlineOpacity_TextChanged(object sender, EventArgs e)
        {
            try{
                if(trackBarMoving == false)
                    trackBarOutlineOpacity.Value = Convert.ToInt32(textOutlineOpacity.Text);
            }catch{}
            m_NPOutlineOpacity = trackBarOutlineOpacity.Value;
            SaveRegistry();
            FireGUIChangedEvent();
        }

        /// <summary>
        /// Mirrors the fill-opacity track bar into its text box, with the same flag guard against
        /// the two controls updating each other in a loop.
        /// </summary>
        private void trackBarFillOpacity_ValueChanged(object sender, EventArgs e)
        {
            if(trackBarMoving == false){
                trackBarMoving = true;
                textFillOpacity.Text = trackBarFillOpacity.Value.ToString();
                trackBarMoving = false;
            }
        }

        /// <summary>
        /// Typed fill opacity is pushed into the track bar when the change did not come from the
        /// bar, and the stored value is then read back from the bar, so invalid text changes
        /// nothing.
        /// </summary>
        private void textFillOpacity_TextChanged(object sender, EventArgs e)
        {
            try{
                if(trackBarMoving == false)
                    trackBarFillOpacity.Value = Convert.ToInt32(textFillOpacity.Text);
            }catch{}

            m_NPFillOpacity = trackBarFillOpacity.Value;
            SaveRegistry();
            FireGUIChangedEvent();

        }

        /// <summary>
        /// Offers a save dialog that opens in the folder holding the running assembly and writes
        /// the current scheme to the chosen file. Write failures are logged instead of being shown,
        /// and cancelling does nothing.
        /// </summary>
        private void buttonSaveColours_Click(object sender, EventArgs e)
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            FileInfo file = new FileInfo(assembly.Location);

            saveFileDialog1.InitialDirectory = file.DirectoryName;
            DialogResult res= saveFileDialog1.ShowDialog();
            if (res == DialogResult.OK)
            {
                try
                {
                    WriteSchemeFile(saveFileDialog1.FileName);
                }
                catch (Exception ex)
                {
                    AddToLog("EXCEPTION: writing scheme file - "+ex.Message);
                }
            }
        }

        /// <summary>
        /// Writes one Colour element whose single attribute is named after the setting and holds
        /// the colour as six lowercase hex digits.
        /// </summary>
        private void WriteSchemeColour(XmlTextWriter textWriter, string sName, System.Drawing.Color c)
        {
            textWriter.WriteStartElement("Colour");
            int val = c.ToArgb();
            // Masking with 0x00ffffff drops the alpha byte, so only RGB is stored. For example, an
            // opaque colour with RGB 18,52,86 gives ARGB 0xFF123456, which becomes 0x123456 and is
            // written as "123456".
            val &= 0x00ffffff;
            textWriter.WriteAttributeString(sName, val.ToString("x6"));
            textWriter.WriteEndElement();
        }

        /// <summary>
        /// Integer settings are written as their decimal string through the string overload, so
        /// both forms produce the same Setting element shape.
        /// </summary>
        private void WriteSchemeValue(XmlTextWriter textWriter, string sName, int value)
        {
            WriteSchemeValue(textWriter, sName, value.ToString());
        }
        /// <summary>
        /// Writes one Setting element with a single attribute named after the setting;
        /// ReadSchemeFileSetting reads the attribute name as the key.
        /// </summary>
        private void WriteSchemeValue(XmlTextWriter textWriter, string sName, string value)
        {
            textWriter.WriteStartElement("Setting");
            textWriter.WriteAttributeString(sName, value);
            textWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes the whole scheme as one Scheme root element holding one Colour element per colour
        /// field, followed by Setting elements for widths, opacities, auto-size flags, draw modes,
        /// the background image path and the font names. Every name written here has a matching
        /// lower-cased case in the readers below, which is what lets a saved file be loaded back.
        /// </summary>
        private void WriteSchemeFile(string sFile)
        {
            // A null encoding lets XmlTextWriter use its default UTF-8 output. The file is created
            // or overwritten here, before any content is written.
            XmlTextWriter textWriter=new XmlTextWriter(sFile, null);

            textWriter.WriteStartDocument();
            textWriter.WriteComment("Moose Colour Scheme Output");
            textWriter.WriteStartElement("Scheme");
            // The version is stored as an attribute on the root; ReadSchemeFile hands the Scheme
            // element to ReadSchemeFileScheme, which has no body, so the version is not read back.
            textWriter.WriteAttributeString("Moose", MooseForm.m_sVersion);


            WriteSchemeColour(textWriter, "BackgroundColour", m_colBackground);
            WriteSchemeColour(textWriter, "NowPlayingOutlineColour", m_colNPOutline);
            WriteSchemeColour(textWriter, "NowPlayingFillColour1", m_colNPFill1);
            WriteSchemeColour(textWriter, "NowPlayingFillColour2", m_colNPFill2);
            WriteSchemeColour(textWriter, "PlaylistForeColour", m_colPLFore);
            WriteSchemeColour(textWriter, "PlaylistBackColour1", m_colPLBack1);
            WriteSchemeColour(textWriter, "PlaylistBackColour2", m_colPLBack2);
            WriteSchemeColour(textWriter, "PlaylistForeColourPlaying", m_colPLForePlaying);
            WriteSchemeColour(textWriter, "PlaylistBackColour1Playing", m_colPLBackPlaying1);
            WriteSchemeColour(textWriter, "PlaylistBackColour2Playing", m_colPLBackPlaying2);    
            WriteSchemeColour(textWriter, "PlaylistForeColourSelected", m_colPLForeSel);
            WriteSchemeColour(textWriter, "PlaylistBackColour1Selected", m_colPLBackSel1);
            WriteSchemeColour(textWriter, "PlaylistBackColour2Selected", m_colPLBackSel2);
            WriteSchemeColour(textWriter, "PlaylistForeColourPlaySel", m_colPLForeSelPlaying);
            WriteSchemeColour(textWriter, "PlaylistBackColour1PlaySel", m_colPLBackSelPlaying1);
            WriteSchemeColour(textWriter, "PlaylistBackColour2PlaySel", m_colPLBackSelPlaying2);
            WriteSchemeColour(textWriter, "PlaylistHeaderText", m_colPLHeaderText);
            WriteSchemeColour(textWriter, "PlaylistHeaderFill1", m_colPLHeaderFill1);
            WriteSchemeColour(textWriter, "PlaylistHeaderFill2", m_colPLHeaderFill2);            
            WriteSchemeColour(textWriter, "OuterBorderColour", m_colOuterBorder);  
            WriteSchemeColour(textWriter, "InnerBorderColour", m_colInnerBorder);  
            WriteSchemeColour(textWriter, "TitleBarPassive", m_colTitleBarPassive);  
            WriteSchemeColour(textWriter, "TitleBarActive", m_colTitleBarActive);  
            WriteSchemeColour(textWriter, "SeekBarColour", m_colSeekBar);
            WriteSchemeColour(textWriter, "SeekBarColourHiTop", m_colSeekBarHighlightTop);  
            WriteSchemeColour(textWriter, "SeekBarColourHiBot", m_colSeekBarHighlightBottom);  
            WriteSchemeColour(textWriter, "SeekBarColourBackTop", m_colSeekBarBackTop);  
            WriteSchemeColour(textWriter, "SeekBarColourBackBot", m_colSeekBarBackBottom);  
            WriteSchemeColour(textWriter, "SeekBarColourSurround", m_colSeekBarSurround);  


            // Widths and opacities are written as plain integers; ReadSchemeFileSetting parses
            // them with Int32.Parse.
            WriteSchemeValue(textWriter, "OutlineWidth", m_NPOutlineWidth);
            WriteSchemeValue(textWriter, "OutlineOpacity", m_NPOutlineOpacity);
            WriteSchemeValue(textWriter, "FillOpacity", m_NPFillOpacity);
            WriteSchemeValue(textWriter, "SeekBarSurroundWidth", m_SeekBarSurroundWidth);
            WriteSchemeValue(textWriter, "SeekBarSurroundOpacity", m_SeekBarSurroundOpacity);
            // Booleans are written as 1 or 0 because the reader treats only the exact string "1"
            // as true.
            if(m_bAutoSizeInfo==true)
                WriteSchemeValue(textWriter,"AutoSizeInfo", 1);
            else
                WriteSchemeValue(textWriter, "AutoSizeInfo", 0);

            if(m_bAutoSizePlaylist==true)
                WriteSchemeValue(textWriter,"AutoSizePlaylist", 1);
            else
                WriteSchemeValue(textWriter, "AutoSizePlaylist", 0);

            if(m_bAutoSizeInfoHeight==true)
                WriteSchemeValue(textWriter,"AutoSizeInfoHeight", 1);
            else
                WriteSchemeValue(textWriter, "AutoSizeInfoHeight", 0);
            
            // Enum settings are written as their integer values and cast straight back on reading,
            // so reordering the enum members would change what saved files mean.
            WriteSchemeValue(textWriter, "BackgroundMode", (int)m_eBackgroundMode);
            WriteSchemeValue(textWriter, "CoverDrawMode", (int)m_eCoverDrawMode);
            WriteSchemeValue(textWriter, "BackgroundBitmapPath", m_sBackgroundBitmapPath);    
            WriteSchemeValue(textWriter, "InfoFont", m_sFontInfo);    
            WriteSchemeValue(textWriter, "LabelFont", m_sFontLabel);    
            WriteSchemeValue(textWriter, "PlaylistFont", m_sFontPlaylist);    
            
            // Closes the Scheme root element; WriteEndDocument then closes any elements still
            // open.
            textWriter.WriteEndElement();

            textWriter.WriteEndDocument();
            textWriter.Close();
        }

        /// <summary>
        /// Parse a colour scheme from a file xml element
        /// </summary>
        public void ReadSchemeFileScheme(XmlTextReader textReader)
        {
        }

        /// <summary>
        /// Parse a colour scheme from an xml element
        /// </summary>
        public void ReadSchemeFileColour(XmlTextReader reader)
        {
            // Any attribute that fails to parse stops the loop and logs, so the remaining
            // attributes in the same element are not applied; colours already assigned from
            // earlier attributes stay set.
            try
            {
                if (reader.HasAttributes == true)
                {
                    for (int i = 0; i < reader.AttributeCount; i++)
                    {
                        // After this move, reader.Name and reader.Value refer to the attribute,
                        // not the element, so the attribute name is the setting key.
                        reader.MoveToAttribute(i);

                        // Lower-casing makes the match case-insensitive, which is why the case
                        // labels below are all lower case while the writer uses mixed case.
                        string sName = reader.Name.ToLower();
                        string sVal = reader.Value;
                        // The value is parsed as bare hex digits with no 0x prefix, matching the
                        // "x6" format used by WriteSchemeColour.
                        int nCol=Int32.Parse(sVal, System.Globalization.NumberStyles.AllowHexSpecifier);

                        // Rebuilds the colour from the low three bytes with alpha forced to 255.
                        // For example, "123456" gives 0x123456, so R is 0x12 (18), G is 0x34 (52)
                        // and B is 0x56 (86), matching the example in WriteSchemeColour.
                        Color c= Color.FromArgb(255, (nCol>>16) &0xff , (nCol>>8)& 0xff, nCol&0xff);

                        // Unknown attribute names match no case and are ignored, so extra or
                        // misspelled entries in a scheme file have no effect.
                        switch(sName)
                        {
                            case "backgroundcolour":
                                m_colBackground=c;
                                break;
                            case "nowplayingoutlinecolour":
                                m_colNPOutline=c;
                                break;
                            case "nowplayingfillcolour1":
                                m_colNPFill1=c;
                                break;
                            case "nowplayingfillcolour2":
                                m_colNPFill2=c;
                                break;
                            case "playlistforecolour":
                                m_colPLFore=c;
                                break;
                            case "playlistbackcolour1":
                                m_colPLBack1=c;
                                break;
                            case "playlistbackcolour2":
                                m_colPLBack2=c;
                                break;
                            case "playlistforecolourplaying":
                                m_colPLForePlaying=c;
                                break;
                            case "playlistbackcolour1playing":
                                m_colPLBackPlaying1 =c;
                                break;
                            case "playlistbackcolour2playing":
                                m_colPLBackPlaying2 =c;
                                break;
                            case "playlistforecolourselected":
                                m_colPLForeSel =c;
                                break;
                            case "playlistbackcolour1selected":
                                m_colPLBackSel1  =c;
                                break;
                            case "playlistbackcolour2selected":
                                m_colPLBackSel2 =c;
                                break;
                            case "playlistforecolourplaysel":
                                m_colPLForeSelPlaying=c;
                                break;
                            case "playlistbackcolour1playsel":
                                m_colPLBackSelPlaying1  =c;
                                break;
                            case "playlistbackcolour2playsel":
                                m_colPLBackSelPlaying2 =c;
                                break;
                            case "playlistheadertext":
                                m_colPLHeaderText =c;
                                break;
                            case "playlistheaderfill1":
                                m_colPLHeaderFill1  =c;
                                break;
                            case "playlistheaderfill2":
                                m_colPLHeaderFill2=c;
                                break;
                            case "outerbordercolour":
                                m_colOuterBorder =c;
                                break;
                            case "innerbordercolour":
                                m_colInnerBorder = c;
                                break;
                            case "titlebarpassive":
                                m_colTitleBarPassive  = c;
                                break;
                            case "titlebaractive":
                                // This colour goes through the ColourTitleBarActive property,
                                // unlike the others, which are assigned straight to their fields.
                                ColourTitleBarActive = c;
                                break;
                            case "seekbarcolour":
                                m_colSeekBar =c;
                                break;
                            case "seekbarcolourhitop":
                                m_colSeekBarHighlightTop  = c;
                                break;
                            case "seekbarcolourhibot":
                                m_colSeekBarHighlightBottom  =c;
                                break;
                            case "seekbarcolourbacktop":
                                m_colSeekBarBackTop  =c;
                                break;
                            case "seekbarcolourbackbot":
                                m_colSeekBarBackBottom  =c;
                                break;
                            case "seekbarcoloursurround":
                                m_colSeekBarSurround  =c;
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Because the reader was moved onto an attribute, reader.Name here is usually the
                // attribute that failed, which points to the bad entry.
                AddToLog("EXCEPTION: ReadSchemeFileColour - " + reader.Name + " - " + e.Message);
            }
        }

        /// <summary>
        /// Parse an xml setting describing GUI opacity and widths
        /// </summary>
        public void ReadSchemeFileSetting(XmlTextReader reader)
        {
            // A parse failure stops processing the rest of the attributes on this element and is
            // logged; settings assigned before the failure are kept.
            try
            {
                if (reader.HasAttributes == true)
                {
                    for (int i = 0; i < reader.AttributeCount; i++)
                    {
                        reader.MoveToAttribute(i);

                        // Matched case-insensitively, like the colour names, against the names
                        // written by WriteSchemeFile.
                        string sName = reader.Name.ToLower();
                        string sVal = reader.Value;

                        switch (sName)
                        {
                            case "seekbarsurroundwidth":
                                // Int32.Parse throws on non-numeric text, which drops into the
                                // catch below; no range check is made here, and
                                // SetButtonBackgroundColours later skips pushing values outside a
                                // track bar's range.
                                m_SeekBarSurroundWidth = Int32.Parse(sVal);
                                break;
                            case "seekbarsurroundopacity":
                                m_SeekBarSurroundOpacity = Int32.Parse(sVal);
                                break;
                            case "outlinewidth":
                                m_NPOutlineWidth = Int32.Parse(sVal);
                                break;
                            case "outlineopacity":
                                m_NPOutlineOpacity = Int32.Parse(sVal);
                                break;
                            case "fillopacity":
                                m_NPFillOpacity = Int32.Parse(sVal);
                                break;
                            case "autosizeinfo":
                                // Only the exact string "1" means true; "0", "true" or any other
                                // text gives false.
                                m_bAutoSizeInfo = (sVal == "1") ? true : false;
                                break;
                            case "autosizeplaylist":
                                m_bAutoSizePlaylist = (sVal == "1") ? true : false;
                                break;
                            case "autosizeinfoheight":
                                m_bAutoSizeInfoHeight = (sVal == "1") ? true : false;
                                break;
                            case "backgroundmode":
                                // The integer is cast to the enum without checking that it names a
                                // defined value.
                                m_eBackgroundMode=(BackgroundMode)Int32.Parse(sVal);
                                break;
                            case "coverdrawmode":
                                m_eCoverDrawMode=(CoverMode)Int32.Parse(sVal);
                                break;
                            case "backgroundbitmappath":
                                m_sBackgroundBitmapPath=sVal;
                                break;
                            case "infofont":
                                // A font name is accepted only if FontExists can build that font
                                // on this machine; otherwise the current font setting is kept.
                                if(FontExists(sVal) == true)
                                    m_sFontInfo = sVal;
                                break;
                            case "labelfont":
                                if (FontExists(sVal) == true)
                                    m_sFontLabel = sVal;
                                break;
                            case "playlistfont":
                                if (FontExists(sVal) == true)
                                    m_sFontPlaylist = sVal;
                                break;

                        }
                    }
                }
            }
            catch (Exception e)
            {
                AddToLog("EXCEPTION: ReadSchemeFileColour - " + reader.Name + " - " + e.Message);
            }
        }

        /// <summary>
        /// Returns true when a FontFamily of that name can be constructed and used to create a
        /// 14-point font, and false if either step throws. A name that does not resolve to an
        /// installed family makes the FontFamily constructor throw, so such names return false.
        /// </summary>
        public bool FontExists(string sFont)
        {
            bool b = false;

            try
            {
                FontFamily ff = new FontFamily(sFont);
                Font font1 = new Font(ff, 14);
                FontStyle sty = font1.Style;
                b = true;
            }catch{}

            return b;
        }

        /// <summary>
        /// Loads a scheme file by walking every node in document order and handing each Colour,
        /// Setting or Scheme element to its parser, then saves the result and refreshes the UI.
        /// Exceptions raised while opening or reading the XML are not caught here, so they reach
        /// the caller.
        /// </summary>
        public void ReadSchemeFile(string sFile)
        {
            XmlTextReader textReader=new XmlTextReader(sFile);
            // With no resolver, the reader does not fetch external resources that the file refers
            // to.
            textReader.XmlResolver = null;

            while( textReader.Read()==true )
            {
                XmlNodeType nType=textReader.NodeType;

                // Only element nodes are dispatched; the comment, text and end-element nodes are
                // skipped. The parsers read attributes only, so nested content is never needed.
                if( nType == XmlNodeType.Element )
                {
                    // Element names are matched case-sensitively here, while attribute names
                    // inside them are lower-cased by the parsers.
                    if( textReader.Name == "Colour" )
                        ReadSchemeFileColour(textReader);
                    else
                    if( textReader.Name == "Setting" )
                        ReadSchemeFileSetting(textReader);
                    else if (textReader.Name == "Scheme")
                    {
                        ReadSchemeFileScheme(textReader);
                    }
                }
            }
            textReader.Close();

            // write options
            SaveRegistry();
            // The background swatch is painted separately because SetButtonBackgroundColours does
            // not include it.
            SetBackgroundColour(buttonBackgroundColour, m_colBackground);
            // This also pushes the imported widths and opacities into the track bars and raises
            // the GUI-changed event; the event is then raised once more on the next line.
            SetButtonBackgroundColours();
            FireGUIChangedEvent();

        }
        #region CoverArt

        /// <summary>
        /// The combo box items must be in the same order as the CoverMode values, because the index
        /// is cast directly; the new mode is saved and announced to subscribers at once.
        /// </summary>
        private void comboBoxCoverMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nSel = comboBoxCoverMode.SelectedIndex;
            m_eCoverDrawMode= (CoverMode)nSel;
            SaveRegistry();
            FireGUIChangedEvent();
        }
        
        #endregion
        #region Party Mode

        /// <summary>
        /// Both party-mode combo boxes cast their index straight to EnterMode, so their item order
        /// must match that enum; neither raises the GUI-changed event.
        /// </summary>
        private void comboBoxPartyPlay_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nSel = comboBoxPartyPlay.SelectedIndex;
            m_ePartyPlayMode = (EnterMode)nSel;
            SaveRegistry();
        }

        private void comboBoxPartyDropMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            int nSel = comboBoxPartyDropMode.SelectedIndex;
            m_ePartyDropMode = (EnterMode)nSel;
            SaveRegistry();

        }
        #endregion

        /// <summary>
        /// Saves on every keystroke, so the path stored in the registry always matches the text
        /// box, including partly typed values.
        /// </summary>
        private void textBoxSqueezePlay_TextChanged(object sender, EventArgs e)
        {
            SqueezePlayPath=textBoxSqueezePlay.Text;
            SaveRegistry();
        }

        private void textBoxSqueezePlayArgs_TextChanged(object sender, EventArgs e)
        {
            SqueezePlayArgs = textBoxSqueezePlayArgs.Text;
            SaveRegistry();
        }

        /// <summary>
        /// Fills the server box with the preferred HTTP port that the connected server reports, as
        /// a string; nothing changes when there is no NowPlaying object or it has no ServerInfo
        /// yet.
        /// </summary>
        private void buttonGuessPort_Click(object sender, EventArgs e)
        {
            if (MooseForm.NowPlaying != null && MooseForm.NowPlaying.ServerInfo != null)
            {
                textBoxServer.Text = MooseForm.NowPlaying.ServerInfo.PrefHttpPort;
            }
        }
	}
}
