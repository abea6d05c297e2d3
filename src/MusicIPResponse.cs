/*
 * Hideable form that shows a mix playlist returned by the server as grid rows and lets the user
 * play it, add it or ask for it again. The constructor hooks SetResponse to MooseForm's static
 * ResponseToMusicIP event, which only stores the raw reply. ParseLastResponse later turns that
 * stored reply into rows and records the seed values of the mix. Those seed fields are what
 * Request Again uses to rebuild a mix command. Every outgoing command goes through the
 * QueueCLICommand event, and closing only hides the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Web;
using System.Web.Services.Protocols;
using System.Text.RegularExpressions;

namespace Moose
{
    ///<summary>
    ///Form used to hold the results of a MusicIP query
    ///</summary>
    public class MusicIPResponse : MooseBaseForm
    {
        /// <summary>
        /// Seed values from the last parsed reply; empty ones are left out of the Request Again
        /// command.
        /// </summary>
        private string m_sArtistID;
        private string m_sAlbumID;
        private string m_sSongID;
        private string m_sGenreID;
        private string m_sMood;

        private System.ComponentModel.IContainer components = null;
        private RibbonStyle.RibbonMenuButton buttonPlay;
        private ColouredGridView dataGridResults;
        private RibbonStyle.RibbonMenuButton buttonAdd;
        private RibbonStyle.RibbonMenuButton buttonRequest;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnTrack;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnArtist;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnAlbum;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnID;

        ///<summary>
        ///Event for the MusicIP responder to ask one of the MooseForm methods to be invoked
        ///</summary>
        public event DelegateQueueCLICommand QueueCLICommand = null;

        /// <summary>
        /// Holds the latest reply until ParseLastResponse is called; until a reply arrives it is
        /// empty, so parsing it fails the prefix check and leaves the grid untouched.
        /// </summary>
        private string m_sLastReply = "";

        ///<summary>
        ///Constructor for the MusicIPResponse Form
        ///</summary>
        ///<param name="frmMain">The Main Moose Form - used to subscribe to the MusicIP response event</param>
        public MusicIPResponse( MooseForm frmMain )
        {
            InitializeComponent();

            // The event is static, so replies raised by any MooseForm reach this instance; storing
            // is separate from display.
            MooseForm.ResponseToMusicIP += new ResponseToMusicIPEventHandler(SetResponse);
        }

        ///<summary>
        ///Handler for the form's Load Event - overridden to ensure everything is drawn correctly
        ///</summary>
        private void MusicIPResponse_Load(object sender, System.EventArgs e)
        {
            // Passing true repaints child controls as well as the form.
            this.Invalidate(true);
        }

        ///<summary>
        ///Handler for the Play Button click event - tells the server to play the playlist
        ///</summary>
        private void buttonPlay_Click(object sender, System.EventArgs e)
        {
            // With no subscriber the click does nothing and the form stays open.
            if( QueueCLICommand != null )
            {
                // send the request to the server
                QueueCLICommand("musicip play", true);

                // Hidden only after the command is queued, so the form instance and its last reply
                // survive for reuse.
                this.Hide();
            }
        }

        ///<summary>
        ///Handler for the Add Button click event - tells the server to add and save the playlist
        ///</summary>
        private void buttonAdd_Click(object sender, System.EventArgs e)
        {
            if( QueueCLICommand != null )
            {
                // send the request to the server
                QueueCLICommand("musicip add", true);

                this.Hide();
            }
        }

        ///<summary>
        ///Handler for the Request Button click event - re-requests the playlist from the server
        ///</summary>
        private void buttonRequest_Click(object sender, System.EventArgs e)
        {
            if( QueueCLICommand == null )
                return;

            // Each non-empty seed adds "key:value " with a trailing space. For artist 12 and mood
            // calm this gives "artist_id:12 mood:calm ", and the command becomes "musicip mix
            // artist_id:12 mood:calm  tags:gald".
            string sMixBuilder = "";
            if( ! String.IsNullOrEmpty( m_sArtistID ) )
                sMixBuilder += "artist_id:" + m_sArtistID + " ";
            if( ! String.IsNullOrEmpty( m_sAlbumID ) )
                sMixBuilder += "album_id:" + m_sAlbumID + " ";
            if( ! String.IsNullOrEmpty( m_sSongID ) )
                sMixBuilder += "song_id:" + m_sSongID + " ";
            if( ! String.IsNullOrEmpty( m_sGenreID ) )
                sMixBuilder += "genre_id:" + m_sGenreID + " ";
            if( ! String.IsNullOrEmpty( m_sMood ) )
                sMixBuilder += "mood:" + m_sMood + " ";

            // If no seeds were parsed, nothing is sent.
            if( !String.IsNullOrEmpty( sMixBuilder ) )
                QueueCLICommand("musicip mix " + sMixBuilder + " tags:gald", true);
        }

        ///<summary>
        ///Response Handler for the MusicIP responder
        ///</summary>
        ///<param name="sReply">the query and results to be parsed</param>
        private void SetResponse( ref string sReply )
        {
            // Stores the reply without parsing it, so the grid changes only when ParseLastResponse
            // runs.
            m_sLastReply = sReply;
        }

        ///<summary>
        ///Repopulates the list with the previous result, should there be one
        ///</summary>
        public void ParseLastResponse()
        {
            // The bool result is discarded, so a reply that is rejected gives no sign to the
            // caller.
            ParseResponseAndPopulateList(m_sLastReply);
        }

        ///<summary>
        ///Parser - parses the query results and populates the DataGridView
        ///</summary>
        ///<param name="sReply">the query and results to be parsed</param>
        private bool ParseResponseAndPopulateList( string sReply )
        {
            // A reply without the mix prefix returns false before the grid is cleared, so the old
            // rows stay.
            if( !sReply.StartsWith("musicip mix" ) )
                return false;

            // Cleared before any token is read, so an accepted reply that has no id tokens leaves
            // the grid empty.
            dataGridResults.Rows.Clear();

            if( string.IsNullOrEmpty(m_sLastReply) )
                {
                return false;
                }

            // store the last request details
            m_sArtistID = m_sAlbumID = m_sSongID = m_sGenreID = m_sMood = "";

            // parse the results
            int iIndex = 0;
            // Slots 0 to 4 hold index, title, artist, album and id, in the same order as the grid
            // columns. An id in slot 4 marks a track that is ready to be added.
            string[] sTrackInfo = new string[5];
            for( int i =0; i < 5; i++ )
                sTrackInfo[i] = "";

            Regex SpacePattern = new Regex(@" ");
            // Tokens are split on single spaces and must have the form key%3Avalue, with %3A being
            // the percent-encoded colon. For example, "title%3AFoo" gives the key "title" and the
            // value "Foo".
            Regex AttributePattern = new Regex(@"(?<key>[^3A]+)%3A(?<value>.+)");

            foreach( string sParameter in SpacePattern.Split(sReply) )
            {
                try
                {
                    // do we have an attribute and value
                    Match AttributeMatch = AttributePattern.Match(sParameter);
                    if( AttributeMatch.Success )
                    {
                        // get the key and value
                        string sKey = AttributeMatch.Groups["key"].Value.ToLower();
                        // The key is lowercased, so key matching ignores case; the value is
                        // decoded before it is stored.
                        string sValue = MooseForm.stringDecode(AttributeMatch.Groups["value"].Value, false);

                        // parse in context of the key
                        switch( sKey )
                        {
                            // Count is read but not used.
                            case "count":
                            {
                                break;
                            }

                            case "artist_id":
                            {
                                m_sArtistID = sValue;
                                break;
                            }

                            case "album_id":
                            {
                                m_sAlbumID = sValue;
                                break;
                            }

                            case "song_id":
                            {
                                m_sSongID = sValue;
                                break;
                            }

                            case "genre_id":
                            {
                                m_sGenreID = sValue;
                                break;
                            }

                            case "mood":
                            {
                                m_sMood = sValue;
                                break;
                            }

                            // An id token starts a new track and flushes the previous one. Title,
                            // artist and album must follow their id: any that come before the
                            // first id are dropped. For "id%3A7 title%3AA id%3A9", row "1,A,,,7"
                            // is added when id 9 is reached.
                            case "id":
                            {
                                // add the previous track
                                if( sTrackInfo[4] != "" )
                                {
                                    // The index is 1-based and counts only the rows that are
                                    // added.
                                    iIndex++;
                                    sTrackInfo[0] = iIndex.ToString();
                                    dataGridResults.Rows.Add(sTrackInfo);
                                }

                                // store the current track id and reset the others
                                sTrackInfo = new string[5];
                                for( int i =0; i < 5; i++ )
                                    sTrackInfo[i] = "";

                                sTrackInfo[4] = sValue;
                                break;
                            }

                            case "title":
                            {
                                sTrackInfo[1] = sValue;
                                break;
                            }

                            case "artist":
                            {
                                sTrackInfo[2] = sValue;
                                break;
                            }

                            case "album":
                            {
                                sTrackInfo[3] = sValue;
                                break;
                            }

                            default:
                            {
                                // ignore all other tags
                                break;
                            }
                        }
                    }
                }

                catch( Exception e )
                {
                    // A token that fails is logged and skipped, and parsing goes on with the next
                    // token.
                    MooseOptions.AddToLog("EXCEPTION: Decode musicip: " + e.Message);
                }
            }

            // add the last track
            if( sTrackInfo[4] != "" )
            {
                // The final track has no later id to flush it, so it is added here.
                iIndex++;
                sTrackInfo[0] = iIndex.ToString();
                dataGridResults.Rows.Add(sTrackInfo);
            }

            // Returns true even when no rows were added.
            return true;
        }

        ///<summary>
        ///Overridden method to hide the form instead of closing
        ///</summary>
        protected override void DoExit()
        {
            // The form is hidden instead of closed, so the same instance and its event
            // subscription can be shown again.
            this.Hide();
        }

        ///<summary>
        ///Clean up any resources being used.
        ///</summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The columns are added in the order Index, Track, Artist, Album, ID, which matches the
        /// track array slots. The grid is read-only and does not let the user add or delete rows.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle columnHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowHeaderStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Drawing.Drawing2D.GraphicsPath formOutsidePath = new System.Drawing.Drawing2D.GraphicsPath();
            this.buttonPlay = new RibbonStyle.RibbonMenuButton();
            this.dataGridResults = new ColouredGridView();
            this.ColumnIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnTrack = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnArtist = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnAlbum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonAdd = new RibbonStyle.RibbonMenuButton();
            this.buttonRequest = new RibbonStyle.RibbonMenuButton();
            ((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridResults)).BeginInit();
            this.SuspendLayout();
            //
            // buttonMoose
            //
            this.buttonMoose.Visible = true;
            //
            // buttonNewClose
            //
            this.buttonNewClose.Location = new System.Drawing.Point(731, 5);
            //
            // buttonNewMax
            //
            this.buttonNewMax.Location = new System.Drawing.Point(702, 5);
            //
            // buttonNewMin
            //
            this.buttonNewMin.Location = new System.Drawing.Point(673, 5);
            //
            // buttonNewRestore
            //
            this.buttonNewRestore.Location = new System.Drawing.Point(702, 5);
            //
            // buttonNewTray
            //
            this.buttonNewTray.Location = new System.Drawing.Point(644, 5);
            this.buttonNewTray.Visible = false;
            //
            // buttonNewDock
            //
            this.buttonNewDock.Location = new System.Drawing.Point(610, 5);
            this.buttonNewDock.Visible = false;
            //
            // buttonNewMiniClose
            //
            this.buttonNewMiniClose.Location = new System.Drawing.Point(746, 3);
            this.buttonNewMiniClose.Visible = false;
            //
            // buttonNewUndock
            //
            this.buttonNewUndock.Location = new System.Drawing.Point(726, 3);
            this.buttonNewUndock.Visible = false;
            //
            // buttonPlay
            //
            this.buttonPlay.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonPlay.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.None;
            this.buttonPlay.BackColor = System.Drawing.Color.Transparent;
            this.buttonPlay.ColorBase = System.Drawing.Color.FromArgb(186, 209, 240);
            this.buttonPlay.ColorBaseStroke = System.Drawing.Color.FromArgb(152, 187, 213);
            this.buttonPlay.ColorOn = System.Drawing.Color.FromArgb(255, 214, 78);
            this.buttonPlay.ColorOnStroke = System.Drawing.Color.FromArgb(196, 177, 118);
            this.buttonPlay.ColorPress = System.Drawing.Color.FromArgb(255, 128, 0);
            this.buttonPlay.ColorPressStroke = System.Drawing.Color.FromArgb(128, 64, 0);
            this.buttonPlay.FadingSpeed = 30;
            this.buttonPlay.FlatAppearance.BorderSize = 0;
            this.buttonPlay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonPlay.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonPlay.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonPlay.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonPlay.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.None;
            this.buttonPlay.ImageOffset = 8;
            this.buttonPlay.ImageScale = false;
            this.buttonPlay.IsPressed = false;
            this.buttonPlay.KeepPress = false;
            this.buttonPlay.Location = new System.Drawing.Point(641, 45);
            this.buttonPlay.Margin = new System.Windows.Forms.Padding(0);
            this.buttonPlay.MaxImageSize = new System.Drawing.Point(0, 0);
            this.buttonPlay.MenuPos = new System.Drawing.Point(0, 0);
            this.buttonPlay.Name = "buttonPlay";
            this.buttonPlay.Radius = 8;
            this.buttonPlay.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonPlay.Size = new System.Drawing.Size(100, 24);
            this.buttonPlay.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.No;
            this.buttonPlay.SplitDistance = 0;
            this.buttonPlay.TabIndex = 72;
            this.buttonPlay.Text = "Play";
            this.buttonPlay.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.buttonPlay.Title = "";
            this.buttonPlay.UseVisualStyleBackColor = false;
            this.buttonPlay.Click += new System.EventHandler(this.buttonPlay_Click);
            //
            // dataGridResults
            //
            this.dataGridResults.AllowUserToAddRows = false;
            this.dataGridResults.AllowUserToDeleteRows = false;
            this.dataGridResults.AllowUserToResizeRows = false;
            this.dataGridResults.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dataGridResults.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridResults.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            columnHeaderStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            columnHeaderStyle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            columnHeaderStyle.BackColor = System.Drawing.SystemColors.Control;
            columnHeaderStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            columnHeaderStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeaderStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridResults.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            this.dataGridResults.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridResults.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnIndex,
            this.ColumnTrack,
            this.ColumnArtist,
            this.ColumnAlbum,
            this.ColumnID});
            defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridResults.DefaultCellStyle = defaultCellStyle;
            this.dataGridResults.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridResults.Location = new System.Drawing.Point(23, 45);
            this.dataGridResults.MultiSelect = false;
            this.dataGridResults.Name = "dataGridResults";
            this.dataGridResults.PlayingIndex = -1;
            this.dataGridResults.ReadOnly = true;
            rowHeaderStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = System.Drawing.SystemColors.Control;
            rowHeaderStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridResults.RowHeadersDefaultCellStyle = rowHeaderStyle;
            this.dataGridResults.RowHeadersVisible = false;
            this.dataGridResults.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridResults.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridResults.ShowCellErrors = false;
            this.dataGridResults.ShowCellToolTips = false;
            this.dataGridResults.ShowEditingIcon = false;
            this.dataGridResults.ShowRowErrors = false;
            this.dataGridResults.Size = new System.Drawing.Size(604, 268);
            this.dataGridResults.TabIndex = 73;
            //
            // ColumnIndex
            //
            this.ColumnIndex.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ColumnIndex.FillWeight = 10F;
            this.ColumnIndex.HeaderText = "Index";
            this.ColumnIndex.MinimumWidth = 50;
            this.ColumnIndex.Name = "ColumnIndex";
            this.ColumnIndex.ReadOnly = true;
            this.ColumnIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.ColumnIndex.Width = 50;
            //
            // ColumnTrack
            //
            this.ColumnTrack.HeaderText = "Track";
            this.ColumnTrack.Name = "ColumnTrack";
            this.ColumnTrack.ReadOnly = true;
            this.ColumnTrack.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            // ColumnArtist
            //
            this.ColumnArtist.HeaderText = "Artist";
            this.ColumnArtist.Name = "ColumnArtist";
            this.ColumnArtist.ReadOnly = true;
            this.ColumnArtist.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            // ColumnAlbum
            //
            this.ColumnAlbum.HeaderText = "Album";
            this.ColumnAlbum.Name = "ColumnAlbum";
            this.ColumnAlbum.ReadOnly = true;
            this.ColumnAlbum.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            //
            // ColumnID
            //
            this.ColumnID.FillWeight = 40F;
            this.ColumnID.HeaderText = "ID";
            this.ColumnID.Name = "ColumnID";
            this.ColumnID.ReadOnly = true;
            //
            // buttonAdd
            //
            this.buttonAdd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.buttonAdd.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.None;
            this.buttonAdd.BackColor = System.Drawing.Color.Transparent;
            this.buttonAdd.ColorBase = System.Drawing.Color.FromArgb(186, 209, 240);
            this.buttonAdd.ColorBaseStroke = System.Drawing.Color.FromArgb(152, 187, 213);
            this.buttonAdd.ColorOn = System.Drawing.Color.FromArgb(255, 214, 78);
            this.buttonAdd.ColorOnStroke = System.Drawing.Color.FromArgb(196, 177, 118);
            this.buttonAdd.ColorPress = System.Drawing.Color.FromArgb(255, 128, 0);
            this.buttonAdd.ColorPressStroke = System.Drawing.Color.FromArgb(128, 64, 0);
            this.buttonAdd.FadingSpeed = 30;
            this.buttonAdd.FlatAppearance.BorderSize = 0;
            this.buttonAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAdd.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAdd.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonAdd.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonAdd.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.None;
            this.buttonAdd.ImageOffset = 8;
            this.buttonAdd.ImageScale = false;
            this.buttonAdd.IsPressed = false;
            this.buttonAdd.KeepPress = false;
            this.buttonAdd.Location = new System.Drawing.Point(641, 79);
            this.buttonAdd.Margin = new System.Windows.Forms.Padding(0);
            this.buttonAdd.MaxImageSize = new System.Drawing.Point(0, 0);
            this.buttonAdd.MenuPos = new System.Drawing.Point(0, 0);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Radius = 8;
            this.buttonAdd.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonAdd.Size = new System.Drawing.Size(100, 24);
            this.buttonAdd.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.No;
            this.buttonAdd.SplitDistance = 0;
            this.buttonAdd.TabIndex = 74;
            this.buttonAdd.Text = "Add";
            this.buttonAdd.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.buttonAdd.Title = "";
            this.buttonAdd.UseVisualStyleBackColor = false;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            //
            // buttonRequest
            //
            this.buttonRequest.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.buttonRequest.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.None;
            this.buttonRequest.BackColor = System.Drawing.Color.Transparent;
            this.buttonRequest.ColorBase = System.Drawing.Color.FromArgb(186, 209, 240);
            this.buttonRequest.ColorBaseStroke = System.Drawing.Color.FromArgb(152, 187, 213);
            this.buttonRequest.ColorOn = System.Drawing.Color.FromArgb(255, 214, 78);
            this.buttonRequest.ColorOnStroke = System.Drawing.Color.FromArgb(196, 177, 118);
            this.buttonRequest.ColorPress = System.Drawing.Color.FromArgb(255, 128, 0);
            this.buttonRequest.ColorPressStroke = System.Drawing.Color.FromArgb(128, 64, 0);
            this.buttonRequest.FadingSpeed = 30;
            this.buttonRequest.FlatAppearance.BorderSize = 0;
            this.buttonRequest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRequest.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRequest.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonRequest.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonRequest.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.None;
            this.buttonRequest.ImageOffset = 8;
            this.buttonRequest.ImageScale = false;
            this.buttonRequest.IsPressed = false;
            this.buttonRequest.KeepPress = false;
            this.buttonRequest.Location = new System.Drawing.Point(641, 289);
            this.buttonRequest.Margin = new System.Windows.Forms.Padding(0);
            this.buttonRequest.MaxImageSize = new System.Drawing.Point(0, 0);
            this.buttonRequest.MenuPos = new System.Drawing.Point(0, 0);
            this.buttonRequest.Name = "buttonRequest";
            this.buttonRequest.Radius = 8;
            this.buttonRequest.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonRequest.Size = new System.Drawing.Size(100, 24);
            this.buttonRequest.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.No;
            this.buttonRequest.SplitDistance = 0;
            this.buttonRequest.TabIndex = 75;
            this.buttonRequest.Text = "Request Again";
            this.buttonRequest.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.buttonRequest.Title = "";
            this.buttonRequest.UseVisualStyleBackColor = false;
            this.buttonRequest.Click += new System.EventHandler(this.buttonRequest_Click);
            //
            // MusicIPResponse
            //
            this.ClientSize = new System.Drawing.Size(760, 341);
            this.Controls.Add(this.buttonRequest);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.dataGridResults);
            this.Controls.Add(this.buttonPlay);
            this.CustomTitleBar = true;
            this.DrawCustomTitleBar = true;
            this.DrawMooseGripper = true;
            formOutsidePath.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
            this.FormOutside = formOutsidePath;
            this.Name = "MusicIPResponse";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "MusicIP Generated Playlist";
            this.Title = "MusicIP Generated Playlist";
            this.Load += new System.EventHandler(this.MusicIPResponse_Load);
            this.Controls.SetChildIndex(this.buttonMoose, 0);
            this.Controls.SetChildIndex(this.buttonNewClose, 0);
            this.Controls.SetChildIndex(this.buttonNewMax, 0);
            this.Controls.SetChildIndex(this.buttonNewMin, 0);
            this.Controls.SetChildIndex(this.buttonNewRestore, 0);
            this.Controls.SetChildIndex(this.buttonNewTray, 0);
            this.Controls.SetChildIndex(this.buttonNewDock, 0);
            this.Controls.SetChildIndex(this.buttonNewMiniClose, 0);
            this.Controls.SetChildIndex(this.buttonNewUndock, 0);
            this.Controls.SetChildIndex(this.buttonPlay, 0);
            this.Controls.SetChildIndex(this.dataGridResults, 0);
            this.Controls.SetChildIndex(this.buttonAdd, 0);
            this.Controls.SetChildIndex(this.buttonRequest, 0);
            ((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridResults)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
