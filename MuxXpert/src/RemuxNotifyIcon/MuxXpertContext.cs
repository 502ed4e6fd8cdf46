/*
 * Runs the application as a tray icon instead of a main window. The constructor builds the icon,
 * the menu and a 10 ms poll timer. InitializeRemux then checks licenses, reads settings, prepares
 * the log display and the remoting objects, may open a TCP remoting channel for the API, and
 * starts the mux with the startup config file. From then on PollTimer_Tick drives everything: it
 * polls the handlers, restarts the mux after a config change, reports the mux state to the
 * remoting app object and carries out a requested shutdown. StopSwMux and StartSwMux are the only
 * places that assign m_RemuxMain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using NotifyIconMenu = RemuxControls.NotifyIconMenu;

using GarleRio.Mux.MuxAppItf;
using GarleRio.RemuxCommon;

namespace RemuxNotifyIcon
{
    public class MuxXpertContext : ApplicationContext, RmxRemotingMuxApp.IRoCbMuxApp
    {
        /// <summary>
        /// Disabled during each tick and by StopSwMux; re-enabled at the end of a tick and after
        /// StartSwMux.
        /// </summary>
        private System.Windows.Forms.Timer pollTimer;
        private System.ComponentModel.Container components;
        private NotifyIcon muxXpertNotifyIcon;
        private NotifyIconMenu menu;

        protected const int cDefaultDebugLogLevel = 5;
        /// <summary>
        /// Serialises the config file swaps in SetNewConfigFile.
        /// </summary>
        private readonly Object m_Lock = new Object();
        private CLogTsIdMapper m_gLogTsIdMapper = null;
        /// <summary>
        /// Set by MaiShutdown or by a failed license check; acted on by the next poll tick.
        /// </summary>
        private bool m_ShutdownRequest = false;
        private MuxXpert.RemuxMain m_RemuxMain = null;
        /// <summary>
        /// -1 means the API port is disabled.
        /// </summary>
        private int m_RemuxApiPortNr;
        private TcpChannel m_MyRemuxApiChan = null;
        private int m_CurDebugLogLevel;
        private bool m_CurShowMessages;
        private RemuxControls.LogDisplay m_gLogDisplay;
        private Logger.CLogging m_gLogging;
        private CLogHandler m_gLogHandler;
        private RemuxControls.LoggingForm m_LoggingForm;
        private MuxXpert.RemuxAbout m_AboutForm;
        private RmxRemotingTsInfo.RoTsInfo m_TsInfo;
        private RmxRemotingMuxConfig.RoMuxConfigs m_RoRmxConfigs;
        private RmxRemotingMuxApp.RoMuxApp m_RoMuxApp;
        private RmxRemotingTsFilePlayer.RoTsFilePlayer m_RoTsFilePlayer;

        public MuxXpertContext()
        {
            // If either init step throws, Dispose(true) releases the components before the
            // exception leaves the constructor.
            System.Boolean initSucceeded = false;
            try
            {
                InitializeContext();
                InitializeRemux();
                initSucceeded = true;
            }
            finally
            {
                if (!initSucceeded)
                    Dispose(true);
            }
        }

        private void InitializeContext()
        {
            this.components = new System.ComponentModel.Container();
            this.pollTimer = new System.Windows.Forms.Timer(this.components);
            this.muxXpertNotifyIcon = new NotifyIcon(this.components);

            this.pollTimer.Interval = 10;
            this.pollTimer.Tick += new System.EventHandler(this.PollTimer_Tick);

            this.menu = new NotifyIconMenu(this.components);
            this.muxXpertNotifyIcon.ContextMenuStrip = this.menu.NotifyIconMenuStrip;
            this.muxXpertNotifyIcon.DoubleClick += new System.EventHandler(this.muxXpertNotifyIcon_DoubleClick);

            // The tray icon image is loaded from the main form's resources.
            System.ComponentModel.ComponentResourceManager Resources =
              new System.ComponentModel.ComponentResourceManager(typeof(MuxXpert.RemuxMainForm));
            this.muxXpertNotifyIcon.Icon =
                 ((System.Drawing.Icon)(Resources.GetObject("$this.Icon")));


            this.muxXpertNotifyIcon.Text = "MuxXpert";
            this.muxXpertNotifyIcon.Visible = true;

            // Keep this alive.
            GC.KeepAlive(this);
        }

        private void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
            
            // Keep this alive.
            GC.KeepAlive(this);
        }


        private void InitializeRemux()
        {
            String configfile = null;
            bool checkMuxApiLicense;

            m_ShutdownRequest = false;
            m_CurDebugLogLevel = 0;
            // The app config registry is initialised before any setting is read or written.
            Module1.InitAppConfigRegistry();
            Module1.GetShowMessages(ref m_CurShowMessages);
            // The debug level always starts at 0; only the show-messages setting is read back from
            // the saved settings.
            menu.SetLogSetting(m_CurShowMessages, m_CurDebugLogLevel);

            m_gLogDisplay = new RemuxControls.LogDisplay();
            m_LoggingForm = null;
            // The log display exists from the start but stays hidden until messages are to be
            // shown.
            m_gLogDisplay.Hide();                                       // Hide log display
            m_gLogHandler = new CLogHandler(m_gLogDisplay);
            m_gLogHandler.EnableDebugLog(m_CurDebugLogLevel > 0);
            m_gLogging = new Logger.CLogging(m_gLogHandler.SendEventLog, m_gLogHandler.SendDebugLog, m_CurDebugLogLevel);

            this.menu.RemuxConfigFileOpened += new RemuxControls.NotifyIconMenu.RemuxConfigFileOpenEventHandler(RemuxConfigFileChanged);
            this.menu.RemuxConfigClosed += new RemuxControls.NotifyIconMenu.RemuxConfigClosedEventHandler(RemuxConfigClosed);
            this.menu.RemuxSettingsChanged += new RemuxControls.NotifyIconMenu.RemuxSettingsEventHandler(RemuxSettingsChanged);

            m_AboutForm = null;
            this.menu.ShowAboutInfo += new RemuxControls.NotifyIconMenu.ShowInfoEventHandler(ShowAboutInfo);

            this.menu.OnRemuxApiSettingsChanged += new RemuxControls.NotifyIconMenu.RmcSettingsEventHandler(OnRemuxApiSettingsChanged);
            this.menu.OnExit += new RemuxControls.NotifyIconMenu.ExitEventHandler(OnExit);

            // Create new LogTsId mapper
            m_gLogTsIdMapper = new CLogTsIdMapper();
            
            // Initialize MuxXpert remote interface
            RemuxConfigData.CRemuxConfigData.CreateNewRemuxConfigData(null, null, 0);
         
            // A file name from the startup parameters takes precedence over the saved
            // ConfigFileName.
            configfile = MuxXpert.StartUpParams.ConfigFilename;
            if (configfile == null)
                Module1.ReadAppConfigValue("ConfigFileName", ref configfile);

            // The API license enables the API menu settings, and either the API license or the GUI
            // license lets the mux run.
            checkMuxApiLicense = Module1.CheckMuxApiLicense();
            menu.EnableRemuxApiSettings(checkMuxApiLicense);
            if (!checkMuxApiLicense && !Module1.CheckMuxGuiLicense())
            {
                // User has no license to run MuxXpert
                MessageBox.Show("No valid MuxXpert license installed."
                              , "Error"
                              , MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_ShutdownRequest = true;                               // the poll timer ends the tray mode once it runs
                // With m_RemuxMain still null, the first tick only sees the shutdown request,
                // stops and exits the thread.
                pollTimer.Enabled = true;
                return;
            }
        
            if (m_CurShowMessages)
            {
                m_LoggingForm = CreateLoggingForm();
                m_LoggingForm.Show();
                m_gLogDisplay.Show();
            }

            if (MuxXpert.StartUpParams.RmxApiEnable)
            {
                // A port given in the startup parameters overrides the saved one and is saved in
                // its place.
                m_RemuxApiPortNr = MuxXpert.StartUpParams.RmxApiTcpPortNr;
                Module1.WriteAppConfigValue("RemuxApiPort", m_RemuxApiPortNr.ToString());
            }
            else
                Module1.GetRemuxApiPort(ref m_RemuxApiPortNr);

            int apiPort = m_RemuxApiPortNr;
            // The menu shows the port as enabled only when it is set and the API license is
            // present; otherwise it shows the API as disabled with the fixed port number here.
            if (apiPort != -1 && checkMuxApiLicense)
            {
              menu.SetRemuxApiSettings(true, apiPort);
            }
            else
            {
              menu.SetRemuxApiSettings(false, 5679);
            }

            // The remoting singletons are fetched, and the app object gets this context as its
            // callback target, so remote Mai* calls land in the methods below; the state starts as
            // Stopped.
            m_TsInfo = RmxRemotingTsInfo.RoTsInfo.GetRoTsInfo();
            m_RoRmxConfigs = RmxRemotingMuxConfig.RoMuxConfigs.GetRoMuxConfigs();
            RmxRemotingMuxConfig.RoMuxConfigs.ApiMode = true;
            m_RoTsFilePlayer = RmxRemotingTsFilePlayer.RoTsFilePlayer.GetRoTsFilePlayer();
            m_RoMuxApp = RmxRemotingMuxApp.RoMuxApp.GetRoMuxApp();
            m_RoMuxApp.SetMuxApp(this);
            m_RoMuxApp.SetState(MuxState.Stopped);
            m_RoMuxApp.RegisterService();

            m_MyRemuxApiChan = null;
            // The same condition as the menu setting, so the channel exists exactly when the menu
            // shows the API as enabled.
            if(m_RemuxApiPortNr != -1 && checkMuxApiLicense)
            {   // Register API channel
                IDictionary channelProperties;
                BinaryServerFormatterSinkProvider serverProvider;
                TcpChannel myRemuxApiTcpChan;
                channelProperties = new System.Collections.Hashtable();
                channelProperties["port"] = m_RemuxApiPortNr;
                serverProvider = new BinaryServerFormatterSinkProvider();
                // The Full filter level lets the binary formatter deserialize every type sent over
                // this channel, not only the low-level set.
                serverProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                myRemuxApiTcpChan = new TcpChannel(channelProperties, clientProvider, serverProvider);
                m_MyRemuxApiChan = myRemuxApiTcpChan;
                // Registered without built-in channel security.
                ChannelServices.RegisterChannel(myRemuxApiTcpChan, false); 
            }

            // Create MuxXpert instance
            SetNewConfigFile(configfile);

            // Read MuxConfigName
            String muxConfigName;

            // The tray text shows only the file name without directory or extension.
            muxConfigName = Path.GetFileNameWithoutExtension(configfile);

            SetMuxXpertNotifyIconText(muxConfigName);
        }

        private void SetMuxXpertNotifyIconText(string configName)
        {
            // An empty name means no configuration is loaded; a file named demo.xml yields tooltip
            // text ending in "  --  demo".
            if (configName == "")
                muxXpertNotifyIcon.Text = "MuxXpert" + "  --  " + "(No configuration file loaded)";
            else
                muxXpertNotifyIcon.Text = "MuxXpert" + "  --  " + configName;

            // Keep this alive.
            GC.KeepAlive(this);
        }

        private void PollTimer_Tick(object sender, EventArgs e)
        {
            Module1.LcCheck1();

            bool config_changed = false;
            // The timer is disabled while the tick runs, so long polls or restarts do not
            // re-enter; it is re-enabled at the end of the tick, or earlier by StartSwMux.
            pollTimer.Enabled = false;
            try
            {
                // The local copy keeps the instance used by this call, even if m_RemuxMain is
                // reassigned.
                MuxXpert.RemuxMain RemuxMain = m_RemuxMain;
                if (RemuxMain != null)
                    config_changed = RemuxMain.PollHandlers();
            }
            catch (Exception exc)
            {
                if (m_gLogHandler != null)
                {
                    if (m_gLogging != null && m_gLogging.IsInLevel(5))
                        m_gLogging.DebugLog(5, exc.Message.ToString() + "\n" + exc.StackTrace.ToString());
                    m_gLogHandler.ShowMessages();
                }
                // A poll failure stops the mux but keeps the API channel and reports Error;
                // config_changed stays false, so no restart follows.
                StopSwMux(false);
                if(m_RoMuxApp != null)    
                    m_RoMuxApp.SetState(MuxState.Error);
            }

            m_gLogHandler.ShowMessages();
            if (config_changed == true)
            {   // Recreate mux
              // The mux is rebuilt from scratch: StartSwMux(null) passes no config data, and if
              // the restart fails the mux is started again with an empty configuration and the
              // state becomes Error.
              try
              {
                StopSwMux(false);
                if (m_RoMuxApp != null)    
                  m_RoMuxApp.SetState(MuxState.Stopped);
                StartSwMux(null);
              }
              catch (Exception exc)
              {
                if (m_gLogging != null)
                {
                  m_gLogging.EventLog("Configuration restart error\n\t" + exc.Message.ToString());
                  if (m_gLogging.IsInLevel(5))
                    m_gLogging.DebugLog(5, "Configuration restart error\n" + exc.Message.ToString() + "\n" + exc.StackTrace.ToString());
                  m_gLogHandler.ShowMessages();
                }
                StopSwMux(false);
                StartSwMux(RemuxConfigData.CRemuxConfigData.CreateNewRemuxConfigData(null, null, 0));
                if (m_RoMuxApp != null)    
                    m_RoMuxApp.SetState(MuxState.Error);
              }
            }
            // The state is only reported while a non-empty configuration runs. Status 0 means
            // Running, the three listed statuses mean Error, and any other status leaves the last
            // state as it was.
            if (m_RemuxMain != null && m_RoMuxApp != null && !m_RemuxMain.RunningEmptyConfig())
            {
              ISwe00.AvailabilityStatus status = m_RemuxMain.GetCurrentStatus();
              if (status == 0)
              {
                m_RoMuxApp.SetState(MuxState.Running);
              }
              else if (status == ISwe00.AvailabilityStatus.AS_OUTPUT_CLOCK_ERROR
                  || status == ISwe00.AvailabilityStatus.AS_DATA_BUFFER_UNDERFLOW
                  || status == ISwe00.AvailabilityStatus.AS_UNSUPPORTED_OUTPUT_FORMAT)
              {
                m_RoMuxApp.SetState(MuxState.Error);
              }
            }
            if (m_ShutdownRequest)
            { // MaiShutdown() was called
                if (m_RoMuxApp != null)    
                    m_RoMuxApp.SetState(MuxState.Stopping);
                // The channel is closed here; ExitThread then calls ExitThreadCore, which reports
                // Stopping and stops again, but by then m_RemuxMain is null and there is nothing
                // left to stop.
                StopSwMux(true);
                this.ExitThread();
            }
            pollTimer.Enabled = true;
            // Keep this alive.
            GC.KeepAlive(this);
        }

        private void showContextMenuItem_Click(object sender, EventArgs e)
        {
            ShowForms();
        }

        void OnExit(object sender, EventArgs e)
        {
          try
          {
            // If stopping fails, the wrapped exception propagates and the context does not exit.
            if (m_RoMuxApp != null)
                m_RoMuxApp.SetState(MuxState.Stopping);
            StopSwMux(true);
          }
          catch (Exception exc)
          {
            throw new RemuxException("Stop failed \n" + exc.Message.ToString());
          }
          ExitThread();
        }

        private void muxXpertNotifyIcon_DoubleClick(object sender, EventArgs e)
        {
            ShowForms();
        }

        /// <summary>
        /// Only forms that are already open are shown and brought to the front.
        /// </summary>
        private void ShowForms()
        {
            if (m_AboutForm != null)
            {
                m_AboutForm.Show();
                m_AboutForm.Activate();
            }
            if (m_LoggingForm != null)
            {
                m_LoggingForm.Show();
                m_LoggingForm.Activate();
            }

            // Keep this alive.
            GC.KeepAlive(this);
        }

        void CloseForms()
        {
            if (m_AboutForm != null)
            {
                m_AboutForm.Close();
                m_AboutForm = null;
            }
            if (m_LoggingForm != null)
            {
                m_LoggingForm.Close();
                m_LoggingForm = null;
            }
        }

        /// <summary>
        /// Every path that exits the context closes the forms, stops the mux and closes the API
        /// channel.
        /// </summary>
        protected override void ExitThreadCore()
        {
            CloseForms();
            if (m_RoMuxApp != null)
                m_RoMuxApp.SetState(MuxState.Stopping);
            StopSwMux(true);
            base.ExitThreadCore();
        }

        public void RemuxSettingsChanged(object sender, RemuxControls.NotifyIconMenu.RemuxSettingsEventArgs e)
        {
            // Turning messages on reuses an open log form or creates one; turning them off hides
            // the display and disposes the form.
            if (e.ShowMessages == true)
            {
                if (m_LoggingForm == null)
                {
                    m_LoggingForm = CreateLoggingForm();
                }
                m_LoggingForm.Show();
                m_gLogDisplay.Show();
                m_LoggingForm.Activate();
            }
            else
            {
                m_gLogDisplay.Hide();
                if (m_LoggingForm != null)
                {
                    m_LoggingForm.Dispose();
                }
                m_LoggingForm = null;
            }
            m_CurShowMessages = e.ShowMessages;

            // Debug output is enabled for any level above 0 and the level is passed on to a
            // running mux.
            if (m_gLogHandler != null)
                m_gLogHandler.EnableDebugLog(e.LogLevel > 0);
            m_CurDebugLogLevel = e.LogLevel;
            try
            {
                MuxXpert.RemuxMain RemuxMain = m_RemuxMain;
                if (RemuxMain != null)
                    RemuxMain.SetLogLevel(e.LogLevel);
            }
            catch (Exception exc)
            {
                if (m_gLogHandler != null)
                {
                    if (m_gLogging != null && m_gLogging.IsInLevel(5))
                        m_gLogging.DebugLog(5, exc.Message.ToString() + "\n" + exc.StackTrace.ToString());
                    m_gLogHandler.ShowMessages();
                }
                // If the mux rejects the log level, the exception propagates before the
                // show-messages setting is saved.
                throw new RemuxException("Set LogLevel failed \n" + exc.Message.ToString());
            }
            // Only the show-messages choice is saved; the debug level starts at 0 on every launch.
            Module1.WriteAppConfigValue("ShowMessages", e.ShowMessages.ToString());
            // Keep this alive.
            GC.KeepAlive(this);
        }

        private RemuxControls.LoggingForm CreateLoggingForm()
        {
            RemuxControls.LoggingForm loggingForm = new RemuxControls.LoggingForm();
            loggingForm.InitLoggingForm(m_gLogDisplay);
            loggingForm.Closed += new EventHandler(LoggingForm_Closed);
            // Keep this alive.
            GC.KeepAlive(this);
            return loggingForm;
        }

        void LoggingForm_Closed(object sender, EventArgs e)
        {
            // When the user closes the log form, the menu is brought back in line with messages
            // turned off.
            m_gLogDisplay.Hide();
            m_LoggingForm = null;
            m_CurShowMessages = false;
            menu.SetLogSetting(false, m_CurDebugLogLevel);
            // Keep this alive.
            GC.KeepAlive(this);
        }

        private void RemuxConfigFileChanged(object sender, RemuxControls.NotifyIconMenu.RemuxConfigFileOpenEventArgs e)
        {
            // If the swap fails, the error is shown and the tray text keeps the previous name.
            try
            {
                SetNewConfigFile(e.Filename);
                String openedConfigName;

                openedConfigName = Path.GetFileNameWithoutExtension(e.Filename);
                SetMuxXpertNotifyIconText(openedConfigName);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Configuration file error\n" + exc.Message.ToString(), "Configuration file error",
                              MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            // Keep this alive.
            GC.KeepAlive(this);
        }

        void RemuxConfigClosed(object sender, EventArgs e)
        {
            try
            {
                // An empty file name closes the configuration: no file is opened, an empty
                // configuration is applied and an empty name is saved.
                SetNewConfigFile("");
                SetMuxXpertNotifyIconText("");
            }
            catch (Exception exc)
            {
                MessageBox.Show("Configuration close error\n" + exc.Message.ToString(), "Configuration close error",
                              MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            // Keep this alive.
            GC.KeepAlive(this);
        }

        void SetNewConfigFile(String configFilename)
        {
            lock (m_Lock)
            {
                FileStream configFile = null;
                // Open config file
                try
                {
                    if (configFilename != "")
                        configFile = File.Open(configFilename, FileMode.Open, FileAccess.Read, FileShare.None);
                }
                catch (Exception exc)
                {
                    if (m_gLogging != null)
                    {
                        m_gLogging.EventLog("Configuration file open error\n\t" + exc.Message.ToString());
                        if (m_gLogging.IsInLevel(5))
                            m_gLogging.DebugLog(5, "Configuration file open error\n" + exc.Message.ToString() + "\n" + exc.StackTrace.ToString());
                    }
                    // After an open failure the swap goes on with an empty configuration, and the
                    // requested name is still saved as ConfigFileName.
                    configFile = null;
                    MessageBox.Show("Configuration file open error\n" + exc.Message.ToString(), "Configuration file open error",
                                  MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

                // Init. ConfigData-info
                RemuxConfigData.CRemuxConfigData remuxConfigData = RemuxConfigData.CRemuxConfigData.CreateNewRemuxConfigData(null, null, 0);
                // Fill remuxConfigData with settings from ConfigFile
                try
                {
                    if (configFile != null)
                    {
                        remuxConfigData.Init(configFile);
                        configFile.Close();
                    }
                    Module1.WriteAppConfigValue("ConfigFileName", configFilename);
                    // The startup override is cleared, so later lookups use the saved name.
                    MuxXpert.StartUpParams.ConfigFilename = null;
                    // The logical TS ID port mapping is updated before the mux is started or
                    // reconfigured with the new data.
                    m_gLogTsIdMapper.SetLogTsIdPortMapping(remuxConfigData.GetLogTsIdIoPortMappings());
                    MuxXpert.RemuxMain RemuxMain = m_RemuxMain;
                    // If no mux is running, a new one is started; otherwise the running mux takes
                    // the new configuration in place.
                    if (RemuxMain == null)
                        StartSwMux(remuxConfigData);
                    else
                        RemuxMain.SetNewConfig(remuxConfigData);
                }
                catch (Exception exc)
                {
                    if (configFile != null)
                        configFile.Close();
                    // As a fallback the mux is restarted with an empty configuration, the API
                    // channel stays open and the state becomes Error.
                    StopSwMux(false);
                    StartSwMux(RemuxConfigData.CRemuxConfigData.CreateNewRemuxConfigData(null, null, 0));  // start with empty config
                    if (m_RoMuxApp != null)    
                        m_RoMuxApp.SetState(MuxState.Error);
                    if (m_gLogging != null)
                    {
                        m_gLogging.EventLog("Configuration file error\n\t" + exc.Message.ToString());
                        if (m_gLogging.IsInLevel(5))
                            m_gLogging.DebugLog(5, "Configuration file error\n" + exc.Message.ToString() + "\n" + exc.StackTrace.ToString());
                    }
                    MessageBox.Show("Configuration file error\n" + exc.Message.ToString(), "Configuration file error",
                                  MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                // Keep this alive.
                GC.KeepAlive(this);
            }
        }

        /// <summary>
        /// The channel is only closed when closeChannel is true, on exit paths; restarts keep the
        /// API channel registered. Stopping disables the timer, and only StartSwMux enables it
        /// again.
        /// </summary>
        private void StopSwMux(bool closeChannel)
        {
            // Stop Softwaremux
            pollTimer.Enabled = false;

            if (m_RemuxApiPortNr != -1) 
            {
              TcpChannel myRemuxApiTcpChan = m_MyRemuxApiChan;
              if (myRemuxApiTcpChan != null)
              {
                if (closeChannel)
                {
                    ChannelServices.UnregisterChannel(myRemuxApiTcpChan);
                    IDisposable disposable = m_MyRemuxApiChan as IDisposable;
                    if (disposable != null) disposable.Dispose();
                    m_MyRemuxApiChan = null;
                }
              }
            }
            
            MuxXpert.RemuxMain RemuxMain = m_RemuxMain;
            if (RemuxMain != null)
            {
                // Stop MuxXpert and free memory
                RemuxMain.StopHandlers();
                m_RemuxMain.StopSystem();
                if (m_RemuxMain != null)
                    m_RemuxMain.Dispose();
                m_RemuxMain = null;
            }
        }

        private void StartSwMux(RemuxConfigData.CRemuxConfigData configData)
        {
            MuxXpert.HiddenForm hiddenForm = new MuxXpert.HiddenForm();
            // A new hidden form is created for each mux instance; configData may be null, as in
            // the restart after a config change.
            MuxXpert.RemuxMain RemuxMain = new MuxXpert.RemuxMain(
                                             m_gLogHandler.SendEventLog,m_gLogHandler.SendDebugLog, m_CurDebugLogLevel,
                                             configData,
                                             hiddenForm,
                                             null,
                                             null,
                                             null,
                                             null,
                                             RemuxControls.DvbCharTable.char_table_default);
            // Stored before creation and startup, so a later StopSwMux can tear the instance down
            // even if either step throws.
            m_RemuxMain = RemuxMain;

            // Create and initialize Softwaremux handlers
            RemuxMain.CreateHandlers();

            m_RemuxMain.CreateInitAndStartSystem();
            // The timer is only enabled once the system has started without an exception.
            pollTimer.Enabled = true;
            // Keep this alive.
            GC.KeepAlive(this);
        }

        void ShowAboutInfo(object sender, EventArgs e)
        {
            // Only one about box exists; an open one is shown again instead of creating a second.
            if (m_AboutForm != null)
            {
                m_AboutForm.Show();
                // Keep this alive.
                GC.KeepAlive(this);
            }
            else
            {
                int Major = 0;
                int Minor = 0;
                int Build = 0;
                int Type = 0;

                String FileVersion;
                String BoardStr;

                FileVersion = null;
                BoardStr = null;

                MuxXpert.RemuxMain.GetAppInfo(ref FileVersion, ref BoardStr, ref Major, ref Minor, ref Build, ref Type);

                m_AboutForm = new MuxXpert.RemuxAbout();
                m_AboutForm.Closed += new EventHandler(AboutForm_Closed);
                // With Major 3, Minor 1, Build 7 and Type 2 the version line reads "Version: 3.1.7
                // Build: 2".
                m_AboutForm.SetAboutInfo(FileVersion,
                           BoardStr,
                           "Version: " + Major + "." + Minor + "." +
                                         Build+ " Build: " +
                                         Type,
                           "2006 - 2024");
                m_AboutForm.Show();
                // Keep this alive.
                GC.KeepAlive(this);
            }
        }

        void AboutForm_Closed(object sender, EventArgs e)
        {
            // Cleared so the next request creates a fresh about box.
            m_AboutForm = null;
        }

        void OnRemuxApiSettingsChanged(object sender, RemuxControls.NotifyIconMenu.RmcSettingsEventArgs e)
        {
            int newApiPort = e.PortNr;
            if (e.Enabled)
                newApiPort = e.PortNr;
            else
                newApiPort = -1;

            // Without the API license nothing changes and nothing is saved.
            if (!Module1.CheckMuxApiLicense())
            {   // No API license -> ignore API settings
              // Keep this alive.
              GC.KeepAlive(this);
              return;
            }

            // Close current port (if changed)
            TcpChannel myRemuxApiTcpChan;
            int currentApiPort = m_RemuxApiPortNr;
            // Moving from port 5000 to 6000 unregisters the old channel and registers a new one on
            // 6000; moving from -1 to 6000 only registers; moving from 5000 to -1 only
            // unregisters.
            if ((currentApiPort != -1) && (newApiPort != currentApiPort))
            {
                myRemuxApiTcpChan = m_MyRemuxApiChan;
                // New portnummer is set -> close current channel
                if (myRemuxApiTcpChan != null)
                    ChannelServices.UnregisterChannel(myRemuxApiTcpChan);         // Close channel
            }

            // Create subscriber channel
            if ((m_RemuxApiPortNr != newApiPort)        // Port number has changed
              && (newApiPort != -1))                    // and API port is enabled
            {
                IDictionary channelProperties;
                BinaryServerFormatterSinkProvider serverProvider;
                TcpChannel newMyRemuxApiTcpChan;
                // New Port number
                channelProperties = new System.Collections.Hashtable();
                channelProperties["port"] = newApiPort;
                serverProvider = new BinaryServerFormatterSinkProvider();
                serverProvider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                newMyRemuxApiTcpChan = new TcpChannel(channelProperties, clientProvider, serverProvider);
                m_MyRemuxApiChan = newMyRemuxApiTcpChan;
                ChannelServices.RegisterChannel(newMyRemuxApiTcpChan, false);  // Create new channel
            }

            // The port is saved even when it did not change.
            m_RemuxApiPortNr = newApiPort;
            Module1.WriteAppConfigValue("RemuxApiPort", newApiPort.ToString());
            // Keep this alive.
            GC.KeepAlive(this);
        }

        public virtual String MaiGetStartupConfig()
        {
            string configfile = null;
            // Uses the same precedence as at startup: a startup override first, then the saved
            // name.
            configfile = MuxXpert.StartUpParams.ConfigFilename;
            if (configfile == null)
                Module1.ReadAppConfigValue("ConfigFileName", ref configfile);
            // Keep this alive.
            GC.KeepAlive(this);
            return configfile;
        }

        public virtual void MaiSetStartupConfig(String filename)
        {
            Module1.WriteAppConfigValue("ConfigFileName", filename);
            // The override is cleared, so the next lookup and the next launch use the saved name.
            MuxXpert.StartUpParams.ConfigFilename = null;
            // Keep this alive.
            GC.KeepAlive(this);
        }

        public virtual bool MaiShutdown()
        {
            // Only the flag is set; the actual stop and exit happen in the next poll tick on the
            // UI thread.
            m_ShutdownRequest = true;
            return true;
        }

        #region IDisposable Members
        
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // Disposing releases the tray components; the base Dispose runs in every case, even if
            // that release throws.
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
                base.Dispose(false);
        }
        #endregion
    }
}
