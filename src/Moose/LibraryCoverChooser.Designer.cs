namespace Moose
{
    public partial class LibraryCoverChooser
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryCoverChooser));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.buttonSearch = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuToolSearchKeyword = new System.Windows.Forms.ToolStripMenuItem();
            this.menuToolSearchEdit2 = new System.Windows.Forms.ToolStripTextBox();
            this.menuToolSearchGenre = new System.Windows.Forms.ToolStripMenuItem();
            this.dummyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuToolSearchColours = new System.Windows.Forms.ToolStripMenuItem();
            this.menuIncludeAllAlbums = new System.Windows.Forms.ToolStripMenuItem();
            this.menuIncludeArtAlbums = new System.Windows.Forms.ToolStripMenuItem();
            this.menuIncludeRainbowAlbums = new System.Windows.Forms.ToolStripMenuItem();
            this.menuIncludeHueAlbums = new System.Windows.Forms.ToolStripMenuItem();
            this.menuIncludeBrightnessAlbums = new System.Windows.Forms.ToolStripMenuItem();
            this.menuIncludeBrightnessAlbums2 = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonSort = new System.Windows.Forms.ToolStripDropDownButton();
            this.buttonSortAlbumName = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonSortArtistName = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonSortYear = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonSortColour = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonSortTimestamp = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonSortFormat = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonSortGenre = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonSortTracks = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonSortRandom = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonDisplay = new System.Windows.Forms.ToolStripDropDownButton();
            this.displayArtwork = new System.Windows.Forms.ToolStripMenuItem();
            this.displayCircles = new System.Windows.Forms.ToolStripMenuItem();
            this.displayRectangles = new System.Windows.Forms.ToolStripMenuItem();
            this.displayText = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.displayRotate = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonResize = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonRepopulateWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonLayout = new System.Windows.Forms.ToolStripMenuItem();
            this.displayMoving = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuNextPage = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPreviousPage = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.scrollingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonVScrollbar = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonHScrollbar = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonNoScrollbars = new System.Windows.Forms.ToolStripMenuItem();
            this.maxCoversToDisplayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuToolMaxCovers1 = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.menuShowAlphaBar = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripButtonNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrevious = new System.Windows.Forms.ToolStripButton();
            this.buttonMaxCovers = new System.Windows.Forms.ToolStripDropDownButton();
            this.colourDialog = new System.Windows.Forms.ColorDialog();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextPlay = new System.Windows.Forms.ToolStripMenuItem();
            this.contextInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.contextAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.contextPlayTrackRoot = new System.Windows.Forms.ToolStripMenuItem();
            this.dummyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextAddTrackRoot = new System.Windows.Forms.ToolStripMenuItem();
            this.dummyToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextInsertTrackRoot = new System.Windows.Forms.ToolStripMenuItem();
            this.dummyToolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.contextAddToFavourites = new System.Windows.Forms.ToolStripMenuItem();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.hScrollBar = new System.Windows.Forms.HScrollBar();
            this.blibToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.vScrollBar = new System.Windows.Forms.VScrollBar();
            this.toolStripAlpha = new Moose.AlphaStrip();
            this.contextCreateMIPPlaylist = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1.SuspendLayout();
            this.contextMenu.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.AutoSize = false;
            this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
            this.toolStrip1.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStrip1.GripMargin = new System.Windows.Forms.Padding(2, 2, 2, 4);
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonSearch,
            this.buttonSort,
            this.buttonDisplay,
            this.toolStripButtonNext,
            this.toolStripButtonPrevious});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(4, 0, 10, 0);
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStrip1.Size = new System.Drawing.Size(772, 37);
            this.toolStrip1.Stretch = true;
            this.toolStrip1.TabIndex = 3;
            this.toolStrip1.Text = "toolStrip1";
            this.toolStrip1.MouseEnter += new System.EventHandler(this.toolStrip1_MouseEnter);
            // 
            // buttonSearch
            // 
            this.buttonSearch.AutoToolTip = false;
            this.buttonSearch.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.buttonSearch.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuToolSearchKeyword,
            this.menuToolSearchGenre,
            this.menuToolSearchColours});
            this.buttonSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(63, 34);
            this.buttonSearch.Text = "Search";
            this.buttonSearch.ToolTipText = "Allow the displayed album covers to be filtered by a text string. This will be co" +
                "mpared with both the album and artist names.";
            // 
            // menuToolSearchKeyword
            // 
            this.menuToolSearchKeyword.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuToolSearchKeyword.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuToolSearchEdit2});
            this.menuToolSearchKeyword.Name = "menuToolSearchKeyword";
            this.menuToolSearchKeyword.Size = new System.Drawing.Size(134, 22);
            this.menuToolSearchKeyword.Text = "Keyword:";
            this.menuToolSearchKeyword.Click += new System.EventHandler(this.menuToolSearchKeyword_Click);
            // 
            // menuToolSearchEdit2
            // 
            this.menuToolSearchEdit2.AcceptsReturn = true;
            this.menuToolSearchEdit2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.menuToolSearchEdit2.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.menuToolSearchEdit2.Name = "menuToolSearchEdit2";
            this.menuToolSearchEdit2.Size = new System.Drawing.Size(100, 22);
            this.menuToolSearchEdit2.ToolTipText = "Allow the displayed album covers to be filtered by a text string. This will be co" +
                "mpared with both the album and artist names.";
            this.menuToolSearchEdit2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.menuToolSearchEdit2_KeyPress);
            this.menuToolSearchEdit2.LostFocus += new System.EventHandler(this.menuToolSearchEdit2_LostFocus);
            // 
            // menuToolSearchGenre
            // 
            this.menuToolSearchGenre.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuToolSearchGenre.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dummyToolStripMenuItem});
            this.menuToolSearchGenre.Name = "menuToolSearchGenre";
            this.menuToolSearchGenre.Size = new System.Drawing.Size(134, 22);
            this.menuToolSearchGenre.Text = "Genre:";
            this.menuToolSearchGenre.DropDownOpening += new System.EventHandler(this.menuToolSearchGenre_DropDownOpening);
            this.menuToolSearchGenre.DropDownClosed += new System.EventHandler(this.menuToolSearchGenre_DropDownClosed);
            this.menuToolSearchGenre.Click += new System.EventHandler(this.menuToolSearchGenre_Click);
            // 
            // dummyToolStripMenuItem
            // 
            this.dummyToolStripMenuItem.Name = "dummyToolStripMenuItem";
            this.dummyToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.dummyToolStripMenuItem.Text = "dummy";
            // 
            // menuToolSearchColours
            // 
            this.menuToolSearchColours.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuToolSearchColours.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuIncludeAllAlbums,
            this.menuIncludeArtAlbums,
            this.menuIncludeRainbowAlbums,
            this.menuIncludeHueAlbums,
            this.menuIncludeBrightnessAlbums,
            this.menuIncludeBrightnessAlbums2});
            this.menuToolSearchColours.Name = "menuToolSearchColours";
            this.menuToolSearchColours.Size = new System.Drawing.Size(134, 22);
            this.menuToolSearchColours.Text = "Colours:";
            this.menuToolSearchColours.Click += new System.EventHandler(this.menuToolSearchColours_Click);
            // 
            // menuIncludeAllAlbums
            // 
            this.menuIncludeAllAlbums.Name = "menuIncludeAllAlbums";
            this.menuIncludeAllAlbums.Size = new System.Drawing.Size(350, 22);
            this.menuIncludeAllAlbums.Text = "All albums";
            this.menuIncludeAllAlbums.Click += new System.EventHandler(this.menuIncludeAllAlbums_Click);
            // 
            // menuIncludeArtAlbums
            // 
            this.menuIncludeArtAlbums.Name = "menuIncludeArtAlbums";
            this.menuIncludeArtAlbums.Size = new System.Drawing.Size(350, 22);
            this.menuIncludeArtAlbums.Text = "Only albums with known cover art";
            this.menuIncludeArtAlbums.Click += new System.EventHandler(this.menuIncludeArtAlbums_Click);
            // 
            // menuIncludeRainbowAlbums
            // 
            this.menuIncludeRainbowAlbums.Name = "menuIncludeRainbowAlbums";
            this.menuIncludeRainbowAlbums.Size = new System.Drawing.Size(350, 22);
            this.menuIncludeRainbowAlbums.Text = "Only albums with known colourful art";
            this.menuIncludeRainbowAlbums.Click += new System.EventHandler(this.menuIncludeRainbowAlbums_Click);
            // 
            // menuIncludeHueAlbums
            // 
            this.menuIncludeHueAlbums.BackColor = System.Drawing.SystemColors.Control;
            this.menuIncludeHueAlbums.Name = "menuIncludeHueAlbums";
            this.menuIncludeHueAlbums.Size = new System.Drawing.Size(350, 22);
            this.menuIncludeHueAlbums.Text = "Only albums of a certain hue";
            this.menuIncludeHueAlbums.Click += new System.EventHandler(this.menuIncludeHueAlbums_Click);
            // 
            // menuIncludeBrightnessAlbums
            // 
            this.menuIncludeBrightnessAlbums.Name = "menuIncludeBrightnessAlbums";
            this.menuIncludeBrightnessAlbums.Size = new System.Drawing.Size(350, 22);
            this.menuIncludeBrightnessAlbums.Text = "Only albums less than a certain brightness";
            this.menuIncludeBrightnessAlbums.Click += new System.EventHandler(this.menuIncludeBrightnessAlbums_Click);
            // 
            // menuIncludeBrightnessAlbums2
            // 
            this.menuIncludeBrightnessAlbums2.Name = "menuIncludeBrightnessAlbums2";
            this.menuIncludeBrightnessAlbums2.Size = new System.Drawing.Size(350, 22);
            this.menuIncludeBrightnessAlbums2.Text = "Only albums more than a certain brightness";
            this.menuIncludeBrightnessAlbums2.Click += new System.EventHandler(this.menuIncludeBrightnessAlbums2_Click);
            // 
            // buttonSort
            // 
            this.buttonSort.AutoToolTip = false;
            this.buttonSort.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.buttonSort.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonSortAlbumName,
            this.buttonSortArtistName,
            this.buttonSortYear,
            this.buttonSortColour,
            this.buttonSortTimestamp,
            this.buttonSortFormat,
            this.buttonSortGenre,
            this.buttonSortTracks,
            this.buttonSortRandom});
            this.buttonSort.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonSort.Name = "buttonSort";
            this.buttonSort.Size = new System.Drawing.Size(65, 34);
            this.buttonSort.Text = "Sorting";
            // 
            // buttonSortAlbumName
            // 
            this.buttonSortAlbumName.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.buttonSortAlbumName.Name = "buttonSortAlbumName";
            this.buttonSortAlbumName.Size = new System.Drawing.Size(152, 22);
            this.buttonSortAlbumName.Text = "Album Name";
            this.buttonSortAlbumName.Click += new System.EventHandler(this.buttonSortAlbumName_Click);
            // 
            // buttonSortArtistName
            // 
            this.buttonSortArtistName.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.buttonSortArtistName.Name = "buttonSortArtistName";
            this.buttonSortArtistName.Size = new System.Drawing.Size(152, 22);
            this.buttonSortArtistName.Text = "Artist Name";
            this.buttonSortArtistName.Click += new System.EventHandler(this.buttonSortArtistName_Click);
            // 
            // buttonSortYear
            // 
            this.buttonSortYear.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.buttonSortYear.Name = "buttonSortYear";
            this.buttonSortYear.Size = new System.Drawing.Size(152, 22);
            this.buttonSortYear.Text = "Album Year";
            this.buttonSortYear.Click += new System.EventHandler(this.buttonSortYear_Click);
            // 
            // buttonSortColour
            // 
            this.buttonSortColour.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.buttonSortColour.Name = "buttonSortColour";
            this.buttonSortColour.Size = new System.Drawing.Size(152, 22);
            this.buttonSortColour.Text = "Colour";
            this.buttonSortColour.Click += new System.EventHandler(this.buttonSortColour_Click);
            // 
            // buttonSortTimestamp
            // 
            this.buttonSortTimestamp.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.buttonSortTimestamp.Name = "buttonSortTimestamp";
            this.buttonSortTimestamp.Size = new System.Drawing.Size(152, 22);
            this.buttonSortTimestamp.Text = "Timestamp";
            this.buttonSortTimestamp.Click += new System.EventHandler(this.buttonSortTimestamp_Click);
            // 
            // buttonSortFormat
            // 
            this.buttonSortFormat.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.buttonSortFormat.Name = "buttonSortFormat";
            this.buttonSortFormat.Size = new System.Drawing.Size(152, 22);
            this.buttonSortFormat.Text = "Format";
            this.buttonSortFormat.Click += new System.EventHandler(this.buttonSortFormat_Click);
            // 
            // buttonSortGenre
            // 
            this.buttonSortGenre.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.buttonSortGenre.Name = "buttonSortGenre";
            this.buttonSortGenre.Size = new System.Drawing.Size(152, 22);
            this.buttonSortGenre.Text = "Genre";
            this.buttonSortGenre.Click += new System.EventHandler(this.buttonSortGenre_Click);
            // 
            // buttonSortTracks
            // 
            this.buttonSortTracks.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.buttonSortTracks.Name = "buttonSortTracks";
            this.buttonSortTracks.Size = new System.Drawing.Size(152, 22);
            this.buttonSortTracks.Text = "Tracks";
            this.buttonSortTracks.Click += new System.EventHandler(this.buttonSortTracks_Click);
            // 
            // buttonSortRandom
            // 
            this.buttonSortRandom.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.buttonSortRandom.Name = "buttonSortRandom";
            this.buttonSortRandom.Size = new System.Drawing.Size(152, 22);
            this.buttonSortRandom.Text = "Random";
            this.buttonSortRandom.Click += new System.EventHandler(this.buttonSortRandom_Click);
            // 
            // buttonDisplay
            // 
            this.buttonDisplay.AutoToolTip = false;
            this.buttonDisplay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.buttonDisplay.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.displayArtwork,
            this.displayCircles,
            this.displayRectangles,
            this.displayText,
            this.toolStripSeparator2,
            this.displayRotate,
            this.buttonResize,
            this.buttonRepopulateWindow,
            this.buttonLayout,
            this.displayMoving,
            this.toolStripSeparator3,
            this.menuNextPage,
            this.menuPreviousPage,
            this.toolStripSeparator4,
            this.scrollingToolStripMenuItem,
            this.maxCoversToDisplayToolStripMenuItem,
            this.toolStripSeparator5,
            this.menuShowAlphaBar});
            this.buttonDisplay.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.buttonDisplay.Name = "buttonDisplay";
            this.buttonDisplay.Size = new System.Drawing.Size(65, 34);
            this.buttonDisplay.Text = "Display";
            // 
            // displayArtwork
            // 
            this.displayArtwork.Name = "displayArtwork";
            this.displayArtwork.Size = new System.Drawing.Size(209, 22);
            this.displayArtwork.Text = "Artwork";
            this.displayArtwork.Click += new System.EventHandler(this.displayArtwork_Click);
            // 
            // displayCircles
            // 
            this.displayCircles.Name = "displayCircles";
            this.displayCircles.Size = new System.Drawing.Size(209, 22);
            this.displayCircles.Text = "Circles";
            this.displayCircles.Click += new System.EventHandler(this.displayCircles_Click);
            // 
            // displayRectangles
            // 
            this.displayRectangles.Name = "displayRectangles";
            this.displayRectangles.Size = new System.Drawing.Size(209, 22);
            this.displayRectangles.Text = "Rectangles";
            this.displayRectangles.Visible = false;
            this.displayRectangles.Click += new System.EventHandler(this.displayRectangles_Click);
            // 
            // displayText
            // 
            this.displayText.Name = "displayText";
            this.displayText.Size = new System.Drawing.Size(209, 22);
            this.displayText.Text = "Text";
            this.displayText.Visible = false;
            this.displayText.Click += new System.EventHandler(this.displayText_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(206, 6);
            this.toolStripSeparator2.Visible = false;
            // 
            // displayRotate
            // 
            this.displayRotate.Name = "displayRotate";
            this.displayRotate.Size = new System.Drawing.Size(209, 22);
            this.displayRotate.Text = "Rotate";
            this.displayRotate.Visible = false;
            this.displayRotate.Click += new System.EventHandler(this.displayRotate_Click);
            // 
            // buttonResize
            // 
            this.buttonResize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.buttonResize.Name = "buttonResize";
            this.buttonResize.Size = new System.Drawing.Size(209, 22);
            this.buttonResize.Tag = "Resize the items in the Cover Chooser window to fit based on the window size";
            this.buttonResize.Text = "Resi&ze";
            this.buttonResize.ToolTipText = "Resize the albums in the album display";
            this.buttonResize.Visible = false;
            this.buttonResize.Click += new System.EventHandler(this.buttonResize_Click);
            // 
            // buttonRepopulateWindow
            // 
            this.buttonRepopulateWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.buttonRepopulateWindow.Name = "buttonRepopulateWindow";
            this.buttonRepopulateWindow.Size = new System.Drawing.Size(209, 22);
            this.buttonRepopulateWindow.Tag = "Repopulate the Cover Chooser window";
            this.buttonRepopulateWindow.Text = "&Repopulate";
            this.buttonRepopulateWindow.ToolTipText = "Repopulate the album display";
            this.buttonRepopulateWindow.Visible = false;
            this.buttonRepopulateWindow.Click += new System.EventHandler(this.buttonRepopulateWindow_Click);
            // 
            // buttonLayout
            // 
            this.buttonLayout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.buttonLayout.Name = "buttonLayout";
            this.buttonLayout.Size = new System.Drawing.Size(209, 22);
            this.buttonLayout.Text = "&Layout";
            this.buttonLayout.ToolTipText = "Switch on and off the grid layout mode";
            this.buttonLayout.Click += new System.EventHandler(this.buttonLayout_Click);
            // 
            // displayMoving
            // 
            this.displayMoving.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.displayMoving.Name = "displayMoving";
            this.displayMoving.Size = new System.Drawing.Size(209, 22);
            this.displayMoving.Text = "Moving";
            this.displayMoving.ToolTipText = "Switch on and off the movement of albums";
            this.displayMoving.Click += new System.EventHandler(this.displayMoving_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(206, 6);
            // 
            // menuNextPage
            // 
            this.menuNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuNextPage.Name = "menuNextPage";
            this.menuNextPage.Size = new System.Drawing.Size(209, 22);
            this.menuNextPage.Text = "&Next Page";
            this.menuNextPage.ToolTipText = "Go to the next page of albums in grid layout mode";
            this.menuNextPage.Click += new System.EventHandler(this.menuNextPage_Click);
            // 
            // menuPreviousPage
            // 
            this.menuPreviousPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuPreviousPage.Name = "menuPreviousPage";
            this.menuPreviousPage.Size = new System.Drawing.Size(209, 22);
            this.menuPreviousPage.Text = "&Previous Page";
            this.menuPreviousPage.ToolTipText = "Go to the previous page of albums in grid layout mode";
            this.menuPreviousPage.Click += new System.EventHandler(this.menuPreviousPage_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(206, 6);
            // 
            // scrollingToolStripMenuItem
            // 
            this.scrollingToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.buttonVScrollbar,
            this.buttonHScrollbar,
            this.buttonNoScrollbars});
            this.scrollingToolStripMenuItem.Name = "scrollingToolStripMenuItem";
            this.scrollingToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.scrollingToolStripMenuItem.Text = "Scrollbars";
            // 
            // buttonVScrollbar
            // 
            this.buttonVScrollbar.Name = "buttonVScrollbar";
            this.buttonVScrollbar.Size = new System.Drawing.Size(196, 22);
            this.buttonVScrollbar.Text = "Vertical Scrollbar";
            this.buttonVScrollbar.Click += new System.EventHandler(this.buttonVScrollbar_Click);
            // 
            // buttonHScrollbar
            // 
            this.buttonHScrollbar.Name = "buttonHScrollbar";
            this.buttonHScrollbar.Size = new System.Drawing.Size(196, 22);
            this.buttonHScrollbar.Text = "Horizontal Scrollbar";
            this.buttonHScrollbar.Click += new System.EventHandler(this.buttonHScrollbar_Click);
            // 
            // buttonNoScrollbars
            // 
            this.buttonNoScrollbars.Name = "buttonNoScrollbars";
            this.buttonNoScrollbars.Size = new System.Drawing.Size(196, 22);
            this.buttonNoScrollbars.Text = "No Scrollbars";
            this.buttonNoScrollbars.Click += new System.EventHandler(this.buttonNoScrollbars_Click);
            // 
            // maxCoversToDisplayToolStripMenuItem
            // 
            this.maxCoversToDisplayToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.maxCoversToDisplayToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuToolMaxCovers1});
            this.maxCoversToDisplayToolStripMenuItem.Name = "maxCoversToDisplayToolStripMenuItem";
            this.maxCoversToDisplayToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.maxCoversToDisplayToolStripMenuItem.Text = "Max covers to display";
            // 
            // menuToolMaxCovers1
            // 
            this.menuToolMaxCovers1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.menuToolMaxCovers1.Name = "menuToolMaxCovers1";
            this.menuToolMaxCovers1.Size = new System.Drawing.Size(100, 23);
            this.menuToolMaxCovers1.ToolTipText = "Specify the maximum number of covers to display in the Cover Chooser window";
            this.menuToolMaxCovers1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.menuToolMaxCovers1_KeyPress);
            this.menuToolMaxCovers1.LostFocus += new System.EventHandler(this.menuToolMaxCovers1_LostFocus);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(206, 6);
            // 
            // menuShowAlphaBar
            // 
            this.menuShowAlphaBar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.menuShowAlphaBar.Name = "menuShowAlphaBar";
            this.menuShowAlphaBar.Size = new System.Drawing.Size(209, 22);
            this.menuShowAlphaBar.Text = "Show Alpha Bar";
            this.menuShowAlphaBar.ToolTipText = "Show the alpha toolbar";
            this.menuShowAlphaBar.Click += new System.EventHandler(this.menuShowAlphaBar_Click);
            // 
            // toolStripButtonNext
            // 
            this.toolStripButtonNext.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonNext.AutoSize = false;
            this.toolStripButtonNext.AutoToolTip = false;
            this.toolStripButtonNext.BackColor = System.Drawing.SystemColors.Control;
            this.toolStripButtonNext.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonNext.Image")));
            this.toolStripButtonNext.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripButtonNext.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonNext.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonNext.Name = "toolStripButtonNext";
            this.toolStripButtonNext.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.toolStripButtonNext.RightToLeftAutoMirrorImage = true;
            this.toolStripButtonNext.Size = new System.Drawing.Size(64, 34);
            this.toolStripButtonNext.Text = "Next";
            this.toolStripButtonNext.ToolTipText = "Show Next Page of Covers";
            this.toolStripButtonNext.Click += new System.EventHandler(this.toolStripButtonNext_Click);
            // 
            // toolStripButtonPrevious
            // 
            this.toolStripButtonPrevious.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripButtonPrevious.AutoToolTip = false;
            this.toolStripButtonPrevious.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonPrevious.Image")));
            this.toolStripButtonPrevious.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolStripButtonPrevious.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolStripButtonPrevious.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonPrevious.Name = "toolStripButtonPrevious";
            this.toolStripButtonPrevious.Size = new System.Drawing.Size(80, 34);
            this.toolStripButtonPrevious.Text = "Previous";
            this.toolStripButtonPrevious.ToolTipText = "Show Previous Page of Covers";
            this.toolStripButtonPrevious.Click += new System.EventHandler(this.toolStripButtonPrevious_Click);
            // 
            // buttonMaxCovers
            // 
            this.buttonMaxCovers.Name = "buttonMaxCovers";
            this.buttonMaxCovers.Size = new System.Drawing.Size(23, 23);
            // 
            // colourDialog
            // 
            this.colourDialog.FullOpen = true;
            // 
            // timer1
            // 
            this.timer1.Interval = 5;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // contextMenu
            // 
            this.contextMenu.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contextPlay,
            this.contextInsert,
            this.contextAdd,
            this.toolStripSeparator1,
            this.contextPlayTrackRoot,
            this.contextAddTrackRoot,
            this.contextInsertTrackRoot,
            this.toolStripSeparator6,
            this.contextAddToFavourites,
            this.contextCreateMIPPlaylist});
            this.contextMenu.Name = "contextMenuLists";
            this.contextMenu.Size = new System.Drawing.Size(183, 214);
            // 
            // contextPlay
            // 
            this.contextPlay.Name = "contextPlay";
            this.contextPlay.Size = new System.Drawing.Size(182, 22);
            this.contextPlay.Text = "Play Now";
            this.contextPlay.Click += new System.EventHandler(this.contextPlay_Click);
            // 
            // contextInsert
            // 
            this.contextInsert.Name = "contextInsert";
            this.contextInsert.Size = new System.Drawing.Size(182, 22);
            this.contextInsert.Text = "Play Next";
            this.contextInsert.Click += new System.EventHandler(this.contextInsert_Click);
            // 
            // contextAdd
            // 
            this.contextAdd.Name = "contextAdd";
            this.contextAdd.Size = new System.Drawing.Size(182, 22);
            this.contextAdd.Text = "Add to End of Queue";
            this.contextAdd.Click += new System.EventHandler(this.contextAdd_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(179, 6);
            // 
            // contextPlayTrackRoot
            // 
            this.contextPlayTrackRoot.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dummyToolStripMenuItem1});
            this.contextPlayTrackRoot.Name = "contextPlayTrackRoot";
            this.contextPlayTrackRoot.Size = new System.Drawing.Size(182, 22);
            this.contextPlayTrackRoot.Text = "Play Track";
            this.contextPlayTrackRoot.DropDownOpening += new System.EventHandler(this.contextPlayTrackRoot_DropDownOpening);
            // 
            // dummyToolStripMenuItem1
            // 
            this.dummyToolStripMenuItem1.Name = "dummyToolStripMenuItem1";
            this.dummyToolStripMenuItem1.Size = new System.Drawing.Size(108, 22);
            this.dummyToolStripMenuItem1.Text = "dummy";
            // 
            // contextAddTrackRoot
            // 
            this.contextAddTrackRoot.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dummyToolStripMenuItem2});
            this.contextAddTrackRoot.Name = "contextAddTrackRoot";
            this.contextAddTrackRoot.Size = new System.Drawing.Size(182, 22);
            this.contextAddTrackRoot.Text = "Add Track To End";
            this.contextAddTrackRoot.DropDownOpening += new System.EventHandler(this.contextAddTrackRoot_DropDownOpening);
            // 
            // dummyToolStripMenuItem2
            // 
            this.dummyToolStripMenuItem2.Name = "dummyToolStripMenuItem2";
            this.dummyToolStripMenuItem2.Size = new System.Drawing.Size(108, 22);
            this.dummyToolStripMenuItem2.Text = "dummy";
            // 
            // contextInsertTrackRoot
            // 
            this.contextInsertTrackRoot.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dummyToolStripMenuItem3});
            this.contextInsertTrackRoot.Name = "contextInsertTrackRoot";
            this.contextInsertTrackRoot.Size = new System.Drawing.Size(182, 22);
            this.contextInsertTrackRoot.Text = "Play Track Next";
            this.contextInsertTrackRoot.DropDownOpening += new System.EventHandler(this.contextInsertTrackRoot_DropDownOpening);
            // 
            // dummyToolStripMenuItem3
            // 
            this.dummyToolStripMenuItem3.Name = "dummyToolStripMenuItem3";
            this.dummyToolStripMenuItem3.Size = new System.Drawing.Size(108, 22);
            this.dummyToolStripMenuItem3.Text = "dummy";
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(179, 6);
            // 
            // contextAddToFavourites
            // 
            this.contextAddToFavourites.Name = "contextAddToFavourites";
            this.contextAddToFavourites.Size = new System.Drawing.Size(182, 22);
            this.contextAddToFavourites.Text = "Add To Favourites";
            this.contextAddToFavourites.Click += new System.EventHandler(this.contextAddToFavourites_Click);
            // 
            // trackBar1
            // 
            this.trackBar1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.trackBar1.AutoSize = false;
            this.trackBar1.BackColor = System.Drawing.SystemColors.Control;
            this.trackBar1.CausesValidation = false;
            this.trackBar1.Location = new System.Drawing.Point(295, 7);
            this.trackBar1.Margin = new System.Windows.Forms.Padding(0);
            this.trackBar1.Maximum = 500;
            this.trackBar1.Minimum = 1;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(185, 28);
            this.trackBar1.TabIndex = 7;
            this.trackBar1.TabStop = false;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBar1.Value = 1;
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            // 
            // hScrollBar
            // 
            this.hScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBar.Location = new System.Drawing.Point(0, 355);
            this.hScrollBar.Name = "hScrollBar";
            this.hScrollBar.Size = new System.Drawing.Size(772, 20);
            this.hScrollBar.TabIndex = 9;
            this.hScrollBar.ValueChanged += new System.EventHandler(this.hScrollBar_ValueChanged);
            this.hScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBar_Scroll);
            // 
            // blibToolStripMenuItem
            // 
            this.blibToolStripMenuItem.Name = "blibToolStripMenuItem";
            this.blibToolStripMenuItem.Size = new System.Drawing.Size(209, 22);
            this.blibToolStripMenuItem.Text = "blib";
            // 
            // vScrollBar
            // 
            this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar.Location = new System.Drawing.Point(755, 37);
            this.vScrollBar.Name = "vScrollBar";
            this.vScrollBar.Size = new System.Drawing.Size(17, 284);
            this.vScrollBar.TabIndex = 10;
            this.vScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vScrollBar_Scroll);
            // 
            // toolStripAlpha
            // 
            this.toolStripAlpha.BackColor = System.Drawing.SystemColors.ButtonShadow;
            this.toolStripAlpha.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStripAlpha.Location = new System.Drawing.Point(0, 321);
            this.toolStripAlpha.Margin = new System.Windows.Forms.Padding(5);
            this.toolStripAlpha.Name = "toolStripAlpha";
            this.toolStripAlpha.Size = new System.Drawing.Size(772, 34);
            this.toolStripAlpha.TabIndex = 1;
            this.toolStripAlpha.SelectionAltered += new Moose.AlphaSelectionAlteredEventHandler(this.toolStripAlpha_SelectionAltered);
            // 
            // contextCreateMIPPlaylist
            // 
            this.contextCreateMIPPlaylist.Name = "contextCreateMIPPlaylist";
            this.contextCreateMIPPlaylist.Size = new System.Drawing.Size(182, 22);
            this.contextCreateMIPPlaylist.Text = "Create MusicIP Playlist";
            this.contextCreateMIPPlaylist.Click += new System.EventHandler(this.contextCreateMIPPlaylist_Click);
            // 
            // LibraryCoverChooser
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.vScrollBar);
            this.Controls.Add(this.toolStripAlpha);
            this.Controls.Add(this.hScrollBar);
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.toolStrip1);
            this.DoubleBuffered = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "LibraryCoverChooser";
            this.Size = new System.Drawing.Size(772, 375);
            this.Load += new System.EventHandler(this.LibraryCoverChooser_Load);
            this.DoubleClick += new System.EventHandler(this.LibraryCoverChooser_DoubleClick);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.LibraryCoverChooser_MouseWheel);
            this.MouseLeave += new System.EventHandler(this.LibraryCoverChooser_MouseLeave);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.LibraryCoverChooser_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.LibraryCoverChooser_MouseMove);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.LibraryCoverChooser_DragDrop);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.LibraryCoverChooser_MouseDown);
            this.Resize += new System.EventHandler(this.LibraryCoverChooser_Resize);
            this.DragLeave += new System.EventHandler(this.LibraryCoverChooser_DragLeave);
            this.MouseHover += new System.EventHandler(this.LibraryCoverChooser_MouseHover);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LibraryCoverChooser_MouseUp);
            this.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.LibraryCoverChooser_GiveFeedback);
            this.MouseEnter += new System.EventHandler(this.LibraryCoverChooser_MouseEnter);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenu.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton buttonSearch;
        private System.Windows.Forms.ToolStripMenuItem menuToolSearchKeyword;
        private System.Windows.Forms.ToolStripTextBox menuToolSearchEdit2;
        private System.Windows.Forms.ToolStripMenuItem menuIncludeAllAlbums;
        private System.Windows.Forms.ToolStripMenuItem menuIncludeArtAlbums;
        private System.Windows.Forms.ToolStripMenuItem menuIncludeRainbowAlbums;
        private System.Windows.Forms.ToolStripMenuItem menuIncludeHueAlbums;
        private System.Windows.Forms.ToolStripMenuItem menuIncludeBrightnessAlbums;
        private System.Windows.Forms.ToolStripMenuItem menuIncludeBrightnessAlbums2;
        private System.Windows.Forms.ToolStripDropDownButton buttonMaxCovers;
        private System.Windows.Forms.ToolStripMenuItem maxCoversToDisplayToolStripMenuItem;
        private System.Windows.Forms.ToolStripTextBox menuToolMaxCovers1;
        private System.Windows.Forms.ToolStripDropDownButton buttonDisplay;
        private System.Windows.Forms.ToolStripMenuItem displayArtwork;
        private System.Windows.Forms.ToolStripMenuItem displayCircles;
        private System.Windows.Forms.ToolStripMenuItem displayRectangles;
        private System.Windows.Forms.ToolStripMenuItem displayText;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem displayRotate;
        private System.Windows.Forms.ToolStripMenuItem displayMoving;
        private System.Windows.Forms.ToolStripMenuItem buttonResize;
        private System.Windows.Forms.ToolStripMenuItem buttonRepopulateWindow;
        private System.Windows.Forms.ToolStripMenuItem buttonLayout;
        private System.Windows.Forms.ColorDialog colourDialog;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem contextPlay;
        private System.Windows.Forms.ToolStripMenuItem contextAdd;
        private System.Windows.Forms.ToolStripMenuItem contextInsert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem contextAddToFavourites;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem menuNextPage;
        private System.Windows.Forms.ToolStripMenuItem menuPreviousPage;
        private System.Windows.Forms.TrackBar trackBar1;
        private AlphaStrip toolStripAlpha;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem menuShowAlphaBar;
        private System.Windows.Forms.ToolStripButton toolStripButtonNext;
        private System.Windows.Forms.ToolStripButton toolStripButtonPrevious;
        private System.Windows.Forms.ToolStripMenuItem menuToolSearchGenre;
        private System.Windows.Forms.ToolStripMenuItem dummyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuToolSearchColours;
        private System.Windows.Forms.ToolStripDropDownButton buttonSort;
        private System.Windows.Forms.ToolStripMenuItem buttonSortAlbumName;
        private System.Windows.Forms.ToolStripMenuItem buttonSortYear;
        private System.Windows.Forms.ToolStripMenuItem buttonSortColour;
        private System.Windows.Forms.ToolStripMenuItem buttonSortTimestamp;
        private System.Windows.Forms.ToolStripMenuItem buttonSortFormat;
        private System.Windows.Forms.ToolStripMenuItem buttonSortGenre;
        private System.Windows.Forms.ToolStripMenuItem buttonSortTracks;
        private System.Windows.Forms.ToolStripMenuItem buttonSortRandom;
        private System.Windows.Forms.ToolStripMenuItem buttonSortArtistName;
        private System.Windows.Forms.HScrollBar hScrollBar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem blibToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scrollingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem buttonVScrollbar;
        private System.Windows.Forms.ToolStripMenuItem buttonHScrollbar;
        private System.Windows.Forms.ToolStripMenuItem buttonNoScrollbars;
        private System.Windows.Forms.VScrollBar vScrollBar;
        private System.Windows.Forms.ToolStripMenuItem contextPlayTrackRoot;
        private System.Windows.Forms.ToolStripMenuItem dummyToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem contextAddTrackRoot;
        private System.Windows.Forms.ToolStripMenuItem contextInsertTrackRoot;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem dummyToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem dummyToolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem contextCreateMIPPlaylist;
    }
}
