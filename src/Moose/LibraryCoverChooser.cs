/*
 * Shows a page of the library's albums as animated cover "particles" and lets the user filter,
 * sort, page through and play them. PopulateAlbumList filters the library through IncludeAlbum
 * into m_AlbumList and orders it with SortAlbumList. DoLayout then sizes a grid with
 * DoLayoutCalcs, turns the slice starting at m_nStartOffset into particles with
 * CreateParticles_Albums_Paged and, in layout mode, gives each one its grid slot with
 * DoLayoutGrid. Each timer1 tick runs doPhysics, which eases particles toward their slots or
 * pushes them apart, flies the previous page's particles off screen and hit-tests the mouse now
 * and then; LookForCoverart then loads a few covers. Nothing is laid out until Shown(true) sets
 * m_bShown, and option setters write MooseForm.Options through SaveSettings except while
 * LoadSettings holds m_bLoadingSettings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Moose
{
    public partial class LibraryCoverChooser : UserControl
    {
        //*****************************************************************
        #region Members

        public enum EnumCoverLayoutScheme
        {
            /// <summary>
            /// ColumnsThenRows goes with the vertical scrollbar: DoLayoutGrid fills a row left to
            /// right before stepping down. RowsThenColumns goes with the horizontal scrollbar: it
            /// fills a column top to bottom before stepping right. The ScrollbarMode setter is the
            /// only code shown that switches between them.
            /// </summary>
            ColumnsThenRows,
            RowsThenColumns
        }

        /// <summary>
        /// Filter applied by IncludeAlbum_ColourMatch to each album's single artwork colour. All
        /// keeps every album. Artwork keeps albums with a non-empty colour. Rainbow keeps
        /// saturation above 0.5. Hue keeps hues within 10 degrees of ColHueMatch. BrightnessMax and
        /// BrightnessMin keep colours at most or at least as bright as ColHueMatch.
        /// </summary>
        public enum EnumCoverColourMode
        {
            All,
            Artwork,
            Rainbow,
            Hue,
            BrightnessMax,
            BrightnessMin,
        }

        /// <summary>
        /// Chooses which scrollbar is shown and, through the ScrollbarMode setter, which layout
        /// scheme fills the grid; None hides both bars and shows the previous and next buttons
        /// instead.
        /// </summary>
        public enum EnumCoverScrollbars
        {
            Horizontal,
            Vertical,
            None,
        }

        /// <summary>
        /// The last paging or scrolling direction. CreateParticles_Albums_Paged reads it to decide
        /// which edge new particles enter from and which edge outgoing particles fly toward.
        /// </summary>
        public enum EnumScrollDirection
        {
            Left,
            Right,
            Up,
            Down,
            None,
        }

        /// <summary>
        /// Text limits the album list to albums whose name or artist name contains SearchText,
        /// ignoring case; All applies no text filter.
        /// </summary>
        public enum EnumCoverSearchMode
        {
            All,
            Text,
        }
        #endregion
        //*****************************************************************
        #region static Members

        static public double damping = 0.9;
        /// <summary>
        /// kRadiusFactor and the values below are static, so every instance of this control shares
        /// them.
        /// </summary>
        static public double kRadiusFactor = 0.7;
        /// <summary>
        /// Scales both the neighbour repulsion and the border push in doPhysics_NoneLayoutMode.
        /// Each frame a velocity is first multiplied by damping (0.9), so with no new force a speed
        /// of 10 becomes 9, then 8.1, then 7.29.
        /// </summary>
        static public double kSpeed = 6;
        /// <summary>
        /// A neighbour only pushes a particle when it lies within that particle's radiusX times
        /// this factor horizontally and its radiusY times this factor vertically.
        /// </summary>
        static public double minDistFactor = 1.0;

        /// <summary>
        /// Page capacity handed to CreateParticles_Albums_Paged; DestroyParticles resets it to
        /// zero, and VisibleParticleCount falls back to it when no particle list exists.
        /// </summary>
        static public int m_nParticles   = 0;
        /// <summary>
        /// width and height are recomputed from the background rectangle in PrepareAlbumList and
        /// trackBar1_ValueChanged (12 pixels less) and in draw (largest particle radius plus one
        /// less).
        /// </summary>
        static public int width          = 10;
        static public int height         = 10;
        /// <summary>
        /// Top of the background rectangle in client coordinates, refreshed whenever width and
        /// height are.
        /// </summary>
        static public int m_top          = 0;
        /// <summary>
        /// Size the hilighted particle grows toward in free, moving mode: doPhysics_MouseCode adds
        /// a tenth of the remaining gap on each pass it runs.
        /// </summary>
        static public int nLargestAllowedRadius = 200;
        /// <summary>
        /// Side length in pixels of one grid cell, set by DoLayoutCalcs; it is used as both width
        /// and height of a cell, for hit-testing grid slots and as the resting size of particles.
        /// </summary>
        static public int m_nLayoutRadius = 0;

        /// <summary>
        /// Backing field for DisplayModeRotate; static, so it is shared by every instance.
        /// </summary>
        static private bool m_bDisplayModeRotate = false;
        /// <summary>
        /// Font cache filled by GetFont, keyed by family, size and style, so repeated requests
        /// return the same Font instance.
        /// </summary>
        static private Hashtable m_Fonts = new Hashtable();
        #endregion
        //*****************************************************************
        #region Instance Members

        public    int                  nHilightedIndex               = -1;
        /// <summary>
        /// Index of the particle that was last deselected; draw paints it after ordinary particles
        /// and before the hilighted one, so a cover that is shrinking back stays above its
        /// neighbours.
        /// </summary>
        public    int                  nPreviousHilightedIndex       = -1;
        /// <summary>
        /// Index taken from nHilightedIndex when a context menu opens, so the menu actions act on
        /// the album that was under the mouse even if the hilight moves while the menu is open.
        /// </summary>
        public    int                  nContextMenuItemIndex         = -1;

        /// <summary>
        /// Set only by the ScrollbarMode setter: Horizontal selects RowsThenColumns and Vertical
        /// selects ColumnsThenRows.
        /// </summary>
        private   EnumCoverLayoutScheme m_eLayoutScheme               = EnumCoverLayoutScheme.RowsThenColumns;

        private   bool                 m_bLayoutMode                  = true;              // whether to layout the particles in an organised grid pattern
        /// <summary>
        /// doPhysics counts this down once per tick and runs doPhysics_MouseCode when it reaches
        /// zero, then reloads it from doPhysics_MouseCodeCounterCount (50). A mouse move resets it
        /// to 0, so hit-testing runs on the very next tick after any movement.
        /// </summary>
        private   int                  doPhysics_MouseCodeCounter     = 0;
        private   int                  doPhysics_MouseCodeCounterCount= 50;

        /// <summary>
        /// Last mouse position in client coordinates; set to (0,0) when the mouse leaves the
        /// control or enters the tool strip.
        /// </summary>
        private   Point                m_LastMouseMovePos             = new Point(0,0);
        /// <summary>
        /// When true, particles ease toward their targets over many ticks; when false, positions
        /// and sizes are assigned directly.
        /// </summary>
        private   bool                 m_bDisplayModeMoving           = true;
        /// <summary>
        /// Upper limit of trackBar1, and so the most covers the user can ask for.
        /// </summary>
        private   int                  m_nMaxCovers                   = 500;
        /// <summary>
        /// Value of trackBar1: the number of cells DoLayoutCalcs must fit into the background
        /// rectangle at least.
        /// </summary>
        private   int                  m_nMinLayoutCovers             = 64;

        private   string               m_sSearchText                  = "";
        private   EnumCoverColourMode      m_eColourMode                  = EnumCoverColourMode.All;

        private   Color                m_colHueMatch                  = Color.Blue;
        /// <summary>
        /// Cells in the current grid (across times down); the horizontal scroll handler uses it to
        /// stop snapping near the end of the list.
        /// </summary>
        private   int                  m_nLayoutCount                 = 30;
        /// <summary>
        /// Point where a left press on a hilighted album happened; the drag starts on the first
        /// move away from it with the left button held.
        /// </summary>
        private   Point                m_PossibleDragStart            = new Point(0,0);

        private   bool                 m_bToolStripAlpha              = true;
        /// <summary>
        /// Characters chosen on the alpha strip; when it is non-empty and the strip is shown,
        /// IncludeAlbum_TextMatch keeps only albums or artists whose first character is among them.
        /// </summary>
        private   string               m_sAlpha                       = "";
        private EnumAlphaStripMode     m_eAlphaMode                   = EnumAlphaStripMode.Artist;

        private EnumCoverSearchMode    m_eSearchMode                  = EnumCoverSearchMode.All;

        /// <summary>
        /// Whether we are currently loading the library
        /// </summary>
        private bool                   m_bLibraryLoading              = false;

        /// <summary>
        /// Whether we have received a shown event
        /// </summary>
        private bool                   m_bShown                       = false;

        /// <summary>
        /// Whether we are currently loading settings
        /// </summary>
        private bool                   m_bLoadingSettings             = true;

        /// <summary>
        /// How particles are drawn (artwork, circles, rectangles or text); passed to each
        /// particle's draw and LookForCoverart.
        /// </summary>
        private   EnumCoverDisplayMode     m_eDisplayMode;


        /// <summary>
        /// Names of the selected genres; empty means no genre filter. SaveSettings only stores a
        /// single selected genre.
        /// </summary>
        private ArrayList              m_lstSelectedGenres            = new ArrayList();

        /// <summary>
        /// Particles for the current page, in album list order; nHilightedIndex,
        /// nPreviousHilightedIndex and nContextMenuItemIndex index into this list. It is null after
        /// DestroyParticles, and entries are checked for null throughout.
        /// </summary>
        private   List<LibraryCoverChooserParticle> m_lstParticles;

        /// <summary>
        /// Particles of the previous page that are flying off screen; doPhysics moves them and
        /// disposes them once they arrive.
        /// </summary>
        private   List<LibraryCoverChooserParticle> m_lstParticlesVanishing;

        /// <summary>
        /// Filtered, sorted albums; m_nStartOffset indexes into it, and each page is the slice that
        /// starts there.
        /// </summary>
        private   ArrayList m_AlbumList                                    = null;
        /// <summary>
        /// When set, the next doPhysics_MouseCode pass treats the hilighted item as not under the
        /// mouse, and then clears the flag.
        /// </summary>
        private   bool                 bClickedSomewhereElse          = false;
        private   bool                 bLeftMouseDown                 = false;
        /// <summary>
        /// Created on first use in PopulateAlbumList and reseeded by the random sort button;
        /// SortAlbumList and the free-mode exit targets draw from it.
        /// </summary>
        public    Random               m_rnd                          = null;

        /// <summary>
        /// Left and top margins that centre the grid inside the background rectangle.
        /// </summary>
        private   int                  m_nMarginX                     = 0;
        private   int                  m_nMarginY                     = 0;

        private   EnumCoverScrollbars  m_eScrollbars                 = EnumCoverScrollbars.Horizontal;

        private   bool                 m_bPossibleDrag                = false;
        private   bool                 m_bDoingADragDrop              = false;

        /// <summary>
        /// Index into m_AlbumList of the first album on the page; paging, wheel and scrollbar
        /// handlers clamp it so that it is never negative.
        /// </summary>
        private   int                  m_nStartOffset                 = 0;
        public    int                  m_nLayoutDown                  = 0;
        public    int                  m_nLayoutAcross                = 0;
        public    int                  m_nAlbumsDisplayed             = 0;
        /// <summary>
        /// Page capacity from DoLayoutCalcs. Paging steps by it, and the paging code keeps the last
        /// page full by pulling the offset back to Count minus this value.
        /// </summary>
        public    int                  m_nAlbumsThatWecouldDisplay    = 0;

        private   EnumScrollDirection  m_LastScrollDirection          = EnumScrollDirection.None;
        
        /// <summary>
        /// Remembers the SimplifyGenres option used when the genre menu was last built, so the menu
        /// is rebuilt when that option changes.
        /// </summary>
        private bool                   m_bLastGenreMenuBuiltWithSimplify = false;

        /// <summary>
        /// How many covers LookForCoverart may load in one tick; it doubles whenever a tick reaches
        /// the quota and drops back to 1 after a pass that does not.
        /// </summary>
        private   int                  m_nMaxThreadsPerForEach        = 1;

        private   bool                 m_bPartyMode                   = false;
        private bool                   m_bTouchScreenMode             = false;

        private bool                   bTabAlbumsReverseSort          = false;
        
        private   MooseOptions.SORT_MODE    m_smSortMode                   = MooseOptions.SORT_MODE.NAME;
        /// <summary>
        /// Left presses on the current hilight; the second press opens the context menu.
        /// doPhysics_HilightItem and DeselectSelected reset it.
        /// </summary>
        public    int m_nMouseDownCountForHilightedItem                = 0;

        private bool m_bReverseSort                                    = false;
        
        private   ServerInfo m_ServerInfo                              = null;
        #endregion
        //*****************************************************************
        #region Events
        public event DelegateLoadLibrary          LoadLibrary;
        /// <summary>
        /// Raised to play, add or insert an album; the host supplies the handler. LoadLibrary takes
        /// a progress handler, GetAlbumImage returns cover images and SetStatusText receives (text,
        /// label, flag) triples.
        /// </summary>
        public event DelegatePlayLibraryItem      PlayLibraryItem;
        public event DelegateQueueCLICommand      QueueCLICommand;
        public event DelegateGetAlbumImage        GetAlbumImage;
        public event DelegateSetStatusText        SetStatusText;
        public event DelegateAddToFavourites      AddToFavourites;
        #endregion
        //*****************************************************************
        public LibraryCoverChooser()
        {
            // Set before InitializeComponent so that any property setter that runs before
            // LoadSettings skips SaveSettings and cannot overwrite the stored options;
            // LoadSettings clears it.
            m_bLoadingSettings = true;
            InitializeComponent();
            // Subscribes to a static event on MooseForm; FormClosing removes the handler again.
            MooseForm.LoadLibraryCompleted += new LoadLibraryCompletedEventHandler(LoadLibraryCompleted);
        }
        //*****************************************************************
        #region Properties

        public EnumCoverScrollbars ScrollbarMode
        {
            get
            {
                return m_eScrollbars;
            }
            set
            {
                // Besides storing the mode, the setter switches the layout scheme and which
                // scrollbar or paging buttons are shown, then saves the setting.
                m_eScrollbars = value;

                switch (m_eScrollbars)
                {
                    case EnumCoverScrollbars.Horizontal:
                        m_eLayoutScheme = EnumCoverLayoutScheme.RowsThenColumns;
                        vScrollBar.Visible        = false;
                        hScrollBar.Visible        = true;
                        toolStripButtonPrevious.Visible = false;
                        toolStripButtonNext.Visible     = false;
                        // Puts the newly shown scrollbar at the current page offset so the thumb
                        // matches what is on screen.
                        hScrollBar.Value          = m_nStartOffset;
                        break;

                    case EnumCoverScrollbars.Vertical:
                        m_eLayoutScheme = EnumCoverLayoutScheme.ColumnsThenRows;
                        vScrollBar.Visible        = true;
                        hScrollBar.Visible        = false;
                        toolStripButtonPrevious.Visible = false;
                        toolStripButtonNext.Visible     = false;
                        vScrollBar.Value          = m_nStartOffset;
                        break;

                    // The layout scheme is left as it was; only the previous and next buttons are
                    // shown.
                    case EnumCoverScrollbars.None:
                        vScrollBar.Visible        = false;
                        hScrollBar.Visible        = false;
                        toolStripButtonPrevious.Visible = true;
                        toolStripButtonNext.Visible     = true;
                        break;
                }

                SaveSettings();
            }
        }

        public bool LayoutMode
        {
            get
            {
                return m_bLayoutMode;
            }
            set
            {
                m_bLayoutMode = value;
                SaveSettings();
            }
        }

        public Moose.Library Library
        {
            // Returns the shared library once it exists. If it is missing and no load is in
            // progress, it asks the host to load it through LoadLibrary and sets
            // m_bLibraryLoading. While that flag is set, later calls return null without starting
            // another load.
            get
            {
                if (MooseForm.Library != null)
                    return MooseForm.Library;

                if (m_bLibraryLoading)
                    return null;

                if (LoadLibrary != null)
                {
                    SetStatusText.Invoke("Loading...", "", false);
                    LoadLibrary.Invoke(new System.ComponentModel.ProgressChangedEventHandler(this.LoadLibraryProgressChanged));
                    
                    // Cleared again in LoadLibraryCompleted.
                    m_bLibraryLoading = true;
                }
                
                return MooseForm.Library;
            }
        }

        /// <summary>
        /// Passed to the host's loader; reports each progress value as, for example, "Loading:
        /// 40%".
        /// </summary>
        private void LoadLibraryProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            string sProgress = "Loading: " + e.ProgressPercentage + "%";
            SetStatusText.Invoke(sProgress, "", false);
        }

        private void LoadLibraryCompleted()
        {
            // Raised through a static event on an unknown thread, so the work is marshalled onto
            // the UI thread with Invoke; exceptions, such as a handle that is already gone, are
            // swallowed.
            try
            {
                m_bLibraryLoading = false;
                if (!this.IsDisposed)
                    this.Invoke(new MethodInvoker(LoadLibraryCompletedInvoked));
            }
            catch
            {
            }
        }
        
        private void LoadLibraryCompletedInvoked()
        {
            // If the control is not shown yet, nothing happens here; Shown(true) later builds the
            // list itself.
            if (m_bShown)
            {
                SetStatusText.Invoke("Populating...", "", false);
                
                // Starts again at the first page, rebuilds the list now that the library exists
                // and lays it out.
                m_nStartOffset = 0;
                DoRepopulate();
                DoLayout();
                
                // Shown(true) leaves the timer off while loading, so it is started here once there
                // is something to animate.
                timer1.Enabled = true;
            }
        }
        
        /// <summary>
        /// Toggles eased animation against direct placement; stored in the options.
        /// </summary>
        public bool DisplayModeMoving
        {
            get
            {
                return m_bDisplayModeMoving;
            }
            set
            {
                m_bDisplayModeMoving = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Setting the mode does not rebuild the list; the menu handlers call DoRepopulate and
        /// DoLayout afterwards.
        /// </summary>
        public EnumCoverColourMode ColourMode
        {
            get
            {
                return m_eColourMode;
            }
            set
            {
                m_eColourMode = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Not persisted, unlike most other options.
        /// </summary>
        public EnumCoverSearchMode SearchMode
        {
            get
            {
                return m_eSearchMode;
            }
            set
            {
                m_eSearchMode = value;
            }
        }

        /// <summary>
        /// Also becomes trackBar1's maximum, and the track bar value is lowered if it now exceeds
        /// it.
        /// </summary>
        public int MaxCovers
        {
            get
            {
                return m_nMaxCovers;
            }
            set
            {
                m_nMaxCovers = value;
                trackBar1.Maximum = m_nMaxCovers;
                if (trackBar1.Value > m_nMaxCovers)     // Mono's TrackBar keeps a Value above its new Maximum
                    trackBar1.Value = m_nMaxCovers;
                
                SaveSettings();
            }
        }
        
        /// <summary>
        /// Read by DoLayoutCalcs; the setter does not save, because trackBar1_ValueChanged calls
        /// SaveSettings itself.
        /// </summary>
        public int MinLayoutCovers
        {
            get
            {
                return m_nMinLayoutCovers;
            }
            set
            {
                m_nMinLayoutCovers = value;
            }
        }


        /// <summary>
        /// Not persisted; menuToolSearchEdit2_LostFocus sets it from the edit box.
        /// </summary>
        public string SearchText
        {
            get
            {
                return m_sSearchText;
            }
            set
            {
                m_sSearchText = value;
            }
        }

        /// <summary>
        /// Reference colour for the Hue and Brightness filters, and the back colour of the Hue menu
        /// entry.
        /// </summary>
        public Color ColHueMatch
        {
            get
            {
                return m_colHueMatch;
            }
            set
            {
                m_colHueMatch = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Stored in the options as an int.
        /// </summary>
        public EnumCoverDisplayMode DisplayMode
        {
            get
            {
                return m_eDisplayMode;
            }
            set
            {
                m_eDisplayMode = value;
                SaveSettings();
            }
        }
        
        /// <summary>
        /// Static, so it applies to every instance.
        /// </summary>
        static public bool DisplayModeRotate
        {
            get
            {
                return m_bDisplayModeRotate;
            }
            set
            {
                m_bDisplayModeRotate = value;
            }
        }
        #endregion
        #region Eventhandlers
        /// <summary>
        /// Clearing the text filter returns to the first page and rebuilds both the list and the
        /// particles.
        /// </summary>
        private void menuToolSearchAll_Click(object sender, EventArgs e)
        {
            SearchMode = EnumCoverSearchMode.All;
            m_nStartOffset = 0;
            DoRepopulate();
            DoLayout();
        }

        /// <summary>
        /// The typed text becomes the filter when the box loses focus; the Return key handler and,
        /// on Mono, the Click handler reuse this method.
        /// </summary>
        private void menuToolSearchEdit2_LostFocus(object sender, EventArgs e)
        {
            SearchMode = EnumCoverSearchMode.Text;
            SearchText = menuToolSearchEdit2.Text;
            m_nStartOffset = 0;
            DoRepopulate();
            DoLayout();
        }

        private void menuToolColoursAll_Click(object sender, EventArgs e)
        {
        }

        private void menuToolColoursRainbow_Click(object sender, EventArgs e)
        {
        }

        private void menuToolColoursHue_Click(object sender, EventArgs e)
        {
        }

        private void menuToolColoursIgnore_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The include handlers below share one pattern: set ColourMode, go back to the first page,
        /// rebuild the list with DoRepopulate and create particles with DoLayout.
        /// </summary>
        private void menuIncludeAllAlbums_Click(object sender, EventArgs e)
        {
            ColourMode        = EnumCoverColourMode.All;
            m_nStartOffset = 0;
            DoRepopulate();
            DoLayout();
        }

        private void menuIncludeArtAlbums_Click(object sender, EventArgs e)
        {
            ColourMode        = EnumCoverColourMode.Artwork;

            m_nStartOffset = 0;

            DoRepopulate();
            DoLayout();
        }

        private void menuIncludeRainbowAlbums_Click(object sender, EventArgs e)
        {
            ColourMode    = EnumCoverColourMode.Rainbow;
            
            m_nStartOffset = 0;

            DoRepopulate();
            DoLayout();
        }

        /// <summary>
        /// The mode is switched before the colour dialog opens. If the dialog is cancelled, the
        /// list is not rebuilt, and DoLayout still lays out the existing list from offset 0.
        /// </summary>
        private void menuIncludeHueAlbums_Click(object sender, EventArgs e)
        {
            ColourMode      = EnumCoverColourMode.Hue;
            m_nStartOffset = 0;

            colourDialog.Color = ColHueMatch;
            DialogResult dlgResult = colourDialog.ShowDialog();
            if (dlgResult == DialogResult.OK)
            {
                ColHueMatch = colourDialog.Color;
                DoRepopulate();
            }
            DoLayout();
        }
        
        /// <summary>
        /// Keeps albums whose artwork is no brighter than the chosen colour; the dialog starts at
        /// the current ColHueMatch.
        /// </summary>
        private void menuIncludeBrightnessAlbums_Click(object sender, EventArgs e)
        {
            ColourMode     = EnumCoverColourMode.BrightnessMax;
            m_nStartOffset = 0;
            
            colourDialog.Color = ColHueMatch;
            DialogResult dlgResult = colourDialog.ShowDialog();
            
            if (dlgResult == DialogResult.OK)
            {
                ColHueMatch = colourDialog.Color;
                DoRepopulate();
            }
            DoLayout();
        }
        
        /// <summary>
        /// Same as the BrightnessMax handler, but keeps albums at least as bright as the chosen
        /// colour.
        /// </summary>
        private void menuIncludeBrightnessAlbums2_Click(object sender, EventArgs e)
        {
            ColourMode     = EnumCoverColourMode.BrightnessMin;
            m_nStartOffset = 0;
            
            colourDialog.Color = ColHueMatch;
            DialogResult dlgResult = colourDialog.ShowDialog();
            
            if (dlgResult == DialogResult.OK)
            {
                ColHueMatch = colourDialog.Color;
                DoRepopulate();         
            }
            DoLayout();
        }
        
        /// <summary>
        /// Text that does not parse as an int is ignored and leaves the limit unchanged.
        /// </summary>
        private void menuToolMaxCovers1_LostFocus(object sender, EventArgs e)
        {
            int nMaxCovers;
            if (!int.TryParse(menuToolMaxCovers1.Text, out nMaxCovers))
                return;

            MaxCovers      = nMaxCovers;
            m_nStartOffset = 0;
            DoRepopulate();
            DoLayout();
        }

        /// <summary>
        /// Disposes every current particle and rebuilds m_AlbumList. Callers follow it with
        /// DoLayout, and since m_lstParticles is now null, every particle on that next page is
        /// created new and enters from the edge given by m_LastScrollDirection.
        /// </summary>
        public void DoRepopulate()
        {
            DestroyParticles();
            PrepareAlbumList(MaxCovers, true);
        }


        //*****************************************************************

        private void SortMenuTicks()
        {
            // Brings every menu check mark, enabled state and text in line with the current
            // fields; any exception is logged instead of thrown.
            try
            {
                menuIncludeAllAlbums.Checked             = ColourMode == EnumCoverColourMode.All;
                menuIncludeArtAlbums.Checked             = ColourMode == EnumCoverColourMode.Artwork;
                menuIncludeRainbowAlbums.Checked         = ColourMode == EnumCoverColourMode.Rainbow;
                menuIncludeHueAlbums.Checked             = ColourMode == EnumCoverColourMode.Hue;
                menuIncludeHueAlbums.BackColor           = ColHueMatch;
                menuIncludeBrightnessAlbums.Checked      = ColourMode == EnumCoverColourMode.BrightnessMax;
                menuIncludeBrightnessAlbums2.Checked     = ColourMode == EnumCoverColourMode.BrightnessMin;

                // The keyword entry counts as checked only when text mode is on and there is text
                // to search for.
                menuToolSearchKeyword.Checked            = SearchMode == EnumCoverSearchMode.Text && SearchText != "";

                menuToolSearchEdit2.Text                 = SearchText;
                
                menuToolSearchGenre.Checked              = m_lstSelectedGenres.Count > 0;
                menuToolSearchColours.Checked            = ColourMode != EnumCoverColourMode.All;
                
                buttonVScrollbar.Checked                 = ScrollbarMode == EnumCoverScrollbars.Vertical;
                buttonHScrollbar.Checked                 = ScrollbarMode == EnumCoverScrollbars.Horizontal;
                buttonNoScrollbars.Checked               = ScrollbarMode == EnumCoverScrollbars.None;
                
                menuToolMaxCovers1.Text                  = m_nMaxCovers.ToString();

                // Artwork and circle styles are offered only outside layout mode, so their ticks
                // are shown only there.
                displayArtwork.Checked                   = !LayoutMode && DisplayMode == EnumCoverDisplayMode.Artwork;
                displayCircles.Checked                   = !LayoutMode && DisplayMode == EnumCoverDisplayMode.Circles;
                displayRectangles.Checked                = DisplayMode == EnumCoverDisplayMode.Rectangles;
                displayText.Checked                      = DisplayMode == EnumCoverDisplayMode.Text;
                displayArtwork.Enabled                   = !LayoutMode;
                displayCircles.Enabled                   = !LayoutMode;
                displayRectangles.Enabled                = false;
                displayText.Enabled                      = false;
                displayRotate.Enabled                    = false;
                displayRotate.Checked                    = DisplayModeRotate;
                displayMoving.Checked                    = DisplayModeMoving;
                buttonLayout.Checked                     = LayoutMode;
                
                toolStripButtonPrevious.Visible          = ScrollbarMode == EnumCoverScrollbars.None;
                toolStripButtonNext.Visible              = ScrollbarMode == EnumCoverScrollbars.None;
                
                trackBar1.Visible                        = true;
                
                // A random order is rebuilt on each repopulate, so paging is disabled in that
                // mode.
                if (SortMode == MooseOptions.SORT_MODE.RANDOM)
                {
                    toolStripButtonPrevious.Enabled = false;
                    toolStripButtonNext.Enabled     = false;
                }
                else
                {
                    if (m_AlbumList != null && m_AlbumList.Count > 0)
                    {
                        toolStripButtonPrevious.Enabled = (m_nStartOffset != 0);
                        // Next stays enabled while albums lie past the current page: with 100
                        // albums, offset 80 and 30 per page, 110 is not below 100, so Next is
                        // disabled.
                        toolStripButtonNext.Enabled     = m_nStartOffset + m_nAlbumsThatWecouldDisplay < m_AlbumList.Count;
                    }
                    else
                    {
                        toolStripButtonPrevious.Enabled = false;
                        toolStripButtonNext.Enabled     = false;
                    }
                
                }
                
                buttonMaxCovers.Visible = true;
                buttonDisplay.Visible   = true;
                
                menuShowAlphaBar.Checked = ToolStripAlpha;
                
                SortSortMenu();
            }
            catch (System.Exception ex)
            {
                MooseOptions.AddToLog("EXCEPTION: SortMenuTicks: " + ex.Message);
            }
        }

        
        private void SortSortMenu()
        {
            // Puts a down arrow on the active sort button, or an up arrow when the order is
            // reversed, and clears the arrow from every other sort button.
            Bitmap bmp;
            bmp = Moose.Properties.Resources.down;
            
            if (ReverseSort)
            {
                bmp = Moose.Properties.Resources.up;
            }

            buttonSortAlbumName.Image               = null;
            buttonSortArtistName.Image              = null;
            buttonSortYear.Image                    = null;
            buttonSortColour.Image                  = null;
            buttonSortTimestamp.Image               = null;
            buttonSortFormat.Image                  = null;
            buttonSortGenre.Image                   = null;
            buttonSortTracks.Image                  = null;
            buttonSortRandom.Image                  = null;

            switch (SortMode)
            {
                case MooseOptions.SORT_MODE.NAME:       buttonSortAlbumName.Image      = bmp;       break;
                case MooseOptions.SORT_MODE.ARTIST:     buttonSortArtistName.Image     = bmp;       break;
                case MooseOptions.SORT_MODE.YEAR:       buttonSortYear.Image           = bmp;       break;
                case MooseOptions.SORT_MODE.COLOUR:     buttonSortColour.Image         = bmp;       break;
                case MooseOptions.SORT_MODE.DATE:       buttonSortTimestamp.Image      = bmp;       break;
                case MooseOptions.SORT_MODE.FORMAT:     buttonSortFormat.Image         = bmp;       break;
                case MooseOptions.SORT_MODE.GENRE:      buttonSortGenre.Image          = bmp;       break;
                case MooseOptions.SORT_MODE.TRACKS:     buttonSortTracks.Image         = bmp;       break;
                case MooseOptions.SORT_MODE.RANDOM:     buttonSortRandom.Image         = bmp;      break;
            }
        }
        private void LibraryCoverChooser_Load(object sender, EventArgs e)
        {
            if (!MooseForm.Mono)
            {
                // The custom renderer is used only when not running on Mono.
                toolStrip1.Renderer            = new AlphaStripRenderer();
                contextMenu.Renderer           = new AlphaStripRenderer();
            }
            else
            {
                // Mono: Return over a box clicks it and closes its drop-down, with no KeyPress or LostFocus
                menuToolSearchEdit2.Click     += new EventHandler(menuToolSearchEdit2_LostFocus);
                menuToolMaxCovers1.Click      += new EventHandler(menuToolMaxCovers1_LostFocus);
            }
            
            // Settings are loaded before the track bar and menus are synced, so both show the
            // stored values.
            LoadSettings();

            toolStripAlpha.Visible = ToolStripAlpha;
            
            try
            {
                // Setting a TrackBar value outside its range throws; the exception is swallowed
                // and the bar keeps its old value.
                trackBar1.Value                   = MinLayoutCovers;
            }
            catch
            {
            }
            
            SortMenuTicks();
            
            if (!DesignMode)
            {
                // With tooltips turned off in the options, every tooltip on this control's tool
                // strip is blanked.
                if (!MooseForm.Options.ShowTooltips)
                {
                    buttonSearch.ToolTipText                       = "";
                    menuToolSearchEdit2.ToolTipText                = "";
                    buttonMaxCovers.ToolTipText                    = "";
                    menuToolMaxCovers1.ToolTipText                 = "";
                    buttonResize.ToolTipText                       = "";
                    buttonRepopulateWindow.ToolTipText             = "";
                    buttonLayout.ToolTipText                       = "";
                    displayMoving.ToolTipText                      = "";
                    menuNextPage.ToolTipText                       = "";
                    menuPreviousPage.ToolTipText                   = "";
                    menuShowAlphaBar.ToolTipText                   = "";
                    toolStripButtonNext.ToolTipText                = "";
                    toolStripButtonPrevious.ToolTipText            = "";
                }
            }
        }

        /// <summary>
        /// Disposes the particles when the hosting form closes.
        /// </summary>
        private void CoverChooser_FormClosed(object sender, FormClosedEventArgs e)
        {
            DestroyParticles();
        }

        private void menuToolSearchEdit2_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Return closes the search drop-down and applies the search as if focus had left the
            // box; Handled keeps the character out of the box.
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                buttonSearch.HideDropDown();
                menuToolSearchEdit2_LostFocus(sender, e);
            }
        }

        private void buttonColour_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Same Return handling for the maximum covers box.
        /// </summary>
        private void menuToolMaxCovers1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
                buttonMaxCovers.HideDropDown();
                menuToolMaxCovers1_LostFocus(sender, e);
            }
        }

        private void DoResize()
        {
            // Every particle except the hilighted one goes through ResetRadius(0, LayoutMode), so
            // the enlarged cover keeps its size; the whole control is then repainted.
            if (m_lstParticles != null)
            {
                for (int i = 0; i < m_lstParticles.Count; i++)
                {
                    if (i != nHilightedIndex && m_lstParticles[i] != null)
                        m_lstParticles[i].ResetRadius(0, LayoutMode);
                }
            }
            this.Invalidate();
        }

        private void buttonResize_Click(object sender, EventArgs e)
        {
            DoResize();
        }

        private void buttonRepopulateWindow_Click(object sender, EventArgs e)
        {
            // Rebuilds the list from the library and lays out the current offset again, which also
            // brings in covers whose colours changed.
            DoRepopulate();
            DoLayout();
        }

        private void displayArtwork_Click(object sender, EventArgs e)
        {
            DisplayMode = EnumCoverDisplayMode.Artwork;
            SortMenuTicks();
            // Clearing LookedForCover makes LookForCoverart visit every particle again under the
            // new display mode.
            ResetLookedForCovers();
        }

        private void displayCircles_Click(object sender, EventArgs e)
        {
            DisplayMode = EnumCoverDisplayMode.Circles;
            SortMenuTicks();
        }

        private void displayRectangles_Click(object sender, EventArgs e)
        {
            DisplayMode = EnumCoverDisplayMode.Rectangles;
            SortMenuTicks();
        }

        private void displayText_Click(object sender, EventArgs e)
        {
            DisplayMode = EnumCoverDisplayMode.Text;
            SortMenuTicks();
        }

        private void displayRotate_Click(object sender, EventArgs e)
        {
            DisplayModeRotate = !DisplayModeRotate;
            SortMenuTicks();
        }

        public static Font GetFont(string family, int size, FontStyle style)
        {
            // The key is family, size and the numeric style joined as text: "Tahoma", 12 and Bold
            // (1) give "Tahoma121". The size is in pixels, not points.
            string sKey = family + size.ToString() + ((int)style).ToString();
            if (m_Fonts.Contains(sKey))
                return (Font)m_Fonts[sKey];

            Font font = new Font(family, (float)size, style, GraphicsUnit.Pixel);
            m_Fonts.Add(sKey, font);
            return font;
        }

        private void ResetLookedForCovers()
        {
            // Marks every particle as not yet searched, so LookForCoverart starts over from the
            // top of the list.
            if (m_lstParticles != null)
            {
                foreach (LibraryCoverChooserParticle p in m_lstParticles)
                {
                    if (p != null)
                        p.LookedForCover = false;
                }
            }
        }

        private void buttonLayout_Click(object sender, EventArgs e)
        {
            // Toggles and saves layout mode, lets covers be searched again, and relays out. When
            // leaving layout mode, radii are reset so the free physics starts from fresh sizes.
            LayoutMode = !LayoutMode;
            ResetLookedForCovers();
            DoLayout();
            if (!LayoutMode)
                DoResize();
        }

        private bool DoLayoutCalcs()
        {
            // Works out the largest square cell that fits at least MinLayoutCovers cells in the
            // background rectangle, and derives the grid shape, margins and page capacity from it.
            // It returns false, leaving all fields untouched, when the rectangle has no width or
            // no height.
            Rectangle rcClient = GetBackgroundRect();
            if (rcClient.Width == 0 || rcClient.Height <= 0)
                return false;

            int nCovers   = m_nMinLayoutCovers;
            int nArea     = rcClient.Width * rcClient.Height;
            // The first guess divides the area evenly: 800x600 with 64 covers gives
            // sqrt(480000/64) = 86.
            int nSize     = (int)Math.Sqrt((double)(nArea / nCovers));
            int nAcross   = 0;
            int nDown     = 0;
            bool bFits    = false;

            // Shrinks the cell one pixel at a time until the rows fit strictly inside the height.
            // In 800x600 with 64 covers: 86 gives 9 across and 8 down (688, too tall), and so on
            // down to 80, which gives 10 across and ceil(6.4) = 7 down, 560 pixels, which fits. If
            // no size above 1 fits, the last size tried is kept.
            while (!bFits && nSize > 1)
            {
                nAcross = rcClient.Width / nSize;
                nDown   = (int)Math.Ceiling((double)nCovers / (double)nAcross);
                int nHeight = nDown * nSize;
                if (nHeight < rcClient.Height)
                    bFits = true;
                else
                    nSize--;
            }

            // Capacity can exceed the requested count: the 10 by 7 grid above holds 70 albums
            // where 64 were asked for.
            m_nLayoutCount              = nAcross * nDown;
            m_nLayoutDown               = nDown;
            m_nLayoutAcross             = nAcross;
            m_nLayoutRadius             = nSize;
            // Leftover space is split evenly: (800 - 10*80)/2 = 0 across and (600 - 7*80)/2 = 20
            // down.
            m_nMarginX                  = (rcClient.Width - m_nLayoutAcross * m_nLayoutRadius) / 2;
            m_nMarginY                  = (rcClient.Height - m_nLayoutDown * m_nLayoutRadius) / 2;
            m_nAlbumsThatWecouldDisplay = m_nLayoutAcross * m_nLayoutDown;
            return true;
        }

        private void DoLayout()
        {
            // Any hilight is dropped first, because the particle list is about to be replaced and
            // old indices would point at the wrong albums.
            nHilightedIndex         = -1;
            nPreviousHilightedIndex = -1;

            // Does nothing until Shown(true) has run, apart from clearing the hilight.
            if (!m_bShown)
                return;

            if (!DoLayoutCalcs())
                return;

            int nStart = 0;
            if (m_AlbumList != null && m_AlbumList.Count > 0)
            {
                // Clamps the start to a valid index of the album list: 0 to Count - 1.
                int nOffset = m_nStartOffset;
                if (nOffset < 0)
                    nOffset = 0;
                if (nOffset >= m_AlbumList.Count)
                    nOffset = m_AlbumList.Count - 1;
                nStart = nOffset;
            }

            // Reuses or creates particles for the visible slice without rebuilding the album list,
            // which is only rebuilt when it is null.
            CreateParticles_Albums_Paged(m_nAlbumsThatWecouldDisplay, nStart, false);

            // Outside layout mode, particles keep the positions set when they were created and are
            // moved by the free physics.
            if (LayoutMode)
                DoLayoutGrid();

            this.Invalidate();
            SortMenuTicks();
        }

        private void DoLayoutGrid()
        {
            // Assigns each visible particle a grid slot in m_LayoutX and m_LayoutY, and counts the
            // placed ones in m_nAlbumsDisplayed. Steps use each particle's own radiusX and
            // radiusY, so the slots line up only while particles have the cell size.
            if (m_nParticles == 0 || m_nLayoutDown == 0 || m_lstParticles == null || m_lstParticles.Count == 0)
                return;

            GetBackgroundRect();

            int nY      = m_nMarginY;
            int nX      = m_nMarginX;
            int nAcross = 0;
            int nDown   = 0;
            m_nAlbumsDisplayed = 0;
            int i = 0;

            // Row by row: with 10 across, the 11th visible particle moves down one row and back to
            // the left margin.
            if (m_eLayoutScheme == EnumCoverLayoutScheme.ColumnsThenRows)
            {
                for (; i < m_lstParticles.Count || nDown >= m_nLayoutDown; i++)
                {
                    if (m_lstParticles[i] != null && m_lstParticles[i].Visible)
                    {
                        nAcross++;
                        if (nAcross > m_nLayoutAcross)
                        {
                            nDown++;
                            if (nDown >= m_nLayoutDown)
                                return;
                            nAcross = 1;
                            nX      = m_nMarginX;
                            nY     += (int)m_lstParticles[i].radiusY;
                        }

                        // With animation off, the particle jumps straight to its slot; otherwise
                        // only the target is set and doPhysics_LayoutMode eases it there.
                        if (!DisplayModeMoving)
                        {
                            m_lstParticles[i].x = nX;
                            m_lstParticles[i].y = nY;
                        }
                        m_lstParticles[i].m_LayoutX = nX;
                        m_lstParticles[i].m_LayoutY = nY;
                        m_lstParticles[i].Visible   = true;
                        nX += (int)m_lstParticles[i].radiusX;
                        m_nAlbumsDisplayed++;
                    }
                }
                return;
            }

            // Column by column: with 7 down, the 8th visible particle starts a new column one
            // radius to the right at the top margin; placement stops once the columns run out.
            if (m_eLayoutScheme == EnumCoverLayoutScheme.RowsThenColumns)
            {
                for (; i < m_lstParticles.Count || nAcross >= m_nLayoutAcross; i++)
                {
                    if (m_lstParticles[i] != null && m_lstParticles[i].Visible)
                    {
                        nDown++;
                        if (nDown > m_nLayoutDown)
                        {
                            nAcross++;
                            if (nAcross >= m_nLayoutAcross)
                                return;
                            nDown = 1;
                            nX   += (int)m_lstParticles[i].radiusX;
                            nY    = m_nMarginY;
                        }

                        if (!DisplayModeMoving)
                        {
                            m_lstParticles[i].x = nX;
                            m_lstParticles[i].y = nY;
                        }
                        m_lstParticles[i].m_LayoutX = nX;
                        m_lstParticles[i].m_LayoutY = nY;
                        m_lstParticles[i].Visible   = true;
                        nY += (int)m_lstParticles[i].radiusY;
                        m_nAlbumsDisplayed++;
                    }
                }
            }
        }

        private void displayMoving_Click(object sender, EventArgs e)
        {
            DisplayModeMoving = !DisplayModeMoving;
            SortMenuTicks();
        }

        /// <summary>
        /// The context actions below use the index captured when the menu opened, not the current
        /// hilight.
        /// </summary>
        private void contextPlay_Click(object sender, EventArgs e)
        {
            if (nContextMenuItemIndex != -1)
                PlayLibraryItem.Invoke(m_lstParticles[nContextMenuItemIndex].Album, QueueMode.Play);
        }

        private void contextAdd_Click(object sender, EventArgs e)
        {
            if (nContextMenuItemIndex != -1)
                PlayLibraryItem.Invoke(m_lstParticles[nContextMenuItemIndex].Album, QueueMode.Add);
        }

        private void contextInsert_Click(object sender, EventArgs e)
        {
            if (nContextMenuItemIndex != -1)
                PlayLibraryItem.Invoke(m_lstParticles[nContextMenuItemIndex].Album, QueueMode.Insert);
        }

        private void contextAddToFavourites_Click(object sender, EventArgs e)
        {
            if (nContextMenuItemIndex != -1)
                AddToFavourites.Invoke(m_lstParticles[nContextMenuItemIndex].Album);
        }

        private void CheckForDragStart(object sender, MouseEventArgs e)
        {
            // Starts a drag only after a left press armed m_bPossibleDrag and the mouse has moved
            // away from the press point with the left button still held.
            if (m_bPossibleDrag && m_PossibleDragStart != e.Location && e.Button == MouseButtons.Left)
            {
                if (nHilightedIndex != -1)
                {
                    m_bDoingADragDrop = true;
                    Library.Album album = m_lstParticles[nHilightedIndex].Album;
                    // DoDragDrop does not return until the drag ends, so the flags below are
                    // cleared only after the drop.
                    this.DoDragDrop(album, DragDropEffects.Copy | DragDropEffects.Move);
                }
                m_bPossibleDrag     = false;
                m_PossibleDragStart = new Point(0, 0);
            }
        }

        private void LibraryCoverChooser_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // During a drag the hilighted particle follows the cursor, centred on it; nothing
            // moves when no item is hilighted.
            if (nHilightedIndex == -1)
                return;

            Point point         = this.PointToClient(Cursor.Position);
            m_LastMouseMovePos  = point;

            Rectangle rcClient  = GetBackgroundRect();
            Rectangle rcTmp = new Rectangle((int)m_lstParticles[nHilightedIndex].x,
                                            (int)m_lstParticles[nHilightedIndex].y + rcClient.Top,
                                            (int)m_lstParticles[nHilightedIndex].radiusX,
                                            (int)m_lstParticles[nHilightedIndex].radiusY);

            // Particle y values are relative to the top of the background rectangle, so that top
            // is subtracted from the cursor's client y; rcTmp only supplies the size.
            m_lstParticles[nHilightedIndex].x  = point.X - rcTmp.Width / 2;
            m_lstParticles[nHilightedIndex].y  = point.Y - rcTmp.Height / 2 - rcClient.Top;
        }

        /// <summary>
        /// Leaving the control or dropping ends the drag state, so mouse hit-testing resumes its
        /// normal rules.
        /// </summary>
        private void LibraryCoverChooser_DragLeave(object sender, EventArgs e)
        {
            m_bDoingADragDrop = false;
        }

        private void LibraryCoverChooser_DragDrop(object sender, DragEventArgs e)
        {
            m_bDoingADragDrop = false;
        }

        public void PopulateAlbumList()
        {
            // Rebuilds m_AlbumList from the whole library: every album that passes the artwork
            // check and IncludeAlbum, in SortAlbumList order. It ends empty when no library is
            // available yet, for example while it is loading.
            if (m_AlbumList != null)
                m_AlbumList.Clear();

            m_AlbumList = new ArrayList();

            if (Library == null)
                return;

            // Created here so that a random sort always finds a generator.
            if (m_rnd == null)
                m_rnd = new Random((int)System.DateTime.Now.Ticks);

            foreach (Library.Artist artist in Library.ListArtists)
            {
                foreach (Library.Album album in artist)
                {
                    // Albums without an artwork colour are only kept when the colour mode is All.
                    if (!album.AlbumArtworkColour.IsEmpty || ColourMode == EnumCoverColourMode.All)
                    {
                        if (IncludeAlbum(album))
                            m_AlbumList.Add(album);
                    }
                }
            }

            // The sorted copy replaces the unsorted list.
            m_AlbumList = SortAlbumList(m_AlbumList);
        }

        private void DoNextPage()
        {
            // Moves forward one full page and keeps the last page full: with 100 albums and 30 per
            // page, the offset goes 0, 30, 60, and then 90 is pulled back to 70, so the page shows
            // albums 70 to 99.
            if (m_AlbumList == null || m_AlbumList.Count == 0)
                return;

            // New particles will enter from the right and old ones leave to the left.
            m_LastScrollDirection = EnumScrollDirection.Right;

            if (m_nStartOffset < m_AlbumList.Count)
                m_nStartOffset += m_nAlbumsThatWecouldDisplay;

            // When the list is shorter than a page, this yields a negative offset (20 - 30 = -10),
            // which the next check turns into 0.
            if (m_nStartOffset >= m_AlbumList.Count - m_nAlbumsThatWecouldDisplay)
                m_nStartOffset = m_AlbumList.Count - m_nAlbumsThatWecouldDisplay;

            if (m_nStartOffset < 0)
                m_nStartOffset = 0;

            // Keeps the visible scrollbar's thumb at the new offset.
            if (ScrollbarMode == EnumCoverScrollbars.Horizontal)
                hScrollBar.Value = m_nStartOffset;
            else if (ScrollbarMode == EnumCoverScrollbars.Vertical)
                vScrollBar.Value = m_nStartOffset;

            DoLayout();
        }

        private void DoPreviousPage()
        {
            // Moves back one page: with 30 per page an offset of 70 goes to 40, then 10, then -20,
            // which is clamped to 0.
            if (m_AlbumList == null || m_AlbumList.Count == 0)
                return;

            // New particles enter from the left and old ones leave to the right.
            m_LastScrollDirection = EnumScrollDirection.Left;

            if (m_nStartOffset > 0)
                m_nStartOffset -= m_nAlbumsThatWecouldDisplay;

            if (m_nStartOffset >= m_AlbumList.Count)
                m_nStartOffset = m_AlbumList.Count - 8;

            if (m_nStartOffset < 0)
                m_nStartOffset = 0;

            if (ScrollbarMode == EnumCoverScrollbars.Horizontal)
                hScrollBar.Value = m_nStartOffset;
            else if (ScrollbarMode == EnumCoverScrollbars.Vertical)
                vScrollBar.Value = m_nStartOffset;

            DoLayout();
        }

        private void LibraryCoverChooser_MouseWheel(object sender, MouseEventArgs e)
        {
            // Each wheel event moves by exactly one album, whatever its delta: a positive delta
            // goes forward and a negative one goes back.
            if (m_AlbumList == null || m_AlbumList.Count == 0)
                return;

            // Taking focus here keeps later wheel events coming to this control.
            this.Focus();

            int nDelta = e.Delta;
            if (nDelta > 0)
            {
                m_nStartOffset++;
                m_LastScrollDirection = EnumScrollDirection.Right;
            }
            else
            {
                m_nStartOffset--;
                m_LastScrollDirection = EnumScrollDirection.Left;
            }

            // Same clamp as DoNextPage: the last page stays full, and the offset is never
            // negative.
            if (m_nStartOffset >= m_AlbumList.Count - m_nAlbumsThatWecouldDisplay)
                m_nStartOffset = m_AlbumList.Count - m_nAlbumsThatWecouldDisplay;

            if (m_nStartOffset < 0)
                m_nStartOffset = 0;

            DoLayout();
        }

        private void menuNextPage_Click(object sender, EventArgs e)
        {
            DoNextPage();
        }

        private void menuPreviousPage_Click(object sender, EventArgs e)
        {
            DoPreviousPage();
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            DoNextPage();
        }

        private void buttonPrevious_Click(object sender, EventArgs e)
        {
            DoPreviousPage();
        }

        private void toolStripButtonNext_Click(object sender, EventArgs e)
        {
            DoNextPage();
        }

        private void toolStripButtonPrevious_Click(object sender, EventArgs e)
        {
            DoPreviousPage();
        }

        private void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            // Refreshes the shared size fields with a 12-pixel inset, then uses the new minimum
            // cover count for a fresh layout, and saves it.
            Rectangle r = GetBackgroundRect();

            int minusPixelWidthHeight = 12;

            width           = r.Width  - minusPixelWidthHeight;
            height          = r.Height - minusPixelWidthHeight;
            m_top           = r.Y;

            MinLayoutCovers = trackBar1.Value;
            DoLayout();
            SaveSettings();
        }

        /// <summary>
        /// True when the host has wired up a cover provider.
        /// </summary>
        public bool CanGetAlbumImage()
        {
            return GetAlbumImage != null;
        }

        public System.Drawing.Image DoGetAlbumImage(Library.Album album, bool bIgnoreCachedVersion, bool bWorkOutSinglePixelColour)
        {
            // Forwards to the host's provider with a final argument of false; returns null when no
            // provider is attached.
            if (GetAlbumImage != null)
                return GetAlbumImage.Invoke(album, bIgnoreCachedVersion, bWorkOutSinglePixelColour, false);
            return null;
        }

        private void toolStripContainer1_ContentPanel_Load(object sender, EventArgs e)
        {
        }

        private void toolStripLetters_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        //*****************************************************************

        public void  Shown(bool bShown)
        {
            // The particle class keeps its parent in a static field, so the chooser shown most
            // recently becomes that parent.
            LibraryCoverChooserParticle.m_Parent = this;
            
            if (!bShown)
            {
                // Hiding stops the animation and disposes the particles; the album list itself is
                // kept.
                timer1.Enabled = false;
                DestroyParticles();
                m_bShown       = false;
            }
            else
            {
            
                m_bShown       = true;
            
                trackBar1.Maximum      = m_nMaxCovers;
                
                // Rebuilds the list from the library before laying out, so filters or library
                // changes made while hidden are picked up.
                PopulateAlbumList(true);
                DoLayout();
                // Assigning the property to itself reapplies scrollbar visibility and thumb
                // position and saves the setting.
                ScrollbarMode = ScrollbarMode;

                // While the library is loading, the timer stays off; LoadLibraryCompletedInvoked
                // starts it.
                if (!m_bLibraryLoading)
                    timer1.Enabled = true;
            }
        }

        public  void FormClosing()
        {
            // Hides the control, then removes the static event handler so the closed control no
            // longer receives completion calls; an exception during removal is ignored.
            Shown(false);
            try
            {
                MooseForm.LoadLibraryCompleted -= LoadLibraryCompleted;
                
            }
            catch
            {
            }
        }
        //*****************************************************************

        public Rectangle GetBackgroundRect()
        {
            // The drawing area in client coordinates: from the bottom of the main tool strip down
            // to the top of the alpha strip when it is shown, or else to the top of the horizontal
            // scrollbar in horizontal mode. In vertical mode the width stops at the vertical
            // scrollbar.
            int top    = toolStrip1.Bottom;
            int bottom = ClientRectangle.Bottom;
            
            if (ToolStripAlpha)
                bottom = toolStripAlpha.Top;
            else
            {
                if (ScrollbarMode == EnumCoverScrollbars.Horizontal)
                    bottom = hScrollBar.Top;
            }
            
            int width  = ClientRectangle.Width;

            if (ScrollbarMode == EnumCoverScrollbars.Vertical)
                width  = vScrollBar.Left - ClientRectangle.Left;
            
            return new Rectangle(ClientRectangle.Left, top, width, bottom - top);
        }
        

        /// <summary>
        /// Invoked from the UI.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LibraryCoverChooser_Paint(object sender, PaintEventArgs e)
        {
            // All drawing goes through draw.
            Graphics g = e.Graphics;

            if (g != null)
            {
                draw(g);
            }
        }

        private void LibraryCoverChooser_MouseHover(object sender, EventArgs e)
        {
        }

        
        //*****************************************************************
        #region Level the rubber ducky
        private void LibraryCoverChooser_Resize(object sender, EventArgs e)
        {
            // Waits until the host has wired up loading and particles exist; after a resize only
            // layout mode recomputes the grid, while free mode relies on the border forces.
            if (LoadLibrary == null)
                return;

            if (m_lstParticles == null || m_lstParticles.Count == 0)
                return;

            if (LayoutMode)
                DoLayout();
        }

        /// <summary>
        /// Looks which is the biggest Particle, but not the highlighted one
        /// </summary>
        private void RecalculateMaxRadius()
        {
            // Stores in the static nLargestRadius the largest radiusX or radiusY of any visible
            // particle other than the hilighted one; draw uses it to set width and height.
            if (m_lstParticles == null) return;

            LibraryCoverChooserParticle.nLargestRadius = 0;
            
            for (int i = 0; i < m_lstParticles.Count; i++)
            {
                LibraryCoverChooserParticle p = m_lstParticles[i];
                
                if (p != null && p.Visible)
                    if (nHilightedIndex != i)
                    {
                        if (p.radiusX > LibraryCoverChooserParticle.nLargestRadius) LibraryCoverChooserParticle.nLargestRadius = p.radiusX;
                        if (p.radiusY > LibraryCoverChooserParticle.nLargestRadius) LibraryCoverChooserParticle.nLargestRadius = p.radiusY;
                    }
            }
        }

        private void  doPhysics_InvalidateNeedToRedraws()
        {
            if (m_lstParticles == null) return;

            // Joins the bounds of every particle that asked to be redrawn into one rectangle,
            // clears their flags and invalidates that rectangle once, instead of the whole
            // control.
            Rectangle rcInvalidate = new Rectangle();

            foreach (var p in m_lstParticles)
            {
                if (p != null)
                {
                    if (p.NeedToRedraw)
                    {
                        p.NeedToRedraw = false;
                        if (rcInvalidate.IsEmpty)
                            rcInvalidate  = p.Bounds;
                        else
                            rcInvalidate  = Rectangle.Union(rcInvalidate, p.Bounds);
                        
                    }
                }
            }

            if (!rcInvalidate.IsEmpty)
            {
                this.Invalidate(rcInvalidate);
            }
        }
        
        /// <summary>
        /// Contains physics specific to Layout mode
        /// </summary>
        /// <param name="bIndividualInvalidates"></param>
        private void  doPhysics_LayoutMode(bool bIndividualInvalidates)
        {
            // One eased step toward each particle's grid slot. Position moves only once its size
            // has settled; while a particle is still resizing, doPhysics_LayoutParticleSize places
            // it instead. With bIndividualInvalidates, only the area the moved particles covered
            // before and after is invalidated; the caller passes false when it is going to
            // invalidate the whole control anyway.
            if (m_lstParticles == null) return;

            Rectangle rcInvalidate = new Rectangle();

            int i = -1;
            foreach (var p in m_lstParticles)
            {
                Boolean bMoved = false;
                i++;
                
                if (p != null)
                {
                    // Bounds before moving, so the invalidated area covers where the particle was
                    // as well as where it goes.
                    Rectangle pBounds = p.Bounds;

                    double dParticleX = p.m_LayoutX;
                    double dParticleY = p.m_LayoutY;
                    
                    if (p.Visible)
                    {
                        if (i != nHilightedIndex)
                        {
                            
                            // The hilighted particle is skipped here; its size and position come
                            // from the mouse code and the size step.
                            if (p.m_DesiredRadiusX == p.radiusX)
                            {
                                double dDivisor = 4;
                                if (p.m_DesiredRadiusX < p.radiusX)
                                {
                                    bMoved = true;
                                    dDivisor = 2;
                                }
                                

                                // Moves a quarter of the remaining gap per tick and snaps within 2
                                // pixels: from 20 toward 100 it goes 40, 55, 66.25 and so on, then
                                // lands on 100.
                                if (p.x != dParticleX)
                                {
                                    bMoved = true;
                                
                                    double xDiff = (dParticleX - p.x) / dDivisor;
                                    
                                    p.x = p.x + xDiff;
                                    if (p.x - dParticleX < 2 && p.x - dParticleX > -2)
                                        p.x = dParticleX;
                                }            

                                if (p.y != dParticleY)
                                {
                                    bMoved = true;
                                
                                    double yDiff = (dParticleY - p.y) / dDivisor;
                                    
                                    p.y = p.y + yDiff;
                                    if (p.y - dParticleY < 2 && p.y - dParticleY > -2)
                                        p.y = dParticleY;
                                }
                            }
                        }


                        if (p.Visible)
                        {
                            // Resizes the particle by one step when its size differs from the
                            // desired one; a resizing particle counts as moved.
                            if (doPhysics_LayoutParticleSize(i, true))
                            {
                                bMoved = true;
                            }

                            // While resizing, positions within 2 pixels of the slot snap onto it.
                            if (p.m_DesiredRadiusX != p.radiusX)
                            {
                                if (p.x - dParticleX < 2 && p.x - dParticleX > -2)
                                    p.x = dParticleX;
                                if (p.y - dParticleY < 2 && p.y - dParticleY > -2)
                                    p.y = dParticleY;
                                
                                bMoved = true;
                            }
                        }
                    }
                    
                    // A particle that asked to be redrawn is repainted even when it did not move.
                    if ((bMoved && bIndividualInvalidates) || (p.NeedToRedraw))
                    {
                        if (p.NeedToRedraw)
                            p.NeedToRedraw = false;
                        
                        if (rcInvalidate.IsEmpty)
                            rcInvalidate  = pBounds;
                        else
                            rcInvalidate  = Rectangle.Union(rcInvalidate, pBounds);
                        
                        rcInvalidate      = Rectangle.Union(rcInvalidate, p.Bounds);
                    }
                }
            
            }

            if (!rcInvalidate.IsEmpty)
            {
                this.Invalidate(rcInvalidate);
            }
        }

        private bool doPhysics_LayoutParticleSize(int i, bool bLayout)
        {
            // One eased resizing step toward m_DesiredRadiusX, the only size compared. Growth
            // takes 1/1.4 of the gap for the hilighted particle and 1/5 for others; shrinking
            // takes half. A gap of one pixel or less is passed whole, so the size lands exactly on
            // its target.
            if (m_lstParticles[i].m_DesiredRadiusX != m_lstParticles[i].radiusX)
            {
                double dDivisor             = 1.4;
                double dDivisorShrink       = 2;
                
                if (i != nHilightedIndex)
                {
                    dDivisor         = 5;
                }

                // Example: the hilighted particle growing from 80 to 160 steps by 80/1.4 = 57.1,
                // then by the next gap divided by 1.4. Shrinking from 160 to 80 goes 120, 100, 90,
                // 85 and so on, until the last gap of under a pixel is taken whole.
                double dIncDec = m_lstParticles[i].m_DesiredRadiusX - m_lstParticles[i].radiusX;
                if (dIncDec > 1)
                    dIncDec /= dDivisor;
                else if (dIncDec < -1)
                    dIncDec /= dDivisorShrink;

                m_lstParticles[i].IncreaseRadius(dIncDec);

                // In layout mode the particle stays centred in its cell: x = LayoutX + cell/2 -
                // radiusX/2. In free mode only the hilighted particle is re-centred, on the mouse
                // point stored when it was hilighted.
                if (bLayout)
                {
                    m_lstParticles[i].x = m_lstParticles[i].m_LayoutX + m_nLayoutRadius / 2 - (m_lstParticles[i].radiusX / 2);
                    m_lstParticles[i].y = m_lstParticles[i].m_LayoutY + m_nLayoutRadius / 2 - (m_lstParticles[i].radiusY / 2);
                }
                else if (i == nHilightedIndex)
                {
                    m_lstParticles[i].x = m_lstParticles[i].m_DesiredNonLayoutPos.X - (m_lstParticles[i].radiusX / 2);
                    m_lstParticles[i].y = m_lstParticles[i].m_DesiredNonLayoutPos.Y - (m_lstParticles[i].radiusY / 2);
                }

                // After resizing, the particle is pushed back inside the background rectangle on
                // all four sides.
                Rectangle rcClient = GetBackgroundRect();

                if (m_lstParticles[i].x < 0)
                    m_lstParticles[i].x = 0;
                if (m_lstParticles[i].x + m_lstParticles[i].radiusX > rcClient.Width)
                    m_lstParticles[i].x = rcClient.Width - m_lstParticles[i].radiusX;
                if (m_lstParticles[i].y < 0)
                    m_lstParticles[i].y = 0;
                if (m_lstParticles[i].y + m_lstParticles[i].radiusY > rcClient.Height)
                    m_lstParticles[i].y = rcClient.Height - m_lstParticles[i].radiusY;

                return true;
            }
            return false;
        }

        

        private bool  doPhysics_NoneLayoutMode()
        {
            // Free-mode physics in two passes. The first pass works out for each visible particle
            // a push from overlapping neighbours and from the borders and adds it to the damped
            // velocity. The second pass moves every particle except the hilighted one and runs a
            // size step for all of them. It returns whether any particle changed by a whole pixel
            // or in size; exceptions end the frame early.
            if (m_lstParticles == null) return false;

            bool bMoved = false;
            
            try
            {
                Rectangle rcClient = GetBackgroundRect();

                for (int p1 = 0; p1 < m_lstParticles.Count; p1++)
                {
                    if (p1 < m_lstParticles.Count && m_lstParticles[p1] != null && m_lstParticles[p1].Visible)
                    {
                    double sumForceX = 0;
                    double sumForceY = 0;
                    double p1Mass    = 0;
                    
                    // Damping is applied before new forces, so a particle with no pushes slows to
                    // 90% each frame.
                    m_lstParticles[p1].vx *= damping;
                    m_lstParticles[p1].vy *= damping;
                    
                    for (int p2 = 0; p2 < m_lstParticles.Count; p2++)
                    {
                        if (p2 == p1 || m_lstParticles[p2] == null || !m_lstParticles[p2].Visible)
                            continue;

                        // Neighbours further away than this particle's own radius on either axis
                        // are ignored, which keeps the inner loop cheap.
                        if (Math.Abs(m_lstParticles[p2].x - m_lstParticles[p1].x) > (m_lstParticles[p1].radiusX * minDistFactor))
                            continue;

                        if (Math.Abs(m_lstParticles[p2].y - m_lstParticles[p1].y) > (m_lstParticles[p1].radiusY * minDistFactor))
                            continue;


                        // gravity
                        double xDist   = m_lstParticles[p1].x - m_lstParticles[p2].x;
                        double yDist   = m_lstParticles[p1].y - m_lstParticles[p2].y;
                        double distMag = Math.Sqrt(xDist * xDist + yDist * yDist);  //pythagorean distance between the 2 points
                        
                        // The wanted separation is half the sum of all four radii: two 80x80
                        // covers want (80+80+80+80)/2 = 160 between their positions.
                        double diff1Dest = (m_lstParticles[p1].radiusX + m_lstParticles[p2].radiusX + m_lstParticles[p1].radiusY + m_lstParticles[p2].radiusY) / 2;
                        double diff1   = diff1Dest - distMag;
                        
                        // Overlap is turned into a squared ratio. At 40 apart the gap is 120, the
                        // ratio 0.75 and its square 0.5625. That square counts toward the
                        // particle's mass, and the push along the line between them is 0.5625 *
                        // kSpeed / 40 per pixel of offset.
                        if (diff1 > 0 && diff1Dest != 0)
                        {
                            double ratio1 = diff1 / diff1Dest;
                            ratio1       *= ratio1;
                            p1Mass       += ratio1;

                            // Particles at exactly the same point add mass but cannot push, since
                            // there is no direction.
                            if (distMag != 0)
                            {
                                ratio1    = ratio1 * kSpeed / distMag;
                                sumForceX += xDist * ratio1;
                                sumForceY += yDist * ratio1;
                            }
                        }
                    }
                    
                    
                    // keep particles away from borders
                    double distance = m_lstParticles[p1].x;
                    double desiredGap = 0;
                    
                    double Xsize = m_lstParticles[p1].radiusX; double Ysize = m_lstParticles[p1].radiusY;
                    
                    // Radii below 1 are raised to 1, so the border ratios below never divide by
                    // zero.
                    if (Xsize < 1)
                        Xsize = m_lstParticles[p1].radiusX = 1;
                    if (Ysize < 1)
                        Ysize = m_lstParticles[p1].radiusY = 1;

                    // Left border: a particle whose x is less than its width is pushed right by
                    // kSpeed times the squared fraction of the missing gap; at x = 20 with width
                    // 80 that is (60/80)^2 = 0.5625. At exactly x = 0 the mass is added but no
                    // push.
                    desiredGap = Xsize; distance = m_lstParticles[p1].x;
                    double distdiff = desiredGap - distance;
                    if (distdiff > 0)
                    {
                        double p = distdiff / desiredGap;
                        p *= p;
                        p1Mass += p;
                        if (distance != 0)
                        {
                            sumForceX += kSpeed * p;
                        }
                    }

                    // Right border: this applies only when the particle overhangs the right edge;
                    // the ratio is computed from its width plus the overhang, which is negative,
                    // and pushes left.
                    desiredGap = Xsize; distance = rcClient.Width - (m_lstParticles[p1].x + Xsize);
                    if (distance < 0)
                    {
                        distdiff = desiredGap + distance;
                        double p = distdiff / desiredGap;
                        p *= p;
                        p1Mass += p;
                        sumForceX -= kSpeed * p;
                    }

                    // Top border: same rule as the left border, on y and radiusY.
                    desiredGap = Ysize; distance = m_lstParticles[p1].y;
                    distdiff = desiredGap - distance;
                    if (distdiff > 0)
                    {
                        double p = distdiff / desiredGap;
                        p *= p;
                        p1Mass += p;
                        if (distance != 0)
                        {
                            sumForceY += kSpeed * p;
                        }
                    }

                    // Bottom border: pushes up once y is more than the height minus twice radiusY;
                    // the ratio grows as the particle goes further down.
                    desiredGap = Ysize; distance = m_lstParticles[p1].y - (rcClient.Height - Ysize);
                    distdiff = desiredGap + distance;
                    if (distdiff > 0)
                    {
                        double p = distdiff / desiredGap;
                        p *= p;
                        p1Mass += p;
                        sumForceY -= p * kSpeed;
                    }


                    // Dividing by the summed ratios turns the force into a weighted average, so
                    // crowding by many neighbours does not add up to a huge velocity.
                    if (p1Mass > 0)
                    {
                        m_lstParticles[p1].vx += sumForceX / p1Mass;
                        m_lstParticles[p1].vy += sumForceY / p1Mass;
                    }
                    }
                }

                // Second pass: velocities from the first pass are applied only now, so every force
                // was computed from the same positions.
                for (int p = 0; p < m_lstParticles.Count; p++)
                {
                    if (m_lstParticles[p] != null && p != nHilightedIndex && m_lstParticles[p].Visible)
                    {
                        int x = (int)m_lstParticles[p].x;
                        int y = (int)m_lstParticles[p].y;
                        
                        m_lstParticles[p].x = m_lstParticles[p].x + m_lstParticles[p].vx;
                        m_lstParticles[p].y = m_lstParticles[p].y + m_lstParticles[p].vy;

                        // Sub-pixel drift does not count as movement, which spares a repaint.
                        if ((int)m_lstParticles[p].x != x || (int)m_lstParticles[p].y != y)
                            bMoved = true;
                    }

                    if (m_lstParticles[p] != null && m_lstParticles[p].Visible)
                    {
                        Boolean DidIChange = doPhysics_LayoutParticleSize(p, false);
                        if (DidIChange)
                            bMoved = true;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            
            return bMoved;
        }

        /// <summary>
        /// This looks in reverse order to that specified in layout modej
        /// 
        /// The reflects the z-axis of the particles.
        /// </summary>
        /// <param name="pntMouse"></param>
        /// <returns></returns>
        private int doPhysics_SearchForLayoutItem(Point pntMouse)
        {
            // Hit-tests the mouse against grid cells, using m_LayoutX and m_LayoutY and the cell
            // size rather than a particle's current animated bounds, and returns the index or -1.
            // The hilighted particle's cell is tested first so it keeps the hilight while the
            // mouse stays in it; the rest are searched from the end of the list, the order in
            // which draw puts particles on top.
            if (m_lstParticles != null)
            {
                Rectangle rcClient = GetBackgroundRect();

                if (nHilightedIndex != -1 && nHilightedIndex < m_lstParticles.Count)
                {
                    LibraryCoverChooserParticle p = m_lstParticles[nHilightedIndex];
                    Rectangle rc = 
                        new Rectangle((int)p.m_LayoutX,
                                      (int)p.m_LayoutY + rcClient.Top,
                                      m_nLayoutRadius,
                                      m_nLayoutRadius);

                    if (rc.Contains(pntMouse))
                    {
                        return nHilightedIndex;
                    }
                }
                for (int i = m_lstParticles.Count -1; i >= 0; i--)
                {
                    LibraryCoverChooserParticle p = m_lstParticles[i];
                    if (p != null && p.Visible)
                    {
                        Rectangle rc = 
                            new Rectangle((int)p.m_LayoutX,
                                          (int)p.m_LayoutY + rcClient.Top,
                                          m_nLayoutRadius,
                                          m_nLayoutRadius);

                        if (rc.Contains(pntMouse))
                        {
                            return i;
                        }
                    }
                }
            }
            
            return -1;
        }
        
        private void doPhysics_HilightItem(int nItem)
        {
            // An index of -1 clears the hilight; any other index makes that particle the hilight,
            // enlarges it and shows its album in the status text.
            if (m_lstParticles == null || nItem > m_lstParticles.Count)
                return;
            
            if  (nItem == -1)
            {
                 DeselectSelected();
                 return;
            }
            
            Rectangle rcClient = GetBackgroundRect();

            // A new hilight starts with no recorded clicks, so the first left press only selects
            // and the second opens the menu.
            m_nMouseDownCountForHilightedItem = 0;
            
            LibraryCoverChooserParticle p = m_lstParticles[nItem];
            
            nHilightedIndex             = nItem;
            // The enlarged particle is centred on where the mouse was when it was hilighted.
            p.m_DesiredNonLayoutPos     = m_LastMouseMovePos;
            
            if (p.Album != null)
            {
                // Covers smaller than 160 pixels are raised to 160; a cover already at least that
                // tall instead moves up and left and grows through IncreaseRadius(20). Either way
                // it is then limited to the size of the background rectangle.
                int nMinimumSize = 160;
                if (p.radiusX < nMinimumSize)
                {
                    p.radiusX = nMinimumSize;
                }
                if (p.radiusY < nMinimumSize)
                {
                    p.radiusY = nMinimumSize;
                }
                else
                {
                    p.x      -= 28;
                    p.y      -= 14;
                    p.IncreaseRadius(20);
                }

                if (p.radiusX > rcClient.Width)
                    p.radiusX = p.radiusY = rcClient.Width;
                if (p.radiusY > rcClient.Height)
                    p.radiusY = p.radiusX = rcClient.Height;

                // With animation off, the enlarged cover is placed centred on the mouse and
                // clamped inside the background; it is only flagged for redraw.
                if (!DisplayModeMoving)
                {
                    p.x = p.m_DesiredNonLayoutPos.X - (p.radiusX / 2);
                    p.y = p.m_DesiredNonLayoutPos.Y - (p.radiusY / 2);
                    
                    if (p.x < 0)
                        p.x = 0;
                    if (p.x + p.radiusX > rcClient.Width)
                        p.x = rcClient.Width - p.radiusX;
                    if (p.y < 0)
                        p.y = 0;
                    if (p.y + p.radiusY > rcClient.Height)
                        p.y = rcClient.Height - p.radiusY;

                    p.NeedToRedraw = true;
                }
                else
                {
                    // With animation on, the enlarged size becomes the target and the current size
                    // returns to the cell size, so doPhysics_LayoutParticleSize grows it over
                    // several ticks.
                    p.m_DesiredRadiusX = p.radiusX;
                    p.m_DesiredRadiusY = p.radiusY;
                    p.radiusX = m_nLayoutRadius;
                    p.radiusY = m_nLayoutRadius;
                    p.x += 28;
                    p.y += 14;
                }

                // Set the status bar text to show the album
                string sStatusBarText = p.Album.Name;
                try
                {
                    sStatusBarText = p.Album.Artist.Name + " - " + p.Album.Name;
                    // The year is shown only when it lies between 1801 and 2099. If building the
                    // text throws, for example when the album has no artist, only the album name
                    // is shown.
                    if (p.Album.Year > 1800 && p.Album.Year < 2100)
                    {
                        sStatusBarText += " (" + p.Album.Year + ")";
                    }
                }
                catch
                {
                }
                SetStatusText.Invoke(sStatusBarText, "", false);
            }
        }
        
        /// <summary>
        /// Looks in normal order to that specified in layout mode
        ///
        /// This reflects the z-axis of the particles
        /// </summary>
        private void doPhysics_SearchForNewItemToHilight()
        {
            // Clears the status text unless it is showing load progress, then hilights the last
            // particle in the list whose current on-screen bounds contain the mouse, the same
            // order in which draw puts particles on top. If none contains it, the hilight stays
            // cleared.
            if (!m_bLibraryLoading)
                SetStatusText.Invoke("", "", false);

            if (m_lstParticles == null)
                return;
            
            Point p           = m_LastMouseMovePos;
            Rectangle rcClient = GetBackgroundRect();
            
            for (int i = m_lstParticles.Count -1; i >= 0; i-- )
            {
                LibraryCoverChooserParticle c = m_lstParticles[i];
                if (c != null && c.Visible)
                {
                    // Particle y is relative to the background top, so the rectangle is shifted
                    // down by it before testing the client-space mouse point.
                    Rectangle r = new Rectangle((int)c.x, (int)c.y + rcClient.Top, (int)c.radiusX, (int)c.radiusY);

                    bool bRectContainsX_Y = r.Contains(p);
                    if (bRectContainsX_Y)
                    {
                        doPhysics_HilightItem(i);
                        return;
                    }
                }
            }
        }

        public void DeselectSelected()
        {
            m_nMouseDownCountForHilightedItem = 0;

            // Sends the hilighted particle back toward the cell size and clears the hilight,
            // leaving its index in nPreviousHilightedIndex so draw keeps it above its neighbours
            // while it shrinks.
            if (nHilightedIndex != -1)
            {
                Rectangle rcInvalidate = m_lstParticles[nHilightedIndex].Bounds;
                
                nPreviousHilightedIndex = nHilightedIndex;
                
                m_lstParticles[nHilightedIndex].m_DesiredRadiusX = m_nLayoutRadius;
                m_lstParticles[nHilightedIndex].m_DesiredRadiusY = m_nLayoutRadius;

                // With animation off, the size, and in layout mode also the position, return at
                // once; otherwise the size step and layout physics ease it back.
                if (!DisplayModeMoving)
                {
                    m_lstParticles[nHilightedIndex].radiusX = m_lstParticles[nHilightedIndex].m_DesiredRadiusX;
                    m_lstParticles[nHilightedIndex].radiusY = m_lstParticles[nHilightedIndex].m_DesiredRadiusY;

                    if (LayoutMode)
                    {
                        m_lstParticles[nHilightedIndex].x = m_lstParticles[nHilightedIndex].m_LayoutX;
                        m_lstParticles[nHilightedIndex].y = m_lstParticles[nHilightedIndex].m_LayoutY;
                    }
                }

                if (!DisplayModeMoving)
                {
                    // Old and new bounds are widened by one pixel and repainted together, so no
                    // edge of the larger cover is left behind.
                    rcInvalidate.Inflate(1, 1);
                    Rectangle rcNew = m_lstParticles[nHilightedIndex].Bounds;
                    rcNew.Inflate(1, 1);

                    rcNew = Rectangle.Union(rcNew, rcInvalidate);
                    
                    this.Invalidate(rcNew);
                }
                m_lstParticles[nHilightedIndex].NeedToRedraw        = true;
                nHilightedIndex                                   = -1;
                
                // With the hilight gone, its size no longer counts toward the largest radius.
                RecalculateMaxRadius();
            }
        }

        /// <summary>
        /// Contains mouse specific physics (like dragging an album around, and working out which
        /// album the mouse is currently hovering over).
        /// 
        /// Called every 50 times doPhysics() is called.
        /// </summary>
        private void doPhysics_MouseCode()
        {
            try
            {
                // Decides whether the current hilight keeps it, moves the hilighted particle, and
                // otherwise looks for a new item to hilight. It runs from doPhysics when the
                // counter runs out; exceptions are swallowed.
                Point p       = m_LastMouseMovePos;
                bool bRectHit = false;
                
                if  (nHilightedIndex != -1)
                {
                    LibraryCoverChooserParticle part = m_lstParticles[nHilightedIndex];

                    Rectangle rectOnClient = part.Bounds;
                    
                    if (!part.Visible)
                        bRectHit  = false;
                    else
                        bRectHit  = rectOnClient.Contains(p);

                    // Holding the left button, an open context menu or an active drag all keep the
                    // hilight even when the mouse is outside the cover.
                    if (bLeftMouseDown || contextMenu.Visible)
                        bRectHit = true;

                    // This override is consumed here, so it affects one pass only.
                    if (bClickedSomewhereElse)
                        bRectHit = false;
                    
                    bClickedSomewhereElse     = false;

                    if (m_bDoingADragDrop)
                        bRectHit = true;

                    // In layout mode, moving into another album's cell switches the hilight at
                    // once, even while the mouse is still over the enlarged cover.
                    if (LayoutMode && !m_bDoingADragDrop)
                    {
                        bool bUseHilightCode = true;
                        if (bUseHilightCode)
                        {
                            int Layoutindex = doPhysics_SearchForLayoutItem(m_LastMouseMovePos);
                            if (Layoutindex != -1)
                            {
                                if (Layoutindex != nHilightedIndex)
                                {
                                        DeselectSelected();
                                        doPhysics_HilightItem(Layoutindex);
                                        return;
                                }
                            }
                        }
                    }
                    
                    if (bRectHit == true)
                    {
                        // release valve - when its selected set its radius to large
                        double diff1Dest = nLargestAllowedRadius - m_lstParticles[nHilightedIndex].radiusX;
                        // Growth toward nLargestAllowedRadius applies only to non-text display in
                        // free, moving mode: at radius 160 the gap is 40 and IncreaseRadius gets
                        // 4, then a tenth of the new gap.
                        if ((int)DisplayMode != (int)EnumCoverDisplayMode.Text)
                        {
                            if (diff1Dest > 0 && DisplayModeMoving && !LayoutMode)
                            {
                                m_lstParticles[nHilightedIndex].IncreaseRadius(diff1Dest / 10);
                            }
                        }
                        // While dragging in free mode, the cover is centred on the cursor; y is
                        // made relative to the background top.
                        if (bLeftMouseDown && m_bDoingADragDrop && !LayoutMode)
                        {
                            Point point             = this.PointToClient(Cursor.Position);

                            Rectangle rcClient      = GetBackgroundRect();
                            Rectangle rcTmp = new Rectangle((int)m_lstParticles[nHilightedIndex].x, 
                                                            (int)m_lstParticles[nHilightedIndex].y + rcClient.Top, 
                                                            (int)m_lstParticles[nHilightedIndex].radiusX, 
                                                            (int)m_lstParticles[nHilightedIndex].radiusY);
                            
                            m_lstParticles[nHilightedIndex].x  = point.X - rcTmp.Width / 2;
                            m_lstParticles[nHilightedIndex].y  = point.Y - rcTmp.Height / 2 - rcClient.Top;
                        }
                        else if (DisplayModeMoving && !LayoutMode)
                        {
                            // Otherwise, in free, moving mode, the cover drifts one pixel per pass
                            // toward the mouse on each axis and is clamped inside the background.
                            int centreX = rectOnClient.Left + rectOnClient.Width / 2;
                            int centreY = rectOnClient.Y + rectOnClient.Height / 2;

                            if (centreX > p.X)
                                m_lstParticles[nHilightedIndex].x--;
                            else if (centreX < p.X)
                                m_lstParticles[nHilightedIndex].x++;

                            if (centreY > p.Y)
                                m_lstParticles[nHilightedIndex].y--;
                            else if (centreY < p.Y)
                                m_lstParticles[nHilightedIndex].y++;

                            Rectangle rcClient      = GetBackgroundRect();
                            
                            if (m_lstParticles[nHilightedIndex].x < 0)
                                 m_lstParticles[nHilightedIndex].x = 0;
                            if (m_lstParticles[nHilightedIndex].x + m_lstParticles[nHilightedIndex].radiusX > rcClient.Width)
                                 m_lstParticles[nHilightedIndex].x = rcClient.Width - m_lstParticles[nHilightedIndex].radiusX;
                            if (m_lstParticles[nHilightedIndex].y < 0)
                                 m_lstParticles[nHilightedIndex].y = 0;
                            if (m_lstParticles[nHilightedIndex].y + m_lstParticles[nHilightedIndex].radiusY > rcClient.Height)
                                 m_lstParticles[nHilightedIndex].y = rcClient.Height - m_lstParticles[nHilightedIndex].radiusY;
                        }
                    }
                    else
                        DeselectSelected();
                }

                // When the hilight was lost, or there was none, another item under the mouse is
                // looked for.
                if (bRectHit == false)
                    doPhysics_SearchForNewItemToHilight();
            }
            catch (System.Exception)
            {
            }
        }

        private void doPhysics()
        {
            bool bMoved = false;
            
            // Vanishing particles are always handled first. Any present mean the whole control is
            // repainted this tick; the rest of the frame depends on animation and layout mode.
            if     (m_lstParticlesVanishing != null)
            {
                if (m_lstParticlesVanishing.Count > 0) bMoved = true;
                
                List<LibraryCoverChooserParticle> lstToDelete = new List<LibraryCoverChooserParticle>();

                foreach (LibraryCoverChooserParticle p in m_lstParticlesVanishing)
                {
                    // With animation off, outgoing particles are removed at once.
                    if (!DisplayModeMoving)
                        lstToDelete.Add(p);
                    else
                    {
                        double dDestX = p.m_LayoutX;
                        double dDestY = p.m_LayoutY;
                
                        // They move a tenth of the remaining distance each tick, snapping within 2
                        // pixels: a gap of 1000 drops to 900, 810 and so on, under the 20-pixel
                        // limit after about 38 ticks.
                        double dSpeed = 10;
                
                        if (p.x != dDestX)
                        {
                            double xDiff = (dDestX - p.x) / dSpeed;
                    
                            p.x = p.x + xDiff;
                            if (p.x - dDestX < 2 && p.x - dDestX > -2)
                                p.x = dDestX;
                        }
                
                        if (p.y != dDestY)
                        {
                            double yDiff = (dDestY - p.y) / dSpeed;
                    
                            p.y = p.y + yDiff;
                            if (p.y - dDestY < 2 && p.y - dDestY > -2)
                                p.y = dDestY;
                        }

                        double xDifference = p.x - dDestX;
                        double yDifference = p.y - dDestY;
                        double pD = Math.Sqrt(Math.Abs((xDifference) * (xDifference) + (yDifference) * (yDifference)));
                
                        // A particle is disposed once it is hidden or within 20 pixels of its
                        // off-screen target.
                        if (!p.Visible || pD < 20)
                            lstToDelete.Add(p);
                    }
                }
                
                // Removal happens after the loop, because removing from a List during foreach
                // throws.
                foreach (LibraryCoverChooserParticle p in lstToDelete)
                {
                    m_lstParticlesVanishing.Remove(p);
                    p.Dispose();
                }
            }

            if (DisplayModeMoving)
            {
                // Passing !bMoved means per-particle invalidation only when no vanishing particles
                // already forced a full repaint.
                if (LayoutMode)
                    doPhysics_LayoutMode(!bMoved);
                else
                    bMoved = doPhysics_NoneLayoutMode();
            }
            else
            {
                // Without animation, layout mode only repaints flagged particles, while free mode
                // repaints the whole control every tick.
                if (LayoutMode)
                    doPhysics_InvalidateNeedToRedraws();
                else
                    bMoved = true;
            }

            if (bMoved == true)
            {
                this.Invalidate();
            }
            
            // Mouse hit-testing runs every 50 ticks, or on the next tick after any mouse move,
            // because the move handler zeroes the counter.
            doPhysics_MouseCodeCounter--;
            if (doPhysics_MouseCodeCounter <= 0)
            {
                doPhysics_MouseCode();
                doPhysics_MouseCodeCounter = doPhysics_MouseCodeCounterCount;
            }
            
        }

        private void ResetMouseCodeCounter()
        {
            // Zero makes the next doPhysics call run doPhysics_MouseCode, since the decremented
            // counter is then at or below zero.
            doPhysics_MouseCodeCounter = 0;
        }
        
        private void draw(Graphics g)
        {
            // Paints every particle in z order and refreshes the shared size fields; exceptions
            // are swallowed so painting never throws.
            try
            {
                GraphicsUtils.ApplyRenderQuality(g, GraphicsUtils.RenderQualityCA);

                Rectangle r = GetBackgroundRect();
                
                // width and height are the background size minus the largest non-hilighted radius
                // plus one; when either changes, the largest radius is recomputed.
                int iLargestAllowed     = (int)(LibraryCoverChooserParticle.nLargestRadius + 1);
                
                if (width != r.Width - iLargestAllowed)
                {
                    width  = r.Width  - iLargestAllowed;
                    RecalculateMaxRadius();
                }
                if (height != r.Height - iLargestAllowed)
                {
                    height = r.Height - iLargestAllowed;
                    RecalculateMaxRadius();
                }

                m_top 		= r.Y;

                // Outgoing particles are drawn first, so they pass underneath the new page.
                if (m_lstParticlesVanishing != null)
                {
                    foreach (LibraryCoverChooserParticle p in m_lstParticlesVanishing)
                    {
                        if (p.Visible)
                        {
                            if (p != null)
                                p.draw(g, r, false, DisplayMode, true, SortMode, m_bLayoutMode);
                        }
                    }
                }
                
                // Ordinary particles are drawn in list order, so later particles sit on top. The
                // previously hilighted particle comes next, and the hilighted one is drawn last
                // with the hilight flag set, so it is always on top.
                if (m_lstParticles != null)
                {
                    for (int i = 0; i < m_lstParticles.Count; i++)
                    {
                        if (nHilightedIndex != i && nPreviousHilightedIndex != i && m_lstParticles[i] != null && m_lstParticles[i].Visible)
                        {
                            m_lstParticles[i].draw(g, r, false, DisplayMode, true, SortMode, m_bLayoutMode);
                        }
                    }
                    if (nPreviousHilightedIndex != -1 && nPreviousHilightedIndex != nHilightedIndex)
                    {
                        if (m_lstParticles[nPreviousHilightedIndex] != null && nPreviousHilightedIndex < m_lstParticles.Count)
                        {
                            m_lstParticles[nPreviousHilightedIndex].draw(g, r, false, DisplayMode, true, SortMode, m_bLayoutMode);
                        }
                    }
                    if (nHilightedIndex != -1)
                    {
                        if (nHilightedIndex < m_lstParticles.Count)
                        {
                            int i = nHilightedIndex;

                            if (m_lstParticles[i] != null)
                                m_lstParticles[i].draw(g, r, true, DisplayMode, true, SortMode, m_bLayoutMode);
                        }
                    }
                }
                
            }
            catch (System.Exception)
            {
            }
        }
        
        private void timer1_Tick(object sender, EventArgs e)
        {
            // The timer is turned off for the duration of the tick, so a slow frame cannot start
            // another tick before this one ends.
            timer1.Enabled = false;
            
            // Animation and cover loading pause while the context menu or any of these menu items
            // is on screen, such as when one of the tool strip drop-downs is open.
            if (!contextMenu.Visible            && 
                !menuToolSearchKeyword.Visible  && 
                !menuToolSearchGenre.Visible   && 
                !menuToolSearchColours.Visible      && 
                !buttonSortAlbumName.Visible      && 
                !maxCoversToDisplayToolStripMenuItem.Visible && 
                !displayArtwork.Visible           &&
                !buttonLayout.Visible)
            {
                try
                {
                    doPhysics();
                }
                catch
                {
                }
                
                try
                {
                    LookForCoverart();
                }
                catch
                {
                }
            }
            
            timer1.Enabled = true;
        }
        

        //******************************************************************
        #region Manage movement of particles
        
        private void LibraryCoverChooser_MouseMove(object sender, MouseEventArgs e)
        {
            if (e != null)
            {
                // Checks for a drag first, then records the position and wakes the mouse code for
                // the next tick.
                CheckForDragStart(sender, e);
                
                this.Cursor = Cursors.Default;

            
                m_LastMouseMovePos = new Point(e.X, e.Y);
                ResetMouseCodeCounter();
                
                // The left-button flag follows the move events; a move with any other button state
                // ends a drag.
                if (e.Button == MouseButtons.Left)
                {
                    bLeftMouseDown    = true;
                }
                else
                {
                    bLeftMouseDown    = false;
                    if (m_bDoingADragDrop)
                    {
                        m_bDoingADragDrop = false;
                    }
                }
            }
        }
        #endregion
        //******************************************************************

        private void LibraryCoverChooser_MouseDown(object sender, MouseEventArgs e)
        {
            // In party mode, context menus are only shown when the options allow them.
            Boolean bEnableContext = true;
            if (m_bPartyMode && !MooseForm.Options.PartyShowContextMenus)
                bEnableContext = false;
            if (e != null)
            {
                // Any press disarms a pending drag; a left press on a hilighted album arms it
                // again below.
                m_bPossibleDrag    = false; m_PossibleDragStart = new Point(0, 0);

                if (e.Button == MouseButtons.Left)
                {
                    // A second left press on the same hilight opens the context menu at the mouse,
                    // and the count starts again.
                    if (nHilightedIndex != -1)
                        m_nMouseDownCountForHilightedItem++;
                    
                    
                    if (nHilightedIndex != -1 && m_nMouseDownCountForHilightedItem > 1)
                    {
                        bClickedSomewhereElse = false;
                        nContextMenuItemIndex = nHilightedIndex;
                        if (bEnableContext)
                        {
                            contextMenu.Show(this, e.X, e.Y);
                            contextMenu.Items["contextCreateMIPPlaylist"].Enabled = contextMIPEnabled();
                        }
                        m_nMouseDownCountForHilightedItem = 0;
                    }
                }
                
                // In touch screen mode, no drag is armed; only a right press opens the context
                // menu.
                if (TouchScreenMode)
                {
                    if (e.Button == MouseButtons.Right)
                    {
                        bLeftMouseDown = false;
                        if (m_bDoingADragDrop)
                        {
                            m_bDoingADragDrop = false;
                        }
                        
                        bClickedSomewhereElse = false;
                        nContextMenuItemIndex = nHilightedIndex;
                        if (bEnableContext)
                        {
                            contextMenu.Items["contextCreateMIPPlaylist"].Enabled = contextMIPEnabled();
                            contextMenu.Show(this, e.X, e.Y);
                        }
                    }
                }
                else
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        // A left press on a hilighted album arms a possible drag, except on Mono,
                        // and stores the press point as the cover's desired position.
                        if (!MooseForm.Mono)
                        {
                            if (nHilightedIndex != -1)
                            {
                                m_bPossibleDrag = true; m_PossibleDragStart = e.Location;
                                m_lstParticles[nHilightedIndex].m_DesiredNonLayoutPos = e.Location;
                            }
                        }
                        bLeftMouseDown  = true;
                    }
                    else
                    {
                        bLeftMouseDown = false;
                        if (m_bDoingADragDrop)
                        {
                            m_bDoingADragDrop = false;
                        }
                    }
                    // A right press captures the hilighted index (which may be -1) and opens the
                    // context menu; the playlist entry is enabled only when the server supports
                    // it.
                    if (e.Button == MouseButtons.Right)
                    {
                        bClickedSomewhereElse = false;
                        nContextMenuItemIndex = nHilightedIndex;
                        if (bEnableContext)
                        {
                            contextMenu.Items["contextCreateMIPPlaylist"].Enabled = contextMIPEnabled();
                            contextMenu.Show(this, e.X, e.Y);
                        }
                    }
                }
            }
        }
        
        private void LibraryCoverChooser_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing any button clears the left-button flag and ends a drag.
            bLeftMouseDown = false;
            if (m_bDoingADragDrop)
            {
                m_bDoingADragDrop = false;
            }
        }

        private void LibraryCoverChooser_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the control drops the hilight and parks the mouse position at (0,0). The
            // left-button flag is kept during a drag, because a drag normally leaves the control.
            DeselectSelected();
            m_LastMouseMovePos = new Point(0,0);

            if (!m_bDoingADragDrop)
                bLeftMouseDown = false;

            if (!m_bLibraryLoading)
                SetStatusText.Invoke("", "", false);
        }

        private void LibraryCoverChooser_MouseEnter(object sender, EventArgs e)
        {
            // Entering the control starts with a clean mouse state.
            bLeftMouseDown = false;
            if (m_bDoingADragDrop)
            {
                m_bDoingADragDrop = false;
            }
        }
        
        private void LibraryCoverChooser_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the hilighted album plays it. In party mode the options decide
            // whether it is added, played or inserted, and any other option value leaves it
            // unqueued; otherwise Ctrl+double-click adds instead of playing.
            if (nHilightedIndex != -1)
            {
                bool bControlDown = (Control.ModifierKeys == Keys.Control);

                QueueMode queueMode = QueueMode.Play;
                if (PartyMode)
                {
                    switch (MooseForm.Options.PartyPlayMode)
                    {
                        case MooseOptions.EnterMode.Add:
                            queueMode = QueueMode.Add;
                            break;

                        case MooseOptions.EnterMode.Play:
                            queueMode = QueueMode.Play;
                            break;

                        case MooseOptions.EnterMode.Insert:
                            queueMode = QueueMode.Insert;
                            break;

                        default:
                            return;
                    }
                }
                else
                {
                    if (bControlDown)
                    {
                        queueMode = QueueMode.Add;
                    }
                }
                PlayLibraryItem(m_lstParticles[nHilightedIndex].Album, queueMode);
            }
        }
        #endregion

        //******************************************************************
        #region Adaption
        #endregion
        //******************************************************************
        #region Particle Creation


        public void PrepareAlbumList(int nRequired, bool bRepopulate)
        {
            // Refreshes the shared size fields with a 12-pixel inset, points the particle class at
            // this control and rebuilds the album list.
            Rectangle r = GetBackgroundRect();
            
            int minusPixelWidthHeight = 12;
            
            width                     = r.Width  - minusPixelWidthHeight;
            height                    = r.Height - minusPixelWidthHeight;

            m_top                     = r.Y;
            LibraryCoverChooserParticle.m_Parent = this;
            PopulateAlbumList();
        }

        public void UpdateStatusValues()
        {
            // Reports the page's album count, then its distinct artist names and total songs, each
            // as a value and label pair. The counts cover the particles on screen, not the whole
            // filtered list.
            if (m_lstParticles != null)
                SetStatusText.Invoke(m_lstParticles.Count.ToString(), "albums", false);
            else
                SetStatusText.Invoke("0", "albums", false);

            int nSongCount              = 0;
            Hashtable hashArtistCount   = new Hashtable();
            
            if (m_lstParticles != null)
            {
                foreach (LibraryCoverChooserParticle p in m_lstParticles)
                {
                    if (p != null && p.Album != null && p.Album.Artist != null)
                    {
                        // The hashtable only serves to count distinct artist names; its values are
                        // empty strings.
                        if (!hashArtistCount.Contains(p.Album.Artist.Name))
                            hashArtistCount.Add(p.Album.Artist.Name, "");

                        nSongCount += p.Album.ListSongs.Count;
                    }
                }
            }

            SetStatusText.Invoke(hashArtistCount.Keys.Count.ToString(), "artists", false);
            SetStatusText.Invoke(nSongCount.ToString()                 , "songs"  , false);

            hashArtistCount.Clear();
        }

		public void DestroyParticles()
		{
			// Clears indices and the shared count, disposes every particle and sets the list to
			// null. Exceptions during disposal are ignored. Vanishing particles are not touched.
			nHilightedIndex       = -1;
			nPreviousHilightedIndex = -1;
            
			m_nParticles = 0;
            try
            {
                if (m_lstParticles != null)
                {
                    foreach (LibraryCoverChooserParticle m in m_lstParticles)
                        m.Dispose();
                    m_lstParticles.Clear();
                }
            }
            catch
            {
            }
            // Null here means the next CreateParticles_Albums_Paged call finds nothing to reuse
            // and creates every particle new.
            m_lstParticles = null;
		}

        public void CreateParticles_Dummy(int nMaxCount)
        {
            // Fills the list with nMaxCount default particles that have no album.
            m_nParticles = nMaxCount;
			
			m_lstParticles    = new List<LibraryCoverChooserParticle>();
			
			for (int i = 0; i < m_nParticles; i++)
			{
				m_lstParticles.Add(new LibraryCoverChooserParticle());
			}
        }

        public bool IncludeAlbum(Library.Album album)
        {
            // An album must pass the colour filter and then the text, alpha-strip and genre
            // filters.
            if (!IncludeAlbum_ColourMatch(album))
                return false;

            if (!IncludeAlbum_TextMatch(album))
                return false;

            return true;
        }

        public bool IncludeAlbum_TextMatch(Library.Album album)
        {
            // Alpha strip: the character MooseForm.GetFirstRealCharacter takes from the album or
            // artist name must occur in m_sAlpha, ignoring case. With m_sAlpha "abc", a first
            // character "B" passes. An exception keeps the album.
            try
            {
                if (m_sAlpha != "" && ToolStripAlpha)
                {
                    if (m_eAlphaMode == EnumAlphaStripMode.Album)
                    {
                        string sStart = MooseForm.GetFirstRealCharacter(album.Name);
                        if (m_sAlpha.ToLower().IndexOf(sStart.ToLower()) == -1)
                            return false;
                    }
                    if (m_eAlphaMode == EnumAlphaStripMode.Artist)
                    {
                        string sStart = MooseForm.GetFirstRealCharacter(album.Artist.Name);
                        if (m_sAlpha.ToLower().IndexOf(sStart.ToLower()) == -1)
                            return false;
                    }
                }
            }
            catch
            {
            }

            try
            {
                // Genres: the album passes when any of its genre IDs, mapped to a name under the
                // current simplify option, is among the selected names. The check is skipped when
                // no library is available, and an exception keeps the album.
                if (m_lstSelectedGenres.Count > 0)
                {
                    if (Library != null)
                    {
                        bool bFoundOne = false;

                        List<int> lstGenres = album.GetGenres();
                        foreach (int i in lstGenres)
                        {
                            string sGenre = Library.GetGenre(i, MooseForm.Options.SimplifyGenres);

                            if (m_lstSelectedGenres.Contains(sGenre))
                            {
                                bFoundOne = true;
                            }
                        }

                        if (!bFoundOne)
                            return false;
                    }
                }
            }
            catch
            {
            }


            // Text search: a non-empty SearchText must occur in the album name or the artist name,
            // ignoring case; empty text keeps every album.
            switch (SearchMode)
            {
                case EnumCoverSearchMode.All:
                    break;
                case EnumCoverSearchMode.Text:
                    if (SearchText != "")
                    {
                        string sSearchText = SearchText.ToLower();

                        if (album.Name.ToLower().IndexOf(sSearchText) != -1)
                            return true;
                        if (album.Artist.Name.ToLower().IndexOf(sSearchText) != -1)
                            return true;
                        return false;
                    }
                    
                    return true;
            }
            
            return true;
        }

        public bool IncludeAlbum_ColourMatch(Library.Album album)
        {
            // Tests the album's artwork colour against the current colour mode; for any mode value
            // not listed below, bIncluded stays false.
            bool bIncluded = false;

            switch (ColourMode)
            {
                case EnumCoverColourMode.All:
                    bIncluded = true; break;

                case EnumCoverColourMode.Artwork:
                    bIncluded = !album.AlbumArtworkColour.IsEmpty;
                    break;
                
                // Keeps colours with saturation above 0.5.
                case EnumCoverColourMode.Rainbow:
                    bIncluded = album.AlbumArtworkColour.GetSaturation() > 0.5f; 
                    break;
                    
                // Keeps hues strictly inside ten degrees of the reference hue: a reference of 200
                // keeps 190 < hue < 210.
                case EnumCoverColourMode.Hue:
                    float fHue1 = ColHueMatch.GetHue(); 
                    float fHue2 = fHue1 - 10;double dHueHigh = fHue1 + 10;
                    
                    if (dHueHigh < fHue2)
                    {
                        fHue2 = 0;
                        dHueHigh = 360;
                    }

                    float fHueSample = album.AlbumArtworkColour.GetHue();
                    bIncluded = (fHueSample >fHue2 && fHueSample < dHueHigh);
                    break;

                // Brightness values from Color.GetBrightness run from 0 to 1; this keeps albums no
                // brighter than the reference colour.
                case EnumCoverColourMode.BrightnessMax:
                    float fBrightness        = ColHueMatch.GetBrightness(); 
                    float fAlbumBrightness   = album.AlbumArtworkColour.GetBrightness();
                    
                    bIncluded = fAlbumBrightness <= fBrightness;
                    
                    break;
                case EnumCoverColourMode.BrightnessMin:
                    float fBrightness2       = ColHueMatch.GetBrightness(); 
                    float fAlbumBrightness2  = album.AlbumArtworkColour.GetBrightness();
                    
                    bIncluded = fAlbumBrightness2 >= fBrightness2;
                    break;
            }

            return bIncluded;
        }
        
        public bool PopulateAlbumList(bool bRepopulate)
        {
            // Rebuilds when no list exists or a rebuild is asked for, and reports whether any
            // album passed the filters.
            if (m_AlbumList == null || bRepopulate)
            {
                PopulateAlbumList();
            }
            
            return m_AlbumList.Count != 0;
        }
        
        /// <summary>
        /// Called to get a list of albums to display that is the same size
        /// as the screen capacity.
        /// </summary>
        /// <param name="nMaxCount"></param>
        /// <param name="nStartOffset"></param>
        public void CreateParticles_Albums_Paged(int nMaxCount, int nStartOffset, bool bRepopulate)
        {
            // Builds the particle list for albums [nStartOffset, nStartOffset + nMaxCount),
            // clipped to the list. Particles already showing one of those albums are kept and
            // others are created; every particle not kept moves to the vanishing list with an
            // off-screen target. Nothing changes when the album list is empty.
            if (!PopulateAlbumList(bRepopulate))
                return;
            
            m_nParticles      = nMaxCount;
            
			List<LibraryCoverChooserParticle> lstTemp = new List<LibraryCoverChooserParticle>();
            int nCount        = 0;

            // With 100 albums, offset 80 and 30 per page, the loop stops at 100 and creates 20
            // particles.
            int loopend = nStartOffset + nMaxCount;
            
            if (loopend >= m_AlbumList.Count)
                loopend = m_AlbumList.Count;

            List<LibraryCoverChooserParticle> lstFound = new List<LibraryCoverChooserParticle>();

            for (int i = nStartOffset; i < loopend; i++)
            {
                Library.Album d = (Library.Album)m_AlbumList[i];
                LibraryCoverChooserParticle p = null;
                
                // An album still on screen keeps its particle, so it glides from its old slot to
                // its new one instead of flying in.
                if (m_lstParticles != null)
                {
                    foreach (LibraryCoverChooserParticle h in m_lstParticles)
                    {
                        if (h != null && h.Album == d)
                        {
                            p = h;
                            lstFound.Add(h);
                        }
                    }
                }
                
                bool bNewOne               = false;
                
                if (p == null)
                {
                    Color col              = Color.DarkGray;
                    
                    // New particles take the album's artwork colour, or dark grey when it has
                    // none.
                    if (!d.AlbumArtworkColour.IsEmpty)
                    {
                        col                = d.AlbumArtworkColour;
                    }

                    bNewOne                = true;
                    p                      = new LibraryCoverChooserParticle(col);
                    
                    if (LayoutMode)
                    {
                        // In layout mode, new particles start just beyond the edge they scroll in
                        // from: Right places them past the right edge and Left one cell before the
                        // left edge, and they then ease into their slots.
                        switch (m_LastScrollDirection)
                        {
                            case EnumScrollDirection.Left:
                                p.x                    = -m_nLayoutRadius;
                                break;
                            case EnumScrollDirection.Right:
                                p.x                    = this.Width + m_nLayoutRadius;
                                break;
                            case EnumScrollDirection.Up:
                                p.y                    = -m_nLayoutRadius;
                                break;
                            case EnumScrollDirection.Down:
                                p.y                    = this.Height;
                                break;
                            // With no direction yet, such as on first display, they come in from
                            // beyond the bottom-left corner.
                            default:
                                p.x                    = -m_nLayoutRadius;
                                p.y                    = this.Height + m_nLayoutRadius;
                                break;
                        }
                    }
                }
                
                if (p != null)
                {
						p.Album                = d;
                        
                        // Layout mode resets every particle to the cell size. Free mode resets the
                        // radius but restores the previous size of particles that were visible, so
                        // reused covers keep their size; without animation they get a random
                        // position.
                        if (LayoutMode)
                            p.ResetRadius(m_nLayoutRadius, LayoutMode);
                        else
                        {
                            double dRadiusX = p.radiusX;
                            double dRadiusY = p.radiusY;
                            p.ResetRadius(0, LayoutMode);
                            if (p.Visible)
                            {
                                p.radiusX = dRadiusX;
                                p.radiusY = dRadiusY;
                            }
                            
                            if (!DisplayModeMoving)
                            {
                                p.RandomPosition();
                            }
                        }
						p.Visible              = true;
						lstTemp.Add(p);
                        
						// In free, animated mode, a new cover starts at one pixel and grows
						// through the size step, which gives a transition effect.
						if (bNewOne && !LayoutMode && DisplayModeMoving)  //If its new, and its not in layout mode, lets make it display so we can get a transition effect
						{
							p.radiusX = 1;
							p.radiusY = 1;
						}
                        
						nCount++;
                }
            }
            
            // What remains in the old list after removing the reused particles is exactly the set
            // that leaves the screen.
            foreach (LibraryCoverChooserParticle h in lstFound)
                m_lstParticles.Remove(h);

            if (m_lstParticles != null)
            {
                if (m_lstParticlesVanishing == null)
                    m_lstParticlesVanishing = new List<LibraryCoverChooserParticle>();

                foreach (LibraryCoverChooserParticle p in m_lstParticles)
                {
                    p.Vanishing = true;
                    m_lstParticlesVanishing.Add(p);
                    
                    // Free mode sends each outgoing particle to a random point in [-2W, 3W) by
                    // [-2H, 3H). If x or y falls inside the control's span, x is moved four radii
                    // past the left edge.
                    if (!LayoutMode)
                    {
                        if (m_rnd != null)
                        {
                            p.m_LayoutX = m_rnd.Next(this.Width * 5) - this.Width * 2;
                            p.m_LayoutY = m_rnd.Next(this.Height * 5) - this.Height * 2;
                        }

                        if (m_rnd == null || ((p.m_LayoutX > 0 && p.m_LayoutX < this.Width) || (p.m_LayoutY > 0 && p.m_LayoutY < this.Height)))
                            p.m_LayoutX = -p.radiusX * 4;
                    }

                    else
                    {
                        // Layout mode sends outgoing particles four radii past the edge opposite
                        // the scroll: after scrolling Right they leave to the left, and with no
                        // direction they leave through the top.
                        if (m_LastScrollDirection == EnumScrollDirection.Right)
                            p.m_LayoutX = -(p.radiusX * 4);
                        else if (m_LastScrollDirection == EnumScrollDirection.Left)
                            p.m_LayoutX = this.Width + (p.radiusX * 4);
                        else if (m_LastScrollDirection == EnumScrollDirection.Up)
                            p.m_LayoutY = this.Height + (p.radiusY * 4);
                        else
                            p.m_LayoutY = -(p.radiusY * 4);
                    }
                }
            }

            // The new page becomes current; the vanishing list keeps the outgoing particles alive
            // until doPhysics disposes them.
            m_lstParticles                  = lstTemp;

            UpdateStatusValues();

            UpdateScrollbarChangeValues();
        }

        private void UpdateScrollbarChangeValues()
        {
            // Scrollbars range over the whole album list, with a large change of one page and a
            // small change of one column (horizontal, m_nLayoutDown albums) or one row (vertical,
            // m_nLayoutAcross albums). As WinForms reaches at most Maximum - LargeChange + 1, 100
            // albums and 70 per page allow offsets up to 31.
            hScrollBar.Maximum   = m_AlbumList.Count;
            hScrollBar.LargeChange = m_nParticles;
            if (m_nLayoutDown > 0)
                hScrollBar.SmallChange = m_nLayoutDown;
            else
                hScrollBar.SmallChange = 1;

            vScrollBar.Maximum     = m_AlbumList.Count;
            vScrollBar.LargeChange = m_nParticles;
            if (m_nLayoutAcross > 0)
                vScrollBar.SmallChange = m_nLayoutAcross;
            else
                vScrollBar.SmallChange = 1;
        }
        #endregion
        //******************************************************************
        #region General

        #endregion
        //******************************************************************

        public bool ToolStripAlpha
        {
            // Showing or hiding the alpha strip changes both the filter and the height of the
            // background rectangle.
            get
            {
                return m_bToolStripAlpha;
            }
            set
            {
                m_bToolStripAlpha = value;
                SaveSettings();
            }
        }

        private void menuShowAlphaBar_Click(object sender, EventArgs e)
        {
            ToolStripAlpha             = !ToolStripAlpha;
            // The strip's visibility follows the setting, and layout mode relays out for the new
            // height. The album list is not rebuilt here.
            toolStripAlpha.Visible     = ToolStripAlpha;
            
            if (LayoutMode)
                DoLayout();
        }

        /// <summary>
        /// A new letter selection or alpha mode returns to the first page and rebuilds the list.
        /// </summary>
        private void toolStripAlpha_SelectionAltered(string sAlpha, EnumAlphaStripMode eMode)
        {
            m_sAlpha       = sAlpha;
            m_eAlphaMode   = eMode;
            m_nStartOffset = 0;
            DoRepopulate();
            DoLayout();
        }

        public int VisibleParticleCount()
        {
            // Counts particles on the current page, or the shared page count when no list exists.
            if (m_lstParticles != null)
                return m_lstParticles.Count;
            return m_nParticles;
        }
        
        private void SaveSettings()
        {
            // Copies every persisted option into MooseForm.Options, except while LoadSettings or
            // the constructor is applying values.
            if (!m_bLoadingSettings)
            {
                MooseForm.Options.CoversLayoutMode      = LayoutMode;
                MooseForm.Options.CoversMoving          = DisplayModeMoving;
                MooseForm.Options.CoversAlphaBar        = ToolStripAlpha;
                MooseForm.Options.CoversColourMode      = (int)ColourMode;
                MooseForm.Options.CoversMax             = MaxCovers;
                MooseForm.Options.CoversMin             = MinLayoutCovers;
                MooseForm.Options.CoversDisplayMode     = (int)DisplayMode;
                MooseForm.Options.CoversHueMatch        = ColHueMatch;
                MooseForm.Options.CoversSortingMode     = SortMode;
                MooseForm.Options.CoversSortingModeReverse = ReverseSort;
                MooseForm.Options.CoversScrollbarMode   = (int)ScrollbarMode;
                
                
                // Only a single selected genre is stored; with none or several selected, an empty
                // string is stored.
                if (m_lstSelectedGenres.Count == 1)
                {
                    MooseForm.Options.CoversGenres         = m_lstSelectedGenres[0] as string;
                }
                else
                {
                    MooseForm.Options.CoversGenres         = "";
                }
            }
        }
        
        private void LoadSettings()
        {
            // Assigns each stored option through its property, so side effects such as scrollbar
            // visibility and trackbar limits happen, while the flag stops those setters from
            // saving half-applied state. Enum options are stored as ints and cast back.
            m_bLoadingSettings = true;
            
            if (!DesignMode)
            {
                LayoutMode               = MooseForm.Options.CoversLayoutMode;
                DisplayModeMoving        = MooseForm.Options.CoversMoving;
                ToolStripAlpha           = MooseForm.Options.CoversAlphaBar;
                ColourMode               = (EnumCoverColourMode)MooseForm.Options.CoversColourMode;
                MaxCovers                = MooseForm.Options.CoversMax;
                MinLayoutCovers          = MooseForm.Options.CoversMin;
                DisplayMode              = (EnumCoverDisplayMode)MooseForm.Options.CoversDisplayMode;
                ColHueMatch              = MooseForm.Options.CoversHueMatch;
                SortMode                 = MooseForm.Options.CoversSortingMode;
                ReverseSort              = MooseForm.Options.CoversSortingModeReverse;
                ScrollbarMode            = (EnumCoverScrollbars)MooseForm.Options.CoversScrollbarMode;
                
                // A stored genre is only applied when none is selected yet, so loading never adds
                // a second one.
                if (m_lstSelectedGenres.Count == 0)
                {
                    if (!String.IsNullOrEmpty(MooseForm.Options.CoversGenres))
                        m_lstSelectedGenres.Add(MooseForm.Options.CoversGenres);
                }
                
            }

            m_bLoadingSettings = false;
        }

        private void menuToolSearchGenre_DropDownOpening(object sender, EventArgs e)
        {
            // Builds the genre menu on first opening, or again when the simplify option has
            // changed since the last build.
            if (m_bLastGenreMenuBuiltWithSimplify != MooseForm.Options.SimplifyGenres ||
                menuToolSearchGenre.DropDownItems == null ||
                menuToolSearchGenre.DropDownItems.Count < 3)
            {
                BuildGenreMenu(menuToolSearchGenre, false);
                m_bLastGenreMenuBuiltWithSimplify = MooseForm.Options.SimplifyGenres;
            }
        }

        private void menuToolSearchMoreGenres_DropDownOpening(object sender, EventArgs e)
        {
            // The More submenu is filled when first opened; BuildGenreMenu then unhooks this
            // handler, so later openings keep the built list.
            BuildGenreMenu((ToolStripMenuItem)sender, true);
        }
        
        private void menuToolSearchGenre_DropDownClosed(object sender, EventArgs e)
        {
        }
        
        public void BuildGenreMenu(ToolStripMenuItem parentMenu, bool bMoreMenu)
        {
            // Fills the menu with genres ordered by how many albums use them. The main menu gets
            // an "All" entry, the first 21 genres and a "More" submenu; the More submenu gets
            // entries 22 to 401.
            parentMenu.DropDownItems.Clear();
            
            bool bSimplifyMode   = MooseForm.Options.SimplifyGenres;

            if (!bMoreMenu)
            {
                ToolStripMenuItem allGenresMenu = new ToolStripMenuItem();
                allGenresMenu.Name = "All";
                allGenresMenu.Text = "All Genres in Library";
                allGenresMenu.Click += new EventHandler(GenreMenuItemClick);
                allGenresMenu.Checked = m_lstSelectedGenres.Count == 0;
                
                parentMenu.DropDownItems.Add(allGenresMenu);
            }
            else
            {
                parentMenu.DropDownOpening -= menuToolSearchMoreGenres_DropDownOpening;
            }

            
            if (Library != null)
            {
                if (Library.ListGenres.Count > 0)
                {
                    // Counts albums per genre name under the current simplify option; an album
                    // with several genres counts once in each.
                    Dictionary<string, int> dictGenreCount = new Dictionary<string, int>();
                    
                    foreach (Library.Artist a in Library.ListArtists)
                    {
                        foreach (Library.Album al in a)
                        {
                            List<int> lstGenres = al.GetGenres();
                            foreach (int i in lstGenres)
                            {
                                string sGenre = Library.GetGenre(i, bSimplifyMode);
                                
                                if (dictGenreCount.ContainsKey(sGenre))
                                    dictGenreCount[sGenre]++;
                                else
                                    dictGenreCount[sGenre] = 1;
                            }
                        }
                    }
                    
                    SortedList sortedList = new SortedList();
                    
                    
                    try
                    {
                        foreach (string s in dictGenreCount.Keys)
                        {
                            string sGenre = s;

                            if (!String.IsNullOrEmpty(sGenre))
                            {
                                int nAlbumCount = 0;
                                if (dictGenreCount.ContainsKey(sGenre))
                                    nAlbumCount = dictGenreCount[sGenre];

                                // Sort key: 999999 minus the count, zero-padded, then the name.
                                // Rock with 120 albums gives "999879Rock", Jazz with 15 gives
                                // "999984Jazz", so Rock sorts first and equal counts fall back to
                                // name order. Keys cannot repeat, because names come from the
                                // dictionary keys.
                                string sSortString = String.Format("{0:000000}{1}", 999999 - nAlbumCount, sGenre);
                                sortedList.Add(sSortString, sGenre);
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        MooseOptions.AddToLog("EXCEPTION: BuildGenreMenu: " + e.Message);
                    }

                    // As i > 20 is the stopping test, the main menu holds indices 0 to 20, and the
                    // More menu skips those and stops after 400.
                    int nInitialGenres    = 20;
                    int nMaxGenres        = 400;

                    for (int i = 0; i < sortedList.Count; i++)
                    {
                        if (!bMoreMenu && i > nInitialGenres)
                            break;

                        if (i > nMaxGenres)
                            break;

                        if (!bMoreMenu || i > nInitialGenres)
                        {
                            string sGenre      = (string)sortedList.GetByIndex(i);
                            ToolStripMenuItem genreToolMenu = new ToolStripMenuItem();
                            genreToolMenu.Name = sGenre;
                            
                            // Labels are cut to 40 characters and show the album count, while Name
                            // keeps the full genre, which is what the filter compares.
                            if (sGenre.Length > 40)
                                genreToolMenu.Text = sGenre.Substring(0, 40) + "...";
                            else
                                genreToolMenu.Text = sGenre;

                            if (dictGenreCount.ContainsKey(sGenre))
                                genreToolMenu.Text += " [" + dictGenreCount[sGenre] + "]";

                            genreToolMenu.Click +=new EventHandler(GenreMenuItemClick);
                            
                            if (m_lstSelectedGenres.Count > 0)
                                genreToolMenu.Checked = m_lstSelectedGenres.Contains(sGenre);
                            
                            parentMenu.DropDownItems.Add(genreToolMenu);
                        }
                    }
                }
                
                {
                    // The More entry gets a placeholder child, so it shows as a submenu and raises
                    // DropDownOpening, where the real list replaces it.
                    if (!bMoreMenu)
                    {
                        ToolStripMenuItem genreToolMenu    = new ToolStripMenuItem();
                        genreToolMenu.Name                 = "More";
                        genreToolMenu.Text                 = "More Genres";
                        genreToolMenu.DropDownOpening += menuToolSearchMoreGenres_DropDownOpening;

                        ToolStripMenuItem dummyMenu        = new ToolStripMenuItem();
                        dummyMenu.Name                     = "More";
                        dummyMenu.Text                     = "More Genres";
                        genreToolMenu.DropDownItems.Add(dummyMenu);
                        
                        parentMenu.DropDownItems.Add(genreToolMenu);
                    }
                }
            }
        }
        
        private void GenreMenuItemClick(Object sender, EventArgs e)
        {
            // Updates the selection and check marks from the clicked genre entry, then rebuilds
            // the list, relays out and saves.
            ToolStripMenuItem genreToolMenu    = (ToolStripMenuItem)sender;
            
            MooseOptions.AddToLog("GenreMenuItemClick: " + genreToolMenu.Name + " ( " + genreToolMenu.Text + ")");

            // "All" clears the selection and unticks every entry except itself.
            if (genreToolMenu.Name == "All")
            {
                m_lstSelectedGenres.Clear();
                foreach (ToolStripMenuItem allMenu in menuToolSearchGenre.DropDownItems)
                {
                    allMenu.Checked = false;
                }
                genreToolMenu.Checked = true;
            }
            else
            {
                // Clicking a selected genre removes it; when that leaves none, the first entry
                // ("All") is unticked too.
                if (m_lstSelectedGenres.Contains(genreToolMenu.Name))
                {
                    m_lstSelectedGenres.Remove(genreToolMenu.Name);
                    genreToolMenu.Checked = false;

                    if (m_lstSelectedGenres.Count == 0)
                    {
                        ToolStripMenuItem firstMenu = (ToolStripMenuItem)menuToolSearchGenre.DropDownItems[0];
                        if (firstMenu != null)
                            firstMenu.Checked = false;
                    }
                }
                else
                {
                    // A plain click replaces the selection with this genre; Ctrl+click adds it to
                    // the current selection.
                    bool bControlDown = false;
                    if (Control.ModifierKeys == System.Windows.Forms.Keys.Control)
                    {
                        bControlDown = true;
                    }

                    if (!bControlDown)
                    {
                        m_lstSelectedGenres.Clear();
                        foreach (ToolStripMenuItem allMenu in menuToolSearchGenre.DropDownItems)
                        {
                            allMenu.Checked = false;
                        }
                    }

                    ToolStripMenuItem firstMenu2 = (ToolStripMenuItem)menuToolSearchGenre.DropDownItems[0];
                    if (firstMenu2 != null)
                        firstMenu2.Checked = false;


                    m_lstSelectedGenres.Add(genreToolMenu.Name);
                    genreToolMenu.Checked = true;
                }
            }
            // The offset is not reset here; DoLayout clamps it into the new, possibly shorter,
            // list.
            DoRepopulate();
            DoLayout();
            SaveSettings();
        }
        
        private void menuToolSearchKeyword_Click(object sender, EventArgs e)
        {
            bool bRepopulate = false;
            // Toggles the keyword filter; switching it on requires search text to exist. The list
            // is rebuilt only when the mode actually changed.
            if (SearchMode == EnumCoverSearchMode.Text)
            {
                SearchMode = EnumCoverSearchMode.All;
                bRepopulate = true;
            }
            else if (SearchMode == EnumCoverSearchMode.All)
            {
                if (SearchText != "")
                {
                    SearchMode = EnumCoverSearchMode.Text;
                    bRepopulate = true;
                }
            }
            if (bRepopulate)
            {
                DoRepopulate();
                DoLayout();
            }
            SortMenuTicks();
        }
        #endregion

        private void menuToolSearchGenre_Click(object sender, EventArgs e)
        {
        }

        private void menuToolSearchColours_Click(object sender, EventArgs e)
        {
        }

        public bool PartyMode
        {
            // Read by the mouse handlers to suppress context menus and pick the double-click queue
            // mode.
            get
            {
                return m_bPartyMode;
            }
            set
            {
                if (m_bPartyMode != value)
                {
                    m_bPartyMode = value;
                }
            }
        }

        public bool TouchScreenMode
        {
            // Switches between large, touch-sized tool strip controls and normal ones, and moves
            // trackBar1 to the right end of the tool strip. Scrollbar buttons reassign this
            // property so the bar is moved after the paging buttons are shown or hidden.
            get
            {
                return m_bTouchScreenMode;
            }
            set
            {
                m_bTouchScreenMode = value;
                if (value)
                {
                    toolStrip1.Size               = new Size(toolStrip1.Size.Width, 74);
                    toolStripButtonNext.AutoSize     = false;
                    toolStripButtonNext.Size         = new Size(64, 68);
                    toolStripButtonPrevious.AutoSize = false;
                    toolStripButtonPrevious.Size     = new Size(80, 68);
                    
                    // With paging buttons shown, the bar sits left of them: a width of 800,
                    // buttons of 80 and 64 and a 100-pixel bar give x = 800 - (80 + 64 + 100 + 37)
                    // = 519, vertically centred.
                    if (toolStripButtonPrevious.Visible)
                        trackBar1.Location   = new Point(this.Width - (toolStripButtonPrevious.Width + toolStripButtonNext.Width + trackBar1.Width + 37), (toolStrip1.Height - trackBar1.Height) / 2);
                    else
                        trackBar1.Location   = new Point(this.Width - (trackBar1.Width + 7), (toolStrip1.Height - trackBar1.Height) / 2);

                    toolStripAlpha.Size          = new Size(toolStripAlpha.Size.Width, 68);
                    // The old menu font is disposed before a new one replaces it.
                    contextMenu.Font.Dispose();
                    contextMenu.Font               = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                }
                else
                {
                    toolStrip1.Size                  = new Size(toolStrip1.Size.Width, 37);
                    toolStripButtonNext.AutoSize     = true;
                    toolStripButtonPrevious.AutoSize = true;
                    toolStripButtonNext.Size         = new Size(40, 34);
                    toolStripButtonPrevious.Size     = new Size(65, 34);
                    
                    if (toolStripButtonPrevious.Visible)
                        trackBar1.Location  = new Point(this.Width - (toolStripButtonPrevious.Width + toolStripButtonNext.Width + trackBar1.Width + 25), 2);
                    else
                        trackBar1.Location  = new Point(this.Width - (trackBar1.Width + 5), 2);

                    toolStripAlpha.Size             = new Size(toolStripAlpha.Size.Width, 34);
                    contextMenu.Font.Dispose();
                    contextMenu.Font               = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));                    
                }
            }
        }

        /// <summary>
        /// Stored here for the host; nothing in this control reads it.
        /// </summary>
        public bool TabAlbumsReverseSort
        {
            get
            {
                return bTabAlbumsReverseSort;
            }
            set
            {
                bTabAlbumsReverseSort = value;
            }
        }

        /// <summary>
        /// Set through SortModeChanged or LoadSettings; the setter does not save or resort by
        /// itself.
        /// </summary>
        public MooseOptions.SORT_MODE SortMode
        {
            get
            {
                return m_smSortMode;
            }
            set
            {
                m_smSortMode = value;
            }
        }

        /// <summary>
        /// When true, SortAlbumList emits albums in descending key order.
        /// </summary>
        public bool ReverseSort
        {
            get
            {
                return m_bReverseSort;
            }
            set
            {
                m_bReverseSort = value;
            }
        }
        
        public ArrayList SortAlbumList(ArrayList m_listSrc)
        {
            // Builds a text key per album for the current sort mode and lets a SortedList order
            // them. The running count is appended so that every key is unique, since SortedList
            // throws on a duplicate.
            ArrayList m_list                = null;
            
            SortedList sortedList = new SortedList();
            int count = 0;
            
            try
            {
                foreach (Library.Album album in m_listSrc)
                {
                    // Name order compares lower-case album names; equal names stay in library
                    // order.
                    if (SortMode == MooseOptions.SORT_MODE.NAME)
                    {
                        sortedList.Add(album.Name.ToLower() + " " + count.ToString(), album);
                    }
                    else if (SortMode == MooseOptions.SORT_MODE.ARTIST)
                    {
                            sortedList.Add(album.Artist.Name.ToLower() + album.Name.ToLower() + " " + count.ToString(), album);
                    }
                    else if (SortMode == MooseOptions.SORT_MODE.YEAR)
                    {
                        // Year order puts the year first, then the name.
                        sortedList.Add(album.Year + " " + album.Name.ToLower() + " " + count.ToString(), album);
                    }
                    else if (SortMode == MooseOptions.SORT_MODE.FORMAT)
                    {
                        string s1 = album.ContentType + " " + album.Name.ToLower() + " " + count.ToString();
                        sortedList.Add(s1, album);
                    }
                    else if (SortMode == MooseOptions.SORT_MODE.TRACKS)
                    {
                        if (album.ListSongs != null)
                        {
                            string s1 = "";
                            // Track counts are zero-padded to five digits so they compare as text
                            // in numeric order: 12 tracks give "00012 ...".
                            s1 = String.Format("{0:00000}", album.ListSongs.Count);
                            
                            sortedList.Add(s1 + " " + album.Name.ToLower() + " " + count.ToString(), album);
                        }
                        else
                        {
                            sortedList.Add("0" + " " + album.Name.ToLower() + " " + count.ToString(), album);
                        }
                    }
                    else if (SortMode == MooseOptions.SORT_MODE.RANDOM)
                    {
                        // Random order prefixes a random five-digit number; a fresh order needs a
                        // new list build.
                        string r = String.Format("{0:00000}",m_rnd.Next(99999));
                        sortedList.Add(r + " " + album.Name.ToLower() + " " + count.ToString(), album);
                    }
                    else if (SortMode == MooseOptions.SORT_MODE.GENRE && Library != null)
                    {
                        // Genre order uses the album's main genre name under the current simplify
                        // option.
                        int nGenreID = album.GetMainGenreID();
                        string sGenre = Library.GetGenre(nGenreID, MooseForm.Options.SimplifyGenres);
                        
                        sGenre += " " + album.Name.ToLower() + " " + count.ToString();
                        sortedList.Add(sGenre, album);
                    }
                    else if (SortMode == MooseOptions.SORT_MODE.COLOUR)
                    {
                        // Colour order depends on the colour sort option; albums without an
                        // artwork colour get a "999999" prefix so they follow the coloured ones.
                        string s = String.Format("{0:000000}", count);
                        
                        if (album.AlbumArtworkColour.IsEmpty)
                        {
                            s = String.Format("999999 {0} {1:000000}", album.Name.ToLower(), count); 
                        }
                        else
                        {
                            MooseOptions.ColourSortMode eMode = MooseForm.Options.ColourSortingMode;
                            switch (eMode)
                            {
                                case MooseOptions.ColourSortMode.Hue:
                                    // Hue is formatted as a zero-padded whole number: 215.4
                                    // becomes "000215".
                                    s = String.Format("{0:000000} {1}", album.AlbumArtworkColour.GetHue(), count.ToString());
                                    break;

                                case MooseOptions.ColourSortMode.Brightness:
                                    s = String.Format("{0:0.000000} {1}", album.AlbumArtworkColour.GetBrightness(), count.ToString());
                                    break;

                                case MooseOptions.ColourSortMode.Saturation:
                                    s = String.Format("{0:0.000000} {1}", album.AlbumArtworkColour.GetSaturation(), count.ToString());
                                    break;

                                case MooseOptions.ColourSortMode.CombinedRGB:
                                {
                                    int nSortVal = album.AlbumArtworkColour.R + album.AlbumArtworkColour.G + album.AlbumArtworkColour.B;
                                    s = String.Format("{0:000000} {1}", nSortVal, count.ToString());
                                    break;
                                }

                                case MooseOptions.ColourSortMode.Red:
                                {
                                    int nSortVal = album.AlbumArtworkColour.R;
                                    s = String.Format("{0:000000} {1}", nSortVal, count.ToString());
                                    break;
                                }

                                case MooseOptions.ColourSortMode.Blue:
                                {
                                    int nSortVal = album.AlbumArtworkColour.B;
                                    s = String.Format("{0:000000} {1}", nSortVal, count.ToString());
                                    break;
                                }

                                case MooseOptions.ColourSortMode.Green:
                                {
                                    int nSortVal = album.AlbumArtworkColour.G;
                                    s = String.Format("{0:000000} {1}", nSortVal, count.ToString());
                                    break;
                                }
                            }
                        }
                        sortedList.Add(s, album);
                    }
                    else
                    {
                        // Any other mode, such as DATE, sorts by DateLastWritten in sortable "s"
                        // format.
                        sortedList.Add(album.DateLastWritten.ToString("s") + count.ToString(), album);
                    }
                    count++;
                }
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: SortAlbumList - 3");
            }

            // Albums added before any exception are still returned in order; the rest are left
            // out.
            m_list = new ArrayList(sortedList.Count);

            try
            {
                if (sortedList != null)
                {
                    // Reverse order simply walks the sorted list from its end.
                    if (ReverseSort)
                    {
                        for (int i = sortedList.Count - 1; i >= 0; i--)
                        {
                            m_list.Add(sortedList.GetByIndex(i));
                        }
                    }
                    else
                    {
                        for (int i = 0; i < sortedList.Count; i++)
                        {
                            m_list.Add(sortedList.GetByIndex(i));
                        }
                    }
                }
            }
            catch (System.SystemException ee)
            {
                MooseOptions.AddToLog("EXCEPTION: SortAlbumList4 - " + ee.Message + " " + ReverseSort);
            }
            
            sortedList                      = null;
            
            if (m_list == null)
                return m_listSrc;
            
            return m_list;
        }
        
        private void SortModeChanged(MooseOptions.SORT_MODE mode)
        {
            // Clicking the active sort button flips the direction; another button switches the
            // mode. The list is then rebuilt and laid out at the current offset.
            if (SortMode == mode)
            {
                ReverseSort = !ReverseSort;
            }
            else
            {
                SortMode = mode;
            }
            
            SortSortMenu();
            PopulateAlbumList(true);
            DoLayout();
            
            SaveSettings();
            
        }

        private void buttonSortAlbumName_Click(object sender, EventArgs e)
        {
            SortModeChanged(MooseOptions.SORT_MODE.NAME);
        }

        private void buttonSortYear_Click(object sender, EventArgs e)
        {
            SortModeChanged(MooseOptions.SORT_MODE.YEAR);
        }

        private void buttonSortColour_Click(object sender, EventArgs e)
        {
            SortModeChanged(MooseOptions.SORT_MODE.COLOUR);
        }

        private void buttonSortTimestamp_Click(object sender, EventArgs e)
        {
            SortModeChanged(MooseOptions.SORT_MODE.DATE);
        }

        private void buttonSortFormat_Click(object sender, EventArgs e)
        {
            SortModeChanged(MooseOptions.SORT_MODE.FORMAT);
        }

        private void buttonSortGenre_Click(object sender, EventArgs e)
        {
            SortModeChanged(MooseOptions.SORT_MODE.GENRE);
        }

        private void buttonSortTracks_Click(object sender, EventArgs e)
        {
            SortModeChanged(MooseOptions.SORT_MODE.TRACKS);
        }

        private void buttonSortRandom_Click(object sender, EventArgs e)
        {
            // A fresh seed from the clock gives a new random order on each click.
            m_rnd = new Random((int)System.DateTime.Now.Ticks);
            SortModeChanged(MooseOptions.SORT_MODE.RANDOM);
        }

        private void buttonSortArtistName_Click(object sender, EventArgs e)
        {
            SortModeChanged(MooseOptions.SORT_MODE.ARTIST);
        }

        private void hScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // In layout mode, a scroll position inside a column is rounded down to a column
            // boundary: with 7 per column, 23 becomes 21. Near the end of the list it is left as
            // is, so the last page can end at the last album.
            if (LayoutMode)
            {
                if (m_nLayoutDown > 0)
                {
                    //We are in layout mode, within a certain range? lets align to the grid
                    if (e.NewValue % m_nLayoutDown != 0 && e.NewValue + m_nLayoutCount < hScrollBar.Maximum)
                    {
                        e.NewValue = (e.NewValue / m_nLayoutDown) * m_nLayoutDown;
                    }
                }
            }
            
            if (m_AlbumList == null || m_AlbumList.Count == 0)
                return;
            
            // Scrolling back makes new particles enter from the left; scrolling forward, from the
            // right.
            if (e.NewValue < e.OldValue)
                m_LastScrollDirection = EnumScrollDirection.Left;
            else
                m_LastScrollDirection = EnumScrollDirection.Right;
            
            if (e.NewValue < m_AlbumList.Count)
                m_nStartOffset = e.NewValue;
            
            // The offset is clamped like paging, so the last page stays full and the offset is
            // never negative.
            if (m_nStartOffset >= m_AlbumList.Count - m_nAlbumsThatWecouldDisplay)
                m_nStartOffset = m_AlbumList.Count - m_nAlbumsThatWecouldDisplay;
            
            if (m_nStartOffset < 0) 
                m_nStartOffset = 0;
            
            DoLayout();
            
            // A physics step runs at once, so the new page starts moving before the next timer
            // tick.
            this.doPhysics();
            this.Invalidate();
        }

        private void hScrollBar_ValueChanged(object sender, EventArgs e)
        {
        }

        //******************************************************************
        #region Scroll Functions
        private void toolStrip1_MouseEnter(object sender, EventArgs e)
        {
            // Moving onto the tool strip drops the hilight, as leaving the control does.
            DeselectSelected();
            m_LastMouseMovePos = new Point(0,0);
        }

        private void buttonVScrollbar_Click(object sender, EventArgs e)
        {
            // Each scrollbar button sets the mode and refreshes the menus. It reassigns
            // TouchScreenMode to move the track bar around the paging buttons, then relays out,
            // since the background rectangle changes with the scrollbar.
            ScrollbarMode = EnumCoverScrollbars.Vertical;
            SortMenuTicks();
            TouchScreenMode = TouchScreenMode;
            DoLayout();
            this.Invalidate();
        }

        private void buttonHScrollbar_Click(object sender, EventArgs e)
        {
            ScrollbarMode = EnumCoverScrollbars.Horizontal;
            SortMenuTicks();
            TouchScreenMode = TouchScreenMode;
            DoLayout();
            this.Invalidate();
        }

        private void buttonNoScrollbars_Click(object sender, EventArgs e)
        {
            ScrollbarMode = EnumCoverScrollbars.None;
            SortMenuTicks();
            TouchScreenMode = TouchScreenMode;
            DoLayout();
            this.Invalidate();
        }
        
        /// <summary>
        /// Invoked when the vertical scrollbar is scrolled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Vertical counterpart of the horizontal scroll handler: positions snap down to whole
            // rows of m_nLayoutAcross, except near the end, and scrolling back counts as Up, so
            // new particles enter from the top.
            if (LayoutMode)
            {
                if (m_nLayoutAcross > 0)
                {
                    //We are in layout mode, within a certain range? lets align to the grid
                    if (e.NewValue % m_nLayoutAcross != 0 && e.NewValue + m_nAlbumsThatWecouldDisplay <= vScrollBar.Maximum && e.NewValue + m_nLayoutAcross < vScrollBar.Maximum)
                    {
                        e.NewValue = (e.NewValue / m_nLayoutAcross) * m_nLayoutAcross;
                    }
                }
            }
            
            if (m_AlbumList == null || m_AlbumList.Count == 0)
                return;
            
            if (e.NewValue < e.OldValue)
                m_LastScrollDirection = EnumScrollDirection.Up;
            else
                m_LastScrollDirection = EnumScrollDirection.Down;
            
            if (e.NewValue < m_AlbumList.Count)
                m_nStartOffset = e.NewValue;
            
            if (m_nStartOffset >= m_AlbumList.Count - m_nAlbumsThatWecouldDisplay)
                m_nStartOffset = m_AlbumList.Count - m_nAlbumsThatWecouldDisplay;
            
            if (m_nStartOffset < 0) 
                m_nStartOffset = 0;
            
            DoLayout();
            
            this.doPhysics();
            this.Invalidate();
        }
        
        public void SetRefreshRate(string sCCRate)
        {
            // Sets the timer interval in milliseconds, clamped to 1 to 1000: "0" gives 1 and
            // "5000" gives 1000. Text that does not parse is logged and gives 5.
            int nv = 5;
            try 
            {
                nv = int.Parse(sCCRate);
                if (nv < 1) nv    = 1; else if (nv > 1000) nv = 1000; 
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: SetRefreshRate - " + sCCRate);
            }
            timer1.Interval = nv;
        }
        
        /// <summary>
        /// Looks for cover art for a few particles every "tick" of the timer.
        /// This avoids the foreground interface freezing up.
        /// </summary>
        private void LookForCoverart()
		{
            // Asks each visible particle not yet searched to load its cover, in list order. Once
            // m_nMaxThreadsPerForEach covers have been found, it stops and doubles that quota, so
            // successive ticks allow 1, 2, 4, 8 covers. A pass that reaches the end of the list
            // sets the quota back to 1.
            try
            {
            	if (m_lstParticles != null)
            	{
            		int nCountLeft = m_nMaxThreadsPerForEach;
            		foreach (LibraryCoverChooserParticle particle in m_lstParticles)
            		{
            			if (particle != null && particle.Visible && !particle.LookedForCover)
            			{
            				bool bFound = particle.LookForCoverart(m_bLayoutMode, DisplayMode); 
            				
        					if (bFound)  // we found a pic - adjust the number of threads
            				{
                				nCountLeft--;
                				if (nCountLeft == 0)
                				{
                					m_nMaxThreadsPerForEach *= 2;
                					return;                                  
                				}
            				}
            			}
            		}
            		
            		m_nMaxThreadsPerForEach = 1;
            	}
            }
            catch
            {
            }
		}
        #endregion
        #region Moose Right Click Menu
        /// <summary>
        /// The menu helper can be shared by several dialogs
        /// </summary>
        public LibraryMenuHelper MenuHelper
        {
            get
            {
                // Returns the helper held statically by LibraryForm.
                return LibraryForm.m_LibraryMenuHelper;
            }
        }
        
        private void contextTrackDropDownOpening(ToolStripMenuItem parentMenu, QueueMode q)
        {
            // Rebuilds a track submenu only when it was built for another album or queue mode, or
            // holds fewer than two items; otherwise the existing items are kept.
            if (nContextMenuItemIndex != -1)
            {
                if (m_lstParticles[nContextMenuItemIndex].Album != MenuHelper.TracksMenuAlbum ||
                    MenuHelper.TracksMenuQueueMode != q || 
                    parentMenu.DropDownItems == null ||
                    parentMenu.DropDownItems.Count < 2)
                {
                    MenuHelper.TracksMenuQueueMode = q;
                    MenuHelper.BuildTracksMenu(parentMenu, m_lstParticles[nContextMenuItemIndex].Album);
                }
            }
        }

            
        private void contextPlayTrackRoot_DropDownOpening(object sender, EventArgs e)
        {
            contextTrackDropDownOpening(contextPlayTrackRoot, QueueMode.Play);
        }
        
        private void contextAddTrackRoot_DropDownOpening(object sender, EventArgs e)
        {
            contextTrackDropDownOpening(contextAddTrackRoot, QueueMode.Add);
        }
        
        private void contextInsertTrackRoot_DropDownOpening(object sender, EventArgs e)
        {
            contextTrackDropDownOpening(contextInsertTrackRoot, QueueMode.Insert);
        }

        private void contextCreateMIPPlaylist_Click(object sender, EventArgs e)
        {
            // Needs a command queue, a loaded library and an album from the context menu; it
            // queues a mix command built from that album's ID, and logs any exception.
            try
            {
                if (QueueCLICommand == null)
                    return;
                
                if (Library == null)
                    return;
                
                if (nContextMenuItemIndex != -1)
                {
                    string sID = "album_id:" + m_lstParticles[nContextMenuItemIndex].Album.ID;
                    
                    QueueCLICommand.Invoke("musicip mix " + sID + " tags:gald", true);
                }
            }
            catch (System.Exception ee)
            {
                MooseOptions.AddToLog("EXCEPTION: contextCreateMIPPlaylist_Click " + ee.Message);
            }
        }
        
        private bool contextMIPEnabled()
        {
            // The playlist entry is available only when server information exists and
            // VersionSevenPointOneOrGreater reports true.
            if (ServerInfo == null)
                return false;
            
            if (!ServerInfo.VersionSevenPointOneOrGreater())
                return false;
            
            return true;
        }
        #endregion

        /// <summary>
        /// Set by the host; only contextMIPEnabled reads it.
        /// </summary>
        public ServerInfo ServerInfo
        {
            get
            {
                return m_ServerInfo;
            }
            set
            {
                m_ServerInfo    = value;
            }
        }
    }
}
