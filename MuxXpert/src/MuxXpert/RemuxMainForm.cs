/*
 * Starts and runs the remux from a Windows form. At startup it reads settings from the registry
 * and startup parameters, loads a configuration file, builds the input, output and log controls,
 * and starts a RemuxMain with a remote-control object. A 10 ms timer then drives everything on the
 * UI thread. Each tick polls the handlers, maps the engine status to a MuxState on the remoting
 * app object, flushes buffered log messages and, at most once a second, reloads the configuration
 * file if its last write time changed. Setup-bar events change logging, remote control, the remux
 * API TCP channel and the character table, and each change is saved to the app configuration.
 */
using System;
using System.IO;
using System.Collections;

using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Modulator_Config;
using Allocator;
using TsAdapter;
using Logger;
using GarleRio.Dta1xx;
using GarleRio.Mux.MuxAppItf;


using System.Xml.Serialization;

using RemuxConfigData;
using RemuxConfigReader;
using RemuxControls;
using GarleRio.RemuxCommon;
using Filter = Modulator_Config.Filter_Functions;


namespace MuxXpert
{
	public partial class RemuxMainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Timer pollTimer;
		private System.ComponentModel.IContainer components;
		private SetupBar setupBar1;
		private Label AppError1Label;
		private Label AppError2Label;
		private Label lblGuiTimeOut;
		private SystemStatus systemStatus1;

		/// <summary>
		/// Initial debug log level; any level above 0 turns the debug log on (see
		/// InitializeRemuxControl).
		/// </summary>
		private const int cDefaultDebugLogLevel = 5;
		/// <summary>
		/// Default remote-control port, replaced by the startup parameter or the registry value.
		/// </summary>
		private const int cDefaultRmcPort = 6789;


		private DvbCharTable m_CurCharCodeTable = DvbCharTable.char_table_auto_detect;
		private int m_CurDebugLogLevel = cDefaultDebugLogLevel;
		private bool m_CurShowMessages = false;

		private Logger.CLogging m_gLogging;			// Error logger class
		private CLogHandler m_gLogHandler = null;			// Stores log messages in m_LogBuffer until ShowMessages() is called
		private int m_RmcIpPortNr = cDefaultRmcPort;					// TCP port nr for remote control; -1 = do not start remote control
		/// <summary>
		/// The tick starts remote control once, when m_RmcEnableReq is set and the handlers run; it
		/// then clears the request and sets this flag.
		/// </summary>
		private bool m_RmcEnabled = false;
		private bool m_RmcEnableReq = false;
		private int m_RemuxApiPortNr = -1;					// TCP port nr for remux api; -1 = do not support api
		/// <summary>
		/// Registered only while the API port is not -1; unregistered on a port change and in
		/// StopRemux.
		/// </summary>
		TcpChannel m_MyRemuxApiChan = null;

		//
		// Mux "client" object access by the general config form
		//
		public RmxRemotingTsInfo.RoTsInfo m_TsInfo = null;
		public RmxRemotingMuxConfig.RoMuxConfigs m_RoRmxConfigs = null;
		public RmxRemotingMuxApp.RoMuxApp m_RoMuxApp = null;
		public RmxRemotingTsFilePlayer.RoTsFilePlayer m_RoTsFilePlayer = null;
		/// <summary>
		/// StopRemux sets this to null, and the setup handlers and FormClosing test for that before
		/// using it.
		/// </summary>
		public RemuxMain m_RemuxMain = null;
		public RemuxWindowMgr m_WindowMgr = null;
		public RemuxRemoteControl m_RemuxRmc = null;
		//
		// Variables to detect config file change and reinitialize remux when needed
		//
		public readonly Object m_Lock;
		/// <summary>
		/// Only read in Gui10 mode, where it is set to ten minutes after startup.
		/// </summary>
		public DateTime m_GuiEndTime { get; set; } = DateTime.Now;
		/// <summary>
		/// CheckNewConfigFile compares this with the current time to check the file at most once a
		/// second.
		/// </summary>
		public DateTime m_LastConfigFileCheckTime;
		/// <summary>
		/// Empty when no configuration is loaded, so the header shows the no-file text and
		/// File.Exists finds nothing to watch.
		/// </summary>
		public String m_CurConfigFilename;
		public DateTime m_CurConfigFileLastWriteTime;

		/// <summary>
		/// Starts as an empty configuration; Init replaces its content when a file loads.
		/// </summary>
		public CRemuxConfigData m_gWorkingConfigData = CRemuxConfigData.CreateNewRemuxConfigData(null, null, 0);
		/// <summary>
		/// Holds the LogTsId-to-port mapping from the loaded file; its counts decide how many
		/// input, file input and output controls are created.
		/// </summary>
		public CLogTsIdMapper m_gLogTsIdMapper = new CLogTsIdMapper();

		public RemuxMainForm()
		{
			// Create Lock object
			m_Lock = new Object();
			try
			{
				// Required for Windows Form Designer support
				InitializeComponent();

				// other parameters
				if (4125u == DtaDeviceMgr.GetDriverCompatibility())
					throw new RemuxException("Incompatible device driver is installed!\n" + "Please install the latest Dta1xx and Dtu2xx drivers!\n");

				InitializeRemuxControl();
			}
			catch (Exception e)
			{
				// Logging Exception
				if (m_gLogHandler != null)
				{
					// m_gLogHandler is only set partway through InitializeRemuxControl, so
					// failures before that point go unlogged and surface only in the exception.
					if (null != m_gLogging && m_gLogging.IsInLevel(5))
						m_gLogging.DebugLog(5, e.Message.ToString() + "\n" + e.StackTrace.ToString());
					// Show log messages
					m_gLogHandler.ShowMessages();
				} // if( m_gLogHandler != null) 

				// Only the message is kept; the stack trace reaches the debug log, and only when
				// logging already exists.
				throw new RemuxException("Startup failed \n" + e.Message);
			}
		}
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing; the finally makes base.Dispose run even
            // if that throws.
            if (disposing)
            {
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
        private void DisposeComponents()
        {
            // The container owns pollTimer, which was created with it, so disposing it also
            // releases the timer.
            var components = this.components;
            if (components != null)
            {
                components.Dispose();
            }
        }
        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(RemuxMainForm));
            this.pollTimer = new System.Windows.Forms.Timer(this.components);
            this.setupBar1 = new RemuxControls.SetupBar();
            this.systemStatus1 = new RemuxControls.SystemStatus();
            this.AppError1Label = new System.Windows.Forms.Label();
            this.AppError2Label = new System.Windows.Forms.Label();
            this.lblGuiTimeOut = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pollTimer
            // 
            this.pollTimer.Interval = 10;
            this.pollTimer.Tick += new System.EventHandler(this.PollTimer_Tick);
            // 
            // setupBar1
            // 
            this.setupBar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.setupBar1.Location = new System.Drawing.Point(0, 0);
            this.setupBar1.Name = "setupBar1";
            this.setupBar1.Size = new System.Drawing.Size(396, 24);
            this.setupBar1.TabIndex = 0;
            // 
            // systemStatus1
            // 
            this.systemStatus1.AutoScroll = true;
            this.systemStatus1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.systemStatus1.Location = new System.Drawing.Point(0, 267);
            this.systemStatus1.Name = "systemStatus1";
            this.systemStatus1.Size = new System.Drawing.Size(396, 21);
            this.systemStatus1.TabIndex = 1;
            // 
            // AppError1Label
            // 
            this.AppError1Label.Enabled = false;
            this.AppError1Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 14f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.AppError1Label.ForeColor = System.Drawing.Color.Red;
            this.AppError1Label.Location = new System.Drawing.Point(12, 73);
            this.AppError1Label.Name = "AppError1Label";
            this.AppError1Label.Size = new System.Drawing.Size(377, 32);
            this.AppError1Label.TabIndex = 2;
            this.AppError1Label.Text = ".";
            this.AppError1Label.Visible = false;
            // 
            // AppError2Label
            // 
            this.AppError2Label.Enabled = false;
            this.AppError2Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 8f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.AppError2Label.ForeColor = System.Drawing.Color.Black;
            this.AppError2Label.Location = new System.Drawing.Point(12, 105);
            this.AppError2Label.Name = "AppError2Label";
            this.AppError2Label.Size = new System.Drawing.Size(377, 49);
            this.AppError2Label.TabIndex = 2;
            this.AppError2Label.Text = ".";
            this.AppError2Label.Visible = false;
            // 
            // lblGuiTimeOut
            // 
            this.lblGuiTimeOut.AutoSize = true;
            this.lblGuiTimeOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.lblGuiTimeOut.ForeColor = System.Drawing.Color.Red;
            this.lblGuiTimeOut.Location = new System.Drawing.Point(300, 9);
            this.lblGuiTimeOut.Name = "lblGuiTimeOut";
            this.lblGuiTimeOut.Size = new System.Drawing.Size(0, 13);
            this.lblGuiTimeOut.TabIndex = 3;
            // 
            // RemuxMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(396, 288);
            this.Controls.Add(this.lblGuiTimeOut);
            this.Controls.Add(this.AppError2Label);
            this.Controls.Add(this.AppError1Label);
            this.Controls.Add(this.systemStatus1);
            this.Controls.Add(this.setupBar1);
            this.Icon = ((System.Drawing.Icon)(componentResourceManager.GetObject("$this.Icon")));
            this.Name = "RemuxMainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RemuxMainForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// The order matters: the config load installs the LogTsId mapping that sets the control
        /// counts. The log display must exist before the log handler, and logging before RemuxMain.
        /// Remote control is left for the timer to start.
        /// </summary>
        private void InitializeRemuxControl()
		{
			// Settings kept in the registry
			Module1.InitAppConfigRegistry();
			Module1.GetShowMessages(ref m_CurShowMessages);
			String charCodeTable = null;
			Module1.GetCharCodeTable(ref charCodeTable);
			if (!String.IsNullOrEmpty(charCodeTable))
				Enum.TryParse(charCodeTable, out m_CurCharCodeTable);
			// A port from the startup parameters wins over the registry; a registry value of -1
			// keeps remote control off.
			if (StartUpParams.RmcEnable)
				m_RmcIpPortNr = StartUpParams.RmcIpPortNr;
			else
				Module1.GetRmcIpPort(ref m_RmcIpPortNr);
			// Stays -1 (API off) unless the startup parameters or the registry give a port.
			int apiPortNr = -1;
			if (StartUpParams.RmxApiEnable)
				apiPortNr = StartUpParams.RmxApiTcpPortNr;
			else
				Module1.GetRemuxApiPort(ref apiPortNr);
			if (StartUpParams.Gui10)
				m_GuiEndTime = DateTime.Now.AddMinutes(10);

			// Remote interface singletons
			m_TsInfo = RmxRemotingTsInfo.RoTsInfo.GetRoTsInfo();
			m_RoRmxConfigs = RmxRemotingMuxConfig.RoMuxConfigs.GetRoMuxConfigs();
			m_RoTsFilePlayer = RmxRemotingTsFilePlayer.RoTsFilePlayer.GetRoTsFilePlayer();
			m_RoMuxApp = RmxRemotingMuxApp.RoMuxApp.GetRoMuxApp();
			// Clients see Stopped until the first successful poll reports Running.
			m_RoMuxApp.SetState(MuxState.Stopped);
			m_RoMuxApp.RegisterService();

			// Configuration: the -cf file, else the last one loaded
			String configFilename = StartUpParams.ConfigFilename;
			// No startup file name, so the last name saved by SetNewConfigFile is read from the
			// registry.
			if (configFilename == null)
				Module1.GetConfigFileName(ref configFilename);
			InitConfigFile(configFilename);
			// If loading failed, m_CurConfigFilename is "", GetFileNameWithoutExtension returns ""
			// and the header shows that no file is loaded.
			SetRemuxMainFormHeader(Path.GetFileNameWithoutExtension(m_CurConfigFilename));

			// One control group per input, file input and output, and the log pane
			int numTsIn = 0, numTsFileIn = 0, numTsOut = 0, maxX = 0, maxY = 0;
			TsInControl[] tsInControls = null;
			ITsFileInControl[] tsFileInControls = null;
			TsOutControl[] tsOutControls = null;
			LogDisplay logDisplay = null;
			m_gLogTsIdMapper.GetConfig(ref numTsIn, ref numTsFileIn, ref numTsOut);
			m_WindowMgr = new RemuxWindowMgr();
			// maxX and maxY come back from the handler-control layout and are used to place the
			// log controls.
			m_WindowMgr.CreateHandlerControls(this, numTsIn, numTsFileIn, numTsOut, ref maxX, ref maxY,
				ref tsInControls, ref tsFileInControls, ref tsOutControls);
			m_WindowMgr.CreateLogControls(this, maxX, maxY, ref logDisplay);
			m_WindowMgr.EnableMessages(this, m_CurShowMessages);

			// The handler buffers messages for the log display; ShowMessages on each tick flushes
			// them.
			m_gLogHandler = new CLogHandler(logDisplay);
			m_gLogHandler.EnableDebugLog(m_CurDebugLogLevel > 0);
			m_gLogging = new Logger.CLogging(m_gLogHandler.SendEventLog, m_gLogHandler.SendDebugLog, m_CurDebugLogLevel);

			// Setup bar
			setupBar1.SetLogSetting(m_CurShowMessages, m_CurDebugLogLevel);
			setupBar1.SetRmcSettings(m_RmcIpPortNr != -1, m_RmcIpPortNr);
			// The API settings can only be used when the license check passes.
			setupBar1.EnableRemuxApiSettings(Filter.CheckMuxApiLicense());
			setupBar1.SetRemuxApiSettings(apiPortNr != -1, apiPortNr);
			setupBar1.SetCodeTableSelection(m_CurCharCodeTable);
			setupBar1.RemuxConfigFileOpened += new SetupBar.RemuxConfigFileOpenEventHandler(RemuxConfigFileChanged);
			setupBar1.RemuxSettingsChanged += new SetupBar.RemuxSettingsEventHandler(RemuxSettingsChanged);
			setupBar1.ShowAboutInfo += new SetupBar.ShowInfoEventHandler(ShowAboutInfo);
			setupBar1.OnRmcSettingsChanged += new SetupBar.RmcSettingsEventHandler(OnRmcSettingsChanged);
			setupBar1.OnRemuxApiSettingsChanged += new SetupBar.RmcSettingsEventHandler(OnRemuxApiSettingsChanged);
			setupBar1.OnNewCharCodeTable += new SetupBar.NewCharCodeTableEventHandler(OnCharCodeTableChanged);
			// Runs the UI change path directly so the API channel opens at startup; without a
			// license nothing is registered and m_RemuxApiPortNr stays -1.
			OnRemuxApiSettingsChanged(this, new SetupBar.RmcSettingsEventArgs { Enabled = (apiPortNr != -1), PortNr = apiPortNr });

			// The remux itself, and the remote control once its handlers run
			m_RemuxMain = new RemuxMain(m_gLogHandler.SendEventLog, m_gLogHandler.SendDebugLog, m_CurDebugLogLevel,
				m_gWorkingConfigData, this, systemStatus1, tsInControls, tsFileInControls, tsOutControls, m_CurCharCodeTable);
			m_RemuxMain.CreateHandlers();
			m_RemuxMain.CreateInitAndStartSystem();
			m_RemuxRmc = new RemuxRemoteControl(m_gLogHandler.SendEventLog, m_gLogHandler.SendDebugLog, m_CurDebugLogLevel, m_RemuxMain);
			// Only a request; the first tick that finds HandlersRunning starts remote control on
			// this port.
			m_RmcEnableReq = (m_RmcIpPortNr != -1);

			// Enabled last so the first tick finds every object built.
			pollTimer.Enabled = true;
		}

        private void SetRemuxMainFormHeader(String configName)
		{
			if (configName.Equals(""))
				this.Text = "MuxXpert  --  (No configuration file loaded)";
			else
				this.Text = "MuxXpert" + "  --  " + configName;
		}

		//
		// Poll Windows messages and send results from the HW layer (display buffers) to the GUI
		//
		private void PollTimer_Tick(object sender, System.EventArgs e)
		{
			Filter.LcCheck1();

			if (StartUpParams.Gui10)
			{
				if (DateTime.Now > m_GuiEndTime)
				{

					StopRemux();

					Application.Exit();
					GC.KeepAlive(this);
					return;
				}
				else
				{
					DateTime xTimeT = DateTime.Now;
					System.TimeSpan tsTimeT = m_GuiEndTime - xTimeT;
					// Only the minute and second parts are shown; 9 minutes 5.7 seconds left gives
					// "9:05".
					int secondsT = tsTimeT.Seconds;
					int minutesT = tsTimeT.Minutes;

					lblGuiTimeOut.Text = "MuxXpert stops after: " + minutesT.ToString() + ":" + secondsT.ToString("00");
				}
			}

			// Disabled while the work runs; message boxes shown during it pump messages and could
			// otherwise let ticks re-enter.
			pollTimer.Enabled = false;
			try
			{
				m_RemuxMain.PollHandlers();
			}
			catch (Exception ee)
			{
				// Logging Exception
				if (m_gLogHandler != null)
				{
					if (null != m_gLogging && m_gLogging.IsInLevel(5))
						m_gLogging.DebugLog(5, ee.Message.ToString() + "\n" + ee.StackTrace.ToString());
					// Show log messages
					m_gLogHandler.ShowMessages();
				} // if( m_gLogHandler != null) 

				if (m_RoMuxApp != null)
				{
					m_RoMuxApp.SetState(MuxState.Error);
				}

				throw new RemuxException("PollHandlers failed \n" + ee.Message.ToString());
			}

			// Enable remote control if it was requested before
			if (m_RmcEnableReq && m_RemuxMain.HandlersRunning && !m_RmcEnabled)
			{
				m_RmcEnableReq = false;
				m_RmcEnabled = true;
				m_RemuxRmc.StartRemoteControl(m_RmcIpPortNr);
			}

			// Status values not listed leave the MuxState as it was.
			ISwe00.AvailabilityStatus lSweInfo = m_RemuxMain.GetCurrentStatus();
			switch (lSweInfo)
			{
				case ISwe00.AvailabilityStatus.ASI_OK:
					// Tell application that MuxXpert is operating normally
					m_RoMuxApp.SetState(MuxState.Running);
					break;

				// errors
				case ISwe00.AvailabilityStatus.ASI_Service_Temporarily:        // Temporarily impossible
				case ISwe00.AvailabilityStatus.ASI_Service_InError:            // Service engine in error
				case ISwe00.AvailabilityStatus.ASI_Service_InDownload:			// Service engine not loaded
					// Tell application that a SWE is in error state
					m_RoMuxApp.SetState(MuxState.Error);
					break;
			}

			m_gLogHandler.ShowMessages();

			// Running the reload check inside the tick keeps every reload on the UI thread.
			CheckNewConfigFile();

			pollTimer.Enabled = true;
			// keep main window alive so that we can be called from the SetState call
			GC.KeepAlive(this);
		}

		private void InitConfigFile(String configFilename)
		{
			FileStream configStream = null;
			Exception openError = null;
			Exception confError = null;

			//
			// Prepare for autmatic detecting config file modification
			//
			DateTime curDT = DateTime.Now;
			// Tracking is reset first, so a failed load leaves "" and MinValue, and
			// CheckNewConfigFile then finds no file to watch.
			m_LastConfigFileCheckTime = curDT;
			m_CurConfigFilename = "";
			m_CurConfigFileLastWriteTime = DateTime.MinValue;

			if (configFilename != null && !configFilename.Equals("") && File.Exists(configFilename))
			{
				configStream = null;
				DateTime lastConfigWrite = DateTime.MinValue;
				try
				{
					// The write time is read before opening, so a change made in between shows up
					// as a different time on a later check and triggers a reload.
					lastConfigWrite = System.IO.File.GetLastWriteTime(configFilename);
					// FileShare.None needs exclusive access; the open fails while another process
					// holds the file, reported as in use.
					configStream = System.IO.File.Open(configFilename, FileMode.Open, FileAccess.Read, FileShare.None);
				}
				catch (Exception e)
				{
					openError = e;
					configStream = null;
					System.Windows.Forms.MessageBox.Show("Configuration file is in use by other user\n" + openError.Message.ToString(),
						"Configuration file error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				}
				if (configStream != null)
				{
					try
					{
						m_gWorkingConfigData.Init(configStream);

						// Writes a parsed copy beside the file; C:\cfg\a.xml is saved as
						// C:\cfg\a_stored.xml.
						if (StartUpParams.StoreConfig)
						{
							String lCurConfig = System.IO.Path.GetDirectoryName(configFilename)
													+ @"\" + System.IO.Path.GetFileNameWithoutExtension(configFilename) + "_stored" + ".xml";
							m_gWorkingConfigData.Save(lCurConfig);
						}

						// check if the same LogTsId is assigned to multiple ports within one device
						m_gLogTsIdMapper.SetLogTsIdPortMapping(m_gWorkingConfigData.GetLogTsIdIoPortMappings());

						// The file is tracked only after parsing and mapping succeed.
						m_CurConfigFilename = configFilename;
						m_CurConfigFileLastWriteTime = lastConfigWrite;
					}
					catch (Exception configError)
					{
						confError = configError;
						m_gWorkingConfigData = CRemuxConfigData.CreateNewRemuxConfigData(null, null, 0);	// start without the refused configuration
						System.Windows.Forms.MessageBox.Show("Configuration file error\n" + confError.Message.ToString(),
							"Configuration file error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
					}
					// Reached after both success and a refused configuration, since the catch does
					// not rethrow.
					configStream.Close();
				}
				GC.KeepAlive(this);
			}
			else
			{
				GC.KeepAlive(this);
			}
		}

		private void CheckNewConfigFile()
		{

			// Check at most once every second
			TimeSpan aLittleWhile = new TimeSpan(0, 0, 1);
			// With the last check at 0.4 s, a tick at 1.3 s (0.9 s later) skips; one at 1.4 s
			// checks.
			if (DateTime.Now - m_LastConfigFileCheckTime >= aLittleWhile)
			{

				// synch: initialize time at start of this thread check
				DateTime curDT = DateTime.Now;
				m_LastConfigFileCheckTime = curDT;

				if (File.Exists(m_CurConfigFilename))
				{
					DateTime lastConfigWrite = File.GetLastWriteTime(m_CurConfigFilename);

					//
					// if the last write time is different from the current one
					// this means that the config file has been changed in the background
					//
					if (m_CurConfigFileLastWriteTime != lastConfigWrite)
					{
						// new config file is detected
						SetNewConfigFile(m_CurConfigFilename, false);
					}
				}
			}
		}

		/// <summary>
		/// fromUi is true for a file picked in the setup bar (dialogs, restart allowed) and false
		/// for the change detector (log only). The new data is applied live only when the LogTsId
		/// port mapping is unchanged.
		/// </summary>
		private void SetNewConfigFile(String configFilename, bool fromUi)
		{
			Exception configError = null;

			lock (m_Lock)
			{
				FileStream configStream = null;
				Exception openError = null;
				DateTime lastConfigWrite = DateTime.MinValue;
				try
				{
					// If the open fails, the tracked time stays old, so the detector retries every
					// second while the file's time differs.
					lastConfigWrite = File.GetLastWriteTime(configFilename);
					configStream = File.Open(configFilename, FileMode.Open, FileAccess.Read, FileShare.None);
				}
				catch (Exception e)
				{
					openError = e;
					if (m_gLogging != null)
						m_gLogging.EventLog("Configuration file open error\n\t" + openError.Message.ToString());
					if (fromUi)
					{
						System.Windows.Forms.MessageBox.Show("Configuration file open error\n" + openError.Message.ToString(),
							"Configuration file open error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
					}
					GC.KeepAlive(this);
					return;
				}

				//
				// If we are the ones who updated the same specified config file that MRC asked us to load,
				// we don't actually need to completely reload it
				// 
				if (m_CurConfigFilename.Equals(configFilename))
				{
					m_CurConfigFileLastWriteTime = lastConfigWrite;
				}

				bool LogTsId_Unchanged = false;
				try
				{
					m_gWorkingConfigData.Init(configStream);

					if (StartUpParams.StoreConfig)
					{
						String lCurConfig = System.IO.Path.GetDirectoryName(configFilename)
												+ @"\" + System.IO.Path.GetFileNameWithoutExtension(configFilename) + "_stored" + ".xml";
						m_gWorkingConfigData.Save(lCurConfig);
					}

					// check if the LogTsId stays the same, otherwise, user has to restart, e.g. MPE MAC address
					m_gLogTsIdMapper.CompareLogTsIdPortMapping(m_gWorkingConfigData.GetLogTsIdIoPortMappings(),
						ref LogTsId_Unchanged);
				}
				catch (Exception configErrorOfFile)
				{
					configError = configErrorOfFile;
					if (m_gLogging != null)
						m_gLogging.EventLog("Configuration file  error\n\t" + configError.Message.ToString());

					if (null != m_gLogging && m_gLogging.IsInLevel(5))
						m_gLogging.DebugLog(5, "Configuration file error error\n" + configError.Message.ToString() + "\n" + configError.StackTrace.ToString());

					configStream.Close();
					if (fromUi)
					{
						System.Windows.Forms.MessageBox.Show("Configuration file error\n" + configError.Message.ToString(),
							"Configuration file error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
					}
					return;
				}

				// Save last used config filename
				Module1.WriteAppConfigValue("ConfigFileName", configFilename);
				StartUpParams.ConfigFilename = null;

				m_CurConfigFileLastWriteTime = lastConfigWrite;
				m_CurConfigFilename = configFilename;
				configStream.Close();

				// A changed port mapping cannot be applied to the running system.
				if (!LogTsId_Unchanged)
				{
					if (fromUi)
					{
						System.Windows.Forms.MessageBox.Show("Application needs to restart\n",
							"New I/O Port Configuration", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);

						// Stopping first clears m_RemuxMain, so the FormClosing raised by Restart
						// asks no question and its second StopRemux only sets Stopping and
						// disables the timer.
						StopRemux();
						System.Windows.Forms.Application.Restart();
						System.Threading.Thread.Sleep(2000);
						GC.KeepAlive(this);
					}
					else
					{
						// The parsed data stays in m_gWorkingConfigData unapplied, and the updated
						// write time stops the detector from retrying it.
						if (m_gLogging != null)
							m_gLogging.EventLog("New I/O Port Configuration detected; \n" + "\t the new configuration has to be selected from the UI");
						GC.KeepAlive(this);
					}

				}
				else
				{
					m_RemuxMain.SetNewConfig(m_gWorkingConfigData);
					GC.KeepAlive(this);
				}
			}
		}

		/// <summary>
		/// Teardown runs in order: remote control, API channel, handlers and system. An exception
		/// skips the remaining steps, goes to Trace, and the fields are cleared anyway.
		/// </summary>
		public void StopRemux()
		{
			if (m_RoMuxApp != null)
			{
				m_RoMuxApp.SetState(MuxState.Stopping);
			}

			// Stops polling before the objects the tick uses are disposed.
			pollTimer.Enabled = false;
			try
			{
				// Stop remote control
				if (m_RemuxRmc != null)
				{
					m_RemuxRmc.StopRemoteControl();
					m_RemuxRmc.Dispose();
				}

				// Stop remux api
				if (m_RemuxApiPortNr != -1)
				{
					if (m_MyRemuxApiChan != null)
					{
						ChannelServices.UnregisterChannel(m_MyRemuxApiChan);
						if (m_MyRemuxApiChan as IDisposable != null) (m_MyRemuxApiChan as IDisposable).Dispose();
					}
				}

				// Stop handlers
				if (m_RemuxMain != null)
				{
					m_RemuxMain.StopHandlers();
					m_RemuxMain.StopSystem();
					m_RemuxMain.Dispose();
				}
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine(e.Message.ToString());
			}
			// Clearing these makes later handlers skip their work and lets FormClosing close
			// without asking.
			m_RemuxRmc = null;
			m_MyRemuxApiChan = null;
			m_RemuxMain = null;
		}

		////
		// Handlers of remux setup events
		//

		public void RemuxSettingsChanged(object sender, SetupBar.RemuxSettingsEventArgs e)
		{
			// Applies the show-messages choice and the log level; only ShowMessages is saved, and
			// not when SetLogLevel throws.
			if (null != m_WindowMgr)
				m_WindowMgr.EnableMessages(this, e.ShowMessages);
			m_CurShowMessages = e.ShowMessages;

			//If we want to save the debug log change the current debug log to the new one
			if (null != m_gLogHandler)
				m_gLogHandler.EnableDebugLog(e.LogLevel > 0);
			m_CurDebugLogLevel = e.LogLevel;

			//Send to RemuxMain the new logging level and the EnableMessages to Logging class 
			try { m_RemuxMain.SetLogLevel(e.LogLevel); }
			catch (Exception errSetting)
			{
				// Logging Exception
				if (m_gLogHandler != null)
				{
					if (null != m_gLogging && m_gLogging.IsInLevel(5))
						m_gLogging.DebugLog(5, errSetting.Message.ToString() + "\n" + errSetting.StackTrace.ToString());
					// Show log messages
					m_gLogHandler.ShowMessages();
				} // if( m_gLogHandler != null) 
				throw new RemuxException("Set LogLevel failed \n" + errSetting.Message.ToString());
			}

			// savings show messages settings
			Module1.WriteAppConfigValue("ShowMessages", e.ShowMessages.ToString());

			GC.KeepAlive(this);
		}

		public void RemuxConfigFileChanged(object sender, SetupBar.RemuxConfigFileOpenEventArgs e)
		{
			SetNewConfigFile(e.Filename, true);
			// Read after the load, so a refused new file leaves the header on the previous name.
			String lConfigName = Path.GetFileNameWithoutExtension(m_CurConfigFilename);
			SetRemuxMainFormHeader(lConfigName);
		}

		// show the about form
		static public void ShowAboutInfo(Object sender, EventArgs e)
		{

			int major = 0, minor = 0, revision = 0, build = 0;
			String copyright, trademarks;
			copyright = null;
			trademarks = null;
			// Version parts 3, 1, 0 and build 42 give "Version: 3.1.0 Build: 42".
			RemuxMain.GetAppInfo(ref copyright, ref trademarks, ref major, ref minor, ref revision, ref build);
			RemuxAbout aboutbox = new RemuxAbout();
			aboutbox.SetAboutInfo(copyright,
				trademarks,
				"Version: " + major + "." +
								minor + "." +
								revision + " Build: " +
								build,
				"2006 - 2024");
			aboutbox.ShowDialog();
		}

		//
		// Handlers for setup options
		//
		private void OnRmcSettingsChanged(object sender, SetupBar.RmcSettingsEventArgs e)
		{
			// Store parameters
			m_RmcIpPortNr = e.PortNr;

			// Stop running remote control
			if (m_RemuxRmc != null)
				m_RemuxRmc.StopRemoteControl();

			// Enable remote control if requested
			if (e.Enabled)
			{
				// If remux handlers are already running, enable remote control now
				// else enable it when starting the handlers
				if (m_RemuxRmc != null && m_RemuxMain != null &&
					 m_RemuxMain.HandlersRunning)
				{
					// The handlers already run, so remote control starts at once.
					m_RmcEnableReq = false;
					m_RmcEnabled = true;
					m_RemuxRmc.StartRemoteControl(m_RmcIpPortNr);
				}
				else
				{
					// The next tick that finds the handlers running starts it.
					m_RmcEnableReq = true;
					m_RmcEnabled = false;
				}
				// savings remote control port settings
				Module1.WriteAppConfigValue("RmcIpPort", m_RmcIpPortNr.ToString());
			} // if (e.Enable)
			else
			{
				m_RmcEnableReq = false;
				m_RmcEnabled = false;
				// savings remote control port settings
				Module1.WriteAppConfigValue("RmcIpPort", (-1).ToString());
			} // else

			GC.KeepAlive(this);
		}

		private void OnRemuxApiSettingsChanged(object sender, SetupBar.RmcSettingsEventArgs e)
		{
			int portNr = e.PortNr;
			// A disabled API is handled as port -1.
			if (!e.Enabled) portNr = -1;

			// Without a license nothing changes and nothing is saved.
			if (!Filter.CheckMuxApiLicense())
			{
				GC.KeepAlive(this);
				return;
			}

			int aktPortNr = m_RemuxApiPortNr;

			// Unregister existing channel and register new channel object if needed
			if (m_RemuxApiPortNr != -1 && portNr != aktPortNr)
			{
				if (m_MyRemuxApiChan != null)
				{
					ChannelServices.UnregisterChannel(m_MyRemuxApiChan);
				}
			}

			// Opens a channel for a new, enabled port; from -1 to 7000 only this step runs, and
			// the same port skips both.
			if (m_RemuxApiPortNr != portNr && portNr != -1)
			{
				Hashtable prop = new Hashtable();
				prop["port"] = portNr;
				BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
				serverProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
				BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
				m_MyRemuxApiChan = new TcpChannel(prop, clientProvider, serverProvider);
				ChannelServices.RegisterChannel(m_MyRemuxApiChan, false);
			}

			// Saved even when the port did not change.
			m_RemuxApiPortNr = portNr;
			Module1.WriteAppConfigValue("RemuxApiPort", m_RemuxApiPortNr.ToString());

			GC.KeepAlive(this);
		}

		private void OnCharCodeTableChanged(object sender, SetupBar.NewCharCodeTableEventArgs e)
		{
			// Accepted only while the handlers run; otherwise nothing is applied or saved.
			if (m_RemuxMain != null && m_RemuxMain.HandlersRunning)
			{
				e.Accepted = true;
				m_RemuxMain.SetCharCodeTable(e.NewCharCodeTable);
				String charTableName = ((DvbCharTable)e.NewCharCodeTable).ToString();
				// Saved as the enum name, which InitializeRemuxControl parses back at startup.
				Module1.WriteAppConfigValue("CharCodeTable", charTableName);
			}
			GC.KeepAlive(this);
		}

		private void RemuxMainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Asks only while the remux exists; the default button is No, and No cancels closing.
			if (m_RemuxMain != null)
			{
				if (MessageBox.Show("Are you sure you want to stop the MuxXpert?", "Confirm Stop",
								 MessageBoxButtons.YesNo, MessageBoxIcon.Question,
								 MessageBoxDefaultButton.Button2) != DialogResult.Yes)
				{
					e.Cancel = true;
					GC.KeepAlive(this);
				}
				else StopRemux();
			}
			else StopRemux();
		}
	} // class RemuxMainForm
} // namespace MuxXpert
