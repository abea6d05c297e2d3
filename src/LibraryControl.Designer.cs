namespace Moose
{
    public partial class LibraryControl
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.tabArtists = new TheBaseClassLibrary.DraggableTabControl();
            this.tabName2 = new System.Windows.Forms.TabPage();
            this.tabDate2 = new System.Windows.Forms.TabPage();
            this.tabRnd2 = new System.Windows.Forms.TabPage();
            this.tabArtistsort2 = new System.Windows.Forms.TabPage();
            this.imageListSort = new System.Windows.Forms.ImageList(this.components);
            this.listBoxArtists = new System.Windows.Forms.ListBox();
            this.contextMenuLists = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextPlay = new System.Windows.Forms.ToolStripMenuItem();
            this.contextAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.contextInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.contextAddToFavourites = new System.Windows.Forms.ToolStripMenuItem();
            this.tabAlbums = new TheBaseClassLibrary.DraggableTabControl();
            this.tabName = new System.Windows.Forms.TabPage();
            this.tabColour = new System.Windows.Forms.TabPage();
            this.tabDate = new System.Windows.Forms.TabPage();
            this.tabFormat = new System.Windows.Forms.TabPage();
            this.tabYear = new System.Windows.Forms.TabPage();
            this.tabGenre = new System.Windows.Forms.TabPage();
            this.tabTracks = new System.Windows.Forms.TabPage();
            this.tabRnd = new System.Windows.Forms.TabPage();
            this.listBoxAlbums = new System.Windows.Forms.ListBox();
            this.gvSongs = new Moose.DragDropGridView();
            this.ColumnImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.ColumnIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnTrackNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnTrack = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnArtist = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnBand = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnComposer = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnConductor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnAlbumArtist = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnTrackArtist = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnAlbum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnLength = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnYear = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFormat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnGenre = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnRating = new Moose.DataGridViewRatingColumn();
            this.ColumnComment = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnDisc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnURL = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnPadding = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.textBox = new TheBaseClassLibrary.TextBoxWithPrompt();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.buttonPlay = new RibbonStyle.RibbonMenuButton();
            this.buttonAdd = new RibbonStyle.RibbonMenuButton();
            this.buttonInsert = new RibbonStyle.RibbonMenuButton();
            this.buttonRandom = new RibbonStyle.RibbonMenuButton();
            this.buttonCurrent = new RibbonStyle.RibbonMenuButton();
            this.buttonAll = new RibbonStyle.RibbonMenuButton();
            this.buttonGenres = new RibbonStyle.RibbonMenuButton();
            this.contextMenuGenreRoot = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuGenrePopular = new System.Windows.Forms.ToolStripMenuItem();
            this.dummyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuGenreAlphabetical = new System.Windows.Forms.ToolStripMenuItem();
            this.dummyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.tabArtists.SuspendLayout();
            this.contextMenuLists.SuspendLayout();
            this.tabAlbums.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvSongs)).BeginInit();
            this.contextMenuGenreRoot.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(0, 30);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.gvSongs);
            this.splitContainer1.Size = new System.Drawing.Size(900, 570);
            this.splitContainer1.SplitterDistance = 222;
            this.splitContainer1.TabIndex = 1;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.listBoxArtists);
            this.splitContainer2.Panel1.Controls.Add(this.tabArtists);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.listBoxAlbums);
            this.splitContainer2.Panel2.Controls.Add(this.tabAlbums);
            this.splitContainer2.Size = new System.Drawing.Size(900, 222);
            this.splitContainer2.SplitterDistance = 300;
            this.splitContainer2.TabIndex = 0;
            // 
            // tabArtists
            // 
            this.tabArtists.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabArtists.Controls.Add(this.tabName2);
            this.tabArtists.Controls.Add(this.tabDate2);
            this.tabArtists.Controls.Add(this.tabRnd2);
            this.tabArtists.Controls.Add(this.tabArtistsort2);
            this.tabArtists.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabArtists.ImageList = this.imageListSort;
            this.tabArtists.Location = new System.Drawing.Point(0, 0);
            this.tabArtists.Name = "tabArtists";
            this.tabArtists.SelectedIndex = 0;
            this.tabArtists.Size = new System.Drawing.Size(300, 23);
            this.tabArtists.TabIndex = 0;
            this.tabArtists.SelectedIndexChanged += new System.EventHandler(this.tabArtists_SelectedIndexChanged);
            this.tabArtists.Click += new System.EventHandler(this.tabArtists_Click);
            this.tabArtists.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tabArtists_MouseUp);
            // 
            // tabName2
            // 
            this.tabName2.Name = "tabName2";
            this.tabName2.Text = "Artists";
            // 
            // tabDate2
            // 
            this.tabDate2.Name = "tabDate2";
            this.tabDate2.Text = "Date";
            // 
            // tabRnd2
            // 
            this.tabRnd2.Name = "tabRnd2";
            this.tabRnd2.Text = "Random";
            // 
            // tabArtistsort2
            // 
            this.tabArtistsort2.Name = "tabArtistsort2";
            this.tabArtistsort2.Text = "Sort name";
            // 
            // imageListSort
            // 
            this.imageListSort.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListSort.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListSort.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListSort.Images.Add(Moose.Properties.Resources.up);
            this.imageListSort.Images.Add(Moose.Properties.Resources.down);
            // 
            // listBoxArtists
            // 
            this.listBoxArtists.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxArtists.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBoxArtists.ContextMenuStrip = this.contextMenuLists;
            this.listBoxArtists.IntegralHeight = false;
            this.listBoxArtists.Location = new System.Drawing.Point(0, 22);
            this.listBoxArtists.Name = "listBoxArtists";
            this.listBoxArtists.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxArtists.Size = new System.Drawing.Size(300, 200);
            this.listBoxArtists.TabIndex = 1;
            this.listBoxArtists.SelectedIndexChanged += new System.EventHandler(this.listBoxArtists_SelectedIndexChanged);
            this.listBoxArtists.DoubleClick += new System.EventHandler(this.listBoxArtists_DoubleClick);
            this.listBoxArtists.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxArtists_KeyDown);
            this.listBoxArtists.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBoxArtists_MouseDown);
            this.listBoxArtists.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBoxArtists_MouseMove);
            // 
            // contextMenuLists
            // 
            this.contextMenuLists.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextPlay,
            this.contextAdd,
            this.contextInsert,
            this.toolStripSeparator1,
            this.contextAddToFavourites});
            this.contextMenuLists.Name = "contextMenuLists";
            this.contextMenuLists.Size = new System.Drawing.Size(170, 98);
            // 
            // contextPlay
            // 
            this.contextPlay.Name = "contextPlay";
            this.contextPlay.Size = new System.Drawing.Size(169, 22);
            this.contextPlay.Text = "Play";
            this.contextPlay.Click += new System.EventHandler(this.contextPlay_Click);
            // 
            // contextAdd
            // 
            this.contextAdd.Name = "contextAdd";
            this.contextAdd.Size = new System.Drawing.Size(169, 22);
            this.contextAdd.Text = "Add";
            this.contextAdd.Click += new System.EventHandler(this.contextAdd_Click);
            // 
            // contextInsert
            // 
            this.contextInsert.Name = "contextInsert";
            this.contextInsert.Size = new System.Drawing.Size(169, 22);
            this.contextInsert.Text = "Insert";
            this.contextInsert.Click += new System.EventHandler(this.contextInsert_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(166, 6);
            // 
            // contextAddToFavourites
            // 
            this.contextAddToFavourites.Name = "contextAddToFavourites";
            this.contextAddToFavourites.Size = new System.Drawing.Size(169, 22);
            this.contextAddToFavourites.Text = "Add to Favourites";
            this.contextAddToFavourites.Click += new System.EventHandler(this.contextAddToFavourites_Click);
            // 
            // tabAlbums
            // 
            this.tabAlbums.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabAlbums.Controls.Add(this.tabName);
            this.tabAlbums.Controls.Add(this.tabColour);
            this.tabAlbums.Controls.Add(this.tabDate);
            this.tabAlbums.Controls.Add(this.tabFormat);
            this.tabAlbums.Controls.Add(this.tabYear);
            this.tabAlbums.Controls.Add(this.tabGenre);
            this.tabAlbums.Controls.Add(this.tabTracks);
            this.tabAlbums.Controls.Add(this.tabRnd);
            this.tabAlbums.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tabAlbums.ImageList = this.imageListSort;
            this.tabAlbums.Location = new System.Drawing.Point(0, 0);
            this.tabAlbums.Name = "tabAlbums";
            this.tabAlbums.SelectedIndex = 0;
            this.tabAlbums.Size = new System.Drawing.Size(596, 23);
            this.tabAlbums.TabIndex = 0;
            this.tabAlbums.SelectedIndexChanged += new System.EventHandler(this.tabAlbums_SelectedIndexChanged);
            this.tabAlbums.Click += new System.EventHandler(this.tabAlbums_Click);
            this.tabAlbums.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tabAlbums_MouseUp);
            // 
            // tabName
            // 
            this.tabName.Name = "tabName";
            this.tabName.Text = "Albums";
            // 
            // tabColour
            // 
            this.tabColour.Name = "tabColour";
            this.tabColour.Text = "Colour";
            // 
            // tabDate
            // 
            this.tabDate.Name = "tabDate";
            this.tabDate.Text = "Date";
            // 
            // tabFormat
            // 
            this.tabFormat.Name = "tabFormat";
            this.tabFormat.Text = "Format";
            // 
            // tabYear
            // 
            this.tabYear.Name = "tabYear";
            this.tabYear.Text = "Year";
            // 
            // tabGenre
            // 
            this.tabGenre.Name = "tabGenre";
            this.tabGenre.Text = "Genre";
            // 
            // tabTracks
            // 
            this.tabTracks.Name = "tabTracks";
            this.tabTracks.Text = "Tracks";
            // 
            // tabRnd
            // 
            this.tabRnd.Name = "tabRnd";
            this.tabRnd.Text = "Random";
            // 
            // listBoxAlbums
            // 
            this.listBoxAlbums.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxAlbums.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listBoxAlbums.ContextMenuStrip = this.contextMenuLists;
            this.listBoxAlbums.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBoxAlbums.IntegralHeight = false;
            this.listBoxAlbums.ItemHeight = 28;
            this.listBoxAlbums.Location = new System.Drawing.Point(0, 22);
            this.listBoxAlbums.Name = "listBoxAlbums";
            this.listBoxAlbums.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBoxAlbums.Size = new System.Drawing.Size(596, 200);
            this.listBoxAlbums.TabIndex = 1;
            this.listBoxAlbums.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBoxAlbums_DrawItem);
            this.listBoxAlbums.SelectedIndexChanged += new System.EventHandler(this.listBoxAlbums_SelectedIndexChanged);
            this.listBoxAlbums.DoubleClick += new System.EventHandler(this.listBoxAlbums_DoubleClick);
            this.listBoxAlbums.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxAlbums_KeyDown);
            this.listBoxAlbums.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listBoxAlbums_MouseDown);
            this.listBoxAlbums.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listBoxAlbums_MouseMove);
            // 
            // gvSongs
            // 
            this.gvSongs.AllowFieldChooser = true;
            this.gvSongs.AllowReorder = false;
            this.gvSongs.AllowUserToAddRows = false;
            this.gvSongs.AllowUserToDeleteRows = false;
            this.gvSongs.AllowUserToOrderColumns = true;
            this.gvSongs.AllowUserToResizeRows = false;
            this.gvSongs.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gvSongs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnImage,
            this.ColumnIndex,
            this.ColumnTrackNum,
            this.ColumnTrack,
            this.ColumnArtist,
            this.ColumnBand,
            this.ColumnComposer,
            this.ColumnConductor,
            this.ColumnAlbumArtist,
            this.ColumnTrackArtist,
            this.ColumnAlbum,
            this.ColumnLength,
            this.ColumnYear,
            this.ColumnFormat,
            this.ColumnGenre,
            this.ColumnRating,
            this.ColumnComment,
            this.ColumnDisc,
            this.ColumnID,
            this.ColumnURL,
            this.ColumnPadding});
            this.gvSongs.ContextMenuStrip = this.contextMenuLists;
            this.gvSongs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gvSongs.Location = new System.Drawing.Point(0, 0);
            this.gvSongs.Name = "gvSongs";
            this.gvSongs.ReadOnly = true;
            this.gvSongs.RowHeadersVisible = false;
            this.gvSongs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gvSongs.Size = new System.Drawing.Size(900, 344);
            this.gvSongs.TabIndex = 0;
            this.gvSongs.SelectionChanged += new System.EventHandler(this.gvSongs_SelectionChanged);
            this.gvSongs.DoubleClick += new System.EventHandler(this.gvSongs_DoubleClick);
            this.gvSongs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gvSongs_KeyDown);
            this.gvSongs.MouseDown += new System.Windows.Forms.MouseEventHandler(this.gvSongs_MouseDown);
            this.gvSongs.MouseMove += new System.Windows.Forms.MouseEventHandler(this.gvSongs_MouseMove);
            // 
            // ColumnImage
            // 
            this.ColumnImage.HeaderText = "";
            this.ColumnImage.Name = "ColumnImage";
            this.ColumnImage.ReadOnly = true;
            this.ColumnImage.Width = 20;
            // 
            // ColumnIndex
            // 
            this.ColumnIndex.HeaderText = "#";
            this.ColumnIndex.Name = "ColumnIndex";
            this.ColumnIndex.ReadOnly = true;
            this.ColumnIndex.Width = 40;
            this.ColumnIndex.Visible = false;
            // 
            // ColumnTrackNum
            // 
            this.ColumnTrackNum.HeaderText = "No.";
            this.ColumnTrackNum.Name = "ColumnTrackNum";
            this.ColumnTrackNum.ReadOnly = true;
            this.ColumnTrackNum.Width = 40;
            // 
            // ColumnTrack
            // 
            this.ColumnTrack.HeaderText = "Title";
            this.ColumnTrack.Name = "ColumnTrack";
            this.ColumnTrack.ReadOnly = true;
            this.ColumnTrack.Width = 220;
            // 
            // ColumnArtist
            // 
            this.ColumnArtist.HeaderText = "Artist";
            this.ColumnArtist.Name = "ColumnArtist";
            this.ColumnArtist.ReadOnly = true;
            this.ColumnArtist.Width = 150;
            // 
            // ColumnBand
            // 
            this.ColumnBand.HeaderText = "Band";
            this.ColumnBand.Name = "ColumnBand";
            this.ColumnBand.ReadOnly = true;
            this.ColumnBand.Width = 100;
            this.ColumnBand.Visible = false;
            // 
            // ColumnComposer
            // 
            this.ColumnComposer.HeaderText = "Composer";
            this.ColumnComposer.Name = "ColumnComposer";
            this.ColumnComposer.ReadOnly = true;
            this.ColumnComposer.Width = 100;
            this.ColumnComposer.Visible = false;
            // 
            // ColumnConductor
            // 
            this.ColumnConductor.HeaderText = "Conductor";
            this.ColumnConductor.Name = "ColumnConductor";
            this.ColumnConductor.ReadOnly = true;
            this.ColumnConductor.Width = 100;
            this.ColumnConductor.Visible = false;
            // 
            // ColumnAlbumArtist
            // 
            this.ColumnAlbumArtist.HeaderText = "Album Artist";
            this.ColumnAlbumArtist.Name = "ColumnAlbumArtist";
            this.ColumnAlbumArtist.ReadOnly = true;
            this.ColumnAlbumArtist.Width = 150;
            this.ColumnAlbumArtist.Visible = false;
            // 
            // ColumnTrackArtist
            // 
            this.ColumnTrackArtist.HeaderText = "Track Artist";
            this.ColumnTrackArtist.Name = "ColumnTrackArtist";
            this.ColumnTrackArtist.ReadOnly = true;
            this.ColumnTrackArtist.Width = 150;
            this.ColumnTrackArtist.Visible = false;
            // 
            // ColumnAlbum
            // 
            this.ColumnAlbum.HeaderText = "Album";
            this.ColumnAlbum.Name = "ColumnAlbum";
            this.ColumnAlbum.ReadOnly = true;
            this.ColumnAlbum.Width = 180;
            // 
            // ColumnLength
            // 
            this.ColumnLength.HeaderText = "Length";
            this.ColumnLength.Name = "ColumnLength";
            this.ColumnLength.ReadOnly = true;
            this.ColumnLength.Width = 60;
            // 
            // ColumnYear
            // 
            this.ColumnYear.HeaderText = "Year";
            this.ColumnYear.Name = "ColumnYear";
            this.ColumnYear.ReadOnly = true;
            this.ColumnYear.Width = 50;
            // 
            // ColumnFormat
            // 
            this.ColumnFormat.HeaderText = "Format";
            this.ColumnFormat.Name = "ColumnFormat";
            this.ColumnFormat.ReadOnly = true;
            this.ColumnFormat.Width = 50;
            this.ColumnFormat.Visible = false;
            // 
            // ColumnGenre
            // 
            this.ColumnGenre.HeaderText = "Genre";
            this.ColumnGenre.Name = "ColumnGenre";
            this.ColumnGenre.ReadOnly = true;
            this.ColumnGenre.Width = 100;
            // 
            // ColumnRating
            // 
            this.ColumnRating.HeaderText = "Rating";
            this.ColumnRating.Name = "ColumnRating";
            this.ColumnRating.ReadOnly = true;
            this.ColumnRating.Width = 80;
            this.ColumnRating.Visible = false;
            // 
            // ColumnComment
            // 
            this.ColumnComment.HeaderText = "Comment";
            this.ColumnComment.Name = "ColumnComment";
            this.ColumnComment.ReadOnly = true;
            this.ColumnComment.Width = 100;
            this.ColumnComment.Visible = false;
            // 
            // ColumnDisc
            // 
            this.ColumnDisc.HeaderText = "Disc";
            this.ColumnDisc.Name = "ColumnDisc";
            this.ColumnDisc.ReadOnly = true;
            this.ColumnDisc.Width = 40;
            this.ColumnDisc.Visible = false;
            // 
            // ColumnID
            // 
            this.ColumnID.HeaderText = "ID";
            this.ColumnID.Name = "ColumnID";
            this.ColumnID.ReadOnly = true;
            this.ColumnID.Width = 50;
            this.ColumnID.Visible = false;
            // 
            // ColumnURL
            // 
            this.ColumnURL.HeaderText = "URL";
            this.ColumnURL.Name = "ColumnURL";
            this.ColumnURL.ReadOnly = true;
            this.ColumnURL.Width = 200;
            this.ColumnURL.Visible = false;
            // 
            // ColumnPadding
            // 
            this.ColumnPadding.HeaderText = "";
            this.ColumnPadding.Name = "ColumnPadding";
            this.ColumnPadding.ReadOnly = true;
            this.ColumnPadding.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnPadding.Width = 20;
            // 
            // textBox
            // 
            this.textBox.Location = new System.Drawing.Point(3, 5);
            this.textBox.Name = "textBox";
            this.textBox.Size = new System.Drawing.Size(212, 20);
            this.textBox.TabIndex = 0;
            this.textBox.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // buttonPlay
            // 
            this.buttonPlay.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.None;
            this.buttonPlay.BackColor = System.Drawing.Color.Transparent;
            this.buttonPlay.ColorBase = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(209)))), ((int)(((byte)(240)))));
            this.buttonPlay.ColorBaseStroke = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(187)))), ((int)(((byte)(213)))));
            this.buttonPlay.ColorOn = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(214)))), ((int)(((byte)(78)))));
            this.buttonPlay.ColorOnStroke = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(177)))), ((int)(((byte)(118)))));
            this.buttonPlay.ColorPress = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.buttonPlay.ColorPressStroke = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.buttonPlay.FadingSpeed = 30;
            this.buttonPlay.FlatAppearance.BorderSize = 0;
            this.buttonPlay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonPlay.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonPlay.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonPlay.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonPlay.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.None;
            this.buttonPlay.Location = new System.Drawing.Point(224, 3);
            this.buttonPlay.Margin = new System.Windows.Forms.Padding(0);
            this.buttonPlay.Name = "buttonPlay";
            this.buttonPlay.Radius = 8;
            this.buttonPlay.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonPlay.Size = new System.Drawing.Size(64, 24);
            this.buttonPlay.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.No;
            this.buttonPlay.TabIndex = 10;
            this.buttonPlay.Text = "Play";
            this.buttonPlay.UseVisualStyleBackColor = false;
            this.buttonPlay.Click += new System.EventHandler(this.buttonPlay_Click);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.None;
            this.buttonAdd.BackColor = System.Drawing.Color.Transparent;
            this.buttonAdd.ColorBase = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(209)))), ((int)(((byte)(240)))));
            this.buttonAdd.ColorBaseStroke = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(187)))), ((int)(((byte)(213)))));
            this.buttonAdd.ColorOn = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(214)))), ((int)(((byte)(78)))));
            this.buttonAdd.ColorOnStroke = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(177)))), ((int)(((byte)(118)))));
            this.buttonAdd.ColorPress = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.buttonAdd.ColorPressStroke = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.buttonAdd.FadingSpeed = 30;
            this.buttonAdd.FlatAppearance.BorderSize = 0;
            this.buttonAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAdd.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAdd.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonAdd.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonAdd.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.None;
            this.buttonAdd.Location = new System.Drawing.Point(290, 3);
            this.buttonAdd.Margin = new System.Windows.Forms.Padding(0);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Radius = 8;
            this.buttonAdd.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonAdd.Size = new System.Drawing.Size(64, 24);
            this.buttonAdd.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.No;
            this.buttonAdd.TabIndex = 11;
            this.buttonAdd.Text = "Add";
            this.buttonAdd.UseVisualStyleBackColor = false;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonInsert
            // 
            this.buttonInsert.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.None;
            this.buttonInsert.BackColor = System.Drawing.Color.Transparent;
            this.buttonInsert.ColorBase = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(209)))), ((int)(((byte)(240)))));
            this.buttonInsert.ColorBaseStroke = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(187)))), ((int)(((byte)(213)))));
            this.buttonInsert.ColorOn = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(214)))), ((int)(((byte)(78)))));
            this.buttonInsert.ColorOnStroke = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(177)))), ((int)(((byte)(118)))));
            this.buttonInsert.ColorPress = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.buttonInsert.ColorPressStroke = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.buttonInsert.FadingSpeed = 30;
            this.buttonInsert.FlatAppearance.BorderSize = 0;
            this.buttonInsert.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonInsert.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonInsert.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonInsert.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonInsert.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.None;
            this.buttonInsert.Location = new System.Drawing.Point(356, 3);
            this.buttonInsert.Margin = new System.Windows.Forms.Padding(0);
            this.buttonInsert.Name = "buttonInsert";
            this.buttonInsert.Radius = 8;
            this.buttonInsert.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonInsert.Size = new System.Drawing.Size(64, 24);
            this.buttonInsert.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.No;
            this.buttonInsert.TabIndex = 12;
            this.buttonInsert.Text = "Insert";
            this.buttonInsert.UseVisualStyleBackColor = false;
            this.buttonInsert.Click += new System.EventHandler(this.buttonInsert_Click);
            // 
            // buttonRandom
            // 
            this.buttonRandom.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.None;
            this.buttonRandom.BackColor = System.Drawing.Color.Transparent;
            this.buttonRandom.ColorBase = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(209)))), ((int)(((byte)(240)))));
            this.buttonRandom.ColorBaseStroke = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(187)))), ((int)(((byte)(213)))));
            this.buttonRandom.ColorOn = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(214)))), ((int)(((byte)(78)))));
            this.buttonRandom.ColorOnStroke = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(177)))), ((int)(((byte)(118)))));
            this.buttonRandom.ColorPress = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.buttonRandom.ColorPressStroke = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.buttonRandom.FadingSpeed = 30;
            this.buttonRandom.FlatAppearance.BorderSize = 0;
            this.buttonRandom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRandom.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonRandom.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonRandom.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonRandom.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.None;
            this.buttonRandom.Location = new System.Drawing.Point(422, 3);
            this.buttonRandom.Margin = new System.Windows.Forms.Padding(0);
            this.buttonRandom.Name = "buttonRandom";
            this.buttonRandom.Radius = 8;
            this.buttonRandom.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonRandom.Size = new System.Drawing.Size(64, 24);
            this.buttonRandom.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.No;
            this.buttonRandom.TabIndex = 13;
            this.buttonRandom.Text = "Random";
            this.buttonRandom.UseVisualStyleBackColor = false;
            this.buttonRandom.Click += new System.EventHandler(this.buttonRandom_Click);
            this.buttonRandom.MouseEnter += new System.EventHandler(this.buttonRandom_MouseEnter);
            // 
            // buttonCurrent
            // 
            this.buttonCurrent.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.None;
            this.buttonCurrent.BackColor = System.Drawing.Color.Transparent;
            this.buttonCurrent.ColorBase = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(209)))), ((int)(((byte)(240)))));
            this.buttonCurrent.ColorBaseStroke = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(187)))), ((int)(((byte)(213)))));
            this.buttonCurrent.ColorOn = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(214)))), ((int)(((byte)(78)))));
            this.buttonCurrent.ColorOnStroke = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(177)))), ((int)(((byte)(118)))));
            this.buttonCurrent.ColorPress = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.buttonCurrent.ColorPressStroke = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.buttonCurrent.FadingSpeed = 30;
            this.buttonCurrent.FlatAppearance.BorderSize = 0;
            this.buttonCurrent.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCurrent.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCurrent.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonCurrent.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonCurrent.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.None;
            this.buttonCurrent.Location = new System.Drawing.Point(488, 3);
            this.buttonCurrent.Margin = new System.Windows.Forms.Padding(0);
            this.buttonCurrent.Name = "buttonCurrent";
            this.buttonCurrent.Radius = 8;
            this.buttonCurrent.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonCurrent.Size = new System.Drawing.Size(64, 24);
            this.buttonCurrent.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.No;
            this.buttonCurrent.TabIndex = 14;
            this.buttonCurrent.Text = "Current";
            this.buttonCurrent.UseVisualStyleBackColor = false;
            this.buttonCurrent.Click += new System.EventHandler(this.buttonCurrent_Click);
            // 
            // buttonAll
            // 
            this.buttonAll.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.None;
            this.buttonAll.BackColor = System.Drawing.Color.Transparent;
            this.buttonAll.ColorBase = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(209)))), ((int)(((byte)(240)))));
            this.buttonAll.ColorBaseStroke = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(187)))), ((int)(((byte)(213)))));
            this.buttonAll.ColorOn = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(214)))), ((int)(((byte)(78)))));
            this.buttonAll.ColorOnStroke = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(177)))), ((int)(((byte)(118)))));
            this.buttonAll.ColorPress = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.buttonAll.ColorPressStroke = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.buttonAll.FadingSpeed = 30;
            this.buttonAll.FlatAppearance.BorderSize = 0;
            this.buttonAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAll.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonAll.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonAll.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonAll.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.None;
            this.buttonAll.Location = new System.Drawing.Point(554, 3);
            this.buttonAll.Margin = new System.Windows.Forms.Padding(0);
            this.buttonAll.Name = "buttonAll";
            this.buttonAll.Radius = 8;
            this.buttonAll.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonAll.Size = new System.Drawing.Size(64, 24);
            this.buttonAll.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.No;
            this.buttonAll.TabIndex = 15;
            this.buttonAll.Text = "All";
            this.buttonAll.UseVisualStyleBackColor = false;
            this.buttonAll.Click += new System.EventHandler(this.buttonAll_Click);
            // 
            // buttonGenres
            // 
            this.buttonGenres.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.ToDown;
            this.buttonGenres.BackColor = System.Drawing.Color.Transparent;
            this.buttonGenres.ColorBase = System.Drawing.Color.FromArgb(((int)(((byte)(186)))), ((int)(((byte)(209)))), ((int)(((byte)(240)))));
            this.buttonGenres.ColorBaseStroke = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(187)))), ((int)(((byte)(213)))));
            this.buttonGenres.ColorOn = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(214)))), ((int)(((byte)(78)))));
            this.buttonGenres.ColorOnStroke = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(177)))), ((int)(((byte)(118)))));
            this.buttonGenres.ColorPress = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(0)))));
            this.buttonGenres.ColorPressStroke = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(64)))), ((int)(((byte)(0)))));
            this.buttonGenres.FadingSpeed = 30;
            this.buttonGenres.FlatAppearance.BorderSize = 0;
            this.buttonGenres.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonGenres.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonGenres.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonGenres.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonGenres.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.None;
            this.buttonGenres.Location = new System.Drawing.Point(620, 3);
            this.buttonGenres.Margin = new System.Windows.Forms.Padding(0);
            this.buttonGenres.Name = "buttonGenres";
            this.buttonGenres.Radius = 8;
            this.buttonGenres.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonGenres.Size = new System.Drawing.Size(82, 24);
            this.buttonGenres.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.No;
            this.buttonGenres.TabIndex = 16;
            this.buttonGenres.Text = "Genres";
            this.buttonGenres.UseVisualStyleBackColor = false;
            this.buttonGenres.Click += new System.EventHandler(this.buttonGenres_Click);
            this.buttonGenres.ContextMenuStrip = this.contextMenuGenreRoot;
            // 
            // contextMenuGenreRoot
            // 
            this.contextMenuGenreRoot.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextMenuGenrePopular,
            this.contextMenuGenreAlphabetical});
            this.contextMenuGenreRoot.Name = "contextMenuGenreRoot";
            this.contextMenuGenreRoot.Size = new System.Drawing.Size(150, 48);
            // 
            // contextMenuGenrePopular
            // 
            this.contextMenuGenrePopular.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dummyToolStripMenuItem});
            this.contextMenuGenrePopular.Name = "contextMenuGenrePopular";
            this.contextMenuGenrePopular.Size = new System.Drawing.Size(149, 22);
            this.contextMenuGenrePopular.Text = "Popular";
            this.contextMenuGenrePopular.DropDownClosed += new System.EventHandler(this.contextMenuGenrePopular_DropDownClosed);
            this.contextMenuGenrePopular.DropDownOpening += new System.EventHandler(this.contextMenuGenrePopular_DropDownOpening);
            // 
            // dummyToolStripMenuItem
            // 
            this.dummyToolStripMenuItem.Name = "dummyToolStripMenuItem";
            this.dummyToolStripMenuItem.Size = new System.Drawing.Size(114, 22);
            this.dummyToolStripMenuItem.Text = "dummy";
            // 
            // contextMenuGenreAlphabetical
            // 
            this.contextMenuGenreAlphabetical.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dummyToolStripMenuItem1});
            this.contextMenuGenreAlphabetical.Name = "contextMenuGenreAlphabetical";
            this.contextMenuGenreAlphabetical.Size = new System.Drawing.Size(149, 22);
            this.contextMenuGenreAlphabetical.Text = "Alphabetical";
            this.contextMenuGenreAlphabetical.DropDownClosed += new System.EventHandler(this.contextMenuGenreAlphabetical_DropDownClosed);
            this.contextMenuGenreAlphabetical.DropDownOpening += new System.EventHandler(this.contextMenuGenreAlphabetical_DropDownOpening);
            // 
            // dummyToolStripMenuItem1
            // 
            this.dummyToolStripMenuItem1.Name = "dummyToolStripMenuItem1";
            this.dummyToolStripMenuItem1.Size = new System.Drawing.Size(114, 22);
            this.dummyToolStripMenuItem1.Text = "dummy";
            // 
            // LibraryControl
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.textBox);
            this.Controls.Add(this.buttonPlay);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonInsert);
            this.Controls.Add(this.buttonRandom);
            this.Controls.Add(this.buttonCurrent);
            this.Controls.Add(this.buttonAll);
            this.Controls.Add(this.buttonGenres);
            this.Name = "LibraryControl";
            this.Size = new System.Drawing.Size(900, 600);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.LibraryControl_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.LibraryControl_DragEnter);
            this.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.LibraryControl_GiveFeedback);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.tabArtists.ResumeLayout(false);
            this.contextMenuLists.ResumeLayout(false);
            this.tabAlbums.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gvSongs)).EndInit();
            this.contextMenuGenreRoot.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
