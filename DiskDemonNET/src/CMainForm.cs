/*
 * Hosts the volume list and runs one native engine job per volume on its own background thread.
 * LoadVolumes opens each engine volume and creates row i, progress bar i and stopwatch i together,
 * so a row's index is also its index into every per-volume array and into m_aIDefragID. A menu
 * action starts a thread for each selected volume; the thread steps the engine and posts every
 * state back through BeginInvoke, where JobProgress and UpdateVolumeRow update the row and, for
 * the selected volume, the console strip. Pause and stop reach a thread through its
 * CThreadControlEvents, and closing the form asks running jobs to stop before each volume is
 * closed.
 */
namespace DiskDemonNET
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.Text;
	using System.Threading;
	using System.Windows.Forms;

	/// <summary>
	/// The main window: one row per volume of the engine with its job's state, the console strip
	/// of the selected volume below the list, and the menus that open the other windows.
	/// </summary>
	public class CMainForm : System.Windows.Forms.Form
	{
		// Columns of m_lvDiskItems; CConsole and CDiskView read them by position.
		public enum DEFRAG_COLUMNS
		{
			DRIVE_COLUMN = 0,
			LABEL_COLUMN = 1,
			OPERATION_COLUMN = 2,
			PERCENT_COLUMN = 3,
			PROGRESS_COLUMN = 4,
			RUNTIME_COLUMN = 5,
			/// <summary>
			/// Hidden column (width 0) holding the TASK_STATE as decimal text; IsJobRunning
			/// compares against ((UInt32)TASK_ACTIVE).ToString(), so this text must keep that form.
			/// </summary>
			TASK_STATE_COLUMN = 6,
			/// <summary>
			/// Also hidden; holds the engine's ulVolumeState as decimal text.
			/// </summary>
			DISK_STATUS_COLUMN = 7
		}

		// The console strip is drawn by CConsole at form coordinates from this row down.
		private const int CONSOLE_TOP = 176;
		/// <summary>
		/// Bounds every per-volume array; LoadVolumes sizes its letter buffer from it and ignores
		/// letters past this count.
		/// </summary>
		public const int MAX_VOLUMES = 64;

		public ListViewEx m_lvDiskItems;
		/// <summary>
		/// Engine ID per row, passed by out to every CDefrag call so the engine can read and write
		/// the slot; the closing handler zeroes it after CloseVolume.
		/// </summary>
		public IntPtr[] m_aIDefragID = new IntPtr[MAX_VOLUMES];
		public System.Windows.Forms.TextBox m_tbRunTime;
		public System.Windows.Forms.TextBox m_tbPercentComplete;

		private System.Windows.Forms.Panel m_ctlConsolePanel;
		private System.Windows.Forms.ColumnHeader m_colDrive;
		private System.Windows.Forms.ColumnHeader m_colLabel;
		private System.Windows.Forms.ColumnHeader m_colOperation;
		private System.Windows.Forms.ColumnHeader m_colPercent;
		private System.Windows.Forms.ColumnHeader m_colProgress;
		private System.Windows.Forms.ColumnHeader m_colRunTime;
		private System.Windows.Forms.ColumnHeader m_colTaskState;
		private System.Windows.Forms.ColumnHeader m_colDiskStatus;
		private System.Windows.Forms.MainMenu m_mnuMain;
		private System.Windows.Forms.MenuItem m_mnuFile;
		private System.Windows.Forms.MenuItem m_mnuFileExit;
		private System.Windows.Forms.MenuItem m_mnuAction;
		private System.Windows.Forms.MenuItem m_mnuActionAnalyze;
		private System.Windows.Forms.MenuItem m_mnuActionDefragment;
		private System.Windows.Forms.MenuItem m_mnuActionPause;
		private System.Windows.Forms.MenuItem m_mnuActionStop;
		private System.Windows.Forms.MenuItem m_mnuActionDiskView;
		private System.Windows.Forms.MenuItem m_mnuOptions;
		private System.Windows.Forms.MenuItem m_mnuOptionsDefrag;
		private System.Windows.Forms.MenuItem m_mnuOptionsDiskPriority;
		private System.Windows.Forms.MenuItem m_mnuOptionsRecordFilter;
		private System.Windows.Forms.MenuItem m_mnuOptionsLogging;
		private System.Windows.Forms.MenuItem m_mnuTools;
		private System.Windows.Forms.MenuItem m_mnuToolsReports;
		private System.Windows.Forms.MenuItem m_mnuToolsSchedule;
		private System.Windows.Forms.MenuItem m_mnuToolsContinuous;
		private System.Windows.Forms.MenuItem m_mnuHelp;
		private System.Windows.Forms.MenuItem m_mnuHelpRegistration;
		private System.Windows.Forms.MenuItem m_mnuHelpAbout;
		private System.Windows.Forms.Timer m_tmRunTime;

		// Per volume: the job thread, its control events, its run time, percent done and progress bar.
		private Thread[] m_aJobThreads = new Thread[MAX_VOLUMES];
		/// <summary>
		/// Replaced by a fresh instance for each job in StartJob and null until a row's first job,
		/// which UpdateVolumeRow tests.
		/// </summary>
		private CThreadControlEvents[] m_aThreadControl = new CThreadControlEvents[MAX_VOLUMES];
		/// <summary>
		/// Runs only while a job is active and not paused; the timer tick uses IsRunning to decide
		/// whether to keep ticking.
		/// </summary>
		private Stopwatch[] m_aswRunTime = new Stopwatch[MAX_VOLUMES];
		/// <summary>
		/// Last fPercentComplete read for the row, 0 to 100; the strip's text and its paint read
		/// it.
		/// </summary>
		private double[] m_afPercent = new double[MAX_VOLUMES];
		/// <summary>
		/// Status text; JobProgress turns "Analyzing" into "Analyzed" on completion, so the strings
		/// passed to StartJob are matched there.
		/// </summary>
		private string[] m_asOperation = new string[MAX_VOLUMES];
		private ProgressBar[] m_apbProgress = new ProgressBar[MAX_VOLUMES];
		/// <summary>
		/// First selected row, or -1; the strip, Disk View and UpdateVolumeRow follow only this row
		/// even when several are selected.
		/// </summary>
		private int m_nSelectedIndex = -1;

		public CMainForm()
		{
			InitializeComponent();
			// Must follow InitializeComponent: LoadVolumes adds rows and embedded bars to the list
			// created there.
			LoadVolumes();
		}

		/// <summary>
		/// The start: the trial or a registration lets the main window open.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Application.EnableVisualStyles();
			// When the check fails, no window opens and Main returns.
			if (CheckRegistration())
			{
				Application.Run(new CMainForm());
			}
		}

		/// <summary>
		/// Registered, or inside the trial, passes. Otherwise the registration dialog is shown and
		/// only a registration made there passes.
		/// </summary>
		public static bool CheckRegistration()
		{
			CRegistration cRegistration = new CRegistration();
			if (cRegistration.IsRegistered() || cRegistration.IsTrialPeriod())
			{
				cRegistration.Dispose();
				return true;
			}

			cRegistration.ShowDialog();
			// The dialog keeps no result: a new instance reads the registration back from the
			// registry.
			cRegistration.Dispose();
			cRegistration = new CRegistration();
			bool bRegistered = cRegistration.IsRegistered();
			cRegistration.Dispose();
			return bRegistered;
		}

		/// <summary>
		/// Size as text in the largest unit that keeps the number at 1 or more, e.g. 1536 gives
		/// "1.50 KB".
		/// </summary>
		public static string ConvertBytesToString(UInt64 ullBytes)
		{
			string[] asUnits = { "KB", "MB", "GB", "TB", "PB" };

			// Below 1024 the exact count is printed without decimals, e.g. 1023 gives "1023
			// Bytes".
			if (ullBytes < 1024)
			{
				return ullBytes.ToString() + " Bytes";
			}

			double fSize = ullBytes;
			// Starting at -1 makes the first division land on KB; the loop runs at least once
			// because ullBytes is 1024 or more here.
			int nUnit = -1;
			// Stops at PB, so larger sizes stay in PB above 1024, e.g. 2^60 bytes divides five
			// times to "1024.00 PB".
			while (fSize >= 1024 && nUnit < asUnits.Length - 1)
			{
				fSize /= 1024;
				nUnit++;
			}
			return fSize.ToString("0.00") + " " + asUnits[nUnit];
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				m_tmRunTime.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.m_lvDiskItems = new DiskDemonNET.ListViewEx();
			this.m_colDrive = new System.Windows.Forms.ColumnHeader();
			this.m_colLabel = new System.Windows.Forms.ColumnHeader();
			this.m_colOperation = new System.Windows.Forms.ColumnHeader();
			this.m_colPercent = new System.Windows.Forms.ColumnHeader();
			this.m_colProgress = new System.Windows.Forms.ColumnHeader();
			this.m_colRunTime = new System.Windows.Forms.ColumnHeader();
			this.m_colTaskState = new System.Windows.Forms.ColumnHeader();
			this.m_colDiskStatus = new System.Windows.Forms.ColumnHeader();
			this.m_ctlConsolePanel = new System.Windows.Forms.Panel();
			this.m_tbRunTime = new System.Windows.Forms.TextBox();
			this.m_tbPercentComplete = new System.Windows.Forms.TextBox();
			this.m_mnuMain = new System.Windows.Forms.MainMenu();
			this.m_mnuFile = new System.Windows.Forms.MenuItem();
			this.m_mnuFileExit = new System.Windows.Forms.MenuItem();
			this.m_mnuAction = new System.Windows.Forms.MenuItem();
			this.m_mnuActionAnalyze = new System.Windows.Forms.MenuItem();
			this.m_mnuActionDefragment = new System.Windows.Forms.MenuItem();
			this.m_mnuActionPause = new System.Windows.Forms.MenuItem();
			this.m_mnuActionStop = new System.Windows.Forms.MenuItem();
			this.m_mnuActionDiskView = new System.Windows.Forms.MenuItem();
			this.m_mnuOptions = new System.Windows.Forms.MenuItem();
			this.m_mnuOptionsDefrag = new System.Windows.Forms.MenuItem();
			this.m_mnuOptionsDiskPriority = new System.Windows.Forms.MenuItem();
			this.m_mnuOptionsRecordFilter = new System.Windows.Forms.MenuItem();
			this.m_mnuOptionsLogging = new System.Windows.Forms.MenuItem();
			this.m_mnuTools = new System.Windows.Forms.MenuItem();
			this.m_mnuToolsReports = new System.Windows.Forms.MenuItem();
			this.m_mnuToolsSchedule = new System.Windows.Forms.MenuItem();
			this.m_mnuToolsContinuous = new System.Windows.Forms.MenuItem();
			this.m_mnuHelp = new System.Windows.Forms.MenuItem();
			this.m_mnuHelpRegistration = new System.Windows.Forms.MenuItem();
			this.m_mnuHelpAbout = new System.Windows.Forms.MenuItem();
			this.m_tmRunTime = new System.Windows.Forms.Timer();
			this.m_ctlConsolePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_lvDiskItems
			// 
			this.m_lvDiskItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_lvDiskItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.m_colDrive, this.m_colLabel, this.m_colOperation, this.m_colPercent,
				this.m_colProgress, this.m_colRunTime, this.m_colTaskState, this.m_colDiskStatus});
			this.m_lvDiskItems.FullRowSelect = true;
			this.m_lvDiskItems.HideSelection = false;
			this.m_lvDiskItems.Location = new System.Drawing.Point(0, 0);
			this.m_lvDiskItems.MultiSelect = true;
			this.m_lvDiskItems.Name = "m_lvDiskItems";
			this.m_lvDiskItems.Size = new System.Drawing.Size(560, CONSOLE_TOP);
			this.m_lvDiskItems.TabIndex = 0;
			this.m_lvDiskItems.View = System.Windows.Forms.View.Details;
			this.m_lvDiskItems.SelectedIndexChanged += new System.EventHandler(this.m_lvDiskItems_SelectedIndexChanged);
			this.m_lvDiskItems.DoubleClick += new System.EventHandler(this.m_mnuActionDiskView_Click);
			this.m_colDrive.Text = "Drive";
			this.m_colDrive.Width = 48;
			this.m_colLabel.Text = "Label";
			this.m_colLabel.Width = 96;
			this.m_colOperation.Text = "Status";
			this.m_colOperation.Width = 96;
			this.m_colPercent.Text = "Done";
			this.m_colPercent.Width = 56;
			this.m_colProgress.Text = "Progress";
			this.m_colProgress.Width = 128;
			this.m_colRunTime.Text = "Run Time";
			this.m_colRunTime.Width = 64;
			this.m_colTaskState.Text = "State";
			this.m_colTaskState.Width = 0;
			this.m_colDiskStatus.Text = "Disk Status";
			this.m_colDiskStatus.Width = 0;
			// 
			// m_ctlConsolePanel
			// 
			this.m_ctlConsolePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_ctlConsolePanel.BackColor = System.Drawing.Color.Gainsboro;
			this.m_ctlConsolePanel.Controls.Add(this.m_tbRunTime);
			this.m_ctlConsolePanel.Controls.Add(this.m_tbPercentComplete);
			this.m_ctlConsolePanel.Location = new System.Drawing.Point(0, CONSOLE_TOP);
			this.m_ctlConsolePanel.Name = "m_ctlConsolePanel";
			this.m_ctlConsolePanel.Size = new System.Drawing.Size(560, 44);
			this.m_ctlConsolePanel.TabIndex = 1;
			this.m_ctlConsolePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.m_ctlConsolePanel_Paint);
			// 
			// m_tbRunTime
			// 
			this.m_tbRunTime.BackColor = System.Drawing.Color.Gainsboro;
			this.m_tbRunTime.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_tbRunTime.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.m_tbRunTime.ForeColor = System.Drawing.Color.LightSlateGray;
			this.m_tbRunTime.Location = new System.Drawing.Point(32, 11);
			this.m_tbRunTime.Name = "m_tbRunTime";
			this.m_tbRunTime.ReadOnly = true;
			this.m_tbRunTime.Size = new System.Drawing.Size(48, 14);
			this.m_tbRunTime.TabStop = false;
			this.m_tbRunTime.Text = "00:00";
			this.m_tbRunTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// m_tbPercentComplete
			// 
			this.m_tbPercentComplete.BackColor = System.Drawing.Color.Gainsboro;
			this.m_tbPercentComplete.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_tbPercentComplete.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.m_tbPercentComplete.ForeColor = System.Drawing.Color.LightSlateGray;
			this.m_tbPercentComplete.Location = new System.Drawing.Point(110, 11);
			this.m_tbPercentComplete.Name = "m_tbPercentComplete";
			this.m_tbPercentComplete.ReadOnly = true;
			this.m_tbPercentComplete.Size = new System.Drawing.Size(48, 14);
			this.m_tbPercentComplete.TabStop = false;
			this.m_tbPercentComplete.Text = "00.00";
			this.m_tbPercentComplete.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// m_mnuMain
			// 
			this.m_mnuMain.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.m_mnuFile, this.m_mnuAction, this.m_mnuOptions, this.m_mnuTools, this.m_mnuHelp});
			this.m_mnuFile.Text = "&File";
			this.m_mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.m_mnuFileExit });
			this.m_mnuFileExit.Text = "E&xit";
			this.m_mnuFileExit.Click += new System.EventHandler(this.m_mnuFileExit_Click);
			this.m_mnuAction.Text = "&Action";
			this.m_mnuAction.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.m_mnuActionAnalyze, this.m_mnuActionDefragment, this.m_mnuActionPause,
				this.m_mnuActionStop, this.m_mnuActionDiskView});
			this.m_mnuActionAnalyze.Text = "&Analyze";
			this.m_mnuActionAnalyze.Click += new System.EventHandler(this.m_mnuActionAnalyze_Click);
			this.m_mnuActionDefragment.Text = "&Defragment";
			this.m_mnuActionDefragment.Click += new System.EventHandler(this.m_mnuActionDefragment_Click);
			this.m_mnuActionPause.Text = "&Pause/Resume";
			this.m_mnuActionPause.Click += new System.EventHandler(this.m_mnuActionPause_Click);
			this.m_mnuActionStop.Text = "&Stop";
			this.m_mnuActionStop.Click += new System.EventHandler(this.m_mnuActionStop_Click);
			this.m_mnuActionDiskView.Text = "Disk &View";
			this.m_mnuActionDiskView.Click += new System.EventHandler(this.m_mnuActionDiskView_Click);
			this.m_mnuOptions.Text = "&Options";
			this.m_mnuOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.m_mnuOptionsDefrag, this.m_mnuOptionsDiskPriority,
				this.m_mnuOptionsRecordFilter, this.m_mnuOptionsLogging});
			this.m_mnuOptionsDefrag.Text = "&Defrag";
			this.m_mnuOptionsDefrag.Click += new System.EventHandler(this.m_mnuOptions_Click);
			this.m_mnuOptionsDiskPriority.Text = "Disk &Priority";
			this.m_mnuOptionsDiskPriority.Click += new System.EventHandler(this.m_mnuOptions_Click);
			this.m_mnuOptionsRecordFilter.Text = "&Record Filter";
			this.m_mnuOptionsRecordFilter.Click += new System.EventHandler(this.m_mnuOptions_Click);
			this.m_mnuOptionsLogging.Text = "&Logging";
			this.m_mnuOptionsLogging.Click += new System.EventHandler(this.m_mnuOptions_Click);
			this.m_mnuTools.Text = "&Tools";
			this.m_mnuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.m_mnuToolsReports, this.m_mnuToolsSchedule, this.m_mnuToolsContinuous});
			this.m_mnuToolsReports.Text = "&Reports";
			this.m_mnuToolsReports.Click += new System.EventHandler(this.m_mnuToolsReports_Click);
			this.m_mnuToolsSchedule.Text = "&Schedule";
			this.m_mnuToolsSchedule.Click += new System.EventHandler(this.m_mnuToolsSchedule_Click);
			this.m_mnuToolsContinuous.Text = "&Continuous Mode";
			this.m_mnuToolsContinuous.Click += new System.EventHandler(this.m_mnuToolsSchedule_Click);
			this.m_mnuHelp.Text = "&Help";
			this.m_mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.m_mnuHelpRegistration, this.m_mnuHelpAbout});
			this.m_mnuHelpRegistration.Text = "&Registration";
			this.m_mnuHelpRegistration.Click += new System.EventHandler(this.m_mnuHelpRegistration_Click);
			this.m_mnuHelpAbout.Text = "&About";
			this.m_mnuHelpAbout.Click += new System.EventHandler(this.m_mnuHelpAbout_Click);
			// 
			// m_tmRunTime
			// 
			this.m_tmRunTime.Interval = 500;
			this.m_tmRunTime.Tick += new System.EventHandler(this.m_tmRunTime_Tick);
			// 
			// CMainForm
			// 
			this.ClientSize = new System.Drawing.Size(560, CONSOLE_TOP + 44);
			this.Controls.Add(this.m_lvDiskItems);
			this.Controls.Add(this.m_ctlConsolePanel);
			this.Menu = this.m_mnuMain;
			this.MinimumSize = new System.Drawing.Size(568, 200);
			this.Name = "CMainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Disk Demon";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CMainForm_Closing);
			this.m_ctlConsolePanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// One row per volume of the engine, each opened so that its ID is in m_aIDefragID.
		/// </summary>
		private void LoadVolumes()
		{
			// One character per volume letter plus one more.
			StringBuilder sbLetters = new StringBuilder(MAX_VOLUMES + 1);
			int nCount = CDefrag.GetVolumeLetters(sbLetters, sbLetters.Capacity);

			// Capped by MAX_VOLUMES as well, so a larger count leaves the extra letters unused.
			for (int i = 0; i < nCount && i < MAX_VOLUMES; i++)
			{
				StringBuilder sbLabel = new StringBuilder(256);
				// Letter i plus a colon, e.g. 'C' becomes "C:".
				string sDrive = sbLetters.ToString(i, 1) + ":";
				// Writes the volume's ID into slot i, the same index as the row added below.
				CDefrag.OpenVolume(out m_aIDefragID[i], sDrive, sbLabel, sbLabel.Capacity);

				m_asOperation[i] = "Ready";
				// Subitem order must match DEFRAG_COLUMNS; the hidden columns start as
				// TASK_INACTIVE and VOLUME_STATUS_UNINITIALIZED in numeric text.
				ListViewItem lvItem = new ListViewItem(new string[] {
					sDrive, sbLabel.ToString(), m_asOperation[i], "", "", "",
					((UInt32)TASK_STATE.TASK_INACTIVE).ToString(),
					((UInt32)CDefrag.VOLUME_STATES.VOLUME_STATUS_UNINITIALIZED).ToString() });
				m_lvDiskItems.Items.Add(lvItem);
				m_apbProgress[i] = new ProgressBar();
				// The bar sits over the Progress cell of row i; UpdateVolumeRow sets its Value.
				m_lvDiskItems.AddEmbeddedControl(m_apbProgress[i], (int)DEFRAG_COLUMNS.PROGRESS_COLUMN, i);
				m_aswRunTime[i] = new Stopwatch();
			}

			if (m_lvDiskItems.Items.Count > 0)
			{
				m_lvDiskItems.Items[0].Selected = true;
			}
		}

		#region Volume jobs

		/// <summary>
		/// A thread whose job has ended may still be finishing: its row no longer says active,
		/// and a new job may start.
		/// </summary>
		private bool IsJobRunning(int i)
		{
			// Both tests are needed: a live thread whose last posted state was not TASK_ACTIVE
			// counts as finished, and a row still reading active whose thread has exited counts as
			// idle.
			return m_aJobThreads[i] != null && m_aJobThreads[i].IsAlive &&
				m_lvDiskItems.Items[i].SubItems[(int)DEFRAG_COLUMNS.TASK_STATE_COLUMN].Text == ((UInt32)TASK_STATE.TASK_ACTIVE).ToString();
		}

		/// <summary>
		/// Starts the job on every selected volume that has none running, each on its own thread.
		/// </summary>
		private void StartJob(CDefrag.JOB_TYPE eJob, string sOperation)
		{
			// Only selected rows; a row whose job is still running keeps it.
			foreach (int i in m_lvDiskItems.SelectedIndices)
			{
				if (IsJobRunning(i))
				{
					continue;
				}

				// Stop and pause events start signalled: the thread runs until one is reset.
				m_aThreadControl[i] = new CThreadControlEvents(new ManualResetEvent[] {
					new ManualResetEvent(true), new ManualResetEvent(true),
					new ManualResetEvent(true), new ManualResetEvent(true) });

				// The engine is told which job to run before the thread begins stepping it.
				CDefrag.StartJob(out m_aIDefragID[i], (UInt32)eJob);
				m_asOperation[i] = sOperation;
				m_afPercent[i] = 0;
				m_aswRunTime[i].Reset();
				m_aswRunTime[i].Start();
				// Writes TASK_ACTIVE into the hidden column now, so once the thread starts,
				// IsJobRunning sees the job before its first posted state.
				UpdateVolumeRow(i, (UInt32)TASK_STATE.TASK_ACTIVE);

				m_aJobThreads[i] = new Thread(new ParameterizedThreadStart(JobThread));
				// Background, so an unfinished job thread does not keep the process alive after
				// the window closes.
				m_aJobThreads[i].IsBackground = true;
				// The row index is the start argument, which JobThread unboxes.
				m_aJobThreads[i].Start(i);
			}
			// The timer stops itself on a tick that finds no stopwatch running.
			m_tmRunTime.Start();
		}

		/// <summary>
		/// Steps the volume's job until it ends, waiting while paused and leaving when stopped.
		/// </summary>
		private void JobThread(object oIndex)
		{
			int i = (int)oIndex;
			// Captured once, so a later StartJob that replaces m_aThreadControl[i] does not change
			// the events this thread watches.
			CThreadControlEvents cEvents = m_aThreadControl[i];
			UInt32 ulState = (UInt32)TASK_STATE.TASK_ACTIVE;

			while (ulState == (UInt32)TASK_STATE.TASK_ACTIVE)
			{
				if (cEvents.IsPauseEventSet())
				{
					cEvents.SetPauseConfirmedEvent();
					cEvents.GetPauseEvent().WaitOne();
					cEvents.GetPauseConfirmedEvent().Set();
				}

				// A stop takes the place of a step: the engine job is stopped and the loop ends
				// with TASK_INACTIVE.
				if (cEvents.IsStopEventSet())
				{
					CDefrag.StopJob(out m_aIDefragID[i]);
					ulState = (UInt32)TASK_STATE.TASK_INACTIVE;
					cEvents.SetStopConfirmedEvent();
				}
				else
				{
					// Any state other than TASK_ACTIVE returned here ends the loop after it is
					// posted.
					ulState = CDefrag.RunJobStep(out m_aIDefragID[i]);
				}

				// Each state is reported once: the last one ends the job in the main window.
				BeginInvoke(new JobProgressHandler(JobProgress), new object[] { i, ulState });
				// Sleeps only between active steps, so a final state ends the thread at once.
				if (ulState == (UInt32)TASK_STATE.TASK_ACTIVE)
				{
					// At most about ten steps a second, each followed by a posted update.
					Thread.Sleep(100);
				}
			}
		}

		private delegate void JobProgressHandler(int i, UInt32 ulState);

		private void JobProgress(int i, UInt32 ulState)
		{
			// The ended job's text changes only while the stopwatch still runs: TASK_COMPLETE
			// gives Analyzed or Defragmented, any other end state gives Stopped.
			if (ulState != (UInt32)TASK_STATE.TASK_ACTIVE && m_aswRunTime[i].IsRunning)
			{
				m_aswRunTime[i].Stop();
				if (ulState == (UInt32)TASK_STATE.TASK_COMPLETE)
				{
					// Any operation other than "Analyzing" completes as "Defragmented".
					m_asOperation[i] = m_asOperation[i] == "Analyzing" ? "Analyzed" : "Defragmented";
				}
				else
				{
					m_asOperation[i] = "Stopped";
				}
			}
			UpdateVolumeRow(i, ulState);
		}

		/// <summary>
		/// Writes the volume's figures into its row and, for the selected volume, the strip.
		/// </summary>
		private void UpdateVolumeRow(int i, UInt32 ulState)
		{
			VOLUME_STATISTICS oStats = new VOLUME_STATISTICS();
			// Statistics are read fresh on each call; the percent column, bar and strip all use
			// this one read.
			CDefrag.GetVolumeStatistics(out m_aIDefragID[i], ref oStats);
			m_afPercent[i] = oStats.fPercentComplete;

			// "Paused" shows only for a running job whose pause event is set; the null test covers
			// rows that never ran a job.
			bool bPaused = m_aThreadControl[i] != null && IsJobRunning(i) && m_aThreadControl[i].IsPauseEventSet();
			ListViewItem lvItem = m_lvDiskItems.Items[i];
			lvItem.SubItems[(int)DEFRAG_COLUMNS.OPERATION_COLUMN].Text = bPaused ? "Paused" : m_asOperation[i];
			// e.g. 37.5 shows as "37.50 %".
			lvItem.SubItems[(int)DEFRAG_COLUMNS.PERCENT_COLUMN].Text = oStats.fPercentComplete.ToString("0.00") + " %";
			lvItem.SubItems[(int)DEFRAG_COLUMNS.RUNTIME_COLUMN].Text = FormatRunTime(i);
			lvItem.SubItems[(int)DEFRAG_COLUMNS.TASK_STATE_COLUMN].Text = ulState.ToString();
			lvItem.SubItems[(int)DEFRAG_COLUMNS.DISK_STATUS_COLUMN].Text = oStats.ulVolumeState.ToString();

			// The bar keeps ProgressBar's default 0 to 100 range; Convert.ToInt32 rounds to
			// nearest (half to even) and Min caps the result, e.g. 99.6 gives 100 and 100.4 also
			// gives 100.
			m_apbProgress[i].Value = Math.Min(100, Convert.ToInt32(oStats.fPercentComplete));

			if (i == m_nSelectedIndex)
			{
				UpdateConsole();
			}
		}

		private string FormatRunTime(int i)
		{
			TimeSpan tsRun = m_aswRunTime[i].Elapsed;
			// Whole minutes lead, not hours: 75 min 5 s shows "75:05".
			return ((int)tsRun.TotalMinutes).ToString("00") + ":" + tsRun.Seconds.ToString("00");
		}

		/// <summary>
		/// Run time and percent of the selected volume into the strip, then the strip redrawn.
		/// </summary>
		private void UpdateConsole()
		{
			// With no selection the old texts stay, but the strip is still redrawn.
			if (m_nSelectedIndex >= 0)
			{
				m_tbRunTime.ForeColor = Color.DarkSlateGray;
				m_tbRunTime.Text = FormatRunTime(m_nSelectedIndex);
				m_tbPercentComplete.ForeColor = Color.DarkSlateGray;
				m_tbPercentComplete.Text = m_afPercent[m_nSelectedIndex].ToString("00.00");
			}
			m_ctlConsolePanel.Invalidate();
		}

		private void m_ctlConsolePanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// CConsole draws in form coordinates, so shifting up by CONSOLE_TOP puts its origin at
			// the panel's top left.
			e.Graphics.TranslateTransform(0, -CONSOLE_TOP);
			CConsole cConsole = new CConsole(this, m_nSelectedIndex, e.Graphics);
			// With no selection the console is drawn without a percentage.
			if (m_nSelectedIndex >= 0)
			{
				cConsole.SetRunPercentage(m_afPercent[m_nSelectedIndex]);
			}
			cConsole.DisplayConsole();
			cConsole.Cleanup();
		}

		private void m_lvDiskItems_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// With several rows selected, the first selected index drives the strip.
			m_nSelectedIndex = m_lvDiskItems.SelectedIndices.Count > 0 ? m_lvDiskItems.SelectedIndices[0] : -1;
			UpdateConsole();
		}

		private void m_tmRunTime_Tick(object sender, System.EventArgs e)
		{
			bool bAnyRunning = false;
			// Only running rows get a new run time; paused or ended rows count as not running.
			for (int i = 0; i < m_lvDiskItems.Items.Count; i++)
			{
				if (m_aswRunTime[i].IsRunning)
				{
					bAnyRunning = true;
					m_lvDiskItems.Items[i].SubItems[(int)DEFRAG_COLUMNS.RUNTIME_COLUMN].Text = FormatRunTime(i);
				}
			}
			UpdateConsole();
			if (!bAnyRunning)
			{
				// Stops once every stopwatch has stopped, whether its job ended or was paused.
				m_tmRunTime.Stop();
			}
		}

		private void m_mnuActionAnalyze_Click(object sender, System.EventArgs e)
		{
			StartJob(CDefrag.JOB_TYPE.JOB_ANALYZE, "Analyzing");
		}

		private void m_mnuActionDefragment_Click(object sender, System.EventArgs e)
		{
			StartJob(CDefrag.JOB_TYPE.JOB_DEFRAGMENT, "Defragmenting");
		}

		/// <summary>
		/// Pauses the running jobs of the selected volumes, or resumes them when paused.
		/// </summary>
		private void m_mnuActionPause_Click(object sender, System.EventArgs e)
		{
			foreach (int i in m_lvDiskItems.SelectedIndices)
			{
				if (IsJobRunning(i))
				{
					// Flips the row's pause state, and the stopwatch follows so paused time is not
					// counted.
					bool bPause = !m_aThreadControl[i].IsPauseEventSet();
					m_aThreadControl[i].SetPauseEvent(bPause);
					if (bPause)
					{
						m_aswRunTime[i].Stop();
					}
					else
					{
						m_aswRunTime[i].Start();
					}
					// Passes TASK_ACTIVE because the job goes on; only the Status text changes to
					// or from Paused.
					UpdateVolumeRow(i, (UInt32)TASK_STATE.TASK_ACTIVE);
				}
			}
		}

		private void m_mnuActionStop_Click(object sender, System.EventArgs e)
		{
			foreach (int i in m_lvDiskItems.SelectedIndices)
			{
				StopJob(i);
			}
		}

		/// <summary>
		/// Asks the volume's thread to stop (releasing a pause so it can see it) and waits for it.
		/// </summary>
		private void StopJob(int i)
		{
			if (IsJobRunning(i))
			{
				m_aThreadControl[i].SetStopEvent();
				// Done after the stop request, so the thread is not left paused and can reach its
				// stop check.
				m_aThreadControl[i].SetPauseEvent(false);
				// Waits at most 2000 ms for the thread to end.
				m_aJobThreads[i].Join(2000);
				// The thread's last state was posted with BeginInvoke; processing pending messages
				// lets that JobProgress update run now.
				Application.DoEvents();
			}
		}

		private void CMainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			for (int i = 0; i < m_lvDiskItems.Items.Count; i++)
			{
				StopJob(i);
				// Each row's volume is closed after its job is asked to stop, then its slot is
				// cleared.
				CDefrag.CloseVolume(out m_aIDefragID[i]);
				m_aIDefragID[i] = IntPtr.Zero;
			}
		}

		#endregion Volume jobs

		#region Menu

		private void m_mnuFileExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void m_mnuActionDiskView_Click(object sender, System.EventArgs e)
		{
			if (m_nSelectedIndex >= 0)
			{
				// Opened modeless with Show for the selected row, so several views can be open at
				// once.
				CDiskView cDiskView = new CDiskView(this, m_nSelectedIndex);
				cDiskView.Show();
			}
		}

		/// <summary>
		/// The four Options entries open the options on their own tab.
		/// </summary>
		private void m_mnuOptions_Click(object sender, System.EventArgs e)
		{
			COptionsForm cOptions = new COptionsForm(this, m_lvDiskItems);
			// The sender picks the tab; the Defrag entry falls to the final else.
			if (sender == m_mnuOptionsDiskPriority)
			{
				cOptions.SelectDiskPriority();
			}
			else if (sender == m_mnuOptionsRecordFilter)
			{
				cOptions.SelectRecordFilter();
			}
			else if (sender == m_mnuOptionsLogging)
			{
				cOptions.SelectLogging();
			}
			else
			{
				cOptions.SelectDefrag();
			}
			cOptions.ShowDialog(this);
		}

		private void m_mnuToolsReports_Click(object sender, System.EventArgs e)
		{
			CReportView cReports = new CReportView();
			cReports.ShowDialog(this);
		}

		/// <summary>
		/// Schedule opens the wizard for the selected volumes, Continuous Mode its idle variant.
		/// </summary>
		private void m_mnuToolsSchedule_Click(object sender, System.EventArgs e)
		{
			if (m_lvDiskItems.SelectedItems.Count > 0)
			{
				// The selected rows are handed over as ListViewItem objects, and the sender picks
				// the wizard type.
				object[] arItems = new object[m_lvDiskItems.SelectedItems.Count];
				m_lvDiskItems.SelectedItems.CopyTo(arItems, 0);
				CDefrag.WIZARD_TYPE eType = sender == m_mnuToolsContinuous ? CDefrag.WIZARD_TYPE.WIZARD_TYPE_CONTINUOUS : CDefrag.WIZARD_TYPE.WIZARD_TYPE_DEFRAG_RECORD;
				WizardForm.WizardApp wizard = new WizardForm.WizardApp(arItems, (uint)eType);
				wizard.Show();
			}
		}

		private void m_mnuHelpRegistration_Click(object sender, System.EventArgs e)
		{
			CRegistration cRegistration = new CRegistration();
			cRegistration.ShowDialog(this);
		}

		private void m_mnuHelpAbout_Click(object sender, System.EventArgs e)
		{
			AboutBox.CAboutBox cAbout = new AboutBox.CAboutBox();
			cAbout.ShowDialog(this);
		}

		#endregion Menu
	}
}
