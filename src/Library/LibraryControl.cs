/*
 * Handles the library view's user actions and custom drawing. Double-clicks and context-menu
 * commands become DoPlay calls with a queue mode taken from MooseForm.Options. The Copy button
 * copies an artist or album folder, or files matching one song's name, from the library path to
 * the copy path. The album list is owner-drawn into an offscreen bitmap: a background, then
 * artwork or a coloured placeholder disc, then single- or multi-line text chosen by the configured
 * album height. These routines share MooseForm.Options, m_smAlbumSortMode, m_lstSongs, Library and
 * m_rnd.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using System.Drawing.Drawing2D;


namespace Moose
{
    public partial class LibraryControl : System.Windows.Forms.UserControl
    {
        #region Events

        #region Events - Double clicks

        /// <summary>
        /// Maps a double-click to a DoPlay queue mode. In party mode, PartyPlayMode alone decides
        /// and the Ctrl key is ignored. Otherwise m_eDoubleClickMode decides, and holding Ctrl
        /// swaps the action. If the mode is not one of the three listed values, nothing is played.
        /// </summary>
        private void HandleDoubleClicks()
        {
            // Ctrl counts only when it is the sole modifier, because ModifierKeys is compared for
            // equality; Ctrl+Shift leaves bControl false.
            bool bControl = false;

            // Was CONTROL held down ?
            if (Control.ModifierKeys == Keys.Control)
            {
                bControl = true;
            }

            // The early return means party mode never consults the double-click mode setting or
            // the Ctrl key.
            if (PartyMode)
            {
                switch (MooseForm.Options.PartyPlayMode)
                {
                case MooseOptions.EnterMode.Play:     DoPlay(QueueMode.Play); break;
                case MooseOptions.EnterMode.Insert:   DoPlay(QueueMode.Insert); break;
                case MooseOptions.EnterMode.Add:      DoPlay(QueueMode.Add); break;
                }
                return;
            }

            // What's the right mode ?
            switch (MooseForm.Options.m_eDoubleClickMode)
            {
            // Example: with the mode set to Play, a Ctrl+double-click queues with Add instead of
            // playing.
            case MooseOptions.EnterMode.Play: 
                if (bControl == true) DoPlay(QueueMode.Add);
                else DoPlay(QueueMode.Play);
                break;

            case MooseOptions.EnterMode.Insert:
                // For both Insert and Add, Ctrl falls back to an immediate Play.
                if (bControl == true) DoPlay(QueueMode.Play);
                else DoPlay(QueueMode.Insert);
                break;

            case MooseOptions.EnterMode.Add: 
                if (bControl == true) DoPlay(QueueMode.Play);
                else DoPlay(QueueMode.Add);
                break;
            }
        }
        /// <summary>
        /// Artist and album double-clicks share one handler, so both follow the same party-mode and
        /// Ctrl rules.
        /// </summary>
        private void listBoxArtists_DoubleClick(object sender, System.EventArgs e)
        {
            HandleDoubleClicks();
        }
        private void listBoxAlbums_DoubleClick(object sender, System.EventArgs e)
        {
            HandleDoubleClicks();
        }
        /// <summary>
        /// Double-clicks on the songs grid trigger playback only when they land outside the column
        /// headers and the top-left header cell.
        /// </summary>
        private void gvSongs_DoubleClick(object sender, System.EventArgs e)
        {
            MouseEventArgs mea = e as System.Windows.Forms.MouseEventArgs;
            // HitTest takes the double-click position in grid client coordinates and reports which
            // part of the grid was hit.
            System.Windows.Forms.DataGridView.HitTestInfo hti = this.gvSongs.HitTest(mea.X, mea.Y);

            // These branches are empty, so header double-clicks are deliberately swallowed rather
            // than queued.
            if (hti.Type == System.Windows.Forms.DataGridViewHitTestType.ColumnHeader)
            {
            }
            else if (hti.Type == System.Windows.Forms.DataGridViewHitTestType.TopLeftHeader)
            {
            }
            else
            {
                HandleDoubleClicks();
            }
        }
        #endregion

        #region Events - copy

        /// <summary>
        /// Trims both paths and copies recursively with no directory filter. sFilename is used as
        /// the file search pattern at every level, and null copies all files.
        /// </summary>
        public void Copy(string SourcePath, string DestinationPath, bool Overwrite, string sFilename)
        {
            DirectoryInfo SourceDirectory = new DirectoryInfo(SourcePath.Trim());
            DirectoryInfo DestinationDirectory = new DirectoryInfo(DestinationPath.Trim());
            Copy(SourceDirectory, DestinationDirectory, null, sFilename, Overwrite);
        }

        /// <summary>
        /// Takes the matching files and subdirectories first, creates the destination if needed,
        /// recurses into each subdirectory, then copies this level's files. Filters are passed down
        /// unchanged, so they apply at every depth. Exceptions from GetFiles, GetDirectories or
        /// CopyTo are not caught here; they stop the walk and reach the caller. With Overwrite
        /// false, File.CopyTo throws when the target exists.
        /// </summary>
        public void Copy
        (
        DirectoryInfo SourceDirectory,
        DirectoryInfo DestinationDirectory,
        string SourceDirectoryFilter,
        string SourceFileFilter,
        bool Overwrite
        )
        {
            DirectoryInfo[] SourceDirectories;


            FileInfo[] SourceFiles;
            // A missing source directory makes GetFiles throw before anything is created at the
            // destination.
            if (SourceFileFilter != null) SourceFiles = SourceDirectory.GetFiles(SourceFileFilter.Trim());
            else SourceFiles = SourceDirectory.GetFiles();
            if (SourceDirectoryFilter != null) SourceDirectories = SourceDirectory.GetDirectories(SourceDirectoryFilter.Trim());
            else SourceDirectories = SourceDirectory.GetDirectories();
            // DirectoryInfo.Create also creates any missing parent directories, so a deep
            // destination path needs no preparation.
            if (!DestinationDirectory.Exists) DestinationDirectory.Create();
            foreach (DirectoryInfo subdir in SourceDirectories)
            {
                // Mirrors the source tree by appending the subfolder name; a destination X\Artist
                // with subfolder CD1 becomes X\Artist\CD1.
                Copy(subdir, new DirectoryInfo(DestinationDirectory.FullName + @"\" + subdir.Name), SourceDirectoryFilter, SourceFileFilter, Overwrite);
            }
            foreach (FileInfo file in SourceFiles)
            {
                // Status text is updated before each file, so on failure it names the file that
                // was being copied.
                SetStatusText("Copying '" + file.Name + "'", "", false);
                file.CopyTo(DestinationDirectory.FullName + @"\" + file.Name, Overwrite);
                // Need to sleep a little bit in case this is delayed and a copy of the file name
                // variable is needed in the other thread....
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Works out what to copy: an album, or else an artist, optionally narrowed to one selected
        /// song. It builds matching source and destination paths and copies with overwrite on. If
        /// neither an album nor an artist is selected, nothing is copied, even when a song row is
        /// selected.
        /// </summary>
        private void buttonCopy_Click(object sender, System.EventArgs e)
        {
            Library.Song s = null;
            Library.Album al = null;
            Library.Artist ar = null;

            // Only the first selected row is used, and its grid index is read straight from
            // m_lstSongs, which assumes both lists are in the same order.
            if (this.gvSongs.SelectedRows.Count > 0)
            {
                s = this.m_lstSongs[this.gvSongs.SelectedRows[0].Index];
                if (s != null)
                {
                    string sText, sCaption;
                    sText = "A single file was selected. Would you like to copy all the files in the file's folder ?";
                    sCaption = "Single file selected";
                    MessageBoxButtons buttons = MessageBoxButtons.YesNo;

                    DialogResult result = MessageBox.Show((IWin32Window)null,
                                                        sText, 
                                                        sCaption, 
                                                        buttons,
                                                        MessageBoxIcon.Question, 
                                                        MessageBoxDefaultButton.Button1, 
                                                        (MessageBoxOptions)0);
                    // Answering Yes clears the song so the whole folder is copied; No keeps the
                    // song's name as the file filter.
                    if (result == DialogResult.Yes) s = null; // copy everything
                }
            }

            // An album selection takes precedence; its artist comes from album.Artist rather than
            // from the artist list.
            if (this.listBoxAlbums.SelectedItem != null)
            {
                al = (Library.Album)this.listBoxAlbums.SelectedItem;
            }
            else
            {
                if (this.listBoxArtists.SelectedItem != null)
                {
                    ar = (Library.Artist)this.listBoxArtists.SelectedItem;
                }
            }

            if (al != null || ar != null)
            {
                if (al != null)
                {
                    ar = al.Artist;
                }

                // Calc source
                string sSource = MooseForm.Options.m_sLibraryPath;
                // Each join adds a backslash only when the string is non-empty and lacks one.
                // Example: library path M:\Music, ParentDir Rock, artist A and album B give
                // M:\Music\Rock\A\B. An empty library path gives a relative path starting at
                // ParentDir.
                if (sSource.Length > 0 && !sSource.EndsWith(@"\")) sSource += @"\";
                sSource += ar.ParentDir;
                if (sSource.Length > 0 && !sSource.EndsWith(@"\")) sSource += @"\";
                sSource += ar.Name;
                if (al != null)
                {
                    if (sSource.Length > 0 && !sSource.EndsWith(@"\")) sSource += @"\";
                    sSource += al.Name;
                }

                // Calc destination
                string sDest = MooseForm.Options.m_sCopyPath;
                // The destination leaves out ParentDir, so copies land as copy
                // path\artist[\album]; copy path C:\Out gives C:\Out\A\B for the same album.
                if (sDest.Length > 0 && !sDest.EndsWith(@"\")) sDest += @"\";
                sDest += ar.Name;
                if (al != null)
                {
                    if (sDest.Length > 0 && !sDest.EndsWith(@"\")) sDest += @"\";
                    sDest += al.Name;
                }

                // The cursor is restored after the try/catch, so a failed copy still restores it.
                // Shortcut resolution is applied only to the source path; the destination is used
                // exactly as built.
                Cursor curBackup = this.Cursor;
                this.Cursor = Cursors.WaitCursor;

                // Resolve shortcuts...
                sSource = ResolveShortcuts(sSource);

                // Call copy method
                try
                {
                    // The song's Name becomes the GetFiles search pattern, so only files whose
                    // names match it are copied, in the folder and in its subfolders.
                    if (s != null)
                    {
                        Copy(sSource,
                            sDest,
                            true, 
                            s.Name);
                    }
                    else
                    {
                        Copy(sSource,
                            sDest,
                            true, 
                            null);
                    }
                }
                catch
                {
                    // Any exception abandons the rest of the copy. Files already copied stay in
                    // place, and only this generic message is shown.
                    string sText, sCaption;
                    sText = "A problem occured during the copy.";
                    sCaption = "Copy";
                    MessageBoxButtons buttons = MessageBoxButtons.OK;

                    DialogResult result = MessageBox.Show((IWin32Window)null,
                                                        sText, 
                                                        sCaption, 
                                                        buttons,
                                                        MessageBoxIcon.Question, 
                                                        MessageBoxDefaultButton.Button1, 
                                                        (MessageBoxOptions)0);
                }
                this.Cursor = curBackup;
            }
        }
        #endregion

        #region Events - draw item (ListBoxAlbums)

        /// <summary>
        /// Renders the item into a bitmap of the item's size, using a copy of the event args whose
        /// bounds start at 0,0. It then draws that bitmap unscaled at the item's real position, so
        /// the finished row reaches the screen in one draw. The bitmap and its Graphics are
        /// disposed after each paint.
        /// </summary>
        private void listBoxAlbums_DrawItem(object sender, DrawItemEventArgs e)
        {
            Rectangle bounds = e.Bounds;

            Bitmap it = new Bitmap(bounds.Width, e.Bounds.Height);
            Graphics g = Graphics.FromImage((Image)it);
            System.Windows.Forms.DrawItemEventArgs dieaTemp = new System.Windows.Forms.DrawItemEventArgs(g, e.Font,
                new Rectangle(0, 0, e.Bounds.Width, e.Bounds.Height), e.Index, e.State);

            Do_listBoxAlbums_DrawItem(g, dieaTemp);
            e.Graphics.DrawImageUnscaled((Image)it, e.Bounds.X, e.Bounds.Y);
            g.Dispose();
            it.Dispose();
        }

        /// <summary>
        /// Draws one album row in three stages: background, then artwork or a placeholder disc,
        /// then text. The text layout depends on GetAlbumHeight: 32 or less draws one line, 33 to
        /// 49 draws two lines, and 50 or more draws three. Index -1 (an empty list being painted)
        /// draws nothing. The outer catch swallows every error, so a failing row is left partly
        /// drawn.
        /// </summary>
        private void Do_listBoxAlbums_DrawItem(Graphics g, System.Windows.Forms.DrawItemEventArgs e)
        {
            if (e.Index == -1) return;

            try
            {
                Library.Album album = (Library.Album)this.listBoxAlbums.Items[e.Index];
                SolidBrush textBrush = new SolidBrush(MooseForm.Options.ColourPLFore);
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                string sType = album.ContentType;

                // The artwork square is inset 2 px left and 1 px top, with side equal to the item
                // height minus 2; a 40 px row gives a 38x38 square at (2,1).
                Rectangle rectImage = e.Bounds;
                rectImage.Y += 1;
                rectImage.X += 2;
                rectImage.Height -= 2;
                rectImage.Width = rectImage.Height;

                Color colText = MooseForm.Options.ColourPLFore;

                // Get image and decide on the style to use
                if (MooseForm.Options.m_sThumbnailCache == "")
                {
                    // No thumbnails - we don't care about the rendering - or images...
                    rectImage.Width = 0;
                    // Rows alternate background colours: even indexes use ColourPLBack1 and odd
                    // ones ColourPLBack2.
                    if (e.Index % 2 == 0)
                    {
                        textBrush.Color = MooseForm.Options.ColourPLBack1;
                    }
                    else
                    {
                        textBrush.Color = MooseForm.Options.ColourPLBack2;
                    }
                    g.FillRectangle(textBrush, e.Bounds);
                }
                else
                {
                    bool bDrawnImage = false;
                    // The returned image is disposed after drawing, so it is fetched again on
                    // every paint.
                    Image it = this.GetAlbumImage(album, false, false, false);
                    // The artwork colour is used for the background only when sorting by colour
                    // and a colour has been computed for the album; otherwise the usual
                    // alternating colours apply.
                    if (m_smAlbumSortMode == MooseOptions.SORT_MODE.COLOUR && !album.AlbumArtworkColour.IsEmpty)
                    {
                        // The colour is forced fully opaque for the background.
                        textBrush.Color = System.Drawing.Color.FromArgb(255, album.AlbumArtworkColour);
                        // Brightness is judged by the sum of R, G and B (0 to 765). Below 390
                        // counts as dark and switches to white text; for example (100,120,140)
                        // sums to 360 and gives white.
                        int iShade = album.AlbumArtworkColour.R + album.AlbumArtworkColour.G + album.AlbumArtworkColour.B;
                        if (iShade < 390) colText = System.Drawing.Color.White;
                    }
                    else
                    {
                        if (e.Index % 2 == 0)
                        {
                            textBrush.Color = MooseForm.Options.ColourPLBack1;
                        }
                        else
                        {
                            textBrush.Color = MooseForm.Options.ColourPLBack2;
                        }
                    }


                    g.FillRectangle(textBrush, e.Bounds);

                    if (it != null)
                    {
                        GraphicsUtils.ApplyRenderQuality(g, GraphicsUtils.RenderQualityCA);
                        g.DrawImage(it, rectImage);

                        bDrawnImage = true;
                        it.Dispose();
                        // Artwork is framed with a 1 px, partly transparent light-blue border.
                        Pen p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(180, System.Drawing.Color.LightBlue), 1);
                        g.DrawRectangle(p, rectImage);
                        p.Dispose();
                    }

                    if (!bDrawnImage)
                    {
                        SolidBrush br;
                        // The placeholder colour depends on the content type string. "F", "flac"
                        // and "flc" get a faint green, "M" and "mp3" a faint amber, and anything
                        // else a more opaque red.
                        if (sType == "F" || sType == "flac" || sType == "flc") br = new SolidBrush(Color.FromArgb(60, 116, 196, 131));
                        else if (sType == "M" || sType == "mp3") br = new SolidBrush(Color.FromArgb(60, 227, 189, 80));
                        else br = new SolidBrush(Color.FromArgb(140, 216, 78, 104));

                        Rectangle rect = new Rectangle(rectImage.Location, rectImage.Size);
                        // A negative inflate of a quarter of each side shrinks the disc to half
                        // size, centred. For a 38 px square, each side loses 9 px, leaving 20x20.
                        rect.Inflate(new Size(-(rectImage.Width / 4), -(rectImage.Height / 4)));
                        GraphicsUtils.ApplyRenderQuality(g, GraphicsUtils.RenderQualityCA);
                        g.FillEllipse(br, rect);

                        Pen p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(180, br.Color), 3);
                        g.DrawEllipse(p, rect);

                        p.Dispose();
                        br.Dispose();
                    }
                }

                // Text starts 2 px right of the image area; with no thumbnails the image width is
                // 0, so text starts at x = 4. The width comes from the control's client width, not
                // the item's width.
                Rectangle textRect = new Rectangle(rectImage.Right + 2, e.Bounds.Y + 1, this.ClientRectangle.Width - rectImage.Width - 4, e.Bounds.Height - 1);

                // Example: an album height of 40 makes this false and the next test true, so the
                // two-line layout is used.
                if (MooseForm.Options.GetAlbumHeight() <= 32)
                {
                    DrawItemTextSingleLine(g, e, textBrush, textRect, colText, album, sType);
                }
                else if (MooseForm.Options.GetAlbumHeight() < 50)
                {
                    DrawItemTextMultiLine(g, e, textBrush, textRect, colText, album, sType, true);
                }
                else
                {
                    DrawItemTextMultiLine(g, e, textBrush, textRect, colText, album, sType, false);
                }
                // The brush is disposed only when drawing reaches this point; the catch path skips
                // it.
                if (textBrush != null) textBrush.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the text colour, fills the selection background, and draws faint strips at the top
        /// and bottom. It then splits the text area into stacked bands: the album title (with disc
        /// number), the artist, and an info line from GetInfoText. When bTwoLine is set, artist and
        /// info share the second band and the third band is not drawn. The whole body is guarded by
        /// an empty catch.
        /// </summary>
        private void DrawItemTextMultiLine
        (
        Graphics g, 
        System.Windows.Forms.DrawItemEventArgs e, 
        SolidBrush textBrush, 
        Rectangle textRect, 
        Color colText,
        Library.Album album,
        string sType,
        bool bTwoLine
        )
        {
            try
            {

                textBrush.Color = colText;
                Color col = Color.FromArgb(40, MooseForm.Options.ColourPLBack1);

                // When selected, only the text area is refilled with the selection background, not
                // the artwork area; the brush then switches to the selection foreground colour.
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    textBrush.Color = MooseForm.Options.ColourPLBackSel1;
                    g.FillRectangle(textBrush, textRect);
                    textBrush.Color = MooseForm.Options.ColourPLForeSel;
                    col = Color.FromArgb(40, MooseForm.Options.ColourPLForeSel);
                }

                Color colFocus = textBrush.Color;
                // A 20-alpha black brush draws 2 px strips along the item's top and bottom edges;
                // the foreground colour is restored afterwards.
                textBrush.Color = System.Drawing.Color.FromArgb(20, System.Drawing.Color.Black);

                // Light boundary top...
                Rectangle rect = new Rectangle(textRect.Left, e.Bounds.Y, textRect.Width, 2);
                g.FillRectangle(textBrush, rect);
                // Light boundary bottom...
                rect = new Rectangle(textRect.Left, e.Bounds.Y + e.Bounds.Height, textRect.Width, 2);
                g.FillRectangle(textBrush, rect);

                textBrush.Color = colFocus;
                

                // Prepare text
                string topText = album.Name;
                // A positive Disc appends its number, e.g. Disc 2 gives "Name (Disc 2)"; 0 or
                // below leaves the title as is.
                if (album.Disc > 0) topText += " (Disc " + album.Disc + ")";

                string sArtist = album.Artist.Name;
                string info = GetInfoText(album, sType);

                textRect.Offset(4, 0);
                FontFamily f = null;
                // If creating the font family throws, the generic sans-serif family is used and
                // the event is logged.
                try
                {
                    f = new System.Drawing.FontFamily("Arial");
                }
                catch
                {
                    f = System.Drawing.FontFamily.GenericSansSerif;
                    MooseOptions.AddToLog("EXCEPTION: Verdana not a valid font - defaulting to GenericSansSerif");
                }
                // The title font grows with album height: below 20 gives 8 pt, below 32 gives
                // 9.75, below 64 gives 10, below 90 gives 12, below 110 gives 14, and 110 or more
                // gives 16.
                float fsFontSizeAlbum = 16;
                if (MooseForm.Options.GetAlbumHeight() < 20) fsFontSizeAlbum = 8;
                else if (MooseForm.Options.GetAlbumHeight() < 32) fsFontSizeAlbum = 9.75F;
                else if (MooseForm.Options.GetAlbumHeight() < 64) fsFontSizeAlbum = 10;
                else if (MooseForm.Options.GetAlbumHeight() < 90) fsFontSizeAlbum = 12f;
                else if (MooseForm.Options.GetAlbumHeight() < 110) fsFontSizeAlbum = 14f;
                // The artist font is the title size truncated minus 2; 9.75 gives 7 and 12 gives
                // 10.
                int iFontSize = (int)fsFontSizeAlbum - 2;

                int iFontSizeInfo = 10;
                // The info line uses 7 pt below an album height of 64 and 10 pt otherwise.
                if (MooseForm.Options.GetAlbumHeight() < 64) iFontSizeInfo = 7;

                StringFormat sfSecondary =new System.Drawing.StringFormat();
                sfSecondary.LineAlignment = StringAlignment.Far;
                sfSecondary.Alignment = StringAlignment.Near;

                // By default, three quarters of the height is shared equally by the first two
                // bands and the remainder goes to the third. With a text height of 80, iMargin is
                // 60, giving bands of 30, 30 and 20.
                int iMargin = (textRect.Height/4) * 3;

                int iHeight1 = iMargin / 2;
                int iHeight2 = iMargin / 2;
                int iHeight3 = textRect.Height - iMargin;

                // In the two-line layout, the first two bands each take half the height.
                if (bTwoLine)
                {
                    iHeight1 = textRect.Height / 2;
                    iHeight2 = textRect.Height / 2;
                }
                else if (MooseForm.Options.GetAlbumHeight() >= 85)
                {
                    // At album height 85 or more, the split is 40/30/30 in whole tenths; a height
                    // of 100 gives 40, 30 and 30. The title also grows by 2 pt and is vertically
                    // centred. This applies only to the three-line call, because two-line is
                    // requested only below 50.
                    iHeight1 = (textRect.Height / 10) * 4; // 4 (40%);
                    iHeight2 = (textRect.Height / 10) * 3; // 3 (30%);
                    iHeight3 = (textRect.Height / 10) * 3; // 3 (30%);
                    fsFontSizeAlbum += 2;
                    sfSecondary.LineAlignment = StringAlignment.Center;

                }


                Rectangle textRect1 = new Rectangle(textRect.Left, textRect.Top, textRect.Width, iHeight1);
                Rectangle textRect2 = new Rectangle(textRect.Left, textRect.Top + iHeight1, textRect.Width, iHeight2);
                Rectangle textRect3 = new Rectangle(textRect.Left, textRect.Top + iHeight1 + iHeight2, textRect.Width, iHeight3);

                // A negative vertical inflate trims both the top and bottom of each band. At
                // height 64 or more the bands lose 4, 4 and 2 px; at 80 or more both blocks apply,
                // giving 8, 8 and 4.
                if (MooseForm.Options.GetAlbumHeight() >= 64)
                {
                    textRect1.Inflate(new System.Drawing.Size(0, -2));
                    textRect2.Inflate(new System.Drawing.Size(0, -2));
                    textRect3.Inflate(new System.Drawing.Size(0, -1));
                }
                if (MooseForm.Options.GetAlbumHeight() >= 80)
                {

                    textRect1.Inflate(new System.Drawing.Size(0, -2));
                    textRect2.Inflate(new System.Drawing.Size(0, -2));
                    textRect3.Inflate(new System.Drawing.Size(0, -1));
                }

                FontStyle fsArtistInfo = FontStyle.Bold;
                if (MooseForm.Options.GetAlbumHeight() < 64) fsArtistInfo = FontStyle.Regular;

                Font font = new Font(f, fsFontSizeAlbum, fsArtistInfo, GraphicsUnit.Point, ((byte)(0)));
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                // The title sits at the bottom of its band (Far), or in the centre at height 85 or
                // more; every later line is top-aligned.
                g.DrawString(topText, font, textBrush, textRect1, sfSecondary);
                font.Dispose();

                sfSecondary.LineAlignment = StringAlignment.Near;
                Font fontInfo = new Font(f, (float)iFontSize, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                if (bTwoLine)
                {
                    // Two-line layout example: "Artist - 12 tracks, mp3, 2001".
                    g.DrawString(sArtist + " - " + info, fontInfo, textBrush, textRect2, sfSecondary);
                }
                else
                {
                    g.DrawString(sArtist, fontInfo, textBrush, textRect2, sfSecondary);
                    sfSecondary.LineAlignment = StringAlignment.Near;

                    Font fontInfo1 = new Font(f, (float)iFontSizeInfo, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                    // The info line in the third band uses the smaller iFontSizeInfo font.
                    g.DrawString(info, fontInfo1, textBrush, textRect3, sfSecondary);
                    fontInfo1.Dispose();
                }
                fontInfo.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Looks up each genre id through Library.GetGenre, honouring the SimplifyGenres option,
        /// and joins the names with ", ". An empty id list gives "", and repeated ids are not
        /// removed here.
        /// </summary>
        private string GetListOfGenres(Library.Album album)
        {
            List<int> lstGenres = album.GetGenres();
            string genre = "";

            foreach (int iOneGenre in lstGenres)
            {
                string s = this.Library.GetGenre(iOneGenre, MooseForm.Options.SimplifyGenres);
                if (genre.Length > 0) genre += ", " + s;
                else genre = s;
            }
            return genre;
        }

        /// <summary>
        /// Uses the singular only for exactly one song, so 0 gives "0 tracks" and 1 gives "1
        /// track".
        /// </summary>
        private string GetTrackCountText(Library.Album album)
        {
            int iSongs = album.ListSongs.Count;

            string sTracks = "1 track";
            if (iSongs != 1)
            {
                sTracks = iSongs.ToString() + " tracks";
            }
            return sTracks;
        }

        /// <summary>
        /// Joins four parts with ", ", skipping separators around most empty parts. Trace: ("12
        /// tracks", "mp3", "", "Rock") becomes "12 tracks, " then "12 tracks, mp3, " then "12
        /// tracks, mp3, Rock".
        /// </summary>
        private string CombineStrings(string s1, string s2, string s3, string s4)
        {
            string result = s1;

            if (result != "") result += ", ";
            result += s2;
            if (s2 != "") 
            {
                if (s3 != "" || s4 != "") result += ", "; 
            }
            result += s3;
            if (s3 != "" && s4 != "") result += ", ";
            result += s4;

            return result;
        }

        /// <summary>
        /// Builds the info line with the field that matches the current album sort mode placed
        /// first. A year of 0 or below becomes an empty part, which CombineStrings skips.
        /// </summary>
        private string GetInfoText(Library.Album album, string sType)
        {
            string sYear = "";
            if (album.Year > 0)
            {
                sYear = album.Year.ToString();
            }

            string sTracks = GetTrackCountText(album);
            string sGenre = GetListOfGenres(album);            
            string value = "";

            switch (m_smAlbumSortMode)
            {
                case MooseOptions.SORT_MODE.TRACKS: 
                    value = CombineStrings(sTracks, sType, sYear, sGenre);
                    break;
                case MooseOptions.SORT_MODE.GENRE: 
                    value = CombineStrings(sGenre, sType, sTracks, sYear);
                    break;
                case MooseOptions.SORT_MODE.YEAR: 
                    value = CombineStrings(sYear, sType, sTracks, sGenre); 
                    break;
                case MooseOptions.SORT_MODE.RANDOM:
                    // In random sort mode, Next(4) picks one of four orders on every paint, so the
                    // info text can change each time a row is redrawn.
                    int x = m_rnd.Next(4);
                    switch(x)
                    {
                        case 0: value = CombineStrings(sTracks, sType, sYear, sGenre); break;
                        case 1: value = CombineStrings(sGenre, sType, sTracks, sYear); break;
                        case 2: value = CombineStrings(sYear, sType, sTracks, sGenre); break;
                        case 3: value = CombineStrings(sType, sYear, sGenre, sTracks); break;
                        default: value = CombineStrings(sType, sTracks, sYear, sGenre); break;
                    }
                    break;

                // ALL REST
                default: value = CombineStrings(sType, sTracks, sYear, sGenre); break;
            }
            return value;
        }

        /// <summary>
        /// Draws the title at the left, then fixed-width columns counted back from the item's right
        /// edge: content type, track count, genre and year. Each column is drawn only when the item
        /// is wide enough beyond the measured title width, and each has a 1 px separator on its
        /// left.
        /// </summary>
        private void DrawItemTextSingleLine
        (
        Graphics g,
        System.Windows.Forms.DrawItemEventArgs e, 
        SolidBrush textBrush, 
        Rectangle textRect, 
        Color colText, 
        Library.Album album,
        string sType
        )
        {
            try
            {
                textBrush.Color = colText;
                // col is the separator colour: 40-alpha cornflower blue, or 40-alpha white when
                // selected. Selection here uses fixed colours rather than the option colours used
                // by the multi-line layout.
                Color col = Color.FromArgb(40, Color.CornflowerBlue);

                // Fill background differently, if selected
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    textBrush.Color = Color.FromArgb(255, Color.CornflowerBlue);
                    g.FillRectangle(textBrush, textRect);
                    textBrush.Color = Color.White;
                    col = Color.FromArgb(40, Color.White);
                }


                // Prepare text
                string topText = album.Name;
                if (album.Disc > 0) topText += " (Disc " + album.Disc + ")";


                StringFormat sf = new StringFormat();
                sf.LineAlignment = StringAlignment.Center;
                sf.Alignment = StringAlignment.Near;

                textRect.Offset(4, 0);
                FontFamily f = null;
                try
                {
                    f = new System.Drawing.FontFamily("Arial");
                }
                catch
                {
                    f = System.Drawing.FontFamily.GenericSansSerif;
                    MooseOptions.AddToLog("EXCEPTION: Verdana not a valid font - defaulting to GenericSansSerif");
                }

                // Same size steps as the multi-line layout, but with no 16 pt step: 100 or more
                // stays at 14 pt.
                float fsFontSizeAlbum = 14;
                if (MooseForm.Options.GetAlbumHeight() < 20) fsFontSizeAlbum = 8;
                else if (MooseForm.Options.GetAlbumHeight() < 32) fsFontSizeAlbum = 9.75F;
                else if (MooseForm.Options.GetAlbumHeight() < 64) fsFontSizeAlbum = 10;
                else if (MooseForm.Options.GetAlbumHeight() < 100) fsFontSizeAlbum =12f;

                FontStyle fsArtistInfo = FontStyle.Bold;
                if (MooseForm.Options.GetAlbumHeight() < 64) fsArtistInfo = FontStyle.Regular;

                Font font = new Font(f, fsFontSizeAlbum, fsArtistInfo, GraphicsUnit.Point, ((byte)(0)));
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
                g.DrawString(topText, font, textBrush, textRect, sf);
                SizeF sizef = g.MeasureString(topText, font);
                font.Dispose();
                f.Dispose();
                // sizef.Width now holds the title's right edge. Example: a 200 px title with Left
                // 38 gives 238, so the year column needs an item wider than 488 px.
                sizef.Width += textRect.Left;

                // bShowExtended is always true here, so iSpaceRequired is always 250.
                bool bShowExtended = true;
                int iSpaceRequired = 150;
                if (bShowExtended) iSpaceRequired = 250;


                if (e.Bounds.Width > sizef.Width + iSpaceRequired
                    && album.Year > 0)
                {
                    // The year column starts 234 px from the right edge, with its separator at
                    // 240; it is skipped when Year is 0 or below.
                    textRect = new Rectangle(e.Bounds.X + e.Bounds.Width - (iSpaceRequired - 16), e.Bounds.Y + 1, iSpaceRequired - 16 - 100, e.Bounds.Height - 2);
                    sf.Alignment = StringAlignment.Near;
                    string sYear = album.Year.ToString();
                    g.DrawString(sYear, e.Font, textBrush, textRect, sf);

                    textRect = new Rectangle(e.Bounds.X + e.Bounds.Width - (iSpaceRequired - 10), e.Bounds.Y + 2, 1, e.Bounds.Height - 3);
                    Color col2 = textBrush.Color;
                    textBrush.Color = col;
                    g.FillRectangle(textBrush, textRect);
                    textBrush.Color = col2;
                }

                if (bShowExtended)
                {
                    // The genre column needs 210 px beyond the title and a non-null Library; it
                    // spans from 194 to 100 px from the right, with its separator at 200.
                    if (e.Bounds.Width > sizef.Width + (iSpaceRequired-40) && this.Library != null)
                    {
                        string genre = GetListOfGenres(album);
                        if (genre.Length > -1)
                        {
                            textRect = new Rectangle(e.Bounds.X + e.Bounds.Width - 194, e.Bounds.Y + 1, 94, e.Bounds.Height - 2);
                            sf.Alignment = StringAlignment.Near;
                            g.DrawString(genre, e.Font, textBrush, textRect, sf);

                            textRect = new Rectangle(e.Bounds.X + e.Bounds.Width - 200, e.Bounds.Y + 2, 1, e.Bounds.Height - 3);
                            Color col2 = textBrush.Color;
                            textBrush.Color = col;
                            g.FillRectangle(textBrush, textRect);
                            textBrush.Color = col2;
                        }
                    }
                }

                // The track count needs 110 px beyond the title and occupies 94 to 38 px from the
                // right, with its separator at 100.
                if (e.Bounds.Width > sizef.Width + 110)
                {
                    textRect = new Rectangle(e.Bounds.X + e.Bounds.Width - 94, e.Bounds.Y + 1, 56, e.Bounds.Height - 2);
                    sf.Alignment = StringAlignment.Near;

                    string sTracks = GetTrackCountText(album);
                    g.DrawString(sTracks, e.Font, textBrush, textRect, sf);

                    textRect = new Rectangle(e.Bounds.X + e.Bounds.Width - 100, e.Bounds.Y + 2, 1, e.Bounds.Height - 3);
                    Color col2 = textBrush.Color;
                    textBrush.Color = col;
                    g.FillRectangle(textBrush, textRect);
                    textBrush.Color = col2;
                }

                // The content type takes the last 32 px, with its separator at 38; it needs only
                // 50 px beyond the title, so it is the last column to disappear as the list
                // narrows.
                if (e.Bounds.Width > sizef.Width + 50)
                {
                    textRect = new Rectangle(e.Bounds.X + e.Bounds.Width - 32, e.Bounds.Y + 1, 32, e.Bounds.Height - 2);
                    sf.Alignment = StringAlignment.Near;

                    g.DrawString(sType, e.Font, textBrush, textRect, sf);

                    textRect = new Rectangle(e.Bounds.X + e.Bounds.Width - 38, e.Bounds.Y + 2, 1, e.Bounds.Height - 3);
                    textBrush.Color = col;
                    g.FillRectangle(textBrush, textRect);
                }

            }
            catch
            {
            }
        }

        #endregion

        #region Events - Context menu

        /// <summary>
        /// Context-menu commands call DoPlay with a fixed mode, without the party-mode or Ctrl
        /// handling used for double-clicks.
        /// </summary>
        private void contextPlay_Click(object sender, System.EventArgs e)
        {
            DoPlay(QueueMode.Play);
        }
        private void contextAdd_Click(object sender, System.EventArgs e)
        {
            DoPlay(QueueMode.Add);
        }
        private void contextInsert_Click(object sender, System.EventArgs e)
        {
            DoPlay(QueueMode.Insert);
        }

        #endregion

        #region My helpers

        /// <summary>
        /// Euclidean distance; the deltas are cast to double before squaring, so large values do
        /// not overflow int. Example: (0,0) to (3,4) gives 5.
        /// </summary>
        private double Distance(Point p1, Point p2)
        {
            int deltax = Math.Abs(p1.X - p2.X),
                deltay = Math.Abs(p1.Y - p2.Y);
            return(Math.Sqrt((double)deltax * deltax + (double)deltay * deltay));
        }

        /// <summary>
        /// Specify whether or not to draw drag image inside the ImageList.
        /// 
        /// Note: drag image should be loaded into ImageList for the drag to
        /// work even if this is set to false, default value is false
        /// </summary>
        public bool DrawDragImage
        {
            // Only stores the flag; DoDrawDragImage also checks that an image list is assigned.
            get { return (drawDragImage); }
            set { drawDragImage = value; }
        }

        bool DoDrawDragImage
        {
            // True only when drawing is enabled and an ImageList is set, so callers can draw
            // without a further null check.
            get { return (drawDragImage && ImageList != null); }
        }

        /// <summary>
        /// ImageList associated with the control. Drag drop will show the 
        /// cursor as an image in the image list
        /// </summary>
        public ImageList ImageList
        {
            // Reads and writes the image list held by imageListDrag; the control keeps no separate
            // copy.
            get { return (imageListDrag.Imagelist); }
            set { imageListDrag.Imagelist = value; }
        }

        #endregion

        #endregion
    }

}
