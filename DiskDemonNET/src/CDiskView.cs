/*
 * Shows a cluster map of one volume from the main window's list. The map is a 4-bit indexed bitmap
 * laid over an unmanaged pixel buffer, and m_sSegment fills that buffer from the defrag engine.
 * The constructor reads the volume statistics and picks how many clusters one pixel stands for. It
 * then sizes the image and buffer, loads the palette from the INI file, and hands the buffer to
 * the Segment. Resizing and zooming rebuild the bitmap over the same buffer with a new width, so
 * the same pixels wrap into wider or narrower rows, and scrolling moves m_ptDisplay.Y, the first
 * row drawn. Clicks and searches ask the engine for a record, fill the text boxes and fill the map
 * again, while a timer repaints the map or refreshes the status bar depending on the volume's
 * state.
 */
namespace DiskDemonNET
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.IO;
    using System.Threading;
    using System.Drawing.Imaging;
    using System.Text;
    using AboutBox;
    using System.Drawing.Drawing2D;
    using Nini.Config;

    /// <summary>
    /// Summary description for CDiskView.
    /// </summary>
    public class CDiskView : System.Windows.Forms.Form
    {
        /// <summary>
        /// Bits tested by GetAttributeString, with the same values as the Windows file attribute
        /// flags. Each flag is one bit, so a value with several set (0x21 = read-only and archive)
        /// shows a letter for each.
        /// </summary>
        const int RECORD_FLAG_READONLY = 0x00000000000001;
        const int RECORD_FLAG_HIDDEN = 0x00000000000002;
        const int RECORD_FLAG_SYSTEM = 0x00000000000004;
        const int RECORD_FLAG_DIRECTORY = 0x00000000000010;
        const int RECORD_FLAG_ARCHIVE = 0x00000000000020;
        const int RECORD_FLAG_DEVICE = 0x00000000000040;
        const int RECORD_FLAG_NORMAL = 0x00000000000080;
        const int RECORD_FLAG_TEMPORARY = 0x00000000000100;
        const int RECORD_FLAG_SPARSE_FILE = 0x00000000000200;
        const int RECORD_FLAG_REPARSE_POINT = 0x00000000000400;
        const int RECORD_FLAG_COMPRESSED = 0x00000000000800;
        const int RECORD_FLAG_OFFLINE = 0x00000000001000;
        const int RECORD_FLAG_NOT_CONTENT_INDEXED = 0x00000000002000;
        const int RECORD_FLAG_ENCRYPTED = 0x00000000004000;

        // custom messages
        const int WM_MOUSEWHEEL = 0x020a;

        // critical variables
        private UInt64 m_ullVolumeClusterTotal = 0;
        /// <summary>
        /// Image width in pixels, always a multiple of 8: the surface width rounded down at zoom 1,
        /// halved by each zoom in and doubled by each zoom out.
        /// </summary>
        private UInt32 m_ulDiskViewImageWidth = 0;
        private UInt32 m_ulDiskViewImageHeight = 0;
        /// <summary>
        /// Set to 1 by CDiskView_SizeChanged, raised by each zoom in and lowered by each zoom out;
        /// a click divides its X by 2^(zoom-1) to find the pixel column.
        /// </summary>
        private UInt32 m_ulZoomFactor = 0;
        /// <summary>
        /// Clusters per pixel, chosen once in the constructor and passed to the Segment; zoom and
        /// resize never change it.
        /// </summary>
        private UInt64 m_ullCompressionFactor = 0;

        /// <summary>
        /// Row of the main window's disk list this view belongs to; it indexes both the list item
        /// (drive letter, status column) and m_aIDefragID.
        /// </summary>
        private int m_nSelectedIndex = 0;
        private string m_sDriveLetter = "";

        /// <summary>
        /// Both are 0 at zoom 1. Each zoom in adds the new (halved) width to m_nScaleX, and
        /// m_nScaleY is m_nScaleX times the surface's height/width ratio; when both are positive
        /// the paint handler draws only Height - m_nScaleY source rows, stretched over the whole
        /// surface.
        /// </summary>
        private int m_nScaleX = 0;
        private int m_nScaleY = 0;
        /// <summary>
        /// Refreshed by UpdateStatusBar; the constructor reads ullTotalClusters from it to size the
        /// image.
        /// </summary>
        private VOLUME_STATISTICS m_oStats;

        // image buffers
        private System.Drawing.Bitmap m_bmpDiskView = null;
        /// <summary>
        /// Wraps the same pixels as m_bmpDiskView, but with palette entries 12 to 15 forced red; it
        /// keeps the width it got in the constructor, since zoom and resize rebuild only
        /// m_bmpDiskView.
        /// </summary>
        private System.Drawing.Bitmap m_bmpDiskPreView = null;

        // parent references
        private System.Windows.Forms.Panel m_ctlRenderSurface = null;

        private System.Windows.Forms.VScrollBar m_ctlVertScrollBar = null;
        private System.Windows.Forms.Panel m_ctlControlPanel = null;

        private System.Windows.Forms.Button m_btnRecordFind = null;
        private System.Windows.Forms.TextBox m_tbRecordSize = null;
        private System.Windows.Forms.TextBox m_tbRecordFragmentCount = null;
        private System.Windows.Forms.TextBox m_tbRecordName = null;
        private System.Windows.Forms.Button m_btnDefragment = null;
        private System.Windows.Forms.Label m_labRecordName = null;
        private System.Windows.Forms.Label m_labRecordFragmentCount = null;
        private System.Windows.Forms.Label m_labRecordSize = null;
        private System.Windows.Forms.TextBox m_tbRecordModifiedTime = null;
        private System.Windows.Forms.TextBox m_tbRecordAttributes = null;
        private System.Windows.Forms.Label m_labRecordModTime = null;
        private System.Windows.Forms.Button m_btnZoomOut = null;
        private System.Windows.Forms.Button m_btnZoomIn = null;
        private System.Windows.Forms.Button m_btnLegendFragmented = null;
        private System.Windows.Forms.Button m_btnLegendSystem = null;
        private System.Windows.Forms.Label m_labLegendFragmented;
        private System.Windows.Forms.Label m_labLegendSystem;
        private System.Windows.Forms.Label m_labLegendFree;
        private System.Windows.Forms.Button m_btnLegendOptimized;
        private System.Windows.Forms.Label m_labLegendOptimized;
        private System.Windows.Forms.Button m_btnLegendStatic;
        private System.Windows.Forms.Label m_labStaticData;
        private System.Windows.Forms.Button m_btnLegendMFT;
        private System.Windows.Forms.Label m_labLegendMFT;
        private System.Windows.Forms.Button m_btnLegendBusy;
        private System.Windows.Forms.Label m_labLegendBusy;
        private System.Windows.Forms.Label m_labZoom;
        private System.Windows.Forms.TextBox m_tbRecordDiskCluster;
        private System.Windows.Forms.Label m_labRecordDiskCluster;
        private System.Windows.Forms.TextBox m_tbRecordFileCluster;
        private System.Windows.Forms.Label m_labRecordFileCluster;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Working copy of the main bitmap's palette. Image.Palette returns a copy, so edits take
        /// effect only when the copy is assigned back to a bitmap.
        /// </summary>
        private System.Drawing.Imaging.ColorPalette m_clPalette;
        /// <summary>
        /// Y is the first image row shown at the top of the surface (the scroll position); X is
        /// always reset to 0.
        /// </summary>
        private Point m_ptDisplay;

        // color configuration
        uint DISK_VIEW_COLOR_FREE;
        /// <summary>
        /// Like DISK_VIEW_COLOR_FREE, each of these holds a palette index read from the INI file,
        /// not a colour; only 0 to 15 name an entry of the 16-colour palette.
        /// </summary>
        uint DISK_VIEW_COLOR_BUSY;
        uint DISK_VIEW_COLOR_FRAG;
        uint DISK_VIEW_COLOR_OPT;
        uint DISK_VIEW_COLOR_MFT;
        uint DISK_VIEW_COLOR_MFTZ;
        uint DISK_VIEW_COLOR_META;
        uint DISK_VIEW_COLOR_SYS;
        uint DISK_VIEW_COLOR_DIR;
        uint DISK_VIEW_COLOR_NORM;
        uint DISK_VIEW_COLOR_STAT;
        uint DISK_VIEW_COLOR_MOD;
        uint DISK_VIEW_COLOR_DIR2;
        uint DISK_VIEW_COLOR_NORM2;
        uint DISK_VIEW_COLOR_STAT2;
        uint DISK_VIEW_COLOR_MOD2;
        
        /// <summary>
        /// While true, both paint handlers skip the map (the render surface shows "LOADING ...");
        /// set around each bitmap rebuild and each fill done by RenderDiskViewImage.
        /// </summary>
        private bool m_bLoadingDiskView;
        /// <summary>
        /// Keeps mouse clicks on the map from querying the engine until RenderDiskViewImage has run
        /// once; it is never set again after that.
        /// </summary>
        private bool m_bEventsDisabledOnLoad;
        private System.Windows.Forms.Label m_labAttributes;
        private WizardLibrary.Banner m_banDiskViewBanner;
        private System.Windows.Forms.GroupBox m_grpEtchedLine;
        private System.Windows.Forms.ToolTip m_ttToolTips;
        /// <summary>
        /// Identifier of the record last shown by a click or a search; m_btnDefragment_Click passes
        /// it to GetRecordPath and to the wizard.
        /// </summary>
        private uint m_ulRecordSID;
        private CMainForm m_pMain;

        private IntPtr m_pPixelData;
        private Segment m_sSegment;
        /// <summary>
        /// Created enabled with a one-second interval and synchronized to this form, so Elapsed
        /// runs on the UI thread and may touch controls directly.
        /// </summary>
        private System.Timers.Timer tmRefreshTimer;
        private System.Windows.Forms.Button m_btnExportView;
        private System.Windows.Forms.SaveFileDialog m_ctlSaveDiskViewImage;
        private System.Windows.Forms.Button m_btnLegendFree;
        private System.Windows.Forms.Button m_btnLegendMftZone;
        private System.Windows.Forms.Label m_labLegendMFTZone;
        private System.Windows.Forms.Button m_btnLegendNormal;
        private System.Windows.Forms.Label m_labNormalData;
        private System.Windows.Forms.Button m_btnLegendDirectory;
        private System.Windows.Forms.Label m_labLegendDirectory;
        private System.Windows.Forms.Panel m_ctlLegendPanel;
        private System.Windows.Forms.StatusBar m_ctlDiskViewStatus;
        private System.Windows.Forms.StatusBarPanel m_sbpFileCount;
        private System.Windows.Forms.Panel m_ctlDiskPreview;
        private System.Windows.Forms.Button m_btnLegendMod;
        private System.Windows.Forms.Label m_labModData;
        private System.Windows.Forms.Label m_labLegendMeta;
        private System.Windows.Forms.Button m_btnLegendMeta;
        /// <summary>
        /// Surface height/width ratio taken at the last zoom in; zoom out reuses it to shrink
        /// m_nScaleY, and a resize resets it to 0.
        /// </summary>
        private double m_dSlope;
        private StatusBarPanel m_sbpDirectoryCount;
        private StatusBarPanel m_sbpVolumeFragPercent;
        private StatusBarPanel m_sbpFreeSpacePercent;

        // The map at its widest holds at most this many rows: a bigger volume gets more clusters
        // per pixel (m_ullCompressionFactor).
        const int DISK_VIEW_MAX_ROWS = 2048;

        // Palette index of each cluster kind, in the engine's order: free, selected,
        // fragmented, optimized, metadata, reserved zone, folder, file.
        private byte[] m_aClusterColors;

        /// <summary>
        /// Opens the view of the volume in row nSelectedIndex of the main window's list.
        /// </summary>
        public CDiskView(CMainForm pMain, int nSelectedIndex)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The layout is the designer's, in pixels: the map is as wide as the render surface
            // (512, so that each zoom step can halve it down to 8). Mono would scale the form by
            // its wider default font when shown (512 becomes 655), leaving the image narrower
            // than the surface and no width that zoom can halve.
            this.AutoScale = false;

            // Both flags start set. CDiskView_SizeChanged below clears m_bLoadingDiskView, and
            // m_bEventsDisabledOnLoad stays set until RenderDiskViewImage at the end of the
            // constructor.
            m_bLoadingDiskView = true;
            m_bEventsDisabledOnLoad = true;

            m_pMain = pMain;
            m_nSelectedIndex = nSelectedIndex;

            // The drive column holds the letter and a colon ("C:"); the view keeps the letter.
            m_sDriveLetter = m_pMain.m_lvDiskItems.Items[m_nSelectedIndex].Text.Replace(":", "");

            m_oStats = new VOLUME_STATISTICS();
            // The engine handle for this row is an out argument, so the call assigns it back into
            // the main window's array; m_oStats receives the totals used below.
            CDefrag.GetVolumeStatistics(out m_pMain.m_aIDefragID[m_nSelectedIndex], ref m_oStats);

            // The width is rounded down to a multiple of 8, as CDiskView_SizeChanged does.
            m_ulDiskViewImageWidth = (Convert.ToUInt32(m_ctlRenderSurface.Width) / 8) * 8;
            // A multiple of 8 keeps the stride width/2 a multiple of 4 bytes, which GDI+ requires
            // for a bitmap over caller memory; 8 (stride 4) is the smallest such width.
            if (m_ulDiskViewImageWidth < 8)
            {
                m_ulDiskViewImageWidth = 8;
            }

            // Clusters per pixel: 1 while the volume fits in DISK_VIEW_MAX_ROWS rows of the
            // widest image, otherwise the smallest factor that makes it fit. For example, 4
            // million clusters at width 512 give a factor of 4.
            UInt64 ullClustersAtMaxRows = Convert.ToUInt64(m_ulDiskViewImageWidth) * DISK_VIEW_MAX_ROWS;
            m_ullCompressionFactor = (m_oStats.ullTotalClusters + ullClustersAtMaxRows - 1) / ullClustersAtMaxRows;
            // Only an empty volume (0 clusters) gives a factor of 0, which would later divide by
            // zero.
            if (m_ullCompressionFactor < 1)
            {
                m_ullCompressionFactor = 1;
            }

            // The image counts pixels: the view's cluster total is the volume's total divided by
            // the compression factor (rounded up), so the height computed from it below, in
            // CDiskView_SizeChanged and in the zoom handlers is a number of pixel rows. With a
            // factor of 1 it is the volume's cluster total.
            m_ullVolumeClusterTotal = (m_oStats.ullTotalClusters + m_ullCompressionFactor - 1) / m_ullCompressionFactor;

            // The height as CDiskView_SizeChanged computes it: the rows that hold every
            // cluster, the last one partly filled. A bitmap needs at least one.
            m_ulDiskViewImageHeight = (uint)((m_ullVolumeClusterTotal + m_ulDiskViewImageWidth - 1) / m_ulDiskViewImageWidth);
            // Only a total of 0 pixels gives 0 rows.
            if (m_ulDiskViewImageHeight == 0)
            {
                m_ulDiskViewImageHeight = 1;
            }

            // One buffer serves every zoom level and window width: at width w the image holds
            // fewer than m_ullVolumeClusterTotal + w pixels (its last row), so the slack is the
            // widest image the window can get (the screen's width), two pixels a byte.
            UInt64 ullSlackPixels = Math.Max(m_ulDiskViewImageWidth, Convert.ToUInt32(Math.Max(SystemInformation.VirtualScreen.Width, 0))) + 16;
            // Two 4-bit pixels per byte, rounded up. For example, 1,000,000 pixels plus a slack of
            // 1,936 (a 1,920-wide screen plus 16) need 500,968 bytes; Convert.ToInt32 throws
            // OverflowException if the count exceeds Int32.MaxValue.
            int nBufferBytes = Convert.ToInt32((m_ullVolumeClusterTotal + ullSlackPixels + 1) / 2);
            // AllocHGlobal does not clear the memory; the copy of a zeroed array that follows sets
            // every pixel to palette index 0 before any bitmap or the Segment reads it.
            m_pPixelData = System.Runtime.InteropServices.Marshal.AllocHGlobal(nBufferBytes);
            System.Runtime.InteropServices.Marshal.Copy(new byte[nBufferBytes], 0, m_pPixelData, nBufferBytes);

            // Both bitmaps wrap the same buffer: 4bpp, stride width/2.
            m_bmpDiskView = new Bitmap((int)m_ulDiskViewImageWidth, (int)m_ulDiskViewImageHeight, (int)(m_ulDiskViewImageWidth / 2), System.Drawing.Imaging.PixelFormat.Format4bppIndexed, m_pPixelData);
            m_bmpDiskPreView = new Bitmap((int)m_ulDiskViewImageWidth, (int)m_ulDiskViewImageHeight, (int)(m_ulDiskViewImageWidth / 2), System.Drawing.Imaging.PixelFormat.Format4bppIndexed, m_pPixelData);
            // The order matters: LoadPaletteSettings sets m_clPalette and the DISK_VIEW_COLOR_*
            // indices. LoadPreviewPaletteSettings edits that m_clPalette, and the array below
            // reads those indices.
            LoadPaletteSettings();
            LoadPreviewPaletteSettings();

            // Built once here and handed to the Segment. Later LoadPaletteSettings calls (on zoom
            // and resize) read the INI again, but this array and the Segment's copy of it stay as
            // built here; the byte cast keeps the low 8 bits of each index.
            m_aClusterColors = new byte[] { (byte)DISK_VIEW_COLOR_FREE, (byte)DISK_VIEW_COLOR_BUSY,
                                            (byte)DISK_VIEW_COLOR_FRAG, (byte)DISK_VIEW_COLOR_OPT,
                                            (byte)DISK_VIEW_COLOR_MFT, (byte)DISK_VIEW_COLOR_MFTZ,
                                            (byte)DISK_VIEW_COLOR_DIR, (byte)DISK_VIEW_COLOR_NORM };

            // Start at the first row of the image.
            m_ptDisplay = new Point(0, 0);

            // Zoom 1, the scroll bar and the zoom label, as a resize sets them.
            CDiskView_SizeChanged(this, EventArgs.Empty);

            // The background job keeps the buffer filled from the engine; it frees the buffer
            // when disposed (on close).
            m_sSegment = new Segment(m_pMain, m_nSelectedIndex, m_pPixelData, m_ullVolumeClusterTotal, m_ullCompressionFactor, m_aClusterColors);

            // Fills the status bar at once rather than waiting for the timer's first tick.
            UpdateStatusBar();
            RenderDiskViewImage();
        }

        /// <summary>
        /// Reads fresh statistics only when the row's status column holds the numeric value of the
        /// uninitialized, ready or in-use state. In any other state the bar keeps its last text.
        /// Percentages are fractions times 100, rounded to nearest by Convert.ToUInt32 (0.123 gives
        /// 12; 0.125 gives 12.5, which rounds to the even 12).
        /// </summary>
        private void UpdateStatusBar()
        {
            if ((m_pMain.m_lvDiskItems.Items[m_nSelectedIndex].SubItems[(int)CMainForm.DEFRAG_COLUMNS.DISK_STATUS_COLUMN].Text == ((UInt32)(CDefrag.VOLUME_STATES.VOLUME_STATUS_UNINITIALIZED)).ToString()) ||
                (m_pMain.m_lvDiskItems.Items[m_nSelectedIndex].SubItems[(int)CMainForm.DEFRAG_COLUMNS.DISK_STATUS_COLUMN].Text == ((UInt32)(CDefrag.VOLUME_STATES.VOLUME_STATUS_READY_TO_DEFRAG)).ToString()) ||
                (m_pMain.m_lvDiskItems.Items[m_nSelectedIndex].SubItems[(int)CMainForm.DEFRAG_COLUMNS.DISK_STATUS_COLUMN].Text == ((UInt32)(CDefrag.VOLUME_STATES.VOLUME_STATUS_IN_USE)).ToString()))
            {
                m_oStats = new VOLUME_STATISTICS();
                CDefrag.GetVolumeStatistics(out m_pMain.m_aIDefragID[m_nSelectedIndex], ref m_oStats);
                m_sbpFileCount.Text = m_oStats.ulTotalFileCount.ToString() + " Files";
                m_sbpDirectoryCount.Text = m_oStats.ulDirectoryCount + " Directories";
                m_sbpVolumeFragPercent.Text = Convert.ToUInt32(m_oStats.fTotalFramentation * 100).ToString() + "% Fragmented";
                m_sbpFreeSpacePercent.Text = Convert.ToUInt32(m_oStats.fPercentFreeSpace * 100).ToString() + "% Free Space";
            }
        }
        
        /// <summary>
        /// Reads the [DISKVIEW] section of .\Config\DiskDemon.ini, relative to the working folder,
        /// and builds the 16-entry palette from PALETTE_0 to PALETTE_15 colour names, using black
        /// for missing keys. Each DISK_VIEW_COLOR_* key must be present and numeric, since
        /// uint.Parse throws on null or non-digits. The legend buttons then take the palette colour
        /// at each index, replacing the designer's colours. It runs in the constructor and again on
        /// each zoom and each resize that rebuilds the bitmap.
        /// </summary>
        private void LoadPaletteSettings()
        {
            IConfigSource iSourceIni = new IniConfigSource(".\\Config\\DiskDemon.ini");
            IConfig iSection;

            iSection = iSourceIni.Configs["DISKVIEW"];
            // A copy of the bitmap's palette; the loop edits the copy, and the assignment below
            // installs it.
            m_clPalette = this.m_bmpDiskView.Palette;

            for( uint ulIndex = 0; ulIndex < 16; ulIndex++ )
            {
                string sColor = iSection.Get("PALETTE_" + ulIndex);
                if (sColor != null)
                {
                    this.m_clPalette.Entries[(int)ulIndex] = Color.FromName(sColor);
                }
                else
                {
                    this.m_clPalette.Entries[(int)ulIndex] = Color.Black;
                }
            }

            this.m_bmpDiskView.Palette = m_clPalette;

            DISK_VIEW_COLOR_FREE = uint.Parse(iSection.Get("DISK_VIEW_COLOR_FREE"));
            DISK_VIEW_COLOR_FRAG = uint.Parse(iSection.Get("DISK_VIEW_COLOR_FRAG"));
            DISK_VIEW_COLOR_OPT = uint.Parse(iSection.Get("DISK_VIEW_COLOR_OPT"));
            DISK_VIEW_COLOR_BUSY = uint.Parse(iSection.Get("DISK_VIEW_COLOR_BUSY"));
            DISK_VIEW_COLOR_MFT = uint.Parse(iSection.Get("DISK_VIEW_COLOR_MFT"));
            DISK_VIEW_COLOR_MFTZ = uint.Parse(iSection.Get("DISK_VIEW_COLOR_MFTZ"));
            DISK_VIEW_COLOR_META = uint.Parse(iSection.Get("DISK_VIEW_COLOR_META"));
            DISK_VIEW_COLOR_SYS = uint.Parse(iSection.Get("DISK_VIEW_COLOR_SYS"));
            DISK_VIEW_COLOR_DIR = uint.Parse(iSection.Get("DISK_VIEW_COLOR_DIR"));
            DISK_VIEW_COLOR_NORM = uint.Parse(iSection.Get("DISK_VIEW_COLOR_NORM"));
            DISK_VIEW_COLOR_STAT = uint.Parse(iSection.Get("DISK_VIEW_COLOR_STAT"));
            DISK_VIEW_COLOR_MOD = uint.Parse(iSection.Get("DISK_VIEW_COLOR_MOD"));
            DISK_VIEW_COLOR_DIR2 = uint.Parse(iSection.Get("DISK_VIEW_COLOR_DIR2"));
            DISK_VIEW_COLOR_NORM2 = uint.Parse(iSection.Get("DISK_VIEW_COLOR_NORM2"));
            DISK_VIEW_COLOR_STAT2 = uint.Parse(iSection.Get("DISK_VIEW_COLOR_STAT2"));
            DISK_VIEW_COLOR_MOD2 = uint.Parse(iSection.Get("DISK_VIEW_COLOR_MOD2"));

            // An index of 16 or more throws IndexOutOfRangeException here, since a 4bpp palette
            // has 16 entries.
            this.m_btnLegendFree.BackColor = this.m_clPalette.Entries[(int)DISK_VIEW_COLOR_FREE];
            this.m_btnLegendFragmented.BackColor = this.m_clPalette.Entries[(int)DISK_VIEW_COLOR_FRAG];
            this.m_btnLegendOptimized.BackColor = this.m_clPalette.Entries[(int)DISK_VIEW_COLOR_OPT];
            this.m_btnLegendBusy.BackColor = this.m_clPalette.Entries[(int)DISK_VIEW_COLOR_BUSY];
            this.m_btnLegendMFT.BackColor = this.m_clPalette.Entries[(int)DISK_VIEW_COLOR_MFT];
            this.m_btnLegendMftZone.BackColor = this.m_clPalette.Entries[(int)DISK_VIEW_COLOR_MFTZ];
            this.m_btnLegendMeta.BackColor = this.m_clPalette.Entries[(int)DISK_VIEW_COLOR_META];
            this.m_btnLegendSystem.BackColor = this.m_clPalette.Entries[(int)DISK_VIEW_COLOR_SYS];
            this.m_btnLegendDirectory.BackColor = this.m_clPalette.Entries[(int)DISK_VIEW_COLOR_DIR];
            this.m_btnLegendNormal.BackColor = this.m_clPalette.Entries[(int)DISK_VIEW_COLOR_NORM];
            this.m_btnLegendStatic.BackColor = this.m_clPalette.Entries[(int)DISK_VIEW_COLOR_STAT];
            this.m_btnLegendMod.BackColor = this.m_clPalette.Entries[(int)DISK_VIEW_COLOR_MOD];

            // Saving writes the configuration back to the INI file each time this method runs.
            iSourceIni.Save();

        }

        /// <summary>
        /// Turns entries 12 to 15 of m_clPalette red and installs it on the preview bitmap only.
        /// m_bmpDiskView already received its own copy in LoadPaletteSettings and keeps its
        /// colours, so pixels with those indices show red in the preview alone. It must follow
        /// LoadPaletteSettings, which sets m_clPalette.
        /// </summary>
        private void LoadPreviewPaletteSettings()
        {
            ColorPalette clPalette;
            clPalette = this.m_bmpDiskView.Palette;

            for (uint ulIndex = 12; ulIndex < 16; ulIndex++)
            {
                this.m_clPalette.Entries[(int)ulIndex] = Color.Red;
            }

            this.m_bmpDiskPreView.Palette = this.m_clPalette;
        }

        /// <summary>
        /// The tooltip is the only component created with components, so that dispose covers it;
        /// the timer and the Segment are handled separately below.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }

                // The refresh timer is not in components: stopped here so it no longer fires
                // on a closed view. The segment (already disposed on close) is disposed again
                // for a view disposed without being closed; a second Dispose does nothing.
                if (tmRefreshTimer != null)
                {
                    tmRefreshTimer.Dispose();
                }

                if (m_sSegment != null)
                {
                    m_sSegment.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		/// <summary>
		/// Builds and lays out the controls in designer pixels. It wires Paint and MouseDown on the
		/// render surface, Scroll on the scroll bar, the zoom, search, defrag and export clicks,
		/// Paint on the preview, the timer's Elapsed, and the form's Closing and SizeChanged.
		/// Should SizeChanged fire while this runs, m_ulDiskViewImageWidth is still 0, so the
		/// handler does not rebuild the bitmap, which does not yet exist.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDiskView));
            this.m_ctlRenderSurface = new System.Windows.Forms.Panel();
            this.m_ctlVertScrollBar = new System.Windows.Forms.VScrollBar();
            this.m_ctlControlPanel = new System.Windows.Forms.Panel();
            this.m_labZoom = new System.Windows.Forms.Label();
            this.m_btnExportView = new System.Windows.Forms.Button();
            this.m_grpEtchedLine = new System.Windows.Forms.GroupBox();
            this.m_btnZoomOut = new System.Windows.Forms.Button();
            this.m_btnZoomIn = new System.Windows.Forms.Button();
            this.m_tbRecordModifiedTime = new System.Windows.Forms.TextBox();
            this.m_tbRecordAttributes = new System.Windows.Forms.TextBox();
            this.m_tbRecordFileCluster = new System.Windows.Forms.TextBox();
            this.m_tbRecordDiskCluster = new System.Windows.Forms.TextBox();
            this.m_btnDefragment = new System.Windows.Forms.Button();
            this.m_tbRecordName = new System.Windows.Forms.TextBox();
            this.m_tbRecordFragmentCount = new System.Windows.Forms.TextBox();
            this.m_tbRecordSize = new System.Windows.Forms.TextBox();
            this.m_btnRecordFind = new System.Windows.Forms.Button();
            this.m_labRecordFragmentCount = new System.Windows.Forms.Label();
            this.m_labRecordModTime = new System.Windows.Forms.Label();
            this.m_labAttributes = new System.Windows.Forms.Label();
            this.m_labRecordSize = new System.Windows.Forms.Label();
            this.m_labRecordFileCluster = new System.Windows.Forms.Label();
            this.m_labRecordDiskCluster = new System.Windows.Forms.Label();
            this.m_labRecordName = new System.Windows.Forms.Label();
            this.m_ctlLegendPanel = new System.Windows.Forms.Panel();
            this.m_btnLegendBusy = new System.Windows.Forms.Button();
            this.m_btnLegendMFT = new System.Windows.Forms.Button();
            this.m_labLegendMFT = new System.Windows.Forms.Label();
            this.m_btnLegendStatic = new System.Windows.Forms.Button();
            this.m_labStaticData = new System.Windows.Forms.Label();
            this.m_btnLegendOptimized = new System.Windows.Forms.Button();
            this.m_labLegendOptimized = new System.Windows.Forms.Label();
            this.m_btnLegendFree = new System.Windows.Forms.Button();
            this.m_labLegendFree = new System.Windows.Forms.Label();
            this.m_labLegendFragmented = new System.Windows.Forms.Label();
            this.m_btnLegendSystem = new System.Windows.Forms.Button();
            this.m_btnLegendFragmented = new System.Windows.Forms.Button();
            this.m_labLegendSystem = new System.Windows.Forms.Label();
            this.m_btnLegendMod = new System.Windows.Forms.Button();
            this.m_labLegendDirectory = new System.Windows.Forms.Label();
            this.m_btnLegendDirectory = new System.Windows.Forms.Button();
            this.m_labModData = new System.Windows.Forms.Label();
            this.m_labNormalData = new System.Windows.Forms.Label();
            this.m_btnLegendNormal = new System.Windows.Forms.Button();
            this.m_labLegendMeta = new System.Windows.Forms.Label();
            this.m_btnLegendMeta = new System.Windows.Forms.Button();
            this.m_labLegendMFTZone = new System.Windows.Forms.Label();
            this.m_btnLegendMftZone = new System.Windows.Forms.Button();
            this.m_labLegendBusy = new System.Windows.Forms.Label();
            this.m_banDiskViewBanner = new WizardLibrary.Banner();
            this.m_ttToolTips = new System.Windows.Forms.ToolTip(this.components);
            this.m_ctlDiskPreview = new System.Windows.Forms.Panel();
            this.tmRefreshTimer = new System.Timers.Timer();
            this.m_ctlSaveDiskViewImage = new System.Windows.Forms.SaveFileDialog();
            this.m_ctlDiskViewStatus = new System.Windows.Forms.StatusBar();
            this.m_sbpFileCount = new System.Windows.Forms.StatusBarPanel();
            this.m_sbpDirectoryCount = new System.Windows.Forms.StatusBarPanel();
            this.m_sbpVolumeFragPercent = new System.Windows.Forms.StatusBarPanel();
            this.m_sbpFreeSpacePercent = new System.Windows.Forms.StatusBarPanel();
            this.m_ctlControlPanel.SuspendLayout();
            this.m_ctlLegendPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tmRefreshTimer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbpFileCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbpDirectoryCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbpVolumeFragPercent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbpFreeSpacePercent)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ctlRenderSurface
            // 
            this.m_ctlRenderSurface.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ctlRenderSurface.BackColor = System.Drawing.Color.Transparent;
            this.m_ctlRenderSurface.Location = new System.Drawing.Point(0, 173);
            this.m_ctlRenderSurface.Name = "m_ctlRenderSurface";
            this.m_ctlRenderSurface.Size = new System.Drawing.Size(512, 143);
            this.m_ctlRenderSurface.TabIndex = 0;
            this.m_ctlRenderSurface.Paint += new System.Windows.Forms.PaintEventHandler(this.m_ctlRenderSurface_Paint);
            this.m_ctlRenderSurface.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_ctlRenderSurface_MouseDown);
            // 
            // m_ctlVertScrollBar
            // 
            this.m_ctlVertScrollBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ctlVertScrollBar.Location = new System.Drawing.Point(496, 170);
            this.m_ctlVertScrollBar.Maximum = 1000;
            this.m_ctlVertScrollBar.Name = "m_ctlVertScrollBar";
            this.m_ctlVertScrollBar.Size = new System.Drawing.Size(16, 148);
            this.m_ctlVertScrollBar.TabIndex = 1;
            this.m_ctlVertScrollBar.Scroll += new System.Windows.Forms.ScrollEventHandler(this.m_ctlVertScrollBar_Scroll);
            // 
            // m_ctlControlPanel
            // 
            this.m_ctlControlPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ctlControlPanel.Controls.Add(this.m_labZoom);
            this.m_ctlControlPanel.Controls.Add(this.m_btnExportView);
            this.m_ctlControlPanel.Controls.Add(this.m_grpEtchedLine);
            this.m_ctlControlPanel.Controls.Add(this.m_btnZoomOut);
            this.m_ctlControlPanel.Controls.Add(this.m_btnZoomIn);
            this.m_ctlControlPanel.Controls.Add(this.m_tbRecordModifiedTime);
            this.m_ctlControlPanel.Controls.Add(this.m_tbRecordAttributes);
            this.m_ctlControlPanel.Controls.Add(this.m_tbRecordFileCluster);
            this.m_ctlControlPanel.Controls.Add(this.m_tbRecordDiskCluster);
            this.m_ctlControlPanel.Controls.Add(this.m_btnDefragment);
            this.m_ctlControlPanel.Controls.Add(this.m_tbRecordName);
            this.m_ctlControlPanel.Controls.Add(this.m_tbRecordFragmentCount);
            this.m_ctlControlPanel.Controls.Add(this.m_tbRecordSize);
            this.m_ctlControlPanel.Controls.Add(this.m_btnRecordFind);
            this.m_ctlControlPanel.Controls.Add(this.m_labRecordFragmentCount);
            this.m_ctlControlPanel.Controls.Add(this.m_labRecordModTime);
            this.m_ctlControlPanel.Controls.Add(this.m_labAttributes);
            this.m_ctlControlPanel.Controls.Add(this.m_labRecordSize);
            this.m_ctlControlPanel.Controls.Add(this.m_labRecordFileCluster);
            this.m_ctlControlPanel.Controls.Add(this.m_labRecordDiskCluster);
            this.m_ctlControlPanel.Controls.Add(this.m_labRecordName);
            this.m_ctlControlPanel.Controls.Add(this.m_ctlLegendPanel);
            this.m_ctlControlPanel.Location = new System.Drawing.Point(0, 35);
            this.m_ctlControlPanel.Name = "m_ctlControlPanel";
            this.m_ctlControlPanel.Size = new System.Drawing.Size(512, 140);
            this.m_ctlControlPanel.TabIndex = 2;
            // 
            // m_labZoom
            // 
            this.m_labZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_labZoom.Location = new System.Drawing.Point(408, 88);
            this.m_labZoom.Name = "m_labZoom";
            this.m_labZoom.Size = new System.Drawing.Size(96, 16);
            this.m_labZoom.TabIndex = 34;
            this.m_labZoom.Text = "Zoom - 1 : 1";
            this.m_labZoom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ttToolTips.SetToolTip(this.m_labZoom, "Ratio of clusters to pixels.");
            // 
            // m_btnExportView
            // 
            this.m_btnExportView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnExportView.Location = new System.Drawing.Point(408, 34);
            this.m_btnExportView.Name = "m_btnExportView";
            this.m_btnExportView.Size = new System.Drawing.Size(96, 22);
            this.m_btnExportView.TabIndex = 36;
            this.m_btnExportView.Text = "Export View";
            this.m_btnExportView.Click += new System.EventHandler(this.m_btnExportView_Click);
            // 
            // m_grpEtchedLine
            // 
            this.m_grpEtchedLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_grpEtchedLine.Location = new System.Drawing.Point(0, 130);
            this.m_grpEtchedLine.Name = "m_grpEtchedLine";
            this.m_grpEtchedLine.Size = new System.Drawing.Size(512, 8);
            this.m_grpEtchedLine.TabIndex = 35;
            this.m_grpEtchedLine.TabStop = false;
            // 
            // m_btnZoomOut
            // 
            this.m_btnZoomOut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnZoomOut.Location = new System.Drawing.Point(456, 64);
            this.m_btnZoomOut.Name = "m_btnZoomOut";
            this.m_btnZoomOut.Size = new System.Drawing.Size(48, 22);
            this.m_btnZoomOut.TabIndex = 17;
            this.m_btnZoomOut.Text = "-";
            this.m_ttToolTips.SetToolTip(this.m_btnZoomOut, "Zoom out of the disk view.");
            this.m_btnZoomOut.Click += new System.EventHandler(this.m_btnZoomOut_Click);
            // 
            // m_btnZoomIn
            // 
            this.m_btnZoomIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnZoomIn.Location = new System.Drawing.Point(408, 64);
            this.m_btnZoomIn.Name = "m_btnZoomIn";
            this.m_btnZoomIn.Size = new System.Drawing.Size(48, 22);
            this.m_btnZoomIn.TabIndex = 16;
            this.m_btnZoomIn.Text = "+";
            this.m_ttToolTips.SetToolTip(this.m_btnZoomIn, "Zoom in to the disk view.");
            this.m_btnZoomIn.Click += new System.EventHandler(this.m_btnZoomIn_Click);
            // 
            // m_tbRecordModifiedTime
            // 
            this.m_tbRecordModifiedTime.BackColor = System.Drawing.Color.Silver;
            this.m_tbRecordModifiedTime.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.m_tbRecordModifiedTime.Location = new System.Drawing.Point(64, 35);
            this.m_tbRecordModifiedTime.Name = "m_tbRecordModifiedTime";
            this.m_tbRecordModifiedTime.ReadOnly = true;
            this.m_tbRecordModifiedTime.Size = new System.Drawing.Size(104, 20);
            this.m_tbRecordModifiedTime.TabIndex = 12;
            this.m_tbRecordModifiedTime.Text = "";
            this.m_ttToolTips.SetToolTip(this.m_tbRecordModifiedTime, "The last modification time of the record.");
            // 
            // m_tbRecordAttributes
            // 
            this.m_tbRecordAttributes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbRecordAttributes.BackColor = System.Drawing.Color.Silver;
            this.m_tbRecordAttributes.Font = new System.Drawing.Font("Arial", 8.25F);
            this.m_tbRecordAttributes.Location = new System.Drawing.Point(336, 35);
            this.m_tbRecordAttributes.Name = "m_tbRecordAttributes";
            this.m_tbRecordAttributes.ReadOnly = true;
            this.m_tbRecordAttributes.Size = new System.Drawing.Size(64, 20);
            this.m_tbRecordAttributes.TabIndex = 13;
            this.m_tbRecordAttributes.Text = "";
            this.m_ttToolTips.SetToolTip(this.m_tbRecordAttributes, "The DOS attribtues of the file.");
            // 
            // m_tbRecordFileCluster
            // 
            this.m_tbRecordFileCluster.BackColor = System.Drawing.Color.Silver;
            this.m_tbRecordFileCluster.Font = new System.Drawing.Font("Arial", 8.25F);
            this.m_tbRecordFileCluster.Location = new System.Drawing.Point(64, 64);
            this.m_tbRecordFileCluster.Name = "m_tbRecordFileCluster";
            this.m_tbRecordFileCluster.ReadOnly = true;
            this.m_tbRecordFileCluster.Size = new System.Drawing.Size(104, 20);
            this.m_tbRecordFileCluster.TabIndex = 6;
            this.m_tbRecordFileCluster.Text = "";
            this.m_ttToolTips.SetToolTip(this.m_tbRecordFileCluster, "This is the virtual cluster number within a record.");
            // 
            // m_tbRecordDiskCluster
            // 
            this.m_tbRecordDiskCluster.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbRecordDiskCluster.BackColor = System.Drawing.Color.Silver;
            this.m_tbRecordDiskCluster.Font = new System.Drawing.Font("Arial", 8.25F);
            this.m_tbRecordDiskCluster.Location = new System.Drawing.Point(210, 64);
            this.m_tbRecordDiskCluster.Name = "m_tbRecordDiskCluster";
            this.m_tbRecordDiskCluster.ReadOnly = true;
            this.m_tbRecordDiskCluster.Size = new System.Drawing.Size(70, 20);
            this.m_tbRecordDiskCluster.TabIndex = 5;
            this.m_tbRecordDiskCluster.Text = "";
            this.m_ttToolTips.SetToolTip(this.m_tbRecordDiskCluster, "The logical cluster number selected.");
            // 
            // m_btnDefragment
            // 
            this.m_btnDefragment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnDefragment.Location = new System.Drawing.Point(456, 8);
            this.m_btnDefragment.Name = "m_btnDefragment";
            this.m_btnDefragment.Size = new System.Drawing.Size(48, 22);
            this.m_btnDefragment.TabIndex = 4;
            this.m_btnDefragment.Text = "Defrag";
            this.m_ttToolTips.SetToolTip(this.m_btnDefragment, "Once a record is selected below, click this button to schedule a defragmentation " +
                "job.");
            this.m_btnDefragment.Click += new System.EventHandler(this.m_btnDefragment_Click);
            // 
            // m_tbRecordName
            // 
            this.m_tbRecordName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbRecordName.Location = new System.Drawing.Point(64, 8);
            this.m_tbRecordName.Name = "m_tbRecordName";
            this.m_tbRecordName.Size = new System.Drawing.Size(336, 20);
            this.m_tbRecordName.TabIndex = 3;
            this.m_tbRecordName.Text = "";
            this.m_ttToolTips.SetToolTip(this.m_tbRecordName, "The record that owns the cluster you selected in the window below. Or the record " +
                "name you entered for a search.");
            // 
            // m_tbRecordFragmentCount
            // 
            this.m_tbRecordFragmentCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbRecordFragmentCount.BackColor = System.Drawing.Color.Silver;
            this.m_tbRecordFragmentCount.Font = new System.Drawing.Font("Arial", 8.25F);
            this.m_tbRecordFragmentCount.Location = new System.Drawing.Point(336, 64);
            this.m_tbRecordFragmentCount.Name = "m_tbRecordFragmentCount";
            this.m_tbRecordFragmentCount.ReadOnly = true;
            this.m_tbRecordFragmentCount.Size = new System.Drawing.Size(64, 20);
            this.m_tbRecordFragmentCount.TabIndex = 2;
            this.m_tbRecordFragmentCount.Text = "";
            this.m_ttToolTips.SetToolTip(this.m_tbRecordFragmentCount, "The number of fragments the record has.");
            // 
            // m_tbRecordSize
            // 
            this.m_tbRecordSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_tbRecordSize.BackColor = System.Drawing.Color.Silver;
            this.m_tbRecordSize.Font = new System.Drawing.Font("Arial", 8.25F);
            this.m_tbRecordSize.Location = new System.Drawing.Point(210, 35);
            this.m_tbRecordSize.Name = "m_tbRecordSize";
            this.m_tbRecordSize.ReadOnly = true;
            this.m_tbRecordSize.Size = new System.Drawing.Size(70, 20);
            this.m_tbRecordSize.TabIndex = 1;
            this.m_tbRecordSize.Text = "";
            this.m_ttToolTips.SetToolTip(this.m_tbRecordSize, "The size of the record.");
            // 
            // m_btnRecordFind
            // 
            this.m_btnRecordFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnRecordFind.Location = new System.Drawing.Point(408, 8);
            this.m_btnRecordFind.Name = "m_btnRecordFind";
            this.m_btnRecordFind.Size = new System.Drawing.Size(48, 22);
            this.m_btnRecordFind.TabIndex = 0;
            this.m_btnRecordFind.Text = "Search";
            this.m_ttToolTips.SetToolTip(this.m_btnRecordFind, "Enter a record name in the \"Record\" field and click the \"Search\" button to locate " +
                "it.");
            this.m_btnRecordFind.Click += new System.EventHandler(this.m_btnRecordFind_Click);
            // 
            // m_labRecordFragmentCount
            // 
            this.m_labRecordFragmentCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_labRecordFragmentCount.Location = new System.Drawing.Point(280, 66);
            this.m_labRecordFragmentCount.Name = "m_labRecordFragmentCount";
            this.m_labRecordFragmentCount.Size = new System.Drawing.Size(64, 16);
            this.m_labRecordFragmentCount.TabIndex = 8;
            this.m_labRecordFragmentCount.Text = "Fragments:";
            this.m_ttToolTips.SetToolTip(this.m_labRecordFragmentCount, "The number of fragments the record has.");
            // 
            // m_labRecordModTime
            // 
            this.m_labRecordModTime.Location = new System.Drawing.Point(8, 38);
            this.m_labRecordModTime.Name = "m_labRecordModTime";
            this.m_labRecordModTime.Size = new System.Drawing.Size(64, 16);
            this.m_labRecordModTime.TabIndex = 14;
            this.m_labRecordModTime.Text = "Mod Time:";
            this.m_ttToolTips.SetToolTip(this.m_labRecordModTime, "The last modification time of the record.");
            // 
            // m_labAttributes
            // 
            this.m_labAttributes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_labAttributes.Location = new System.Drawing.Point(284, 38);
            this.m_labAttributes.Name = "m_labAttributes";
            this.m_labAttributes.Size = new System.Drawing.Size(56, 16);
            this.m_labAttributes.TabIndex = 15;
            this.m_labAttributes.Text = "Attributes:";
            this.m_ttToolTips.SetToolTip(this.m_labAttributes, "The DOS attribtues of the file.");
            // 
            // m_labRecordSize
            // 
            this.m_labRecordSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_labRecordSize.Location = new System.Drawing.Point(182, 38);
            this.m_labRecordSize.Name = "m_labRecordSize";
            this.m_labRecordSize.Size = new System.Drawing.Size(128, 16);
            this.m_labRecordSize.TabIndex = 9;
            this.m_labRecordSize.Text = "Size:";
            this.m_ttToolTips.SetToolTip(this.m_labRecordSize, "The size of the record.");
            // 
            // m_labRecordFileCluster
            // 
            this.m_labRecordFileCluster.Location = new System.Drawing.Point(6, 66);
            this.m_labRecordFileCluster.Name = "m_labRecordFileCluster";
            this.m_labRecordFileCluster.Size = new System.Drawing.Size(72, 16);
            this.m_labRecordFileCluster.TabIndex = 11;
            this.m_labRecordFileCluster.Text = "File Cluster:";
            this.m_ttToolTips.SetToolTip(this.m_labRecordFileCluster, "This is the virtual cluster number within a record.");
            // 
            // m_labRecordDiskCluster
            // 
            this.m_labRecordDiskCluster.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_labRecordDiskCluster.Location = new System.Drawing.Point(183, 66);
            this.m_labRecordDiskCluster.Name = "m_labRecordDiskCluster";
            this.m_labRecordDiskCluster.Size = new System.Drawing.Size(126, 16);
            this.m_labRecordDiskCluster.TabIndex = 10;
            this.m_labRecordDiskCluster.Text = "Lcn:";
            this.m_ttToolTips.SetToolTip(this.m_labRecordDiskCluster, "The logical cluster number selected.");
            // 
            // m_labRecordName
            // 
            this.m_labRecordName.Location = new System.Drawing.Point(20, 10);
            this.m_labRecordName.Name = "m_labRecordName";
            this.m_labRecordName.Size = new System.Drawing.Size(48, 16);
            this.m_labRecordName.TabIndex = 7;
            this.m_labRecordName.Text = "Record:";
            this.m_ttToolTips.SetToolTip(this.m_labRecordName, "The record that owns the cluster you selected in the window below. Or the record " +
                "name you entered for a search.");
            // 
            // m_ctlLegendPanel
            // 
            this.m_ctlLegendPanel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_ctlLegendPanel.Controls.Add(this.m_btnLegendBusy);
            this.m_ctlLegendPanel.Controls.Add(this.m_btnLegendMFT);
            this.m_ctlLegendPanel.Controls.Add(this.m_labLegendMFT);
            this.m_ctlLegendPanel.Controls.Add(this.m_btnLegendStatic);
            this.m_ctlLegendPanel.Controls.Add(this.m_labStaticData);
            this.m_ctlLegendPanel.Controls.Add(this.m_btnLegendOptimized);
            this.m_ctlLegendPanel.Controls.Add(this.m_labLegendOptimized);
            this.m_ctlLegendPanel.Controls.Add(this.m_btnLegendFree);
            this.m_ctlLegendPanel.Controls.Add(this.m_labLegendFree);
            this.m_ctlLegendPanel.Controls.Add(this.m_labLegendFragmented);
            this.m_ctlLegendPanel.Controls.Add(this.m_btnLegendSystem);
            this.m_ctlLegendPanel.Controls.Add(this.m_btnLegendFragmented);
            this.m_ctlLegendPanel.Controls.Add(this.m_labLegendSystem);
            this.m_ctlLegendPanel.Controls.Add(this.m_btnLegendMod);
            this.m_ctlLegendPanel.Controls.Add(this.m_labLegendDirectory);
            this.m_ctlLegendPanel.Controls.Add(this.m_btnLegendDirectory);
            this.m_ctlLegendPanel.Controls.Add(this.m_labModData);
            this.m_ctlLegendPanel.Controls.Add(this.m_labNormalData);
            this.m_ctlLegendPanel.Controls.Add(this.m_btnLegendNormal);
            this.m_ctlLegendPanel.Controls.Add(this.m_labLegendMeta);
            this.m_ctlLegendPanel.Controls.Add(this.m_btnLegendMeta);
            this.m_ctlLegendPanel.Controls.Add(this.m_labLegendMFTZone);
            this.m_ctlLegendPanel.Controls.Add(this.m_btnLegendMftZone);
            this.m_ctlLegendPanel.Controls.Add(this.m_labLegendBusy);
            this.m_ctlLegendPanel.Location = new System.Drawing.Point(8, 88);
            this.m_ctlLegendPanel.Name = "m_ctlLegendPanel";
            this.m_ctlLegendPanel.Size = new System.Drawing.Size(472, 40);
            this.m_ctlLegendPanel.TabIndex = 0;
            // 
            // m_btnLegendBusy
            // 
            this.m_btnLegendBusy.BackColor = System.Drawing.Color.Gold;
            this.m_btnLegendBusy.Location = new System.Drawing.Point(88, 8);
            this.m_btnLegendBusy.Name = "m_btnLegendBusy";
            this.m_btnLegendBusy.Size = new System.Drawing.Size(8, 10);
            this.m_btnLegendBusy.TabIndex = 32;
            this.m_ttToolTips.SetToolTip(this.m_btnLegendBusy, "Represents a fragment that is currently selected by the mouse pointer.");
            // 
            // m_btnLegendMFT
            // 
            this.m_btnLegendMFT.BackColor = System.Drawing.Color.PaleGreen;
            this.m_btnLegendMFT.Location = new System.Drawing.Point(152, 8);
            this.m_btnLegendMFT.Name = "m_btnLegendMFT";
            this.m_btnLegendMFT.Size = new System.Drawing.Size(10, 10);
            this.m_btnLegendMFT.TabIndex = 30;
            this.m_ttToolTips.SetToolTip(this.m_btnLegendMFT, "Represents logical clusters that belong to the MFT.");
            // 
            // m_labLegendMFT
            // 
            this.m_labLegendMFT.Location = new System.Drawing.Point(168, 8);
            this.m_labLegendMFT.Name = "m_labLegendMFT";
            this.m_labLegendMFT.Size = new System.Drawing.Size(32, 16);
            this.m_labLegendMFT.TabIndex = 31;
            this.m_labLegendMFT.Text = "MFT";
            this.m_ttToolTips.SetToolTip(this.m_labLegendMFT, "Represents clusters that belong to the MFT.");
            // 
            // m_btnLegendStatic
            // 
            this.m_btnLegendStatic.BackColor = System.Drawing.Color.CornflowerBlue;
            this.m_btnLegendStatic.Location = new System.Drawing.Point(272, 8);
            this.m_btnLegendStatic.Name = "m_btnLegendStatic";
            this.m_btnLegendStatic.Size = new System.Drawing.Size(10, 10);
            this.m_btnLegendStatic.TabIndex = 28;
            this.m_ttToolTips.SetToolTip(this.m_btnLegendStatic, "Represents clusters that belong to static data. This refers to data that doesn\'t " +
                "change often.");
            // 
            // m_labStaticData
            // 
            this.m_labStaticData.Location = new System.Drawing.Point(288, 8);
            this.m_labStaticData.Name = "m_labStaticData";
            this.m_labStaticData.Size = new System.Drawing.Size(40, 16);
            this.m_labStaticData.TabIndex = 29;
            this.m_labStaticData.Text = "Static";
            this.m_ttToolTips.SetToolTip(this.m_labStaticData, "Represents clusters that belong to records that rarely get modified.");
            // 
            // m_btnLegendOptimized
            // 
            this.m_btnLegendOptimized.BackColor = System.Drawing.Color.RoyalBlue;
            this.m_btnLegendOptimized.Location = new System.Drawing.Point(8, 24);
            this.m_btnLegendOptimized.Name = "m_btnLegendOptimized";
            this.m_btnLegendOptimized.Size = new System.Drawing.Size(10, 10);
            this.m_btnLegendOptimized.TabIndex = 26;
            this.m_ttToolTips.SetToolTip(this.m_btnLegendOptimized, "Represents clusters that are contiguous.");
            // 
            // m_labLegendOptimized
            // 
            this.m_labLegendOptimized.Location = new System.Drawing.Point(24, 24);
            this.m_labLegendOptimized.Name = "m_labLegendOptimized";
            this.m_labLegendOptimized.Size = new System.Drawing.Size(56, 16);
            this.m_labLegendOptimized.TabIndex = 27;
            this.m_labLegendOptimized.Text = "Optimized";
            this.m_ttToolTips.SetToolTip(this.m_labLegendOptimized, "Represents clusters that are contiguous.");
            // 
            // m_btnLegendFree
            // 
            this.m_btnLegendFree.BackColor = System.Drawing.Color.White;
            this.m_btnLegendFree.Location = new System.Drawing.Point(88, 24);
            this.m_btnLegendFree.Name = "m_btnLegendFree";
            this.m_btnLegendFree.Size = new System.Drawing.Size(10, 10);
            this.m_btnLegendFree.TabIndex = 24;
            this.m_ttToolTips.SetToolTip(this.m_btnLegendFree, "Represents unallocated free space on the volume.");
            // 
            // m_labLegendFree
            // 
            this.m_labLegendFree.Location = new System.Drawing.Point(104, 24);
            this.m_labLegendFree.Name = "m_labLegendFree";
            this.m_labLegendFree.Size = new System.Drawing.Size(40, 16);
            this.m_labLegendFree.TabIndex = 25;
            this.m_labLegendFree.Text = "Free";
            this.m_ttToolTips.SetToolTip(this.m_labLegendFree, "Represents unallocated free space on the volume.");
            // 
            // m_labLegendFragmented
            // 
            this.m_labLegendFragmented.Location = new System.Drawing.Point(24, 8);
            this.m_labLegendFragmented.Name = "m_labLegendFragmented";
            this.m_labLegendFragmented.Size = new System.Drawing.Size(72, 16);
            this.m_labLegendFragmented.TabIndex = 20;
            this.m_labLegendFragmented.Text = "Fragmented";
            this.m_ttToolTips.SetToolTip(this.m_labLegendFragmented, "Represents records that are made up of more than one fragment.");
            // 
            // m_btnLegendSystem
            // 
            this.m_btnLegendSystem.BackColor = System.Drawing.Color.LightSlateGray;
            this.m_btnLegendSystem.Location = new System.Drawing.Point(208, 8);
            this.m_btnLegendSystem.Name = "m_btnLegendSystem";
            this.m_btnLegendSystem.Size = new System.Drawing.Size(10, 10);
            this.m_btnLegendSystem.TabIndex = 19;
            this.m_ttToolTips.SetToolTip(this.m_btnLegendSystem, "Represents logical clusters that belong to system files.");
            // 
            // m_btnLegendFragmented
            // 
            this.m_btnLegendFragmented.BackColor = System.Drawing.Color.Crimson;
            this.m_btnLegendFragmented.Location = new System.Drawing.Point(8, 8);
            this.m_btnLegendFragmented.Name = "m_btnLegendFragmented";
            this.m_btnLegendFragmented.Size = new System.Drawing.Size(10, 10);
            this.m_btnLegendFragmented.TabIndex = 18;
            this.m_ttToolTips.SetToolTip(this.m_btnLegendFragmented, "Represents records that are made up of more than one fragment.");
            // 
            // m_labLegendSystem
            // 
            this.m_labLegendSystem.Location = new System.Drawing.Point(224, 8);
            this.m_labLegendSystem.Name = "m_labLegendSystem";
            this.m_labLegendSystem.Size = new System.Drawing.Size(48, 16);
            this.m_labLegendSystem.TabIndex = 21;
            this.m_labLegendSystem.Text = "System";
            this.m_ttToolTips.SetToolTip(this.m_labLegendSystem, "Represents logical clusters that belong to system files.");
            // 
            // m_btnLegendMod
            // 
            this.m_btnLegendMod.BackColor = System.Drawing.Color.SkyBlue;
            this.m_btnLegendMod.Location = new System.Drawing.Point(272, 24);
            this.m_btnLegendMod.Name = "m_btnLegendMod";
            this.m_btnLegendMod.Size = new System.Drawing.Size(10, 10);
            this.m_btnLegendMod.TabIndex = 43;
            this.m_ttToolTips.SetToolTip(this.m_btnLegendMod, "Represents clusters that belong to data that changes often.");
            // 
            // m_labLegendDirectory
            // 
            this.m_labLegendDirectory.Location = new System.Drawing.Point(224, 24);
            this.m_labLegendDirectory.Name = "m_labLegendDirectory";
            this.m_labLegendDirectory.Size = new System.Drawing.Size(56, 16);
            this.m_labLegendDirectory.TabIndex = 46;
            this.m_labLegendDirectory.Text = "Directory";
            this.m_ttToolTips.SetToolTip(this.m_labLegendDirectory, "Represents logical clusters that belong to directory records.");
            // 
            // m_btnLegendDirectory
            // 
            this.m_btnLegendDirectory.BackColor = System.Drawing.Color.SeaGreen;
            this.m_btnLegendDirectory.Location = new System.Drawing.Point(208, 24);
            this.m_btnLegendDirectory.Name = "m_btnLegendDirectory";
            this.m_btnLegendDirectory.Size = new System.Drawing.Size(10, 10);
            this.m_btnLegendDirectory.TabIndex = 45;
            this.m_ttToolTips.SetToolTip(this.m_btnLegendDirectory, "Represents logical clusters that belong to directory records.");
            // 
            // m_labModData
            // 
            this.m_labModData.Location = new System.Drawing.Point(288, 24);
            this.m_labModData.Name = "m_labModData";
            this.m_labModData.Size = new System.Drawing.Size(48, 16);
            this.m_labModData.TabIndex = 44;
            this.m_labModData.Text = "Change";
            this.m_ttToolTips.SetToolTip(this.m_labModData, "Represents clusters that belong to data that changes often.");
            // 
            // m_labNormalData
            // 
            this.m_labNormalData.Location = new System.Drawing.Point(352, 8);
            this.m_labNormalData.Name = "m_labNormalData";
            this.m_labNormalData.Size = new System.Drawing.Size(48, 16);
            this.m_labNormalData.TabIndex = 42;
            this.m_labNormalData.Text = "Normal";
            this.m_ttToolTips.SetToolTip(this.m_labNormalData, "Represents records that change occasionaly.");
            // 
            // m_btnLegendNormal
            // 
            this.m_btnLegendNormal.BackColor = System.Drawing.Color.DodgerBlue;
            this.m_btnLegendNormal.Location = new System.Drawing.Point(336, 8);
            this.m_btnLegendNormal.Name = "m_btnLegendNormal";
            this.m_btnLegendNormal.Size = new System.Drawing.Size(10, 10);
            this.m_btnLegendNormal.TabIndex = 41;
            this.m_ttToolTips.SetToolTip(this.m_btnLegendNormal, "Represents records that change occasionaly.");
            // 
            // m_labLegendMeta
            // 
            this.m_labLegendMeta.Location = new System.Drawing.Point(168, 24);
            this.m_labLegendMeta.Name = "m_labLegendMeta";
            this.m_labLegendMeta.Size = new System.Drawing.Size(32, 16);
            this.m_labLegendMeta.TabIndex = 40;
            this.m_labLegendMeta.Text = "Meta";
            this.m_ttToolTips.SetToolTip(this.m_labLegendMeta, "Represents logical clusters that belong to the meta files.");
            // 
            // m_btnLegendMeta
            // 
            this.m_btnLegendMeta.BackColor = System.Drawing.Color.SpringGreen;
            this.m_btnLegendMeta.Location = new System.Drawing.Point(152, 24);
            this.m_btnLegendMeta.Name = "m_btnLegendMeta";
            this.m_btnLegendMeta.Size = new System.Drawing.Size(10, 10);
            this.m_btnLegendMeta.TabIndex = 39;
            this.m_ttToolTips.SetToolTip(this.m_btnLegendMeta, "Represents logical clusters that belong to the meta files.");
            // 
            // m_labLegendMFTZone
            // 
            this.m_labLegendMFTZone.Location = new System.Drawing.Point(352, 24);
            this.m_labLegendMFTZone.Name = "m_labLegendMFTZone";
            this.m_labLegendMFTZone.Size = new System.Drawing.Size(56, 16);
            this.m_labLegendMFTZone.TabIndex = 38;
            this.m_labLegendMFTZone.Text = "Reserved";
            this.m_ttToolTips.SetToolTip(this.m_labLegendMFTZone, "Represents clusters that belong to reserved space.");
            // 
            // m_btnLegendMftZone
            // 
            this.m_btnLegendMftZone.BackColor = System.Drawing.Color.Violet;
            this.m_btnLegendMftZone.Location = new System.Drawing.Point(336, 24);
            this.m_btnLegendMftZone.Name = "m_btnLegendMftZone";
            this.m_btnLegendMftZone.Size = new System.Drawing.Size(10, 10);
            this.m_btnLegendMftZone.TabIndex = 37;
            this.m_ttToolTips.SetToolTip(this.m_btnLegendMftZone, "Represents clusters that belong to reserved space.");
            // 
            // m_labLegendBusy
            // 
            this.m_labLegendBusy.Location = new System.Drawing.Point(104, 8);
            this.m_labLegendBusy.Name = "m_labLegendBusy";
            this.m_labLegendBusy.Size = new System.Drawing.Size(40, 16);
            this.m_labLegendBusy.TabIndex = 33;
            this.m_labLegendBusy.Text = "Select";
            this.m_ttToolTips.SetToolTip(this.m_labLegendBusy, "Represents a fragment that is currently selected by the mouse pointer.");
            // 
            // m_banDiskViewBanner
            // 
            this.m_banDiskViewBanner.BackColor = System.Drawing.SystemColors.Window;
            this.m_banDiskViewBanner.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_banDiskViewBanner.Location = new System.Drawing.Point(0, 0);
            this.m_banDiskViewBanner.Name = "m_banDiskViewBanner";
            this.m_banDiskViewBanner.Size = new System.Drawing.Size(512, 35);
            this.m_banDiskViewBanner.Subtitle = "\"Possessed with Performance\"";
            this.m_banDiskViewBanner.TabIndex = 3;
            this.m_banDiskViewBanner.Title = "Disk Demon";
            // 
            // m_ctlDiskPreview
            // 
            this.m_ctlDiskPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ctlDiskPreview.BackColor = System.Drawing.Color.Transparent;
            this.m_ctlDiskPreview.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ctlDiskPreview.Location = new System.Drawing.Point(0, 316);
            this.m_ctlDiskPreview.Name = "m_ctlDiskPreview";
            this.m_ctlDiskPreview.Size = new System.Drawing.Size(512, 36);
            this.m_ctlDiskPreview.TabIndex = 5;
            this.m_ttToolTips.SetToolTip(this.m_ctlDiskPreview, "This is a condensed view of the whole volume.");
            this.m_ctlDiskPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.m_ctlDiskPreview_Paint);
            // 
            // tmRefreshTimer
            // 
            this.tmRefreshTimer.Enabled = true;
            this.tmRefreshTimer.Interval = 1000;
            this.tmRefreshTimer.SynchronizingObject = this;
            this.tmRefreshTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.tmRefreshTimer_Elapsed);
            // 
            // m_ctlDiskViewStatus
            // 
            this.m_ctlDiskViewStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ctlDiskViewStatus.Dock = System.Windows.Forms.DockStyle.None;
            this.m_ctlDiskViewStatus.Location = new System.Drawing.Point(0, 352);
            this.m_ctlDiskViewStatus.Name = "m_ctlDiskViewStatus";
            this.m_ctlDiskViewStatus.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.m_sbpFileCount,
            this.m_sbpDirectoryCount,
            this.m_sbpVolumeFragPercent,
            this.m_sbpFreeSpacePercent});
            this.m_ctlDiskViewStatus.ShowPanels = true;
            this.m_ctlDiskViewStatus.Size = new System.Drawing.Size(512, 21);
            this.m_ctlDiskViewStatus.SizingGrip = false;
            this.m_ctlDiskViewStatus.TabIndex = 4;
            // 
            // CDiskView
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(512, 373);
            this.Controls.Add(this.m_ctlDiskPreview);
            this.Controls.Add(this.m_ctlDiskViewStatus);
            this.Controls.Add(this.m_banDiskViewBanner);
            this.Controls.Add(this.m_ctlVertScrollBar);
            this.Controls.Add(this.m_ctlControlPanel);
            this.Controls.Add(this.m_ctlRenderSurface);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(520, 400);
            this.Name = "CDiskView";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Disk Demon - Disk View";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CDiskView_Closing);
            this.SizeChanged += new System.EventHandler(this.CDiskView_SizeChanged);
            this.m_ctlControlPanel.ResumeLayout(false);
            this.m_ctlLegendPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tmRefreshTimer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbpFileCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbpDirectoryCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbpVolumeFragPercent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_sbpFreeSpacePercent)).EndInit();
            this.ResumeLayout(false);

		}
        #region Render Disk Image

        /// <summary>
        /// Called once at the end of the constructor; the title shows the drive letter in upper
        /// case ("Disk View - C:"). Clearing m_bEventsDisabledOnLoad here is what first lets clicks
        /// on the map through, and both panels are invalidated so they draw the freshly filled
        /// buffer.
        /// </summary>
        public void RenderDiskViewImage()
        {
            this.Text = "Disk View - " + m_sDriveLetter.ToUpper() + ":";
            m_bLoadingDiskView = true;

            // One fill now, so the map follows a job running in the main window.
            m_sSegment.Fill();

            m_bLoadingDiskView = false;
            m_bEventsDisabledOnLoad = false;
            m_ctlRenderSurface.Invalidate();
            m_ctlDiskPreview.Invalidate();
        }

        #endregion Render Disk Image

        #region Event Functions

        //
        // Clear the panel.
        //
        private void ClearDiskViewPanel()
        {
            // Emptied before each lookup, so a click on a cluster with no record leaves all fields
            // blank.
            m_tbRecordName.Text = "";
            m_tbRecordModifiedTime.Text = "";
            m_tbRecordSize.Text = "";
            m_tbRecordFileCluster.Text = "";
            m_tbRecordAttributes.Text = "";
            m_tbRecordFragmentCount.Text = "";
            m_tbRecordDiskCluster.Text = "";
        }

        //
        // Capture mouse down evnet.
        //
        private void m_ctlRenderSurface_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Clicks before the first render are ignored.
            if (m_bEventsDisabledOnLoad)
            {
                return;
            }

            // LEFT CLICK
            if (e.Button == MouseButtons.Left)
            {
                UInt64 ullClusterOffset, ullRecordOffset;
                Console.WriteLine("Mouse X = " + e.X.ToString());
                Console.WriteLine("Mouse Y = " + e.Y.ToString());
                RECORD_STATS pStats = new RECORD_STATS();
  
                // Image row under the pointer: the top row plus e.Y scaled by the share of source
                // rows shown. At zoom 1 m_nScaleY is 0, so it is Y + e.Y. At zoom 2 on a 143-pixel
                // surface with m_nScaleY 72, e.Y = 100 gives 100 × 71/143 ≈ 49.65, which Convert
                // rounds to 50.
                ullClusterOffset = Convert.ToUInt64(m_ptDisplay.Y) +
                                   Convert.ToUInt64((((Convert.ToDouble(this.m_ctlRenderSurface.Height - m_nScaleY)) / (Convert.ToDouble(this.m_ctlRenderSurface.Height))) * (Convert.ToDouble(e.Y))));

                // The column is e.X / 2^(zoom-1), rounded to nearest (at zoom 2, e.X 300 gives 150
                // and e.X 303 gives 151.5, rounded to 152). The pixel index is column + row ×
                // current width, for example 150 + 50 × 256 = 12,950. m_ulZoomFactor is at least 1
                // here, since CDiskView_SizeChanged set it before clicks were allowed.
                ullRecordOffset = (Convert.ToUInt64(Convert.ToDouble(e.X) / (Math.Pow(2, Convert.ToDouble(m_ulZoomFactor - 1)))) + (ullClusterOffset * m_ulDiskViewImageWidth));
                // A pixel stands for m_ullCompressionFactor clusters, so the click resolves to the
                // first of them: 12,950 × 4 = 51,800.
                ullRecordOffset *= m_ullCompressionFactor;

                ClearDiskViewPanel();
                Console.WriteLine("Looking for Record Offset = " + ullRecordOffset.ToString());

                CDefrag.FindRecordByLcnRange(out m_pMain.m_aIDefragID[m_nSelectedIndex], ullRecordOffset, ref pStats);

                // A cluster count of 0 is taken to mean no record owns that cluster; the fields
                // stay empty.
                if (pStats.ullLcnCountRec != 0)
                {
                    m_ulRecordSID = pStats.ulSID;
                    this.m_tbRecordName.Text = pStats.swName;
                    
                    // ulModTime is read as seconds since 1970-01-01 and shown as month/day/year
                    // plus the short time, with no time-zone conversion.
                    DateTime dtUNIXstat = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                    dtUNIXstat = dtUNIXstat.AddSeconds(Convert.ToDouble(pStats.ulModTime));
                 
                    this.m_tbRecordModifiedTime.Text = dtUNIXstat.Month.ToString() + "/" + dtUNIXstat.Day.ToString() + "/" + dtUNIXstat.Year.ToString() + " " + dtUNIXstat.ToShortTimeString();
                    this.m_tbRecordSize.Text = CMainForm.ConvertBytesToString(pStats.ullSizeBytes);
                    // The clicked cluster's position within the record: the start of the engine's
                    // run plus the distance from it. For example, a run starting at LCN 51,000
                    // with VCN 200, clicked at 51,800, gives 1,000.
                    UInt64 ullFileClusterOffset =  (pStats.ullStartVcn + ullRecordOffset - pStats.ullStartLcn);
                    this.m_tbRecordFileCluster.Text = ullFileClusterOffset.ToString() + " of " + pStats.ullLcnCountRec.ToString();
                    this.m_tbRecordAttributes.Text = GetAttributeString(Convert.ToInt32(pStats.ulAttributes));
                    this.m_tbRecordFragmentCount.Text = pStats.ulFragCount.ToString();
                    this.m_tbRecordDiskCluster.Text = ullRecordOffset.ToString();
                }

                // The engine has changed the selected record: the map is filled again now, so
                // that the repaint shows it in the "Select" colour (or no longer does) without
                // waiting for the background job.
                m_sSegment.Fill();
                m_ctlRenderSurface.Invalidate();
                m_ctlDiskPreview.Invalidate();
            }
         
        }

        /// <summary>
        /// Builds a 14-character string with one position per flag, in the order R H S D A - N T ~
        /// P C O I E, and '.' where the test fails. For example, 0x20 (archive only) gives
        /// "....A.......I.". The content-indexed position is inverted, as noted below.
        /// </summary>
        private string GetAttributeString(int fAttributes)
        {
            string sRetAttribs = "";

            if ((fAttributes & CDiskView.RECORD_FLAG_READONLY) > 0)
            {
                sRetAttribs += "R";
            }
            else
            {
                sRetAttribs += ".";
            }

            if ((fAttributes & CDiskView.RECORD_FLAG_HIDDEN) > 0)
            {
                sRetAttribs += "H";
            }
            else
            {
                sRetAttribs += ".";

            }

            if ((fAttributes & CDiskView.RECORD_FLAG_SYSTEM) > 0)
            {
                sRetAttribs += "S";
            }
            else
            {
                sRetAttribs += ".";

            }

            if ((fAttributes & CDiskView.RECORD_FLAG_DIRECTORY) > 0)
            {
                sRetAttribs += "D";
            }
            else
            {
                sRetAttribs += ".";

            }
            
            if ((fAttributes & CDiskView.RECORD_FLAG_ARCHIVE) > 0)
            {
                sRetAttribs += "A";
            }
            else
            {
                sRetAttribs += ".";

            }

            // The device bit shows as '-', not a letter.
            if ((fAttributes & CDiskView.RECORD_FLAG_DEVICE) > 0)
            {
                sRetAttribs += "-";
            }
            else
            {
                sRetAttribs += ".";

            }

            if ((fAttributes & CDiskView.RECORD_FLAG_NORMAL) > 0)
            {
                sRetAttribs += "N";
            }
            else
            {
                sRetAttribs += ".";

            }

            if ((fAttributes & CDiskView.RECORD_FLAG_TEMPORARY) > 0)
            {
                sRetAttribs += "T";
            }
            else
            {
                sRetAttribs += ".";

            }

            if ((fAttributes & CDiskView.RECORD_FLAG_SPARSE_FILE) > 0)
            {
                sRetAttribs += "~";
            }
            else
            {
                sRetAttribs += ".";

            }

            if ((fAttributes & CDiskView.RECORD_FLAG_REPARSE_POINT) > 0)
            {
                sRetAttribs += "P";
            }
            else
            {
                sRetAttribs += ".";

            }

            if ((fAttributes & CDiskView.RECORD_FLAG_COMPRESSED) > 0)
            {
                sRetAttribs += "C";
            }
            else
            {
                sRetAttribs += ".";

            }

            if ((fAttributes & CDiskView.RECORD_FLAG_OFFLINE) > 0)
            {
                sRetAttribs += "O";
            }
            else
            {
                sRetAttribs += ".";

            }

            // Inverted test: 'I' appears when the not-content-indexed bit is clear, so a file with
            // no attributes still shows 'I'.
            if ((fAttributes & CDiskView.RECORD_FLAG_NOT_CONTENT_INDEXED) > 0)
            {
                sRetAttribs += ".";
            }
            else
            {
                sRetAttribs += "I";
            }

            if ((fAttributes & CDiskView.RECORD_FLAG_ENCRYPTED) > 0)
            {
                sRetAttribs += "E";
            }
            else
            {
                sRetAttribs += ".";
            }
            return sRetAttribs;
        }

        //
        // Capture on closing event.
        //
        private void CDiskView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Releases the Segment (and with it the pixel buffer) before the window goes; Dispose
            // later calls it again.
            m_sSegment.Dispose();

            // Give some time for the background job to cancel before exiting.
            Thread.Sleep(300);
        }

        //
        // This captures the sized changed event.
        //
        private void CDiskView_SizeChanged(object sender, System.EventArgs e)
        {
            
            // While minimized nothing changes; the restore that follows raises SizeChanged again
            // with the restored size.
            if (this.WindowState != FormWindowState.Minimized)
            {
                this.m_bLoadingDiskView = true;
                // Every handled resize returns the view to zoom 1.
                m_nScaleX = 0;
                m_nScaleY = 0;
                m_ulZoomFactor = 1;
                m_dSlope = 0;

                // The bitmap is rebuilt only when the width differs from the surface's and is
                // above 8. After a zoom in it always differs, so a resize undoes the zoom. In the
                // constructor's call the width already equals a surface width that is a multiple
                // of 8, so no rebuild happens there.
                if (m_ulDiskViewImageWidth != Convert.ToUInt32(m_ctlRenderSurface.Width) && m_ulDiskViewImageWidth > 8)
                {
                    m_ulDiskViewImageWidth = (Convert.ToUInt32(m_ctlRenderSurface.Width) / 8) * 8;
                    // The height is the number of rows needed for every cluster, the last one
                    // partly filled. For example, 10,000 clusters at width 512 gives 20 rows, and
                    // a volume narrower than one row still gets one.
                    m_ulDiskViewImageHeight = (uint)((m_ullVolumeClusterTotal + m_ulDiskViewImageWidth - 1) / m_ulDiskViewImageWidth);
                    this.m_bmpDiskView.Dispose();
                    // The bitmap wraps the shared buffer m_pPixelData instead of owning it, so
                    // disposing the old bitmap leaves the data in place. The stride passed is
                    // width/2: 4bpp, two pixels a byte.
                    this.m_bmpDiskView = new Bitmap((int)m_ulDiskViewImageWidth, (int)m_ulDiskViewImageHeight, (int)(m_ulDiskViewImageWidth / 2), System.Drawing.Imaging.PixelFormat.Format4bppIndexed, m_pPixelData);
                    LoadPaletteSettings();
                }

                this.m_bLoadingDiskView = false;

                // The range is the rows left over once a full surface is shown, or the whole
                // height for an image shorter than the surface. For example, 1,954 rows on a
                // 143-row surface give 1,811; 20 rows give 20.
                if (Convert.ToInt32(m_ulDiskViewImageHeight) - m_ctlRenderSurface.Height > 0)
                {
                    this.m_ctlVertScrollBar.Maximum = Convert.ToInt32(m_ulDiskViewImageHeight) - m_ctlRenderSurface.Height;
                }
                else
                {
                    this.m_ctlVertScrollBar.Maximum = Convert.ToInt32(m_ulDiskViewImageHeight);
                }

                m_ctlVertScrollBar.LargeChange = 32;
                m_ctlVertScrollBar.SmallChange = 1;
                // A scroll bar's user-reachable value is Maximum - LargeChange + 1, so LargeChange
                // is added back: 1,811 becomes 1,843, and the top row can reach 1,812.
                m_ctlVertScrollBar.Maximum = m_ctlVertScrollBar.Maximum + m_ctlVertScrollBar.LargeChange;

                // Shows the zoom step and the clusters per pixel, for example "Zoom - 1 : 4".
                m_labZoom.Text = "Zoom - " + m_ulZoomFactor.ToString() + " : " + m_ullCompressionFactor.ToString();
                m_labZoom.Invalidate();
               
                this.m_ctlRenderSurface.Invalidate();
            }
        }


        //
        // This captures the paint events for the preview panel.
        //
        private void m_ctlDiskPreview_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (this.m_bmpDiskPreView != null)
            {
                if (this.m_bLoadingDiskView == false)
                {
                    lock (m_bmpDiskPreView)
                    {
                        // Transform the preview window.
                        Matrix mTransform;
                        // The transform maps a drawn point (x, y) to (y, panel height - 3 - x).
                        // The bitmap's rows therefore run left to right across the panel and its
                        // columns from bottom to top. The whole volume is squeezed between the two
                        // dark border strips.
                        mTransform = new Matrix();

                        // Dark strips two pixels high at the top and three at the bottom frame the
                        // condensed image.
                        Rectangle rTopBorder = new Rectangle(0, 0, m_ctlDiskPreview.DisplayRectangle.Width, 2);
                        Rectangle rBottomBorder = new Rectangle(0, m_ctlDiskPreview.DisplayRectangle.Height - 3, m_ctlDiskPreview.DisplayRectangle.Width, 3);
                        SolidBrush sbPreviewBrush = new SolidBrush(SystemColors.ControlDarkDark);

                        e.Graphics.FillRectangle(sbPreviewBrush, rTopBorder);
                        e.Graphics.FillRectangle(sbPreviewBrush, rBottomBorder);

                        sbPreviewBrush.Dispose();

                        mTransform.Translate(0, m_ctlDiskPreview.DisplayRectangle.Height - 3);
                        mTransform.Rotate(270f);
                        e.Graphics.Transform = mTransform;

                        // In rotated space this rectangle's width lies along the panel's height
                        // and its height along the panel's width, so every row of the preview
                        // bitmap is compressed into the panel's width.
                        Rectangle rPreviewRect = new Rectangle(0, 0, m_ctlDiskPreview.DisplayRectangle.Height - 4, m_ctlDiskPreview.DisplayRectangle.Width);
                        e.Graphics.DrawImage(this.m_bmpDiskPreView, rPreviewRect, 0, 0, m_bmpDiskPreView.Width, m_bmpDiskPreView.Height, GraphicsUnit.Pixel);

                        // Reset so that later drawing on this Graphics is not rotated.
                        mTransform.Reset();
                        e.Graphics.Transform = mTransform;
                        mTransform.Dispose();
                    }
                }
            }
        }

        //
        // This captures the paint events for the main rendering panel.
        //
        private void m_ctlRenderSurface_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (this.m_bmpDiskView != null)
            {

                if (!this.m_bLoadingDiskView)
                {      
                    lock (m_bmpDiskView)
                    {
                        // Nearest-neighbour keeps each magnified pixel a solid block of one
                        // palette colour. The half-pixel offset mode keeps those blocks aligned
                        // with the surface's pixels.
                        e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                        e.Graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;        
                        if ( m_nScaleX > 0 && m_nScaleY > 0)
                        {
                            // Zoomed: a source area as wide as the current image and Height -
                            // m_nScaleY rows tall is stretched over the surface. At zoom 2 that is
                            // 256 × 71 pixels onto 512 × 143, each pixel doubled.
                            e.Graphics.DrawImage(this.m_bmpDiskView, this.m_ctlRenderSurface.DisplayRectangle,
                                                m_ptDisplay.X, m_ptDisplay.Y,
                                                Convert.ToInt32(m_ulDiskViewImageWidth), m_ctlRenderSurface.Height - m_nScaleY,
                                                GraphicsUnit.Pixel);
                        }
                        else
                        {
                            // At zoom 1 the top row is pulled back so the surface does not run
                            // past the last row. For example, with 1,954 rows, a 143-row surface
                            // and Y 1,900, Y becomes 1,811; an image shorter than the surface
                            // always starts at row 0.
                            if ( ((m_ptDisplay.Y + m_ctlRenderSurface.DisplayRectangle.Height) > Convert.ToInt32(m_ulDiskViewImageHeight)))
                            {
                                if (Convert.ToInt32(m_ulDiskViewImageHeight) >= m_ctlRenderSurface.Height)
                                {
                                    m_ptDisplay.Y = Convert.ToInt32(m_ulDiskViewImageHeight) - m_ctlRenderSurface.Height;
                                }
                                else
                                {
                                    m_ptDisplay.Y = 0;
                                }
                            }

                            e.Graphics.DrawImage(this.m_bmpDiskView, this.m_ctlRenderSurface.DisplayRectangle,
                                         m_ptDisplay.X, m_ptDisplay.Y,
                                         this.m_ctlRenderSurface.Width, this.m_ctlRenderSurface.Height,
                                         GraphicsUnit.Pixel);

                        }                     

                        // A volume with fewer rows than the surface shows leaves the part below
                        // its last row undrawn, and the background is not painted: that part is
                        // filled with the form's colour.
                        int nSourceRows = (m_nScaleX > 0 && m_nScaleY > 0) ? m_ctlRenderSurface.Height - m_nScaleY : m_ctlRenderSurface.Height;
                        int nImageRows = Convert.ToInt32(m_ulDiskViewImageHeight) - m_ptDisplay.Y;
                        if (nSourceRows > 0 && nImageRows < nSourceRows)
                        {
                            // Converts the image's last row to surface pixels. At zoom 1 with 20
                            // rows from Y 0, the fill starts at 20; zoomed with 71 source rows and
                            // 30 image rows, it starts at 30 × 143 / 71 = 60.
                            int nTop = Math.Max(0, nImageRows) * m_ctlRenderSurface.Height / nSourceRows;
                            using (SolidBrush sbBackground = new SolidBrush(this.BackColor))
                            {
                                e.Graphics.FillRectangle(sbBackground, 0, nTop, m_ctlRenderSurface.Width, m_ctlRenderSurface.Height - nTop);
                            }
                        }
                    }
                }

                if (this.m_bLoadingDiskView)
                {
                    // Drawn instead of the map while m_bLoadingDiskView is set, roughly centred in
                    // the area being repainted.
                    e.Graphics.DrawString("LOADING ...", new Font("Arial", 20), new SolidBrush(System.Drawing.Color.SlateGray), e.ClipRectangle.X + (e.ClipRectangle.Width / 2) - 60, e.ClipRectangle.Y + (e.ClipRectangle.Height / 2) - 50);

                }
            }

        }

        /// <summary>
        /// Splits the message parameter into its low and high 16-bit words as signed values,
        /// reading bytes 0–1 and 2–3 of the little-endian byte order. For WM_MOUSEWHEEL the high
        /// word is the wheel delta, positive when the wheel turns away from the user.
        /// </summary>
        private void GetXY(System.IntPtr Param, out int X, out int Y)
        {
            byte[] xy = System.BitConverter.GetBytes( (int) Param) ;
  
            X = System.BitConverter.ToInt16(xy, 0);
            Y = System.BitConverter.ToInt16(xy, 2);
        }

        //
        // This function handles the mouse wheel event.
        //
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // Wheel messages are handled here in full and never reach base.WndProc. Each message
            // moves the view by one SmallChange (one row) whatever the size of the delta: a
            // positive delta scrolls up, and zero or negative scrolls down.
            int nWheelRot, nCurVal;
            int X, Y;

            switch(m.Msg)
            {
                case CDiskView.WM_MOUSEWHEEL:
                    X = 0;
                    Y = 0;
                    nCurVal = m_ctlVertScrollBar.Value;

                    GetXY(m.WParam, out X, out Y);
                    nWheelRot = Y;

                    if (nWheelRot > 0)
                    {
                        if (nCurVal - m_ctlVertScrollBar.SmallChange < m_ctlVertScrollBar.Minimum)
                        {
                            nCurVal = m_ctlVertScrollBar.Minimum;
                        }
                        else
                        {
                            nCurVal -= m_ctlVertScrollBar.SmallChange;
                        }

                        ScrollEventArgs scArgs = new ScrollEventArgs(ScrollEventType.SmallDecrement, nCurVal);
                        // The scroll handler is called directly, since setting Value below does
                        // not raise the Scroll event.
                        m_ctlVertScrollBar_Scroll(this, scArgs);
                    }
                    else
                    {
                        if (nCurVal + m_ctlVertScrollBar.SmallChange > m_ctlVertScrollBar.Maximum)
                        {
                            nCurVal = m_ctlVertScrollBar.Maximum;
                        }
                        else
                        {
                            nCurVal += m_ctlVertScrollBar.SmallChange;
                        }

                        ScrollEventArgs scArgs = new ScrollEventArgs(ScrollEventType.SmallIncrement, nCurVal);
                        m_ctlVertScrollBar_Scroll(this, scArgs);
                    }

                    // Keeps the thumb on the row now shown; nCurVal is already clamped to the
                    // bar's range, so the assignment cannot throw.
                    m_ctlVertScrollBar.Value = nCurVal;              
                    break;
                default:
                    base.WndProc(ref m);
                    break;

            }
        }
        //
        // Disable backgroung refreshes.
        //
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
        {
        }
        //
        // This captures the scroll events.
        //
        private void m_ctlVertScrollBar_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
        {
            // Logs the new value to the console, then makes it the top image row and repaints.
            Console.WriteLine("Scroll Value = " + e.NewValue.ToString());
            m_ptDisplay.Y = e.NewValue;
            m_ptDisplay.X = 0;
            m_ctlRenderSurface.Invalidate();
        }

        //
        // This captures the zoom in events.
        //
        private void m_btnZoomIn_Click(object sender, System.EventArgs e)
        {
            // A zoom in halves the width, allowed only while the half is still a multiple of 8
            // (512 to 256, and so on down to 8). At width 8 the half is 4 and the step is refused,
            // though the label is still refreshed below.
            if ( ((Convert.ToInt32(m_ulDiskViewImageWidth) / 2) % 8) == 0 && m_ulDiskViewImageWidth != 0 )
            {
                // The amount added equals the new width, which is what zoom out subtracts to undo
                // this step. Two steps from 512 give m_nScaleX 256 then 384, and on a 512×143
                // surface m_nScaleY 72 then 107.
                m_nScaleX += Convert.ToInt32(m_ulDiskViewImageWidth / 2);
                m_ulZoomFactor += 1;
                
                m_dSlope = ((float)m_ctlRenderSurface.DisplayRectangle.Height / (float)m_ctlRenderSurface.DisplayRectangle.Width);
                m_nScaleY = Convert.ToInt32( m_dSlope * Convert.ToDouble(m_nScaleX));

                this.m_bLoadingDiskView = true;
                m_ulDiskViewImageWidth = m_ulDiskViewImageWidth - Convert.ToUInt32(m_ulDiskViewImageWidth / 2);
                // Same pixel total in narrower rows: 1,000,000 pixels at width 256 take 3,907
                // rows.
                m_ulDiskViewImageHeight = (uint)((m_ullVolumeClusterTotal + m_ulDiskViewImageWidth - 1) / m_ulDiskViewImageWidth);
                this.m_bmpDiskView.Dispose();
                this.m_bmpDiskView = new Bitmap((int)m_ulDiskViewImageWidth, (int)m_ulDiskViewImageHeight, (int)(m_ulDiskViewImageWidth / 2), System.Drawing.Imaging.PixelFormat.Format4bppIndexed, m_pPixelData);
                LoadPaletteSettings();
                this.m_bLoadingDiskView = false;

                if (Convert.ToInt32(m_ulDiskViewImageHeight) - m_ctlRenderSurface.Height > 0)
                {
                    this.m_ctlVertScrollBar.Maximum = Convert.ToInt32(m_ulDiskViewImageHeight) - m_ctlRenderSurface.Height;
                }
                else
                {
                    this.m_ctlVertScrollBar.Maximum = Convert.ToInt32(m_ulDiskViewImageHeight);
                }

                m_ctlVertScrollBar.LargeChange = 32;
                m_ctlVertScrollBar.SmallChange = 1;
                m_ctlVertScrollBar.Maximum = m_ctlVertScrollBar.Maximum + m_ctlVertScrollBar.LargeChange;


                if (m_ptDisplay.Y * 2 < Int32.MaxValue)
                {
                    // With half as many pixels per row, the pixel that was at the top now sits at
                    // twice the row: row 100 at width 512 (pixel 51,200) is row 200 at width 256.
                    m_ptDisplay.Y = m_ptDisplay.Y * 2;
                    SetScrollValue(m_ptDisplay.Y);
                }
            }    

            m_labZoom.Text = "Zoom - " + m_ulZoomFactor.ToString() + " : " + m_ullCompressionFactor.ToString();
            m_labZoom.Invalidate();
            this.Invalidate();
        }

        //
        // This captures the zoom out events.
        //
        private void m_btnZoomOut_Click(object sender, System.EventArgs e)
        {
            // Only possible while zoomed in: m_nScaleX holds the sum of the widths each zoom in
            // produced, so it is at least the current width. Subtracting that width undoes the
            // last step, and at m_nScaleX 0 the paint handler returns to the 1:1 branch.
            if (m_nScaleX >= Convert.ToInt32(m_ulDiskViewImageWidth))
            {
                m_nScaleX -= Convert.ToInt32(m_ulDiskViewImageWidth);
                // Uses the ratio saved by the last zoom in; at m_nScaleX 0 this gives 0.
                m_nScaleY = Convert.ToInt32(m_dSlope * Convert.ToDouble(m_nScaleX));
                m_ulZoomFactor -= 1;

                this.m_bLoadingDiskView = true;
                m_ulDiskViewImageWidth = m_ulDiskViewImageWidth + m_ulDiskViewImageWidth;
                m_ulDiskViewImageHeight = (uint)((m_ullVolumeClusterTotal + m_ulDiskViewImageWidth - 1) / m_ulDiskViewImageWidth);
                this.m_bmpDiskView.Dispose();
                this.m_bmpDiskView = new Bitmap((int)m_ulDiskViewImageWidth, (int)m_ulDiskViewImageHeight, (int)(m_ulDiskViewImageWidth / 2), System.Drawing.Imaging.PixelFormat.Format4bppIndexed, m_pPixelData);
                LoadPaletteSettings();
                this.m_bLoadingDiskView = false;

                if (Convert.ToInt32(m_ulDiskViewImageHeight) - m_ctlRenderSurface.Height > 0)
                {
                    this.m_ctlVertScrollBar.Maximum = Convert.ToInt32(m_ulDiskViewImageHeight) - m_ctlRenderSurface.Height;
                }
                else
                {
                    this.m_ctlVertScrollBar.Maximum = Convert.ToInt32(m_ulDiskViewImageHeight);
                }
               
                m_ctlVertScrollBar.LargeChange = 32;
                m_ctlVertScrollBar.SmallChange = 1;
                m_ctlVertScrollBar.Maximum = m_ctlVertScrollBar.Maximum + m_ctlVertScrollBar.LargeChange;

                // Rows hold twice as many pixels, so the top row halves (integer division: 201
                // becomes 100).
                m_ptDisplay.Y = m_ptDisplay.Y/2;
                SetScrollValue(m_ptDisplay.Y);
            }    

            m_labZoom.Text = "Zoom - " + m_ulZoomFactor.ToString() + " : " + m_ullCompressionFactor.ToString();
            m_labZoom.Invalidate();
            this.Invalidate();
        }

        //
        // This captures the interactive button to search for a given record.
        //
        private void m_btnRecordFind_Click(object sender, System.EventArgs e)
        {
            // The engine is searched by name. Unlike a click, the fields below are filled with
            // whatever the engine returns, and the view scrolls to the record's first cluster.
            if (!this.m_bLoadingDiskView)
            {
                int nBackslashSep = m_tbRecordName.Text.IndexOf(@"\");
                int nSlashSep = m_tbRecordName.Text.IndexOf(@"/");
 
                string sTargetFileName = "";

                // A name with a path separator after its first character is treated as a path
                // (a relative one from the working folder), and so is a rooted path (on this
                // system a full path begins with '/'). It is reduced to its file name only if that
                // file exists; otherwise the search runs with an empty name.
                if (nBackslashSep > 0 || nSlashSep > 0 || Path.IsPathRooted(m_tbRecordName.Text))
                {
                    if (File.Exists(m_tbRecordName.Text))
                    {
                        DirectoryInfo oParents = Directory.GetParent(m_tbRecordName.Text);
                        // The file name is the full path with the parent folder and one separator
                        // removed: "docs/a.txt" under /data gives /data/docs/a.txt minus
                        // /data/docs/, that is "a.txt".
                        sTargetFileName = Path.GetFullPath(m_tbRecordName.Text).Substring(oParents.FullName.Length + 1);
                    }
                }
                else
                {
                    sTargetFileName = m_tbRecordName.Text;
                }

                ClearDiskViewPanel();
                RECORD_STATS pStats = new RECORD_STATS();
                CDefrag.FindRecordByName(out m_pMain.m_aIDefragID[m_nSelectedIndex], sTargetFileName, ref pStats);
                m_ulRecordSID = pStats.ulSID;
                this.m_tbRecordName.Text = pStats.swName;

                DateTime dtUNIXstat = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
                dtUNIXstat = dtUNIXstat.AddSeconds(Convert.ToDouble(pStats.ulModTime));

                this.m_tbRecordModifiedTime.Text = dtUNIXstat.Month.ToString() + "/" + dtUNIXstat.Day.ToString() + "/" + dtUNIXstat.Year.ToString() + " " + dtUNIXstat.ToShortTimeString();
                this.m_tbRecordSize.Text = CMainForm.ConvertBytesToString(pStats.ullSizeBytes);
                // Shows the record's total cluster count, not a position within it.
                this.m_tbRecordFileCluster.Text = pStats.ullVcnCountRec.ToString() + " Total";
                this.m_tbRecordAttributes.Text = GetAttributeString(Convert.ToInt32(pStats.ulAttributes));
                this.m_tbRecordFragmentCount.Text = pStats.ulFragCount.ToString();
                this.m_tbRecordDiskCluster.Text = pStats.ullVcn0Offset.ToString();
                // The first cluster is converted to a pixel row of the image, whose width halves
                // with each zoom step.
                UInt64 ullClusterOffset = pStats.ullVcn0Offset / m_ullCompressionFactor;
                // Example: a first cluster of 51,800 at factor 4 is pixel 12,950, which at width
                // 256 is row 50. SetScrollValue clamps only the thumb, and the paint handler
                // clamps Y at zoom 1.
                m_ptDisplay.Y = (Convert.ToInt32(ullClusterOffset / (Convert.ToUInt64(m_ulDiskViewImageWidth))));
                SetScrollValue(m_ptDisplay.Y);

                // The found record is now the selected one: the map is filled again before the
                // repaint.
                m_sSegment.Fill();
                this.m_ctlRenderSurface.Invalidate();
                m_ctlDiskPreview.Invalidate();
            }
        }

        /// <summary>
        /// Clamps to the bar's range, since assigning Value outside Minimum–Maximum throws
        /// ArgumentOutOfRangeException. Setting Value does not raise Scroll, so callers set
        /// m_ptDisplay.Y themselves.
        /// </summary>
        private void SetScrollValue(int nValue)
        {
            if (nValue >= m_ctlVertScrollBar.Maximum)
            {
                m_ctlVertScrollBar.Value = m_ctlVertScrollBar.Maximum;
                return;
            }

            if (nValue <= m_ctlVertScrollBar.Minimum)
            {
                m_ctlVertScrollBar.Value = m_ctlVertScrollBar.Minimum;
                return;
            }

            m_ctlVertScrollBar.Value = nValue;
        }

        //
        // This captures the defragment called event for a single record.
        //
        private void m_btnDefragment_Click(object sender, System.EventArgs e)
        {
            // Describes the record for the defrag wizard: volume "C:" form, the name from the text
            // box, and the identifier from the last click or search. The engine writes the
            // record's path into a 1,024-character builder. The path is fetched before the
            // empty-name test, and the wizard opens modelessly only when the name box is not
            // empty.
            if (!this.m_bLoadingDiskView)
            {
                // The wizard takes its arguments as an object array; the record is its only
                // element.
                object[] oObj = new object[1];
                WizardForm.CDefragRecord dfrec = new WizardForm.CDefragRecord();
                StringBuilder sbOutputPath = new StringBuilder(1024);
                dfrec.VolumeName = m_sDriveLetter + ":";
                dfrec.RecordName = m_tbRecordName.Text;
                dfrec.SID = m_ulRecordSID;

                CDefrag.GetRecordPath(out m_pMain.m_aIDefragID[m_nSelectedIndex], m_ulRecordSID, sbOutputPath);
                dfrec.RecordPath = sbOutputPath.ToString();
   
                oObj.SetValue(dfrec, 0);
                if (dfrec.RecordName != "")
                {
                    WizardForm.WizardApp wa = new WizardForm.WizardApp(oObj, (uint)CDefrag.WIZARD_TYPE.WIZARD_TYPE_DEFRAG_RECORD);
                    wa.Show();
                }
            }
        }

        // this captures the refeshing of screens.
        private void tmRefreshTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // While the row is uninitialized or analyzing, the map panels repaint every second to
            // show the buffer as it is filled. In any other state the status bar is refreshed
            // every five seconds, and UpdateStatusBar changes it only for ready and in-use rows. A
            // minimized window does neither.
            if (m_pMain.m_lvDiskItems.Items[m_nSelectedIndex].SubItems[(int)CMainForm.DEFRAG_COLUMNS.DISK_STATUS_COLUMN].Text == ((UInt32)(CDefrag.VOLUME_STATES.VOLUME_STATUS_UNINITIALIZED)).ToString() ||
                m_pMain.m_lvDiskItems.Items[m_nSelectedIndex].SubItems[(int)CMainForm.DEFRAG_COLUMNS.DISK_STATUS_COLUMN].Text == ((UInt32)(CDefrag.VOLUME_STATES.VOLUME_STATUS_ANALYZING)).ToString() )
            {
                if (this.WindowState != FormWindowState.Minimized)
                {
                    tmRefreshTimer.Interval = 1000;
                    m_ctlDiskPreview.Invalidate();
                    m_ctlRenderSurface.Invalidate();
                }
            }
            else
            {
                if (this.WindowState != FormWindowState.Minimized)
                {
                    tmRefreshTimer.Interval = 5000;
                    UpdateStatusBar();
                }
            }
        }

        private void m_btnExportView_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A new dialog each time, starting in the Reports folder under the working folder
                // and proposing "<letter>-View.png".
                m_ctlSaveDiskViewImage = new System.Windows.Forms.SaveFileDialog();
                m_ctlSaveDiskViewImage.InitialDirectory = @".\Reports\";
                m_ctlSaveDiskViewImage.Filter = "png files (*.png)|*.png";
                m_ctlSaveDiskViewImage.FileName = m_sDriveLetter + "-View.png";
                m_ctlSaveDiskViewImage.FilterIndex = 1;
                m_ctlSaveDiskViewImage.RestoreDirectory = true;

                if (m_ctlSaveDiskViewImage.ShowDialog() == DialogResult.OK)
                {
                    // The encoder is picked from the image's own format (a bitmap over memory
                    // saves as PNG), not from the .png extension. The file is opened by a managed
                    // stream: Bitmap.Save(string) hands the name to libgdiplus as it is, which
                    // makes a file literally named ".\Reports\C-View.png" here, while the stream
                    // takes the name as the other file calls of the program do.
                    using (FileStream fsImage = new FileStream(m_ctlSaveDiskViewImage.FileName, FileMode.Create))
                    {
                        // Saves the whole bitmap, every row at the current zoom width and with the
                        // main palette, not only the rows on screen.
                        m_bmpDiskView.Save(fsImage, m_bmpDiskView.RawFormat);
                    }
                }

                m_ctlSaveDiskViewImage.Dispose();
            }
            catch (Exception ex)
            {
                // A save that fails (a folder that can't be written, say) is told to the user.
                MessageBox.Show(this, ex.Message, "Export View", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The dialog is released on the failure path as well, since the line after the
                // save is skipped when it throws.
                m_ctlSaveDiskViewImage.Dispose();
            }
        }

        #endregion Event Functions
    }
}
