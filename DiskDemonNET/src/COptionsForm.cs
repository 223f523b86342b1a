/*
 * Loads logging settings from .\Config\DiskDemon.ini and per-job disk priority, record filter and
 * defrag settings from .\Job\<job>.xml into four tabs, and writes them back on Apply or Ok. The
 * constructor fills the tabs in a fixed order, and the job name becomes Default before any job
 * file is read. The logging check boxes and the level track bar write into the in-memory LOGGING
 * section as they change, and Apply saves that section to the ini. Each job-file save first merges
 * the file's current contents and then writes the whole file, so sections written by the other
 * saves are kept. Ok runs Apply, builds a log flag word, hands it to each running job through
 * CDefrag and closes the form.
 */
namespace DiskDemonNET
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	using System.Text;
	using WizardLibrary;
	using Nini.Config;

	// COptionsForm class is responsible for tracking the user's job and algorithm options, and performing data
	// validation.
	public class COptionsForm : System.Windows.Forms.Form
	{
		// class log values
		private const uint LOG_XML_ON            = 0x00000001U ; // The messages will be logged in xml format.
		/// <summary>
		/// Each LOG_* constant is a single bit, so flags are combined with | and tested with &amp;.
		/// The values from LOG_XML_ON to LOG_ERR_TO_FILE do not overlap, except the LOG_LVL_DBG_n
		/// values further down.
		/// </summary>
		private const uint LOG_TEXT_ON           = 0x00000002U ; // The messages will be logged in plain text format.

		private const uint LOG_MSG_TO_FILE       = 0x00000004U ; // The messages will be written to a log file.
		private const uint LOG_MSG_TO_WINDOW     = 0x00000008U ; // The messages will be written to the experimental richtext window.
		private const uint LOG_MSG_LINK	      = 0x00000010U ; // This allows xml string marked with LOG_U_xxx to be displayed.

		private const uint LOG_MODE_APPEND       = 0x00000020U ; // The messages in the log file will be appended at the file end.
		// if no such file, new file will be created.

		private const uint LOG_MODE_NEW          = 0x00000040U ; // message will be logged after closing old log file and opening a new one.
		private const uint LOG_MODE_OVERWRITE    = 0x00000080U ; // any existing log file will be overwritten.


		/// <summary>
		/// LOG_DBG_1 to LOG_DBG_5 are five consecutive bits starting at 0x100.
		/// OptionsOkButton_Click reaches them by arithmetic on the track bar value rather than by
		/// name, so these values and that arithmetic must stay in step.
		/// </summary>
		private const uint LOG_DBG_1             = 0x00000100U ; // log messages will be tagged with the appropriate debug level.
		private const uint LOG_DBG_2 	      = 0x00000200U ; // log messages will be tagged with the appropriate debug level.
		private const uint LOG_DBG_3 	      = 0x00000400U ; // log messages will be tagged with the appropriate debug level.
		private const uint LOG_DBG_4 	      = 0x00000800U ; // log messages will be tagged with the appropriate debug level.
		private const uint LOG_DBG_5 	      = 0x00001000U ; // log messages will be tagged with the appropriate debug level.

		/// <summary>
		/// Each LOG_LVL_DBG_n value equals the LOG_DBG_n value with the same n, and LOG_LVL_DBG_0
		/// is zero, so ORing it in sets no bit.
		/// </summary>
		private const uint LOG_LVL_DBG_0	      = 0x00000000U ; // messages logged will be free of any debug tags that identify their level.
		private const uint LOG_LVL_DBG_1	      = 0x00000100U ; // messages logged will be free of any debug tags that identify their level.
		private const uint LOG_LVL_DBG_2	      = 0x00000200U ; // messages logged will be free of any debug tags that identify their level.
		private const uint LOG_LVL_DBG_3	      = 0x00000400U ; // messages logged will be free of any debug tags that identify their level.
		private const uint LOG_LVL_DBG_4	      = 0x00000800U ; // messages logged will be free of any debug tags that identify their level.
		private const uint LOG_LVL_DBG_5	      = 0x00001000U ; // messages logged will be free of any debug tags that identify their level.

		private const uint LOG_STDOUT_ON         = 0x00002000U ; // The messages will appear in stdout. Use this option with applications linked to MFC.
		private const uint LOG_RTFWND_ON         = 0x00004000U ; // The messages will appear in RTF window.

		/// <summary>
		/// OptionsOkButton_Click sets these three bits from the Informational, Warnings and Errors
		/// check boxes, and clears them on each running job before it sends the new word.
		/// </summary>
		private const uint LOG_MSG_NOTE          = 0x00008000U ; // flags which indicate a
		private const uint LOG_MSG_WARNING       = 0x00010000U ; // particular type of message.
		private const uint LOG_MSG_ERROR	      = 0x00020000U ; // These are ORed to yield 
		// a single final result.

		private const uint LOG_TIME_ON           = 0x00040000U ; // flag to insert a time stamp in all log messages.
		private const uint LOG_LINE_NUMBER       = 0x00080000U ; // flag to insert line no. of the string, time stamp is enabled.
		private const uint LOG_FILE_NAME         = 0x00100000U ; // flag to insert file name & line no of the string, if timestamp is enabled.

		private const uint LOG_MODE_CIRCULAR     = 0x00200000U ; // any existing log file will be overwritten, only one file is maintained.
		private const uint LOG_MODE_PERIODIC     = 0x00400000U ; // any existing log file will be overwritten, only one file is maintained.
		private const uint LOG_MODE_LINEAR       = 0x00800000U ; // any existing log file will be overwritten, only one file is maintained.

		private const uint LOG_COMPRESS_LOGS     = 0x01000000U ; // create compressed file for every log file.

		private const uint LOG_USE_EXE_WND       = 0x02000000U ; // use the smart or exe window.
		private const uint LOG_ERR_TO_FILE       = 0x04000000U ; // log error messages to the file.

		// flags for configuration file writing
		private IConfigSource m_cfgSrcLogging= null ;
		/// <summary>
		/// m_xmlSrcDiskPriority and m_xmlSrcDefragOptions are replaced by a fresh source on every
		/// save. m_xmlSrcRecordFilter is created once, in LoadRecordFilterSettings, and the job
		/// file is merged into it again before each filter add or remove.
		/// </summary>
		private XmlConfigSource m_xmlSrcDiskPriority = null ;
		private XmlConfigSource m_xmlSrcRecordFilter = null ;
		private XmlConfigSource m_xmlSrcDefragOptions = null ;
		/// <summary>
		/// This is the LOGGING section of the ini source. The logging handlers and Apply change it
		/// in memory, and nothing reaches disk until m_cfgSrcLogging.Save runs in Apply.
		/// </summary>
		private IConfig m_cfgLogging = null ;
		/// <summary>
		/// Points at the filter section most recently created by SaveFilterOptions, and is
		/// reassigned for each new rule.
		/// </summary>
		private IConfig m_cfgRecordFilter= null ;
		/// <summary>
		/// Points at the DiskPriority section, which SaveDiskPrioritySettings rebuilds from scratch
		/// on every save.
		/// </summary>
		private IConfig m_cfgDiskPriority= null ;
		private IConfig m_cfgDefragOptions= null ;
		private System.Windows.Forms.TabControl m_ctlTabControl;
		private System.Windows.Forms.TabPage m_ctlDiskPriorityTab;
		private System.Windows.Forms.TabPage m_ctlLoggingTab;
		private System.Windows.Forms.GroupBox LoggingFilterGroupBox;
		private System.Windows.Forms.GroupBox LoggerTriggerGroupBox;
		private System.Windows.Forms.GroupBox LoggerThresholdGroupBox;
		private System.Windows.Forms.CheckBox LoggingErrorCheckBox;
		private System.Windows.Forms.CheckBox LoggingWarnCheckBox;
		private System.Windows.Forms.CheckBox LoggingInfoCheckBox;
		private System.Windows.Forms.TrackBar LoggingLevelTrackBar;
		private System.Windows.Forms.Label LoggingLevelLabel;
		private System.Windows.Forms.TextBox LoggingMaxMBTextBox;
		private System.Windows.Forms.Label LoggingMaxMBLabel;
		private System.Windows.Forms.CheckBox LoggingAppendCheckBox;
		private System.Windows.Forms.CheckBox LoggingCreateNewCheckBox;
		private System.Windows.Forms.CheckBox LoggingOverwriteCheckBox;
		private System.Windows.Forms.CheckBox LoggingCompressCheckBox;
		private System.Windows.Forms.FolderBrowserDialog m_ctlFolderBrowserDialog;
		private System.Windows.Forms.Button LoggingBrowseButton;
		private System.Windows.Forms.TextBox LoggerBrowseTextBox;
		private System.Windows.Forms.Button OptionsCancelButton;
		private System.Windows.Forms.Button OptionsApplyButton;
		private System.Windows.Forms.Button OptionsOkButton;
		private System.Windows.Forms.TextBox LoggingMaxHoursTextBox;
		private System.Windows.Forms.Label LoggingMaxHoursLabel;
		private System.Windows.Forms.CheckBox m_chkSequentialJobs;
		private System.Windows.Forms.CheckBox m_chkParallelJobs;
		private System.Windows.Forms.GroupBox m_grpJobConcurrency;
		private System.Windows.Forms.ListBox m_lbVolumeList;
		private System.Windows.Forms.ListBox m_lbExecutionOrderList;
		private System.Windows.Forms.ListBox m_lbFilterList;
		private System.Windows.Forms.GroupBox m_grpExecutionOrder;
		private System.Windows.Forms.Button m_btnMoveRight;
		private System.Windows.Forms.Button m_btnMoveLeft;
		private System.Windows.Forms.TabPage m_ctlRecordFilterTab;
		private System.Windows.Forms.TabPage m_ctlDefragTab;
		private System.Windows.Forms.Button m_btnAddFilter;
		private System.Windows.Forms.Button m_btnRemoveFilter;
		private System.Windows.Forms.ComboBox m_cbFilterVolume;
		private System.Windows.Forms.Label m_labFilterVolume;
		private System.Windows.Forms.Label m_labFilterAction;
		private System.Windows.Forms.Label m_labFilterPattern;
		private System.Windows.Forms.TextBox m_tbFilterPattern;
		private System.Windows.Forms.Label m_labFilterField;
		private System.Windows.Forms.ComboBox m_cbFilterField;
		private System.Windows.Forms.Label m_labFilterOperator;
		private System.Windows.Forms.ComboBox m_cbFilterOperator;
		private System.Windows.Forms.ComboBox m_cbFilterAction;
		private System.Windows.Forms.GroupBox m_grpFilterParameters;
		/// <summary>
		/// The volume list is owned by the caller. The text of each of its items is used as a
		/// volume name in the disk priority lists and in the filter volume combo box.
		/// </summary>
		private ListViewEx m_lvVolumes;
		private System.Windows.Forms.GroupBox m_grpAutoCompression;
		private System.Windows.Forms.Label m_labCompressionDate;
		internal System.Windows.Forms.DateTimePicker m_ctlCompressionDate;
		internal System.Windows.Forms.CheckBox m_chkAutoCompress;
		private WizardLibrary.Banner m_banOptionsBanner;
		private System.Windows.Forms.CheckBox m_chkExhaustiveDefrag;
		private System.Windows.Forms.CheckBox m_chkQuickDefrag;
		private System.Windows.Forms.CheckBox m_chkFreeSpaceDefrag;
		private System.Windows.Forms.GroupBox m_grpAlgorithmOptions;
		/// <summary>
		/// Sits at the same location as m_tbFilterPattern. m_cbFilterField_SelectedIndexChanged
		/// shows exactly one of the two, and shows the picker for Modification Date.
		/// </summary>
		private System.Windows.Forms.DateTimePicker m_dtModDateTime;
		private System.Windows.Forms.ToolTip m_ttToolTips;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// OptionsOkButton_Click assembles this word from the LOG_* bits. This class only ORs bits
		/// into it, so bits set by an earlier Ok stay set.
		/// </summary>
		public uint m_ulLogFlag = 0 ;

		/// <summary>
		/// Base name of the job file under .\Job\. It is empty until the load methods set it to
		/// Default, and SaveFilterOptions and SaveDiskPrioritySettings do nothing while it is
		/// empty.
		/// </summary>
		private string m_sJobFileName= "";
		/// <summary>
		/// Used only by OptionsOkButton_Click, to reach the running jobs' IDs in m_aIDefragID.
		/// </summary>
		private CMainForm m_pMain = null;
		public COptionsForm(CMainForm pMain, ListViewEx lvVolumes)
		{
			// Assigned before InitializeComponent and the load calls, which read its items. The
			// InitializeComponent code does not create this control.
			this.m_lvVolumes = lvVolumes;
			m_pMain = pMain ;
			// Creates the controls and attaches their change handlers, so those handlers already
			// run while the load calls below set Checked and Value.
			InitializeComponent();

			// The order matters: LoadRecordFilterSettings sets m_sJobFileName to Default, and
			// LoadDefragOptions relies on that. If LoadDefragOptions ran earlier, it would test
			// for .\Job\.xml and leave the defaults in place.
			LoadLogSettings();
			LoadRecordFilterSettings();
			LoadDiskPrioritySettings();
			LoadDefragOptions();

		}

		/// <summary>
		/// Fills the Defrag tab from the DegragSettings section of the current job file. With no
		/// file or no such section, Auto compress stays unchecked and the algorithm boxes keep the
		/// defaults set in InitializeComponent.
		/// </summary>
		private void LoadDefragOptions()
		{
			// This section name must match the one used in SaveDefragOptions character for
			// character.
			string     s = "DegragSettings" ;
			XmlConfigSource xmlSource =null ;
			this.m_xmlSrcDefragOptions = new XmlConfigSource();
			this.m_chkAutoCompress.Checked = false ;

			if(File.Exists(@".\Job\"+m_sJobFileName+".xml"))
			{
				xmlSource = new XmlConfigSource(@".\Job\"+m_sJobFileName+".xml");

				if(xmlSource.Configs[s]!= null)
				{
					IConfig cfg = xmlSource.Configs[s] ;
					// The aliases are registered before the GetBoolean calls so that the True and
					// False strings, which SaveDefragOptions writes from the check boxes' bool
					// values, read back as booleans.
					xmlSource.Alias.AddAlias("True",true);
					xmlSource.Alias.AddAlias("False",false);
					m_chkAutoCompress.Checked = cfg.GetBoolean("AutoCompress",false) ;

					if(m_chkAutoCompress.Checked)
					{
						// ThresholdDate holds a UTC FILETIME written with ToFileTimeUtc, so
						// FromFileTimeUtc restores the same instant. It is read only when
						// AutoCompress is on.
						Int64 iTmp = Convert.ToInt64(cfg.Get("ThresholdDate"));

						m_ctlCompressionDate.Value= DateTime.FromFileTimeUtc(iTmp);
					}

					// Each assignment can fire the exclusive handlers: checking Quick clears
					// Exhaustive, and checking Exhaustive clears Quick. Example: with QuickDefrag
					// True and no ExhaustiveDefrag key, the default true on the next line checks
					// Exhaustive again and so unchecks Quick.
					this.m_chkQuickDefrag.Checked= cfg.GetBoolean("QuickDefrag",false);
					this.m_chkExhaustiveDefrag.Checked = cfg.GetBoolean("ExhaustiveDefrag",true);
					this.m_chkFreeSpaceDefrag.Checked = cfg.GetBoolean("FreeSpaceDefrag",true);
				}
			}
		}

		//********************************
		// LoadDiskPrioritySettings 
		//  Load disk priority settings into the form controls from xml file. Called on form
		// initialization.
		//********************************
		private void LoadDiskPrioritySettings()
		{
			// The form starts in parallel mode, with both lists greyed out and unselectable. Only
			// a serial order read from the file switches it to sequential.
			this.m_xmlSrcDiskPriority = new XmlConfigSource();
			this.m_sJobFileName="Default";

			//  Set the default disk concurrency parameters
			this.m_chkParallelJobs.Checked = true;
			this.m_chkSequentialJobs.Checked = false;
			this.m_lbExecutionOrderList.BackColor = SystemColors.Control;
			this.m_lbExecutionOrderList.SelectionMode= SelectionMode.None;
			this.m_lbVolumeList.BackColor = SystemColors.Control;
			this.m_lbVolumeList.SelectionMode=SelectionMode.None;

			// Add all volumes to the "unused volume list control.
			foreach(ListViewItem iter in this.m_lvVolumes.Items)
			{
				this.m_lbVolumeList.Items.Add(iter.Text);
			}

			// Attempt to read setting from xml file, if one exits.
			XmlConfigSource xmlSource= null ;
			// Reads .\Job\Default.xml by that fixed name, not through m_sJobFileName.
			if(File.Exists(@".\Job\Default.xml"))
			{
				xmlSource = new XmlConfigSource(@".\Job\Default.xml");

				if(xmlSource.Configs["DiskPriority"]!= null)
				{
					IConfig cfg = xmlSource.Configs["DiskPriority"] ;
					string s = cfg.Get("Concurrency");
					if(s!= null )
					{
						// Concurrency is compared with true, ignoring case. Any other value, such
						// as the False that SaveDiskPrioritySettings writes, means serial.
						if(s.ToLower() != "true")
						{
							bool bSerial = false ;
							uint ui=0 ;
							string sVolName;
							// Concurrency setting is false, indicating that a serial job execution is needed. Populate the
							// controls accordingly.
							for(ui =0 ; ui < 27; ui++)
							{
								sVolName = cfg.GetString("Execute_"+ui);
								if(sVolName == null) break ;

								this.m_lbExecutionOrderList.Items.Add(sVolName);
								// Removing a name that the volume list does not hold does nothing.
								// So a saved volume that is no longer present still shows in the
								// execution list.
								this.m_lbVolumeList.Items.Remove(sVolName);
								bSerial= true;
							}

							// If Concurrency is not true but there is no Execute_0 key, bSerial
							// stays false and the form stays in parallel mode.
							if(bSerial)
							{
								this.m_chkParallelJobs.Checked = false;
								this.m_chkSequentialJobs.Checked = true;
								this.m_lbExecutionOrderList.BackColor = SystemColors.Window;
								this.m_lbExecutionOrderList.SelectionMode=SelectionMode.One;
								this.m_lbVolumeList.BackColor = SystemColors.Window;
								this.m_lbVolumeList.SelectionMode=SelectionMode.One;
							}
						}
					}
				}
			}
		}

		//********************************
		// LoadFilterOptions 
		//  Loads the record filter settings into the form controls.
		//********************************
		private void LoadFilterOptions()
		{			
			XmlConfigSource xmlSource= null ;
			// Each section whose name starts with Filter- becomes one line in the list.
			if(File.Exists(@".\Job\"+m_sJobFileName+".xml"))
			{
				xmlSource= new XmlConfigSource(@".\Job\"+m_sJobFileName+".xml");
				foreach (IConfig section in xmlSource.Configs)
				{
					if(section.Name.StartsWith("Filter-")) 
					{
						string sFilterVolume = xmlSource.Configs[section.Name].Get("FilterVolume");
						string sFilterField = xmlSource.Configs[section.Name].Get("FilterField");
						string sFilterOperator= xmlSource.Configs[section.Name].Get("FilterOperator");
						string sFilterPattern= xmlSource.Configs[section.Name].Get("FilterPattern");
						string sFilterAction= xmlSource.Configs[section.Name].Get("FilterAction");

						if(sFilterField == "Modification Date")
						{
							// For date rules, FilterPattern holds a local-time FILETIME written
							// with ToFileTime, so the picker is set to it and the list shows the
							// short date. A non-numeric value makes Convert.ToInt64 throw
							// FormatException. The picker ends on the date of the last date rule
							// read.
							this.m_dtModDateTime.Value = DateTime.FromFileTime(Convert.ToInt64(sFilterPattern));
							DateTime d = DateTime.FromFileTime(Convert.ToInt64(sFilterPattern));
							sFilterPattern=d.ToShortDateString();
						}

						// The line joins volume, field, operator, pattern and action with commas,
						// for example V,File Name,=,x.tmp,Exclude. m_btnRemoveFilter_Click splits
						// the line on commas and matches the five parts against each section, so
						// this format must not change.
						this.m_lbFilterList.Items.Add(sFilterVolume+","+sFilterField+","+sFilterOperator+","+sFilterPattern+","+sFilterAction);
					}
				}
			}
		}

		//********************************
		// LoadRecordFilterSettings 
		//  Loads record filter settings into form controls on program startup.
		//********************************
		private void LoadRecordFilterSettings()
		{
			// Created once here and merged with the job file before each later add or remove, so
			// it holds the rules that the list shows.
			this.m_xmlSrcRecordFilter= new XmlConfigSource(); 

			//  Initialize the record filtering page
			foreach(ListViewItem iter in this.m_lvVolumes.Items)
			{
				this.m_cbFilterVolume.Items.Add(iter.Text);
			}
			// Items[0] needs m_lvVolumes to hold at least one item. With none, the indexer throws
			// ArgumentOutOfRangeException.
			this.m_cbFilterVolume.Text= this.m_cbFilterVolume.Items[0].ToString();

			this.m_cbFilterOperator.Items.Add("=");
			this.m_cbFilterOperator.Items.Add("!=");
			this.m_cbFilterOperator.Items.Add(">");
			this.m_cbFilterOperator.Items.Add("<");
			this.m_cbFilterOperator.Items.Add(">=");
			this.m_cbFilterOperator.Items.Add("<=");
			this.m_cbFilterOperator.Text = this.m_cbFilterOperator.Items[0].ToString();

			// The other methods compare these field names as strings, Modification Date in
			// particular, so renaming one here means changing those comparisons too.
			this.m_cbFilterField.Items.Add("Directory Name");
			this.m_cbFilterField.Items.Add("File Name");
			this.m_cbFilterField.Items.Add("File Size Bytes");
			this.m_cbFilterField.Items.Add("Modification Date");
			this.m_cbFilterField.Items.Add("Fragment Count");
			this.m_cbFilterField.Items.Add("Record ID");
			this.m_cbFilterField.Text= this.m_cbFilterField.Items[0].ToString();

			this.m_cbFilterAction.Items.Add("Include");
			this.m_cbFilterAction.Items.Add("Exclude");
			this.m_cbFilterAction.Text= this.m_cbFilterAction.Items[0].ToString();
			// Set before LoadFilterOptions, which builds the job file path from it.
			this.m_sJobFileName="Default";

			LoadFilterOptions();
		}

		//********************************
		// LoadLogSettings 
		//  Loads log setting from xml config file.
		//********************************
		private void LoadLogSettings()
		{
			// The ini must contain a LOGGING section. If it is missing, m_cfgLogging is null and
			// the first Get throws.
			this.m_cfgSrcLogging= new IniConfigSource(@".\Config\DiskDemon.ini"); 
			this.m_cfgLogging = this.m_cfgSrcLogging.Configs["LOGGING"];

			// m_cfgLogging is assigned before the check boxes are set because their CheckedChanged
			// handlers write into it as each value changes.
			string s = this.m_cfgLogging.Get("LOG_INCLUDE_INFO","1");
			// The three include flags are parsed with uint.Parse, and any non-zero value counts as
			// on. The file-mode flags below use int.Parse and count only values above zero. A
			// non-numeric value throws FormatException in either case.
			this.LoggingInfoCheckBox.Checked = uint.Parse(s)!= 0x00000000;

			s = this.m_cfgLogging.Get("LOG_INCLUDE_WARN","1");
			this.LoggingWarnCheckBox.Checked =  uint.Parse(s)!= 0x00000000;

			s = this.m_cfgLogging.Get("LOG_INCLUDE_ERROR","1");
			this.LoggingErrorCheckBox.Checked =  uint.Parse(s)!= 0x00000000;

			this.LoggingMaxMBTextBox.Text = this.m_cfgLogging.Get("MAX_SIZE_MB","10");
			this.LoggingMaxHoursTextBox.Text = this.m_cfgLogging.Get("MAX_TIME_PERIOD_HOURS","24");

			s = this.m_cfgLogging.Get("LOG_COMPRESS","0");
			this.LoggingCompressCheckBox.Checked= int.Parse(s)> 0 ;

			s = this.m_cfgLogging.Get("LOG_APPEND","1");
			this.LoggingAppendCheckBox.Checked= int.Parse(s)> 0 ;

			s = this.m_cfgLogging.Get("LOG_CREATE_NEW","1");
			this.LoggingCreateNewCheckBox.Checked = int.Parse(s)> 0 ;

			s = this.m_cfgLogging.Get("LOG_OVERWRITE","0");
			this.LoggingOverwriteCheckBox.Checked = int.Parse(s)> 0 ;

			s = this.m_cfgLogging.Get("LOG_LEVEL","1");
			// LOG_LEVEL must lie within the track bar's range of 0 to 4, or setting Value throws
			// ArgumentOutOfRangeException.
			this.LoggingLevelTrackBar.Value = int.Parse(s);


			this.LoggerBrowseTextBox.Text = this.m_cfgLogging.Get("LOG_NAME","Event.log");
			this.LoggerBrowseTextBox.Text = this.m_cfgLogging.Get("LOG_PATH", Directory.GetCurrentDirectory()+@"\Log");
			// The folder dialog opens at the log path shown in the text box.
			this.m_ctlFolderBrowserDialog.SelectedPath = this.LoggerBrowseTextBox.Text; 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components holds the tool tip, and it is disposed only on an explicit Dispose call.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(COptionsForm));
			this.m_ctlTabControl = new System.Windows.Forms.TabControl();
			this.m_ctlDiskPriorityTab = new System.Windows.Forms.TabPage();
			this.m_lbExecutionOrderList = new System.Windows.Forms.ListBox();
			this.m_lbVolumeList = new System.Windows.Forms.ListBox();
			this.m_grpJobConcurrency = new System.Windows.Forms.GroupBox();
			this.m_chkSequentialJobs = new System.Windows.Forms.CheckBox();
			this.m_chkParallelJobs = new System.Windows.Forms.CheckBox();
			this.m_grpExecutionOrder = new System.Windows.Forms.GroupBox();
			this.m_btnMoveLeft = new System.Windows.Forms.Button();
			this.m_btnMoveRight = new System.Windows.Forms.Button();
			this.m_ctlRecordFilterTab = new System.Windows.Forms.TabPage();
			this.m_btnRemoveFilter = new System.Windows.Forms.Button();
			this.m_btnAddFilter = new System.Windows.Forms.Button();
			this.m_lbFilterList = new System.Windows.Forms.ListBox();
			this.m_labFilterVolume = new System.Windows.Forms.Label();
			this.m_cbFilterVolume = new System.Windows.Forms.ComboBox();
			this.m_cbFilterField = new System.Windows.Forms.ComboBox();
			this.m_grpFilterParameters = new System.Windows.Forms.GroupBox();
			this.m_dtModDateTime = new System.Windows.Forms.DateTimePicker();
			this.m_labFilterField = new System.Windows.Forms.Label();
			this.m_cbFilterOperator = new System.Windows.Forms.ComboBox();
			this.m_tbFilterPattern = new System.Windows.Forms.TextBox();
			this.m_labFilterOperator = new System.Windows.Forms.Label();
			this.m_labFilterPattern = new System.Windows.Forms.Label();
			this.m_cbFilterAction = new System.Windows.Forms.ComboBox();
			this.m_labFilterAction = new System.Windows.Forms.Label();
			this.m_ctlDefragTab = new System.Windows.Forms.TabPage();
			this.m_chkFreeSpaceDefrag = new System.Windows.Forms.CheckBox();
			this.m_chkQuickDefrag = new System.Windows.Forms.CheckBox();
			this.m_chkExhaustiveDefrag = new System.Windows.Forms.CheckBox();
			this.m_grpAutoCompression = new System.Windows.Forms.GroupBox();
			this.m_labCompressionDate = new System.Windows.Forms.Label();
			this.m_ctlCompressionDate = new System.Windows.Forms.DateTimePicker();
			this.m_chkAutoCompress = new System.Windows.Forms.CheckBox();
			this.m_grpAlgorithmOptions = new System.Windows.Forms.GroupBox();
			this.m_ctlLoggingTab = new System.Windows.Forms.TabPage();
			this.LoggerBrowseTextBox = new System.Windows.Forms.TextBox();
			this.LoggingBrowseButton = new System.Windows.Forms.Button();
			this.LoggerTriggerGroupBox = new System.Windows.Forms.GroupBox();
			this.LoggingCompressCheckBox = new System.Windows.Forms.CheckBox();
			this.LoggingAppendCheckBox = new System.Windows.Forms.CheckBox();
			this.LoggingCreateNewCheckBox = new System.Windows.Forms.CheckBox();
			this.LoggingOverwriteCheckBox = new System.Windows.Forms.CheckBox();
			this.LoggerThresholdGroupBox = new System.Windows.Forms.GroupBox();
			this.LoggingMaxHoursTextBox = new System.Windows.Forms.TextBox();
			this.LoggingMaxHoursLabel = new System.Windows.Forms.Label();
			this.LoggingMaxMBLabel = new System.Windows.Forms.Label();
			this.LoggingMaxMBTextBox = new System.Windows.Forms.TextBox();
			this.LoggingFilterGroupBox = new System.Windows.Forms.GroupBox();
			this.LoggingLevelLabel = new System.Windows.Forms.Label();
			this.LoggingLevelTrackBar = new System.Windows.Forms.TrackBar();
			this.LoggingErrorCheckBox = new System.Windows.Forms.CheckBox();
			this.LoggingWarnCheckBox = new System.Windows.Forms.CheckBox();
			this.LoggingInfoCheckBox = new System.Windows.Forms.CheckBox();
			this.m_ctlFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.OptionsCancelButton = new System.Windows.Forms.Button();
			this.OptionsApplyButton = new System.Windows.Forms.Button();
			this.OptionsOkButton = new System.Windows.Forms.Button();
			this.m_banOptionsBanner = new WizardLibrary.Banner();
			this.m_ttToolTips = new System.Windows.Forms.ToolTip(this.components);
			this.m_ctlTabControl.SuspendLayout();
			this.m_ctlDiskPriorityTab.SuspendLayout();
			this.m_grpJobConcurrency.SuspendLayout();
			this.m_grpExecutionOrder.SuspendLayout();
			this.m_ctlRecordFilterTab.SuspendLayout();
			this.m_grpFilterParameters.SuspendLayout();
			this.m_ctlDefragTab.SuspendLayout();
			this.m_grpAutoCompression.SuspendLayout();
			this.m_ctlLoggingTab.SuspendLayout();
			this.LoggerTriggerGroupBox.SuspendLayout();
			this.LoggerThresholdGroupBox.SuspendLayout();
			this.LoggingFilterGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.LoggingLevelTrackBar)).BeginInit();
			this.SuspendLayout();
			// 
			// m_ctlTabControl
			// 
			this.m_ctlTabControl.Controls.Add(this.m_ctlDiskPriorityTab);
			this.m_ctlTabControl.Controls.Add(this.m_ctlRecordFilterTab);
			this.m_ctlTabControl.Controls.Add(this.m_ctlDefragTab);
			this.m_ctlTabControl.Controls.Add(this.m_ctlLoggingTab);
			this.m_ctlTabControl.Location = new System.Drawing.Point(0, 40);
			this.m_ctlTabControl.Name = "m_ctlTabControl";
			this.m_ctlTabControl.SelectedIndex = 0;
			this.m_ctlTabControl.Size = new System.Drawing.Size(344, 264);
			this.m_ctlTabControl.TabIndex = 0;
			// 
			// m_ctlDiskPriorityTab
			// 
			this.m_ctlDiskPriorityTab.BackColor = System.Drawing.SystemColors.Control;
			this.m_ctlDiskPriorityTab.Controls.Add(this.m_lbExecutionOrderList);
			this.m_ctlDiskPriorityTab.Controls.Add(this.m_lbVolumeList);
			this.m_ctlDiskPriorityTab.Controls.Add(this.m_grpJobConcurrency);
			this.m_ctlDiskPriorityTab.Controls.Add(this.m_grpExecutionOrder);
			this.m_ctlDiskPriorityTab.Location = new System.Drawing.Point(4, 22);
			this.m_ctlDiskPriorityTab.Name = "m_ctlDiskPriorityTab";
			this.m_ctlDiskPriorityTab.Size = new System.Drawing.Size(336, 238);
			this.m_ctlDiskPriorityTab.TabIndex = 1;
			this.m_ctlDiskPriorityTab.Text = "Disk Priority";
			// 
			// m_lbExecutionOrderList
			// 
			this.m_lbExecutionOrderList.BackColor = System.Drawing.SystemColors.Window;
			this.m_lbExecutionOrderList.Location = new System.Drawing.Point(224, 128);
			this.m_lbExecutionOrderList.Name = "m_lbExecutionOrderList";
			this.m_lbExecutionOrderList.Size = new System.Drawing.Size(80, 82);
			this.m_lbExecutionOrderList.TabIndex = 4;
			// 
			// m_lbVolumeList
			// 
			this.m_lbVolumeList.Location = new System.Drawing.Point(32, 128);
			this.m_lbVolumeList.Name = "m_lbVolumeList";
			this.m_lbVolumeList.Size = new System.Drawing.Size(80, 82);
			this.m_lbVolumeList.Sorted = true;
			this.m_lbVolumeList.TabIndex = 3;
			// 
			// m_grpJobConcurrency
			// 
			this.m_grpJobConcurrency.Controls.Add(this.m_chkSequentialJobs);
			this.m_grpJobConcurrency.Controls.Add(this.m_chkParallelJobs);
			this.m_grpJobConcurrency.Location = new System.Drawing.Point(16, 8);
			this.m_grpJobConcurrency.Name = "m_grpJobConcurrency";
			this.m_grpJobConcurrency.Size = new System.Drawing.Size(304, 88);
			this.m_grpJobConcurrency.TabIndex = 2;
			this.m_grpJobConcurrency.TabStop = false;
			this.m_grpJobConcurrency.Text = "Concurrency";
			// 
			// m_chkSequentialJobs
			// 
			this.m_chkSequentialJobs.Location = new System.Drawing.Point(24, 48);
			this.m_chkSequentialJobs.Name = "m_chkSequentialJobs";
			this.m_chkSequentialJobs.Size = new System.Drawing.Size(184, 24);
			this.m_chkSequentialJobs.TabIndex = 0;
			this.m_chkSequentialJobs.Text = "Defrag volumes sequentially.";
			this.m_ttToolTips.SetToolTip(this.m_chkSequentialJobs, "Select this checkbox if you want all volumes on this machine operated one at a ti" +
				"me. By default the order is alphabetical. However, this can be changed below.");
			this.m_chkSequentialJobs.CheckedChanged += new System.EventHandler(this.m_chkSequentialJobs_CheckedChanged);
			// 
			// m_chkParallelJobs
			// 
			this.m_chkParallelJobs.Location = new System.Drawing.Point(24, 24);
			this.m_chkParallelJobs.Name = "m_chkParallelJobs";
			this.m_chkParallelJobs.Size = new System.Drawing.Size(184, 24);
			this.m_chkParallelJobs.TabIndex = 1;
			this.m_chkParallelJobs.Text = "Defrag volumes in parallel.";
			this.m_ttToolTips.SetToolTip(this.m_chkParallelJobs, "Select this checkbox if you want all volumes on this machine operated on in paral" +
				"lel.");
			this.m_chkParallelJobs.CheckedChanged += new System.EventHandler(this.m_chkParallelJobs_CheckedChanged);
			// 
			// m_grpExecutionOrder
			// 
			this.m_grpExecutionOrder.Controls.Add(this.m_btnMoveLeft);
			this.m_grpExecutionOrder.Controls.Add(this.m_btnMoveRight);
			this.m_grpExecutionOrder.Location = new System.Drawing.Point(16, 104);
			this.m_grpExecutionOrder.Name = "m_grpExecutionOrder";
			this.m_grpExecutionOrder.Size = new System.Drawing.Size(304, 120);
			this.m_grpExecutionOrder.TabIndex = 5;
			this.m_grpExecutionOrder.TabStop = false;
			this.m_grpExecutionOrder.Text = "Execution Order";
			// 
			// m_btnMoveLeft
			// 
			this.m_btnMoveLeft.Location = new System.Drawing.Point(116, 64);
			this.m_btnMoveLeft.Name = "m_btnMoveLeft";
			this.m_btnMoveLeft.Size = new System.Drawing.Size(72, 23);
			this.m_btnMoveLeft.TabIndex = 1;
			this.m_btnMoveLeft.Text = "<< Remove";
			this.m_btnMoveLeft.Click += new System.EventHandler(this.m_btnMoveLeft_Click);
			// 
			// m_btnMoveRight
			// 
			this.m_btnMoveRight.Location = new System.Drawing.Point(116, 40);
			this.m_btnMoveRight.Name = "m_btnMoveRight";
			this.m_btnMoveRight.Size = new System.Drawing.Size(72, 23);
			this.m_btnMoveRight.TabIndex = 0;
			this.m_btnMoveRight.Text = "Assign  >>";
			this.m_btnMoveRight.Click += new System.EventHandler(this.m_btnMoveRight_Click);
			// 
			// m_ctlRecordFilterTab
			// 
			this.m_ctlRecordFilterTab.Controls.Add(this.m_btnRemoveFilter);
			this.m_ctlRecordFilterTab.Controls.Add(this.m_btnAddFilter);
			this.m_ctlRecordFilterTab.Controls.Add(this.m_lbFilterList);
			this.m_ctlRecordFilterTab.Controls.Add(this.m_labFilterVolume);
			this.m_ctlRecordFilterTab.Controls.Add(this.m_cbFilterVolume);
			this.m_ctlRecordFilterTab.Controls.Add(this.m_cbFilterField);
			this.m_ctlRecordFilterTab.Controls.Add(this.m_grpFilterParameters);
			this.m_ctlRecordFilterTab.Location = new System.Drawing.Point(4, 22);
			this.m_ctlRecordFilterTab.Name = "m_ctlRecordFilterTab";
			this.m_ctlRecordFilterTab.Size = new System.Drawing.Size(336, 238);
			this.m_ctlRecordFilterTab.TabIndex = 0;
			this.m_ctlRecordFilterTab.Text = "Record Filter";
			// 
			// m_btnRemoveFilter
			// 
			this.m_btnRemoveFilter.Location = new System.Drawing.Point(246, 208);
			this.m_btnRemoveFilter.Name = "m_btnRemoveFilter";
			this.m_btnRemoveFilter.TabIndex = 17;
			this.m_btnRemoveFilter.Text = "Remove";
			this.m_btnRemoveFilter.Click += new System.EventHandler(this.m_btnRemoveFilter_Click);
			// 
			// m_btnAddFilter
			// 
			this.m_btnAddFilter.Location = new System.Drawing.Point(168, 208);
			this.m_btnAddFilter.Name = "m_btnAddFilter";
			this.m_btnAddFilter.TabIndex = 16;
			this.m_btnAddFilter.Text = "Add";
			this.m_btnAddFilter.Click += new System.EventHandler(this.m_btnAddFilter_Click);
			// 
			// m_lbFilterList
			// 
			this.m_lbFilterList.Location = new System.Drawing.Point(16, 160);
			this.m_lbFilterList.Name = "m_lbFilterList";
			this.m_lbFilterList.Size = new System.Drawing.Size(304, 43);
			this.m_lbFilterList.TabIndex = 15;
			// 
			// m_labFilterVolume
			// 
			this.m_labFilterVolume.Location = new System.Drawing.Point(24, 24);
			this.m_labFilterVolume.Name = "m_labFilterVolume";
			this.m_labFilterVolume.Size = new System.Drawing.Size(136, 16);
			this.m_labFilterVolume.TabIndex = 1;
			this.m_labFilterVolume.Text = "When operating volume - ";
			this.m_labFilterVolume.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// m_cbFilterVolume
			// 
			this.m_cbFilterVolume.Location = new System.Drawing.Point(168, 24);
			this.m_cbFilterVolume.Name = "m_cbFilterVolume";
			this.m_cbFilterVolume.Size = new System.Drawing.Size(144, 21);
			this.m_cbFilterVolume.TabIndex = 0;
			// 
			// m_cbFilterField
			// 
			this.m_cbFilterField.Location = new System.Drawing.Point(168, 48);
			this.m_cbFilterField.Name = "m_cbFilterField";
			this.m_cbFilterField.Size = new System.Drawing.Size(144, 21);
			this.m_cbFilterField.TabIndex = 6;
			this.m_cbFilterField.SelectedIndexChanged += new System.EventHandler(this.m_cbFilterField_SelectedIndexChanged);
			// 
			// m_grpFilterParameters
			// 
			this.m_grpFilterParameters.Controls.Add(this.m_dtModDateTime);
			this.m_grpFilterParameters.Controls.Add(this.m_labFilterField);
			this.m_grpFilterParameters.Controls.Add(this.m_cbFilterOperator);
			this.m_grpFilterParameters.Controls.Add(this.m_tbFilterPattern);
			this.m_grpFilterParameters.Controls.Add(this.m_labFilterOperator);
			this.m_grpFilterParameters.Controls.Add(this.m_labFilterPattern);
			this.m_grpFilterParameters.Controls.Add(this.m_cbFilterAction);
			this.m_grpFilterParameters.Controls.Add(this.m_labFilterAction);
			this.m_grpFilterParameters.Location = new System.Drawing.Point(16, 8);
			this.m_grpFilterParameters.Name = "m_grpFilterParameters";
			this.m_grpFilterParameters.Size = new System.Drawing.Size(304, 144);
			this.m_grpFilterParameters.TabIndex = 14;
			this.m_grpFilterParameters.TabStop = false;
			this.m_grpFilterParameters.Text = "Filter Parameters";
			// 
			// m_dtModDateTime
			// 
			this.m_dtModDateTime.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.m_dtModDateTime.Location = new System.Drawing.Point(152, 88);
			this.m_dtModDateTime.MinDate = new System.DateTime(1990, 1, 1, 0, 0, 0, 0);
			this.m_dtModDateTime.Name = "m_dtModDateTime";
			this.m_dtModDateTime.Size = new System.Drawing.Size(144, 20);
			this.m_dtModDateTime.TabIndex = 10;
			this.m_dtModDateTime.Visible = false;
			// 
			// m_labFilterField
			// 
			this.m_labFilterField.Location = new System.Drawing.Point(8, 40);
			this.m_labFilterField.Name = "m_labFilterField";
			this.m_labFilterField.Size = new System.Drawing.Size(136, 16);
			this.m_labFilterField.TabIndex = 5;
			this.m_labFilterField.Text = "Look at this field - ";
			this.m_labFilterField.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// m_cbFilterOperator
			// 
			this.m_cbFilterOperator.Location = new System.Drawing.Point(152, 64);
			this.m_cbFilterOperator.Name = "m_cbFilterOperator";
			this.m_cbFilterOperator.Size = new System.Drawing.Size(144, 21);
			this.m_cbFilterOperator.TabIndex = 8;
			// 
			// m_tbFilterPattern
			// 
			this.m_tbFilterPattern.Location = new System.Drawing.Point(152, 88);
			this.m_tbFilterPattern.Name = "m_tbFilterPattern";
			this.m_tbFilterPattern.Size = new System.Drawing.Size(144, 20);
			this.m_tbFilterPattern.TabIndex = 4;
			this.m_tbFilterPattern.Text = "";
			// 
			// m_labFilterOperator
			// 
			this.m_labFilterOperator.Location = new System.Drawing.Point(8, 64);
			this.m_labFilterOperator.Name = "m_labFilterOperator";
			this.m_labFilterOperator.Size = new System.Drawing.Size(136, 16);
			this.m_labFilterOperator.TabIndex = 7;
			this.m_labFilterOperator.Text = "With operator - ";
			this.m_labFilterOperator.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// m_labFilterPattern
			// 
			this.m_labFilterPattern.Location = new System.Drawing.Point(8, 86);
			this.m_labFilterPattern.Name = "m_labFilterPattern";
			this.m_labFilterPattern.Size = new System.Drawing.Size(136, 16);
			this.m_labFilterPattern.TabIndex = 3;
			this.m_labFilterPattern.Text = "Against this pattern - ";
			this.m_labFilterPattern.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// m_cbFilterAction
			// 
			this.m_cbFilterAction.Location = new System.Drawing.Point(152, 112);
			this.m_cbFilterAction.Name = "m_cbFilterAction";
			this.m_cbFilterAction.Size = new System.Drawing.Size(144, 21);
			this.m_cbFilterAction.TabIndex = 9;
			// 
			// m_labFilterAction
			// 
			this.m_labFilterAction.Location = new System.Drawing.Point(8, 114);
			this.m_labFilterAction.Name = "m_labFilterAction";
			this.m_labFilterAction.Size = new System.Drawing.Size(136, 16);
			this.m_labFilterAction.TabIndex = 2;
			this.m_labFilterAction.Text = "Take this action - ";
			this.m_labFilterAction.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// m_ctlDefragTab
			// 
			this.m_ctlDefragTab.Controls.Add(this.m_chkFreeSpaceDefrag);
			this.m_ctlDefragTab.Controls.Add(this.m_chkQuickDefrag);
			this.m_ctlDefragTab.Controls.Add(this.m_chkExhaustiveDefrag);
			this.m_ctlDefragTab.Controls.Add(this.m_grpAutoCompression);
			this.m_ctlDefragTab.Controls.Add(this.m_grpAlgorithmOptions);
			this.m_ctlDefragTab.Location = new System.Drawing.Point(4, 22);
			this.m_ctlDefragTab.Name = "m_ctlDefragTab";
			this.m_ctlDefragTab.Size = new System.Drawing.Size(336, 238);
			this.m_ctlDefragTab.TabIndex = 3;
			this.m_ctlDefragTab.Text = "Defrag";
			// 
			// m_chkFreeSpaceDefrag
			// 
			this.m_chkFreeSpaceDefrag.Checked = true;
			this.m_chkFreeSpaceDefrag.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_chkFreeSpaceDefrag.Location = new System.Drawing.Point(40, 48);
			this.m_chkFreeSpaceDefrag.Name = "m_chkFreeSpaceDefrag";
			this.m_chkFreeSpaceDefrag.Size = new System.Drawing.Size(184, 24);
			this.m_chkFreeSpaceDefrag.TabIndex = 6;
			this.m_chkFreeSpaceDefrag.Text = "Free space defragmentation";
			// 
			// m_chkQuickDefrag
			// 
			this.m_chkQuickDefrag.Location = new System.Drawing.Point(40, 72);
			this.m_chkQuickDefrag.Name = "m_chkQuickDefrag";
			this.m_chkQuickDefrag.Size = new System.Drawing.Size(176, 24);
			this.m_chkQuickDefrag.TabIndex = 5;
			this.m_chkQuickDefrag.Text = "Quick defragmentation";
			this.m_chkQuickDefrag.CheckedChanged += new System.EventHandler(this.m_chkQuickDefrag_CheckedChanged);
			// 
			// m_chkExhaustiveDefrag
			// 
			this.m_chkExhaustiveDefrag.Checked = true;
			this.m_chkExhaustiveDefrag.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_chkExhaustiveDefrag.Location = new System.Drawing.Point(40, 24);
			this.m_chkExhaustiveDefrag.Name = "m_chkExhaustiveDefrag";
			this.m_chkExhaustiveDefrag.Size = new System.Drawing.Size(176, 24);
			this.m_chkExhaustiveDefrag.TabIndex = 4;
			this.m_chkExhaustiveDefrag.Text = "Exhaustive defragmentation";
			this.m_chkExhaustiveDefrag.CheckedChanged += new System.EventHandler(this.m_chkExhaustiveDefrag_CheckedChanged);
			// 
			// m_grpAutoCompression
			// 
			this.m_grpAutoCompression.Controls.Add(this.m_labCompressionDate);
			this.m_grpAutoCompression.Controls.Add(this.m_ctlCompressionDate);
			this.m_grpAutoCompression.Controls.Add(this.m_chkAutoCompress);
			this.m_grpAutoCompression.Enabled = false;
			this.m_grpAutoCompression.Location = new System.Drawing.Point(16, 112);
			this.m_grpAutoCompression.Name = "m_grpAutoCompression";
			this.m_grpAutoCompression.Size = new System.Drawing.Size(296, 112);
			this.m_grpAutoCompression.TabIndex = 3;
			this.m_grpAutoCompression.TabStop = false;
			this.m_grpAutoCompression.Text = "Auto Compression";
			// 
			// m_labCompressionDate
			// 
			this.m_labCompressionDate.Enabled = false;
			this.m_labCompressionDate.Location = new System.Drawing.Point(24, 48);
			this.m_labCompressionDate.Name = "m_labCompressionDate";
			this.m_labCompressionDate.Size = new System.Drawing.Size(144, 16);
			this.m_labCompressionDate.TabIndex = 3;
			this.m_labCompressionDate.Text = "Compress files older than -";
			// 
			// m_ctlCompressionDate
			// 
			this.m_ctlCompressionDate.Enabled = false;
			this.m_ctlCompressionDate.Location = new System.Drawing.Point(24, 72);
			this.m_ctlCompressionDate.Name = "m_ctlCompressionDate";
			this.m_ctlCompressionDate.Size = new System.Drawing.Size(192, 20);
			this.m_ctlCompressionDate.TabIndex = 2;
			// 
			// m_chkAutoCompress
			// 
			this.m_chkAutoCompress.Enabled = false;
			this.m_chkAutoCompress.Location = new System.Drawing.Point(24, 16);
			this.m_chkAutoCompress.Name = "m_chkAutoCompress";
			this.m_chkAutoCompress.Size = new System.Drawing.Size(256, 24);
			this.m_chkAutoCompress.TabIndex = 1;
			this.m_chkAutoCompress.Text = "Auto compress old records before defragging.";
			// 
			// m_grpAlgorithmOptions
			// 
			this.m_grpAlgorithmOptions.Location = new System.Drawing.Point(16, 8);
			this.m_grpAlgorithmOptions.Name = "m_grpAlgorithmOptions";
			this.m_grpAlgorithmOptions.Size = new System.Drawing.Size(296, 100);
			this.m_grpAlgorithmOptions.TabIndex = 7;
			this.m_grpAlgorithmOptions.TabStop = false;
			this.m_grpAlgorithmOptions.Text = "Algorithm Options";
			// 
			// m_ctlLoggingTab
			// 
			this.m_ctlLoggingTab.Controls.Add(this.LoggerBrowseTextBox);
			this.m_ctlLoggingTab.Controls.Add(this.LoggingBrowseButton);
			this.m_ctlLoggingTab.Controls.Add(this.LoggerTriggerGroupBox);
			this.m_ctlLoggingTab.Controls.Add(this.LoggerThresholdGroupBox);
			this.m_ctlLoggingTab.Controls.Add(this.LoggingFilterGroupBox);
			this.m_ctlLoggingTab.Location = new System.Drawing.Point(4, 22);
			this.m_ctlLoggingTab.Name = "m_ctlLoggingTab";
			this.m_ctlLoggingTab.Size = new System.Drawing.Size(336, 238);
			this.m_ctlLoggingTab.TabIndex = 2;
			this.m_ctlLoggingTab.Text = "Logging";
			// 
			// LoggerBrowseTextBox
			// 
			this.LoggerBrowseTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.LoggerBrowseTextBox.Location = new System.Drawing.Point(16, 200);
			this.LoggerBrowseTextBox.MaxLength = 512;
			this.LoggerBrowseTextBox.Name = "LoggerBrowseTextBox";
			this.LoggerBrowseTextBox.ReadOnly = true;
			this.LoggerBrowseTextBox.Size = new System.Drawing.Size(240, 20);
			this.LoggerBrowseTextBox.TabIndex = 6;
			this.LoggerBrowseTextBox.Text = "";
			// 
			// LoggingBrowseButton
			// 
			this.LoggingBrowseButton.Location = new System.Drawing.Point(256, 200);
			this.LoggingBrowseButton.Name = "LoggingBrowseButton";
			this.LoggingBrowseButton.Size = new System.Drawing.Size(64, 20);
			this.LoggingBrowseButton.TabIndex = 5;
			this.LoggingBrowseButton.Text = "Browse";
			this.LoggingBrowseButton.Click += new System.EventHandler(this.LoggingBrowseButton_Click);
			// 
			// LoggerTriggerGroupBox
			// 
			this.LoggerTriggerGroupBox.Controls.Add(this.LoggingCompressCheckBox);
			this.LoggerTriggerGroupBox.Controls.Add(this.LoggingAppendCheckBox);
			this.LoggerTriggerGroupBox.Controls.Add(this.LoggingCreateNewCheckBox);
			this.LoggerTriggerGroupBox.Controls.Add(this.LoggingOverwriteCheckBox);
			this.LoggerTriggerGroupBox.Location = new System.Drawing.Point(168, 96);
			this.LoggerTriggerGroupBox.Name = "LoggerTriggerGroupBox";
			this.LoggerTriggerGroupBox.Size = new System.Drawing.Size(152, 96);
			this.LoggerTriggerGroupBox.TabIndex = 4;
			this.LoggerTriggerGroupBox.TabStop = false;
			this.LoggerTriggerGroupBox.Text = "Growth Trigger";
			// 
			// LoggingCompressCheckBox
			// 
			this.LoggingCompressCheckBox.Checked = true;
			this.LoggingCompressCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.LoggingCompressCheckBox.Location = new System.Drawing.Point(16, 68);
			this.LoggingCompressCheckBox.Name = "LoggingCompressCheckBox";
			this.LoggingCompressCheckBox.TabIndex = 12;
			this.LoggingCompressCheckBox.Text = "Compress";
			this.LoggingCompressCheckBox.CheckedChanged += new System.EventHandler(this.LoggingCompressCheckBox_CheckedChanged);
			// 
			// LoggingAppendCheckBox
			// 
			this.LoggingAppendCheckBox.Checked = true;
			this.LoggingAppendCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.LoggingAppendCheckBox.Location = new System.Drawing.Point(16, 50);
			this.LoggingAppendCheckBox.Name = "LoggingAppendCheckBox";
			this.LoggingAppendCheckBox.TabIndex = 11;
			this.LoggingAppendCheckBox.Text = "Append";
			this.LoggingAppendCheckBox.CheckedChanged += new System.EventHandler(this.LoggingAppendCheckBox_CheckedChanged);
			// 
			// LoggingCreateNewCheckBox
			// 
			this.LoggingCreateNewCheckBox.Location = new System.Drawing.Point(16, 32);
			this.LoggingCreateNewCheckBox.Name = "LoggingCreateNewCheckBox";
			this.LoggingCreateNewCheckBox.TabIndex = 10;
			this.LoggingCreateNewCheckBox.Text = "Create New";
			this.LoggingCreateNewCheckBox.CheckedChanged += new System.EventHandler(this.LoggingCreateNewCheckBox_CheckedChanged);
			// 
			// LoggingOverwriteCheckBox
			// 
			this.LoggingOverwriteCheckBox.Location = new System.Drawing.Point(16, 14);
			this.LoggingOverwriteCheckBox.Name = "LoggingOverwriteCheckBox";
			this.LoggingOverwriteCheckBox.Size = new System.Drawing.Size(120, 24);
			this.LoggingOverwriteCheckBox.TabIndex = 9;
			this.LoggingOverwriteCheckBox.Text = "Overwrite";
			this.LoggingOverwriteCheckBox.CheckedChanged += new System.EventHandler(this.LoggingOverwriteCheckBox_CheckedChanged);
			// 
			// LoggerThresholdGroupBox
			// 
			this.LoggerThresholdGroupBox.Controls.Add(this.LoggingMaxHoursTextBox);
			this.LoggerThresholdGroupBox.Controls.Add(this.LoggingMaxHoursLabel);
			this.LoggerThresholdGroupBox.Controls.Add(this.LoggingMaxMBLabel);
			this.LoggerThresholdGroupBox.Controls.Add(this.LoggingMaxMBTextBox);
			this.LoggerThresholdGroupBox.Location = new System.Drawing.Point(168, 16);
			this.LoggerThresholdGroupBox.Name = "LoggerThresholdGroupBox";
			this.LoggerThresholdGroupBox.Size = new System.Drawing.Size(152, 72);
			this.LoggerThresholdGroupBox.TabIndex = 3;
			this.LoggerThresholdGroupBox.TabStop = false;
			this.LoggerThresholdGroupBox.Text = "Growth Threshold";
			// 
			// LoggingMaxHoursTextBox
			// 
			this.LoggingMaxHoursTextBox.Location = new System.Drawing.Point(72, 40);
			this.LoggingMaxHoursTextBox.MaxLength = 3;
			this.LoggingMaxHoursTextBox.Name = "LoggingMaxHoursTextBox";
			this.LoggingMaxHoursTextBox.Size = new System.Drawing.Size(64, 20);
			this.LoggingMaxHoursTextBox.TabIndex = 0;
			this.LoggingMaxHoursTextBox.Text = "3";
			// 
			// LoggingMaxHoursLabel
			// 
			this.LoggingMaxHoursLabel.Location = new System.Drawing.Point(14, 44);
			this.LoggingMaxHoursLabel.Name = "LoggingMaxHoursLabel";
			this.LoggingMaxHoursLabel.Size = new System.Drawing.Size(64, 16);
			this.LoggingMaxHoursLabel.TabIndex = 3;
			this.LoggingMaxHoursLabel.Text = "Max Hours";
			// 
			// LoggingMaxMBLabel
			// 
			this.LoggingMaxMBLabel.Location = new System.Drawing.Point(14, 22);
			this.LoggingMaxMBLabel.Name = "LoggingMaxMBLabel";
			this.LoggingMaxMBLabel.Size = new System.Drawing.Size(48, 16);
			this.LoggingMaxMBLabel.TabIndex = 1;
			this.LoggingMaxMBLabel.Text = "Max MB";
			// 
			// LoggingMaxMBTextBox
			// 
			this.LoggingMaxMBTextBox.Location = new System.Drawing.Point(72, 16);
			this.LoggingMaxMBTextBox.MaxLength = 4;
			this.LoggingMaxMBTextBox.Name = "LoggingMaxMBTextBox";
			this.LoggingMaxMBTextBox.Size = new System.Drawing.Size(64, 20);
			this.LoggingMaxMBTextBox.TabIndex = 0;
			this.LoggingMaxMBTextBox.Text = "50";
			// 
			// LoggingFilterGroupBox
			// 
			this.LoggingFilterGroupBox.Controls.Add(this.LoggingLevelLabel);
			this.LoggingFilterGroupBox.Controls.Add(this.LoggingLevelTrackBar);
			this.LoggingFilterGroupBox.Controls.Add(this.LoggingErrorCheckBox);
			this.LoggingFilterGroupBox.Controls.Add(this.LoggingWarnCheckBox);
			this.LoggingFilterGroupBox.Controls.Add(this.LoggingInfoCheckBox);
			this.LoggingFilterGroupBox.Location = new System.Drawing.Point(16, 16);
			this.LoggingFilterGroupBox.Name = "LoggingFilterGroupBox";
			this.LoggingFilterGroupBox.Size = new System.Drawing.Size(144, 176);
			this.LoggingFilterGroupBox.TabIndex = 2;
			this.LoggingFilterGroupBox.TabStop = false;
			this.LoggingFilterGroupBox.Text = "Filter";
			// 
			// LoggingLevelLabel
			// 
			this.LoggingLevelLabel.Location = new System.Drawing.Point(48, 104);
			this.LoggingLevelLabel.Name = "LoggingLevelLabel";
			this.LoggingLevelLabel.Size = new System.Drawing.Size(56, 16);
			this.LoggingLevelLabel.TabIndex = 10;
			this.LoggingLevelLabel.Text = "Log Level";
			// 
			// LoggingLevelTrackBar
			// 
			this.LoggingLevelTrackBar.LargeChange = 4;
			this.LoggingLevelTrackBar.Location = new System.Drawing.Point(8, 128);
			this.LoggingLevelTrackBar.Maximum = 4;
			this.LoggingLevelTrackBar.Name = "LoggingLevelTrackBar";
			this.LoggingLevelTrackBar.Size = new System.Drawing.Size(128, 42);
			this.LoggingLevelTrackBar.TabIndex = 9;
			this.LoggingLevelTrackBar.Tag = "";
			this.LoggingLevelTrackBar.Scroll += new System.EventHandler(this.LoggingLevelTrackBar_Scroll);
			// 
			// LoggingErrorCheckBox
			// 
			this.LoggingErrorCheckBox.Checked = true;
			this.LoggingErrorCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.LoggingErrorCheckBox.Location = new System.Drawing.Point(16, 64);
			this.LoggingErrorCheckBox.Name = "LoggingErrorCheckBox";
			this.LoggingErrorCheckBox.TabIndex = 8;
			this.LoggingErrorCheckBox.Text = "Errors";
			this.LoggingErrorCheckBox.CheckedChanged += new System.EventHandler(this.LoggingErrorCheckBox_CheckedChanged);
			// 
			// LoggingWarnCheckBox
			// 
			this.LoggingWarnCheckBox.Checked = true;
			this.LoggingWarnCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.LoggingWarnCheckBox.Location = new System.Drawing.Point(16, 44);
			this.LoggingWarnCheckBox.Name = "LoggingWarnCheckBox";
			this.LoggingWarnCheckBox.TabIndex = 7;
			this.LoggingWarnCheckBox.Text = "Warnings";
			this.LoggingWarnCheckBox.CheckedChanged += new System.EventHandler(this.LoggingWarnCheckBox_CheckedChanged);
			// 
			// LoggingInfoCheckBox
			// 
			this.LoggingInfoCheckBox.Checked = true;
			this.LoggingInfoCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.LoggingInfoCheckBox.Location = new System.Drawing.Point(16, 24);
			this.LoggingInfoCheckBox.Name = "LoggingInfoCheckBox";
			this.LoggingInfoCheckBox.Size = new System.Drawing.Size(120, 24);
			this.LoggingInfoCheckBox.TabIndex = 6;
			this.LoggingInfoCheckBox.Text = "Informational";
			this.LoggingInfoCheckBox.CheckedChanged += new System.EventHandler(this.LoggingInfoCheckBox_CheckedChanged);
			// 
			// m_ctlFolderBrowserDialog
			// 
			this.m_ctlFolderBrowserDialog.Description = "Select the log directory.";
			this.m_ctlFolderBrowserDialog.SelectedPath = @"E:\Microsoft Visual Studio 2003\Common7\IDE\Log";
			// 
			// OptionsCancelButton
			// 
			this.OptionsCancelButton.Location = new System.Drawing.Point(232, 312);
			this.OptionsCancelButton.Name = "OptionsCancelButton";
			this.OptionsCancelButton.Size = new System.Drawing.Size(88, 24);
			this.OptionsCancelButton.TabIndex = 1;
			this.OptionsCancelButton.Text = "Cancel";
			this.OptionsCancelButton.Click += new System.EventHandler(this.OptionsCancelButton_Click);
			// 
			// OptionsApplyButton
			// 
			this.OptionsApplyButton.Location = new System.Drawing.Point(128, 312);
			this.OptionsApplyButton.Name = "OptionsApplyButton";
			this.OptionsApplyButton.Size = new System.Drawing.Size(88, 24);
			this.OptionsApplyButton.TabIndex = 2;
			this.OptionsApplyButton.Text = "Apply";
			this.OptionsApplyButton.Click += new System.EventHandler(this.OptionsApplyButton_Click);
			// 
			// OptionsOkButton
			// 
			this.OptionsOkButton.Location = new System.Drawing.Point(24, 312);
			this.OptionsOkButton.Name = "OptionsOkButton";
			this.OptionsOkButton.Size = new System.Drawing.Size(88, 24);
			this.OptionsOkButton.TabIndex = 3;
			this.OptionsOkButton.Text = "Ok";
			this.OptionsOkButton.Click += new System.EventHandler(this.OptionsOkButton_Click);
			// 
			// m_banOptionsBanner
			// 
			this.m_banOptionsBanner.BackColor = System.Drawing.SystemColors.Window;
			this.m_banOptionsBanner.Location = new System.Drawing.Point(0, 0);
			this.m_banOptionsBanner.Name = "m_banOptionsBanner";
			this.m_banOptionsBanner.Size = new System.Drawing.Size(344, 40);
			this.m_banOptionsBanner.Subtitle = "\"Possessed with Performance\"";
			this.m_banOptionsBanner.TabIndex = 4;
			this.m_banOptionsBanner.Title = "Disk Demon";
			// 
			// COptionsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(336, 341);
			this.Controls.Add(this.m_banOptionsBanner);
			this.Controls.Add(this.OptionsOkButton);
			this.Controls.Add(this.OptionsApplyButton);
			this.Controls.Add(this.OptionsCancelButton);
			this.Controls.Add(this.m_ctlTabControl);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "COptionsForm";
			this.Text = "Options";
			this.m_ctlTabControl.ResumeLayout(false);
			this.m_ctlDiskPriorityTab.ResumeLayout(false);
			this.m_grpJobConcurrency.ResumeLayout(false);
			this.m_grpExecutionOrder.ResumeLayout(false);
			this.m_ctlRecordFilterTab.ResumeLayout(false);
			this.m_grpFilterParameters.ResumeLayout(false);
			this.m_ctlDefragTab.ResumeLayout(false);
			this.m_grpAutoCompression.ResumeLayout(false);
			this.m_ctlLoggingTab.ResumeLayout(false);
			this.LoggerTriggerGroupBox.ResumeLayout(false);
			this.LoggerThresholdGroupBox.ResumeLayout(false);
			this.LoggingFilterGroupBox.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.LoggingLevelTrackBar)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		// LoggingBrowseButton_Click
		// 
		// Invoked by the CLR when the logging browse button is clicked. Allows the user to modify the path for logging files.
		//
		private void LoggingBrowseButton_Click(object sender, System.EventArgs e)
		{
			// Only an OK result changes anything. The chosen folder goes into LOG_PATH in memory,
			// and Apply or Ok later writes it out. The folder itself is created on disk at once,
			// even if the form is then cancelled.
			DialogResult eResult = this.m_ctlFolderBrowserDialog.ShowDialog();
			if(eResult == DialogResult.OK)
			{
				this.LoggerBrowseTextBox.Text = this.m_ctlFolderBrowserDialog.SelectedPath;

				if(this.LoggingCompressCheckBox.Checked)
					m_cfgLogging.Set("LOG_PATH", LoggerBrowseTextBox.Text);
				else
					m_cfgLogging.Set("LOG_PATH", this.LoggerBrowseTextBox.Text );
				// create the folder if it doesnt exist.

				if(Directory.Exists(this.LoggerBrowseTextBox.Text) == false)
				{
					// create the path and file if doesnt exist.
					Directory.CreateDirectory(this.LoggerBrowseTextBox.Text);
				}
			}
		}

		/// <summary>
		/// Each Select method switches the form to one tab, so a caller can open the form on a
		/// given page.
		/// </summary>
		public void SelectLogging()
		{
			m_ctlTabControl.SelectedTab = m_ctlLoggingTab;
		}

		public void SelectDiskPriority()
		{
			m_ctlTabControl.SelectedTab = m_ctlDiskPriorityTab;
		}

		public void SelectRecordFilter()
		{
			m_ctlTabControl.SelectedTab = m_ctlRecordFilterTab;
		}

		public void SelectDefrag()
		{
			m_ctlTabControl.SelectedTab = this.m_ctlDefragTab;
		}

		/// <summary>
		/// Closes without saving the ini. Values the logging handlers already put into m_cfgLogging
		/// stay in memory only, but anything an earlier Apply wrote is kept.
		/// </summary>
		private void OptionsCancelButton_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Each of the three job-file saves merges the file's current contents before writing it
		/// whole, so sections written by the save before it are kept. SaveFilterOptions also adds
		/// the rule currently shown on the Record Filter tab if that rule is complete and new. The
		/// thresholds are copied without checking that they are numbers.
		/// </summary>
		private void OptionsApplyButton_Click(object sender, System.EventArgs e)
		{
			SaveDefragOptions();
			SaveFilterOptions();
			SaveDiskPrioritySettings();
			
			// The growth thresholds are copied from their text boxes.
			if(this.LoggingMaxMBTextBox.Text != null)
				m_cfgLogging.Set("MAX_SIZE_MB", this.LoggingMaxMBTextBox.Text );
				
			if(this.LoggingMaxHoursTextBox.Text != null)
				m_cfgLogging.Set("MAX_TIME_PERIOD_HOURS", this.LoggingMaxHoursTextBox.Text );

			m_cfgSrcLogging.Save();		
		}

		/// <summary>
		/// The flag word is built only after Apply has saved. It goes to the running jobs and is
		/// not written to any file.
		/// </summary>
		private void OptionsOkButton_Click(object sender, System.EventArgs e)
		{
			// Ok saves all that Apply saves. The checkbox and track bar handlers write into
			// m_cfgLogging as soon as they change; Apply's Save is what puts them on disk.
			OptionsApplyButton_Click(sender, e);

			// Note, turn on strings.
			if (this.LoggingInfoCheckBox.Checked)
				m_ulLogFlag	  |= LOG_MSG_NOTE;

			// Warning, turn on strings.
			if (this.LoggingWarnCheckBox.Checked)
				m_ulLogFlag   |= LOG_MSG_WARNING;

			// Error, turn on strings.
			if (this.LoggingErrorCheckBox.Checked)
				m_ulLogFlag   |= LOG_MSG_ERROR;

			// Set the Debug Level Range to LOG_DBG_1 - LOG_DBG_5
			if (this.LoggingLevelTrackBar.Value >=0)
			{
				// A track bar value v from 0 to 4 becomes bit 8+v. For v = 2: 2^2 = 4, and 4 << 8
				// = 0x400, which is LOG_DBG_3. v = 0 gives 0x100 and v = 4 gives 0x1000. The loop
				// below walks m_aIDefragID up to the first IntPtr.Zero entry or MAX_VOLUMES, and
				// for each job clears the three message bits before passing the whole word.
				m_ulLogFlag   |= (Convert.ToUInt32( Math.Pow(2,Convert.ToDouble(this.LoggingLevelTrackBar.Value))) << 8);

				// Set the log level on all running jobs.
				for(int i =0 ; m_pMain.m_aIDefragID[i] != IntPtr.Zero && i< CMainForm.MAX_VOLUMES ; i++)
				{
					// Firstly clear previous values.
					CDefrag.UnSetLogConfig(out m_pMain.m_aIDefragID[i], 
						LOG_MSG_NOTE|LOG_MSG_WARNING|LOG_MSG_ERROR);

					// Secondaly modify values.
					CDefrag.SetLogConfig(out m_pMain.m_aIDefragID[i], m_ulLogFlag);
				}
			}

			this.Close();
		}

		/// <summary>
		/// Each logging handler copies one control into a LOGGING key, as 1 or 0 for check boxes.
		/// These handlers also fire while LoadLogSettings sets the controls, and then they write
		/// back the values just read.
		/// </summary>
		private void LoggingInfoCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.LoggingInfoCheckBox.Checked)
				m_cfgLogging.Set("LOG_INCLUDE_INFO","1");
			else
				m_cfgLogging.Set("LOG_INCLUDE_INFO","0");
		}

		private void LoggingWarnCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.LoggingWarnCheckBox.Checked)
				m_cfgLogging.Set("LOG_INCLUDE_WARN","1");
			else
				m_cfgLogging.Set("LOG_INCLUDE_WARN","0");
		}

		private void LoggingErrorCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.LoggingErrorCheckBox.Checked)
				m_cfgLogging.Set("LOG_INCLUDE_ERROR","1");
			else
				m_cfgLogging.Set("LOG_INCLUDE_ERROR","0");
		}

		/// <summary>
		/// Stores the level as a number from 0 to 4, which LoadLogSettings later assigns back to
		/// the track bar.
		/// </summary>
		private void LoggingLevelTrackBar_Scroll(object sender, System.EventArgs e)
		{
			m_cfgLogging.Set("LOG_LEVEL",this.LoggingLevelTrackBar.Value.ToString());
		}

		/// <summary>
		/// Overwrite, Create New and Append are stored independently, and nothing here keeps them
		/// exclusive.
		/// </summary>
		private void LoggingOverwriteCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.LoggingOverwriteCheckBox.Checked)
				m_cfgLogging.Set("LOG_OVERWRITE","1");
			else
				m_cfgLogging.Set("LOG_OVERWRITE","0");
		}

		private void LoggingCreateNewCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.LoggingCreateNewCheckBox.Checked)
				m_cfgLogging.Set("LOG_CREATE_NEW","1");
			else
				m_cfgLogging.Set("LOG_CREATE_NEW","0");
		}

		private void LoggingAppendCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.LoggingAppendCheckBox.Checked)
				m_cfgLogging.Set("LOG_APPEND","1");
			else
				m_cfgLogging.Set("LOG_APPEND","0");
		}

		private void LoggingCompressCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.LoggingCompressCheckBox.Checked)
				m_cfgLogging.Set("LOG_COMPRESS","1");
			else
				m_cfgLogging.Set("LOG_COMPRESS","0");
		}

		//********************************
		// m_btnAddFilter_Click 
		// 
		// Add a new filter rule to the filter list.
		//********************************
		private void m_btnAddFilter_Click(object sender, System.EventArgs e)
		{
			// Add only saves the rule shown in the controls. SaveFilterOptions both writes the job
			// file and appends the list line, and it does nothing when a required field is blank.
			SaveFilterOptions();
		}

		//********************************
		// m_btnRemoveFilter_Click 
		//  
		// Removes a filter rule from the filter list.
		//********************************
		private void m_btnRemoveFilter_Click(object sender, System.EventArgs e)
		{
			// Read settings from file first. 
			if(m_sJobFileName!= "" && File.Exists(@".\Job\"+m_sJobFileName+".xml"))
			{
				// Merges the file so that sections added or changed since the source was built are
				// searched too.
				XmlConfigSource newSrc= new XmlConfigSource(@".\Job\"+m_sJobFileName+".xml"); 
				m_xmlSrcRecordFilter.Merge(newSrc);
			}

			// With nothing selected, idx is -1 and the search is skipped, but the source is still
			// saved below.
			int idx= this.m_lbFilterList.SelectedIndex;
			if(idx >=0)
			{
				foreach (IConfig section in this.m_xmlSrcRecordFilter.Configs) 
				{
					if(section.Name.StartsWith("Filter-")) 
					{
						bool bFlag = true ; 
						string[] split = null;

						string sFilterVolume = this.m_xmlSrcRecordFilter.Configs[section.Name].Get("FilterVolume");
						string sFilterField = this.m_xmlSrcRecordFilter.Configs[section.Name].Get("FilterField");
						string sFilterOperator= this.m_xmlSrcRecordFilter.Configs[section.Name].Get("FilterOperator");
						string sFilterPattern= this.m_xmlSrcRecordFilter.Configs[section.Name].Get("FilterPattern");
						string sFilterAction= this.m_xmlSrcRecordFilter.Configs[section.Name].Get("FilterAction");

						object o= m_lbFilterList.SelectedItem ;
						// Splits the selected line into volume, field, operator, pattern and
						// action, the format that LoadFilterOptions and SaveFilterOptions produce.
						split = o.ToString().Split(new Char [] {','});

						// Handle the case of a DateTime
						if(sFilterField == "Modification Date")
						{
							// Date rules are compared as the short date string that the list line
							// shows, not as the stored FILETIME. The picker is also moved to each
							// date rule it examines.
							this.m_dtModDateTime.Value = DateTime.FromFileTime(Convert.ToInt64(sFilterPattern));
							sFilterPattern = DateTime.FromFileTime(Convert.ToInt64(sFilterPattern)).ToShortDateString();
						}

						if(sFilterVolume != split[0])
							bFlag= false; 

						if(sFilterField != split[1])
							bFlag= false; 

						if(sFilterOperator != split[2])
							bFlag= false; 

						if(sFilterPattern != split[3])
							bFlag= false; 

						if(sFilterAction != split[4])
							bFlag= false; 

						// A section is removed, together with the selected line, only when all
						// five of its fields match.
						if(bFlag)
						{
							// remove it.
							this.m_lbFilterList.Items.RemoveAt(idx);
							this.m_xmlSrcRecordFilter.Configs.Remove( this.m_xmlSrcRecordFilter.Configs[section.Name] );
							// The loop stops right after removing from the collection it is
							// iterating, because that collection must not be enumerated further
							// once it has changed.
							break;
						}
					}
				}
			}
			this.m_xmlSrcRecordFilter.Save(@".\Job\"+m_sJobFileName+".xml");
		}

		//********************************
		// SaveFilterOptions 
		//   Save filter options to an xml file.
		//********************************
		private void SaveFilterOptions()
		{
			// A rule needs a volume, field, operator, action and job name, plus a pattern unless
			// the field is Modification Date, which takes its pattern from the date picker. If any
			// of these is blank, nothing is written.
			if(this.m_cbFilterVolume.Text != "" &&
				this.m_cbFilterField.Text != "" &&
				this.m_cbFilterOperator.Text != "" &&
				(this.m_tbFilterPattern.Text != "" || this.m_cbFilterField.Text == "Modification Date" ))
			{
				if(this.m_cbFilterAction.Text != "" && this.m_sJobFileName != "" )
				{
					bool bFlag = false ; 
					// Read settings from file first if file exists. 
					if(File.Exists(@".\Job\"+m_sJobFileName+".xml"))
					{
						XmlConfigSource newSrc= new XmlConfigSource(@".\Job\"+m_sJobFileName+".xml"); 
						// Merging picks up rules written since the last merge, so the duplicate
						// check below sees them.
						m_xmlSrcRecordFilter.Merge(newSrc);
					}

					// Do a find on the filter list, if it already exist, just overwrite.
					foreach (IConfig section in m_xmlSrcRecordFilter.Configs) 
					{
						if(section.Name.StartsWith("Filter-")) 
						{
							bool bCurrentFlag= true; 


							string sFilterVolume = this.m_xmlSrcRecordFilter.Configs[section.Name].Get("FilterVolume");
							string sFilterField = this.m_xmlSrcRecordFilter.Configs[section.Name].Get("FilterField");
							string sFilterOperator= this.m_xmlSrcRecordFilter.Configs[section.Name].Get("FilterOperator");
							string sFilterPattern= this.m_xmlSrcRecordFilter.Configs[section.Name].Get("FilterPattern");
							string sFilterAction= this.m_xmlSrcRecordFilter.Configs[section.Name].Get("FilterAction");

							// Handle the case of a DateTime
							if(sFilterField == "Modification Date")
							{
								// Date rules match on the full picker value, time of day included,
								// written as a local FILETIME string, the same text stored below.
								// Other fields compare the text box exactly.
								if(sFilterPattern != this.m_dtModDateTime.Value.ToFileTime().ToString())
									bCurrentFlag= false; 
							}
							else if(sFilterPattern != this.m_tbFilterPattern.Text)
								bCurrentFlag= false; 

							if(sFilterVolume != this.m_cbFilterVolume.Text) 
								bCurrentFlag= false; 

							if(sFilterField != this.m_cbFilterField.Text) 
								bCurrentFlag= false; 

							if(sFilterOperator != this.m_cbFilterOperator.Text) 
								bCurrentFlag= false; 

							if(sFilterAction != this.m_cbFilterAction.Text) 
								bCurrentFlag= false; 


							// A matching section marks the rule as already present. The scan
							// continues but changes nothing more.
							if(bCurrentFlag)
							{
								// the record already exists, no need to write again.
								bFlag = true ;
							}
						}
					}

					// Filter does not exist previously, must make another record.
					if(bFlag == false)
					{
						// Configs.Count counts every section, not only filters. Example: with
						// DiskPriority, DegragSettings, Filter-0 and Filter-2 present, Count is 4
						// and Filter-4 is free. With only Filter-0, Filter-1 and Filter-3, Count
						// is 3, Filter-3 is taken, and the loop moves on to Filter-4.
						int nFilter = this.m_xmlSrcRecordFilter.Configs.Count;
						// After a rule was removed the count can name a section still in the
						// file: the next free number is taken then.
						while(this.m_xmlSrcRecordFilter.Configs["Filter-"+nFilter] != null)
							nFilter++;
						string sName= "Filter-"+nFilter.ToString() ;
						m_xmlSrcRecordFilter.AddConfig(sName);
						m_cfgRecordFilter = m_xmlSrcRecordFilter.Configs[sName];
						this.m_cfgRecordFilter.Set("FilterVolume",this.m_cbFilterVolume.Text);
						this.m_cfgRecordFilter.Set("FilterField",this.m_cbFilterField.Text);
						this.m_cfgRecordFilter.Set("FilterOperator",this.m_cbFilterOperator.Text);
						string sTempString= "";

						if(this.m_cbFilterField.Text != "Modification Date")
						{
							this.m_cfgRecordFilter.Set("FilterPattern",this.m_tbFilterPattern.Text);
							sTempString = this.m_tbFilterPattern.Text;
						}
						else
						{
							// Stored as a local-time FILETIME string while the list shows the
							// short date, which matches what LoadFilterOptions produces from the
							// file.
							this.m_cfgRecordFilter.Set("FilterPattern",this.m_dtModDateTime.Value.ToFileTime().ToString());
							sTempString = this.m_dtModDateTime.Value.ToShortDateString();
						}

						this.m_cfgRecordFilter.Set("FilterAction",this.m_cbFilterAction.Text);
						this.m_lbFilterList.Items.Add(this.m_cbFilterVolume.Text+","+this.m_cbFilterField.Text+","+this.m_cbFilterOperator.Text+","+sTempString+","+this.m_cbFilterAction.Text);
					}
					// Saved even when the rule already existed, so the merged contents are written
					// back.
					this.m_xmlSrcRecordFilter.Save(@".\Job\"+m_sJobFileName+".xml");
				}
			}
		}

		//********************************
		// m_btnMoveRight_Click 
		//   Invoked when the administrator wishes to assign a valume to the execution order list.
		//********************************
		private void m_btnMoveRight_Click(object sender, System.EventArgs e)
		{
			// In parallel mode both lists have SelectionMode None, so SelectedIndex is -1 and
			// Assign does nothing.
			int sel= this.m_lbVolumeList.SelectedIndex;

			if(sel >=0)
			{
				if(this.m_lbVolumeList.GetSelected(sel))
				{
					string s= this.m_lbVolumeList.Items[sel].ToString() ;

					// The Contains check keeps a volume from appearing twice in the order.
					// Appending makes the order of assignment the execution order, which is saved
					// as Execute_0, Execute_1 and so on.
					if(!this.m_lbExecutionOrderList.Items.Contains(s))
					{
						this.m_lbExecutionOrderList.Items.Add( s);
						this.m_lbVolumeList.Items.Remove( s);
					}
				}
			}
		}

		//********************************
		// m_btnMoveLeft_Click 
		// 
		//  Invoked when the administrator wants to remove an assigned volume from the 
		// execution order list.
		//********************************
		private void m_btnMoveLeft_Click(object sender, System.EventArgs e)
		{
			int sel= this.m_lbExecutionOrderList.SelectedIndex;

			if(sel >=0)
			{
				if(this.m_lbExecutionOrderList.GetSelected(sel))
				{
			   		// The volume list is Sorted, so a volume that is moved back returns in
			   		// alphabetical position, not where it was before.
			   		string s= this.m_lbExecutionOrderList.Items[sel].ToString() ;

					if(!this.m_lbVolumeList.Items.Contains(s))
					{
						this.m_lbVolumeList.Items.Add( s);
						this.m_lbExecutionOrderList.Items.Remove( s);
					}
				}
			}
		}

		//********************************
		// m_chkParallelJobs_CheckedChanged 
		//  
		//  Invoked when the administrator wants to defrag volumes in parallel. The selection of this
		// checkbox will clear the orderred volume list.
		// 
		//********************************
		private void m_chkParallelJobs_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only checking the box has an effect. Unchecking Parallel does not check Sequential,
			// so both boxes can end up clear. SaveDiskPrioritySettings then writes Concurrency
			// False with no Execute_ keys, which loads back as parallel.
			if(this.m_chkParallelJobs.Checked)
			{
				// Clearing Sequential fires its handler, which acts only when that box is checked,
				// so the two handlers do not call each other in a loop.
				this.m_chkSequentialJobs.Checked = false;
				this.m_lbExecutionOrderList.BackColor = SystemColors.Control;
				this.m_lbExecutionOrderList.SelectionMode=SelectionMode.None;
				this.m_lbVolumeList.BackColor = SystemColors.Control;
				this.m_lbVolumeList.SelectionMode=SelectionMode.None;

				// Move items back to volume list.
				foreach(object iter in this.m_lbExecutionOrderList.Items)
				{
					// Every assigned volume goes back to the unused list before the order is
					// cleared, so no volume is missing from both lists.
					this.m_lbVolumeList.Items.Add(iter.ToString());
				}

				this.m_lbExecutionOrderList.Items.Clear();
				this.Invalidate();
			}
		}

		//********************************
		// m_chkSequentialJobs_CheckedChanged 
		//  
		//  Invoked when the administrator wants to defrag volumes sequentially. The execution order
		// list and volume list box should always be "in sync" except right now.
		//********************************
		private void m_chkSequentialJobs_CheckedChanged(object sender, System.EventArgs e)
		{
			// Checking Sequential leaves both lists' contents as they are. Clearing Parallel fires
			// its handler, which acts only when that box is checked.
			if(this.m_chkSequentialJobs.Checked)
			{
				this.m_chkParallelJobs.Checked= false;
				this.m_lbExecutionOrderList.BackColor = SystemColors.Window;
				this.m_lbExecutionOrderList.SelectionMode=SelectionMode.One;
				this.m_lbVolumeList.BackColor = SystemColors.Window;
				this.m_lbVolumeList.SelectionMode=SelectionMode.One;
				this.Invalidate();
			}
		}

		//********************************
		// SaveDiskPrioritySettings 
		// 
		//  Save disk priority settings to an external config file.
		//********************************
		private void SaveDiskPrioritySettings()
		{
			if(this.m_sJobFileName != "")
			{
				string s = "DiskPriority";

				// A fresh source each time, so that a filter rule removed from the file since the
				// last save is not written back.
				this.m_xmlSrcDiskPriority = new XmlConfigSource();
				// Read settings from file first if file exists. 
				if(File.Exists(@".\Job\"+m_sJobFileName+".xml"))
				{
					XmlConfigSource newSrc= new XmlConfigSource(@".\Job\"+m_sJobFileName+".xml"); 
					m_xmlSrcDiskPriority.Merge(newSrc);
				}

				if(this.m_xmlSrcDiskPriority.Configs.Contains( this.m_xmlSrcDiskPriority.Configs[s]))
				{
					// The old section is dropped and rebuilt so that Execute_ keys from a longer
					// earlier order do not survive. Example: with Execute_0 to Execute_2 saved and
					// now only two volumes assigned, keeping the section would leave Execute_2 for
					// LoadDiskPrioritySettings to read as a third volume.
					this.m_xmlSrcDiskPriority.Configs.Remove( this.m_xmlSrcDiskPriority.Configs[s]) ;
				}

				this.m_xmlSrcDiskPriority.AddConfig(s);

				m_cfgDiskPriority = m_xmlSrcDiskPriority.Configs[s];

				// Stores the check box's bool, which LoadDiskPrioritySettings compares with true,
				// ignoring case.
				m_cfgDiskPriority.Set("Concurrency",this.m_chkParallelJobs.Checked);

				if(this.m_chkSequentialJobs.Checked)
				{
					uint ui=0  ; 
					// Keys are numbered from 0 with no gaps, because the loader stops at the first
					// missing number.
					foreach(object iter in this.m_lbExecutionOrderList.Items)
					{
						this.m_cfgDiskPriority.Set("Execute_"+ui,iter.ToString());
						ui++;
					}
				}
				this.m_xmlSrcDiskPriority.Save(@".\Job\"+m_sJobFileName+".xml");
			}
		}

		/// <summary>
		/// Exhaustive and Quick are kept exclusive. Checking one clears the other, while unchecking
		/// either leaves both clear.
		/// </summary>
		private void m_chkExhaustiveDefrag_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_chkExhaustiveDefrag.Checked)
				this.m_chkQuickDefrag.Checked= false;	
		}


		private void m_chkQuickDefrag_CheckedChanged(object sender, System.EventArgs e)
		{
			if(m_chkQuickDefrag.Checked)
				this.m_chkExhaustiveDefrag.Checked= false;	
		}

		private void SaveDefragOptions()
		{
			// A fresh source each time, so that a filter rule removed from the file since the
			// last save is not written back.
			this.m_xmlSrcDefragOptions = new XmlConfigSource();
			if(File.Exists(@".\Job\"+m_sJobFileName+".xml"))
			{
				XmlConfigSource newSrc= new XmlConfigSource(@".\Job\"+m_sJobFileName+".xml"); 
				m_xmlSrcDefragOptions.Merge(newSrc);
			}

			string s = "DegragSettings" ;
			// Unlike SaveDiskPrioritySettings, this method keeps the section if it is present and
			// only overwrites its keys.
			if(!this.m_xmlSrcDefragOptions.Configs.Contains( this.m_xmlSrcDefragOptions.Configs[s]))
			{
				this.m_xmlSrcDefragOptions.AddConfig(s);
			}

			this.m_cfgDefragOptions = this.m_xmlSrcDefragOptions.Configs[s];

			DateTime d = this.m_ctlCompressionDate.Value; 

			this.m_cfgDefragOptions.Set("AutoCompress", this.m_chkAutoCompress.Checked);
			// The date is stored as a UTC FILETIME string even when AutoCompress is off.
			// LoadDefragOptions reads it back only when AutoCompress is on.
			this.m_cfgDefragOptions.Set("ThresholdDate", d.ToFileTimeUtc().ToString());

			this.m_cfgDefragOptions.Set("QuickDefrag", this.m_chkQuickDefrag.Checked);
			this.m_cfgDefragOptions.Set("ExhaustiveDefrag", this.m_chkExhaustiveDefrag.Checked);
			this.m_cfgDefragOptions.Set("FreeSpaceDefrag", this.m_chkFreeSpaceDefrag.Checked);

			this.m_xmlSrcDefragOptions.Save(@".\Job\"+m_sJobFileName+".xml");
		}

		// m_cbFilterField_SelectedIndexChanged
		//
		//  Invoked when the Filter Field combo box is modified. This function will change the UI controls accordingly.
		private void m_cbFilterField_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Choosing Modification Date resets the picker to the current time, replacing any date
			// left by LoadFilterOptions or by a removal.
			if(this.m_cbFilterField.Text == "Modification Date")
			{
				this.m_tbFilterPattern.Visible= false;
				this.m_dtModDateTime.Visible = true ;
				this.m_dtModDateTime.Value = DateTime.Now;
			}
			else
			{
				this.m_tbFilterPattern.Visible= true;
				this.m_dtModDateTime.Visible = false;
			}
		}
	}
}
