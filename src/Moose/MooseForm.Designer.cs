using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace Moose
{
    public partial class MooseForm : MooseBaseForm
    {
        #region public static members

        public const string filePrefix = "file:///";

        public static MooseOptions Options
        {
            get { return m_frmOptions; }
        }

        public static bool Mono
        {
            get { return m_bMono; }
        }

        public static NowPlayingForm NowPlaying
        {
            get { return m_frmPlaying; }
        }

        public static Library Library
        {
            get { return m_Library; }
        }

        public static event LoadLibraryCompletedEventHandler LoadLibraryCompleted;
        public static event ResponseToMusicIPEventHandler ResponseToMusicIP;
        public static event UpdatePlaylistViewEventHandler UpdatePlaylistView;
        public static event PlayingModeChangedEventHandler PlayingModeChanged;

        #endregion

        #region private variables

        // command line switches
        private bool m_bStartInTouchScreenMode = false;
        private bool m_bStartInPartyMode = false;
        private bool m_bStartInFullScreenMode = false;
        private bool m_bStartAndScan = false;
        private bool m_bQuitAfterScanning = false;
        private bool m_bStartSoftsqueeze = false;
        private bool m_bStartSqueezeSlave = false;
        private bool m_bStartSqueezePlay = false;
        private bool m_bOpenLibraryAtStartup = false;
        private string m_sUseThisServerAtStartup = "";
        private string m_sUseThisPlayerAtStartup = "";
        private string m_sUseThisMooAtStartup = "";
        private string m_sCCRate = "";

        // what is playing
        private string m_sPlayingTitle = "";
        private string m_sPlayingArtist = "";
        private string m_sPlayingAlbum = "";
        private string m_sPlayingPath = "";
        private string m_sPlayingPathFile = "";
        private string m_sPlayingPathAlbum = "";
        private string m_sPlayingPathArtist = "";
        private string m_sTrackID = "";
        private string m_sCurrentTitle = "";
        private string m_sCurrentPlaylistName = "";
        private string m_sMode = "";
        private string m_sPower = "";
        private string m_sConnected = "";
        private string m_sBitrate = "";
        private string m_sAlbumID = "";
        private string m_sArtistID = "";
        private int m_nPlayingIndex = -1;
        private int m_nPlayingTotal = -1;
        private int m_nPlaylistBuildingPass = 0;
        private int m_nLastRefreshedPlaylistCount = 0;
        private bool m_bBuildingPlaylist = false;
        private bool m_bCoverart = false;
        private bool m_bRefreshPlaylistAfterNewSong = false;
        private Playlist m_currentPlaylist = null;

        // state
        private bool m_bConnectedToServer = false;
        private bool m_bDoLogin = false;
        private bool m_bDontTryLoadingLibraryAgain = false;
        private bool m_bLoadingLibrary = false;
        private bool m_bInConnectTimer = false;
        private bool m_bClosedOnStartup = false;
        private bool m_bToastCooking = false;
        private bool m_bAllowBindAddressPrefToBeAltered = false;

        // the server CLI
        private string m_sTelnetCommand = "";
        private StringBuilder m_sMessageFromServer = new StringBuilder();
        private string m_sLastDequeuedCommand = "";
        private Queue m_TelnetQueue = new Queue();
        private object m_TelnetQueueLock = new object();
        private long m_TimeOfLastDequeue = 0;
        private Regex m_regSpace = new Regex(" ");
        private Regex m_regKeyValue = new Regex("(?<key>.+)%3A(?<value>.+)", RegexOptions.RightToLeft);
        private easy_socket.tcp.Socket_Data m_clt = null;
        private Moose.Util.Network.SlimConnector<Moose.Util.Threading.ServiceThread> m_connector = null;
        private SlimSink m_sink = null;
        private Moose.Util.Network.SlimListener m_listener = null;

        private Thread m_loadThread = null;
        private Thread m_optionsThread = null;
        private Cursor m_cursorBeforeRescan = null;
        private Cursor m_cursorBeforeLoad = null;
        private Scan m_ourScan = null;
        private ArtworkSupport m_ArtworkSupport = null;
        private int m_UndoCount = 0;
        private int m_UndoMax = 10;
        private Hashtable m_CoverBlacklist = new Hashtable();
        private ToastForm m_frmToast = null;
        private AboutDialog m_frmAbout = null;
        private GetImage m_imageGetter = new GetImage();
        private AmazonLookup m_AmazonLookup = null;
        private Brush m_textBrush = null;
        private string m_sTextForStatusBar = "";

        #endregion

        static MooseForm()
        {
            m_bMono = (Type.GetType("Mono.Runtime") != null);
        }

        public MooseForm()
        {
            InitializeComponent();

            m_frmOptions = new MooseOptions(this);
            m_ArtworkSupport = new ArtworkSupport(this);
        }

        public Library EnsureLibraryLoaded(ProgressChangedEventHandler callback)
        {
            // not again while its prompt is open
            if (m_Library == null && !m_bLoadingLibrary)
            {
                m_bLoadingLibrary = true;
                try
                {
                    LoadLibraryFromFile(callback);
                }
                finally
                {
                    m_bLoadingLibrary = false;
                }
            }

            return m_Library;
        }

        public void ClearLibrary()
        {
            m_Library = null;
        }

        private void LoadLibraryProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SetStatusText("Loading library file: " + e.ProgressPercentage + "%");
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer m_timerConnect;
        private System.Timers.Timer m_timerCLIPoll;
        private System.Windows.Forms.SaveFileDialog exportFileDialog;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_timerConnect = new System.Windows.Forms.Timer(this.components);
            this.m_timerCLIPoll = new System.Timers.Timer();
            this.exportFileDialog = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.m_timerCLIPoll)).BeginInit();
            this.SuspendLayout();
            // 
            // m_timerConnect
            // 
            this.m_timerConnect.Interval = 5000;
            this.m_timerConnect.Tick += new System.EventHandler(this.m_timerConnect_Tick);
            // 
            // m_timerCLIPoll
            // 
            this.m_timerCLIPoll.Interval = 1000;
            this.m_timerCLIPoll.SynchronizingObject = this;
            this.m_timerCLIPoll.Elapsed += new System.Timers.ElapsedEventHandler(this.m_timerCLIPoll_Elapsed);
            // 
            // exportFileDialog
            // 
            this.exportFileDialog.DefaultExt = "html";
            this.exportFileDialog.FileName = "MooseLibrary";
            this.exportFileDialog.Filter = "HTML files (*.html)|*.html|CSV files (*.csv)|*.csv";
            this.exportFileDialog.Title = "Export library";
            // 
            // MooseForm
            // 
            this.ClientSize = new System.Drawing.Size(300, 120);
            this.Name = "MooseForm";
            this.Text = "Moose";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MooseForm_Closing);
            this.Load += new System.EventHandler(this.MooseForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_timerCLIPoll)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
