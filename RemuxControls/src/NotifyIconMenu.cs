/*
 * Builds a tray-icon context menu and turns each menu choice into an event that the host
 * subscribes to. The constructor first builds and wires the menu items, then UserInit creates the
 * file-browse helper and the API settings dialog. The menu keeps its own copy of the show-messages
 * flag, the log level and the API enabled/port pair. Each settings event carries the whole current
 * pair, so subscribers need no other state. The menu starts with messages off, log level 0 and the
 * API disabled on port 0, until the host pushes values in through SetLogSetting and
 * SetRemuxApiSettings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RemuxControls
{

    // a special class to create menu to use with NotifyIcon
    public partial class NotifyIconMenu : IDisposable
    {
        #region Events
        public delegate void RemuxConfigFileOpenEventHandler(object sender, RemuxConfigFileOpenEventArgs e);
        public delegate void RemuxConfigClosedEventHandler(object sender, EventArgs e);
        public delegate void RemuxSettingsEventHandler(object sender, RemuxSettingsEventArgs e);
        public delegate void ShowInfoEventHandler(object sender, EventArgs e);
        public delegate void RmcSettingsEventHandler(object sender, RmcSettingsEventArgs e);
        public delegate void ExitEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Every raise uses a null-conditional invoke, so a choice with no subscriber is ignored.
        /// </summary>
        public event RemuxConfigFileOpenEventHandler RemuxConfigFileOpened;
        public event RemuxConfigClosedEventHandler RemuxConfigClosed;
        public event RemuxSettingsEventHandler RemuxSettingsChanged;
        public event ShowInfoEventHandler ShowAboutInfo;
        public event RmcSettingsEventHandler OnRemuxApiSettingsChanged;
        public event ExitEventHandler OnExit;
        #endregion

        #region Event arguments
        /// <summary>
        /// OpenRead is always set to true by the load handler; Filename is never empty when raised.
        /// </summary>
        public class RemuxConfigFileOpenEventArgs : EventArgs
        {
            private bool m_bOpenRead    = false;
            private string m_Filename   = "";
            public bool OpenRead { get => m_bOpenRead;  set => m_bOpenRead = value; }
            public string Filename { get => m_Filename;  set => m_Filename = value; }
        }
        /// <summary>
        /// Both values are always sent together, so a change to one still reports the current value
        /// of the other.
        /// </summary>
        public class RemuxSettingsEventArgs : EventArgs
        {
            private bool m_bShowMessages    = false;
            private int m_iLogLevel         = 0;

            public bool ShowMessages { get => m_bShowMessages; set => m_bShowMessages = value; }
            public int LogLevel { get => m_iLogLevel; set => m_iLogLevel = value; }
        }

        public class RmcSettingsEventArgs : EventArgs
        {
            private bool m_Enabled  = false;
            private int m_PortNr    = 0;

            public bool Enabled { get => m_Enabled; set => m_Enabled = value; }
            public int PortNr { get => m_PortNr; set => m_PortNr = value; }
        }

       #endregion

        #region Private data
        // notifyIconMenu
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadRMCDataFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem closeConfigurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem settingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showMessagesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loggingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem remuxAPIToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;

        private System.Windows.Forms.ToolStripMenuItem offToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level1ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level2ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level3ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level4ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem level5ToolStripMenuItem;
        /// <summary>
        /// Comes from the caller; the context menu strip is created inside this container, so the
        /// strip's disposal goes with the container.
        /// </summary>
        private System.ComponentModel.IContainer components;    // required by designer

        // local data
        private bool m_bShowMessages    = false;
        /// <summary>
        /// 0 matches the Off item and 1 to 5 match the Level items.
        /// </summary>
        private int m_iLogLevel         = 0;
        private CGenFileDialog m_gConfigLoad    = null;

        /// <summary>
        /// A single dialog instance is reused on every opening, so it shows the values it last
        /// held.
        /// </summary>
        private RmcSettings m_MuxApiSetting = null;
        /// <summary>
        /// These two fields hold the last values accepted from the dialog and are the baseline for
        /// deciding whether a change event is raised.
        /// </summary>
        private bool m_MuxApiEnabled       = false;
        private int m_MuxApiPortNr         = 0;
        #endregion

        #region Constructor
        /// <summary>
        /// InitializeComponent must run first because later calls such as SetLogSetting touch the
        /// menu items it creates.
        /// </summary>
        public NotifyIconMenu( 
            System.ComponentModel.Container comps 
            )
        {
            this.InitializeComponent( comps );
            UserInit();
        }
        #endregion

        #region Designer generated code
        /// <summary>
        /// Nests the items under Configuration, Settings and Help and hooks up their handlers. Show
        /// Messages and the log-level items react on MouseDown, while the other items react on
        /// Click.
        /// </summary>
        private void InitializeComponent( System.ComponentModel.Container comps )
        {
            this.components = comps;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( NotifyIconMenu ) );
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadRMCDataFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.closeConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showMessagesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loggingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.offToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level1ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level2ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level3ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level4ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.level5ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.remuxAPIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
                this.configurationToolStripMenuItem,
                this.settingsToolStripMenuItem,
                this.helpToolStripMenuItem,
                this.exitToolStripMenuItem } );
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size( 153, 114 );
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
                this.loadRMCDataFileToolStripMenuItem,
                this.closeConfigurationToolStripMenuItem } );
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Size = new System.Drawing.Size( 152, 22 );
            this.configurationToolStripMenuItem.Text = "Configuration";
            // 
            // loadRMCDataFileToolStripMenuItem
            // 
            this.loadRMCDataFileToolStripMenuItem.Image = ( System.Drawing.Image )resources.GetObject( "loadRMCDataFileToolStripMenuItem.Image" );
            this.loadRMCDataFileToolStripMenuItem.Name = "loadRMCDataFileToolStripMenuItem";
            this.loadRMCDataFileToolStripMenuItem.Size = new System.Drawing.Size( 180, 22 );
            this.loadRMCDataFileToolStripMenuItem.Text = "Load  RMC Data file...";
            this.loadRMCDataFileToolStripMenuItem.Click += new System.EventHandler( this.loadReMuxConfigToolStripMenuItem_Click );
            // 
            // closeConfigurationToolStripMenuItem
            // 
            this.closeConfigurationToolStripMenuItem.Name = "closeConfigurationToolStripMenuItem";
            this.closeConfigurationToolStripMenuItem.Size = new System.Drawing.Size( 180, 22 );
            this.closeConfigurationToolStripMenuItem.Text = "Close Configuration";
            this.closeConfigurationToolStripMenuItem.Click += new System.EventHandler( this.closeConfigurationToolStripMenuItem_Click );
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
                this.showMessagesToolStripMenuItem,
                this.loggingToolStripMenuItem,
                this.remuxAPIToolStripMenuItem } );
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new System.Drawing.Size( 152, 22 );
            this.settingsToolStripMenuItem.Text = "Settings";
            // 
            // showMessagesToolStripMenuItem
            // 
            this.showMessagesToolStripMenuItem.Name = "showMessagesToolStripMenuItem";
            this.showMessagesToolStripMenuItem.Size = new System.Drawing.Size( 152, 22 );
            this.showMessagesToolStripMenuItem.Text = "Show Messages";
            this.showMessagesToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler( this.ShowMessages_MouseDown );
            // 
            // loggingToolStripMenuItem
            // 
            this.loggingToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
                this.offToolStripMenuItem,
                this.level1ToolStripMenuItem,
                this.level2ToolStripMenuItem,
                this.level3ToolStripMenuItem,
                this.level4ToolStripMenuItem,
                this.level5ToolStripMenuItem } );
            this.loggingToolStripMenuItem.Name = "loggingToolStripMenuItem";
            this.loggingToolStripMenuItem.Size = new System.Drawing.Size( 152, 22 );
            this.loggingToolStripMenuItem.Text = "Logging";
            // 
            // offToolStripMenuItem
            // 
            this.offToolStripMenuItem.Name = "offToolStripMenuItem";
            this.offToolStripMenuItem.Size = new System.Drawing.Size( 108, 22 );
            this.offToolStripMenuItem.Text = "Off";
            this.offToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler( this.offToolStripMenuItem_MouseDown );
            // 
            // level1ToolStripMenuItem
            // 
            this.level1ToolStripMenuItem.Name = "level1ToolStripMenuItem";
            this.level1ToolStripMenuItem.Size = new System.Drawing.Size( 108, 22 );
            this.level1ToolStripMenuItem.Text = "Level 1";
            this.level1ToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler( this.level1ToolStripMenuItem_MouseDown );
            // 
            // level2ToolStripMenuItem
            // 
            this.level2ToolStripMenuItem.Name = "level2ToolStripMenuItem";
            this.level2ToolStripMenuItem.Size = new System.Drawing.Size( 108, 22 );
            this.level2ToolStripMenuItem.Text = "Level 2";
            this.level2ToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler( this.level2ToolStripMenuItem_MouseDown );
            // 
            // level3ToolStripMenuItem
            // 
            this.level3ToolStripMenuItem.Name = "level3ToolStripMenuItem";
            this.level3ToolStripMenuItem.Size = new System.Drawing.Size( 108, 22 );
            this.level3ToolStripMenuItem.Text = "Level 3";
            this.level3ToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler( this.level3ToolStripMenuItem_MouseDown );
            // 
            // level4ToolStripMenuItem
            // 
            this.level4ToolStripMenuItem.Name = "level4ToolStripMenuItem";
            this.level4ToolStripMenuItem.Size = new System.Drawing.Size( 108, 22 );
            this.level4ToolStripMenuItem.Text = "Level 4";
            this.level4ToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler( this.level4ToolStripMenuItem_MouseDown );
            // 
            // level5ToolStripMenuItem
            // 
            this.level5ToolStripMenuItem.Name = "level5ToolStripMenuItem";
            this.level5ToolStripMenuItem.Size = new System.Drawing.Size( 108, 22 );
            this.level5ToolStripMenuItem.Text = "Level 5";
            this.level5ToolStripMenuItem.MouseDown += new System.Windows.Forms.MouseEventHandler( this.level5ToolStripMenuItem_MouseDown );
            // 
            // remuxAPIToolStripMenuItem
            // 
            this.remuxAPIToolStripMenuItem.Name = "remuxAPIToolStripMenuItem";
            this.remuxAPIToolStripMenuItem.Size = new System.Drawing.Size( 179, 22 );
            this.remuxAPIToolStripMenuItem.Text = "Mux API...";
            this.remuxAPIToolStripMenuItem.Click += new System.EventHandler( this.remuxAPIToolStripMenuItem_Click );
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
                this.aboutToolStripMenuItem } );
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size( 152, 22 );
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size( 154, 22 );
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler( this.aboutToolStripMenuItem_Click );
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size( 152, 22 );
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler( this.exitToolStripMenuItem_Click );
            this.contextMenuStrip1.ResumeLayout( false );
        }
        #endregion

        #region Class cleanup
        protected virtual void Dispose( bool disposing )
        {
            if ( disposing && m_MuxApiSetting != null )
            {
                m_MuxApiSetting.Dispose();
                m_MuxApiSetting = null;
            }
        }

        /// <summary>
        /// Calls the virtual overload with true and suppresses finalization; a derived class
        /// releases its own resources by overriding Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }
        #endregion

        #region User specific initialization
        private void UserInit()
        {
            // Created once here and reused by every load, so Browse is called on the same helper
            // each time.
            m_gConfigLoad   = new CGenFileDialog();
            m_bShowMessages = false;
            m_iLogLevel     = 0;

            m_MuxApiSetting = new RmcSettings();
            m_MuxApiSetting.Init( "Mux API Settings" );
            m_MuxApiEnabled = false;
            m_MuxApiPortNr  = 0;
        }
        #endregion

        #region Public interface

        /// <summary>
        /// Exposes the built strip so the host can attach it to its tray icon.
        /// </summary>
        public ContextMenuStrip NotifyIconMenuStrip { get => contextMenuStrip1; }

        /// <summary>
        /// Updates the fields and check marks without raising RemuxSettingsChanged, so the host can
        /// restore stored settings without getting an echo. For example, (true, 3) checks Show
        /// Messages and only Level 3.
        /// </summary>
        public void SetLogSetting( bool bShowMessages, int iLogLevel )
        {
            m_bShowMessages = bShowMessages;
            showMessagesToolStripMenuItem.Checked = bShowMessages;
            m_iLogLevel = iLogLevel;
            SetLogLevelMenu( iLogLevel );
        }
        #endregion

        #region Popup menu events

        private void loadReMuxConfigToolStripMenuItem_Click( object sender, EventArgs e )
        {   // Prompt user for Mux's configuration file
            // The filter lists XML files first and all files second. An empty result is treated as
            // a cancelled browse, and no event is raised.
            string sFileName = m_gConfigLoad.Browse( "Configuration Files (*.xml)|*.xml" + "|All Types (*.*)|*.*", true );
            if ( !sFileName.Equals( "" ) )
            {
                RemuxConfigFileOpenEventArgs eData = new RemuxConfigFileOpenEventArgs();
                eData.Filename = sFileName;
                eData.OpenRead = true;
                RemuxConfigFileOpened?.Invoke( this, eData );
            }
        }

        /// <summary>
        /// close configuration and sets Mux to unconfigured state
        ///   Signals event 
        /// </summary>
        /// <param name="sender">
        /// Not used
        /// </param>
        /// <param name="e">
        /// Passed on with the event
        /// </param>
        private void closeConfigurationToolStripMenuItem_Click( object sender, EventArgs e )
        {   // Closes the configuration file
            // Forwards the click's own EventArgs unchanged.
            RemuxConfigClosed?.Invoke( this, e );
        }

        private void ShowMessages_MouseDown( object sender, MouseEventArgs e )
        {
            // Inverts the current check mark by hand, because nothing else toggles it. If the item
            // was checked, it becomes unchecked and the event carries ShowMessages false along
            // with the unchanged log level.
            m_bShowMessages = !showMessagesToolStripMenuItem.Checked;
            showMessagesToolStripMenuItem.Checked = m_bShowMessages;
            RemuxSettingsEventArgs eData = new RemuxSettingsEventArgs();
            eData.ShowMessages  = m_bShowMessages;
            eData.LogLevel      = m_iLogLevel;
            RemuxSettingsChanged?.Invoke( this, eData );
        }

        private void offToolStripMenuItem_MouseDown( object sender, MouseEventArgs e )
        {
            // Each level item maps to a fixed integer from 0 to 5 through SetLogLevel.
            SetLogLevel( 0 );
        }

        private void level1ToolStripMenuItem_MouseDown( object sender, MouseEventArgs e )
        {
            SetLogLevel( 1 );
        }

        private void level2ToolStripMenuItem_MouseDown( object sender, MouseEventArgs e )
        {
            SetLogLevel( 2 );
        }

        private void level3ToolStripMenuItem_MouseDown( object sender, MouseEventArgs e )
        {
            SetLogLevel( 3 );
        }

        private void level4ToolStripMenuItem_MouseDown( object sender, MouseEventArgs e )
        {
            SetLogLevel( 4 );
        }

        private void level5ToolStripMenuItem_MouseDown( object sender, MouseEventArgs e )
        {
            SetLogLevel( 5 );
        }

        /// <summary>
        /// Stores the level, moves the check mark, then raises the event. The event fires even when
        /// the same level is picked again.
        /// </summary>
        private void SetLogLevel( int iLogLevel )
        {
            m_iLogLevel = iLogLevel;
            SetLogLevelMenu( iLogLevel );
            RemuxSettingsEventArgs eData = new RemuxSettingsEventArgs();
            eData.ShowMessages = m_bShowMessages;
            eData.LogLevel = m_iLogLevel;
            RemuxSettingsChanged?.Invoke( this, eData );
        }
        /// <summary>
        /// For 0 to 5, exactly one item ends up checked. Any other value leaves all six unchecked.
        /// </summary>
        private void SetLogLevelMenu( int iLogLevel )
        {
            offToolStripMenuItem.Checked    = ( 0 == iLogLevel ) ? true : false;
            level1ToolStripMenuItem.Checked = ( 1 == iLogLevel ) ? true : false;
            level2ToolStripMenuItem.Checked = ( 2 == iLogLevel ) ? true : false;
            level3ToolStripMenuItem.Checked = ( 3 == iLogLevel ) ? true : false;
            level4ToolStripMenuItem.Checked = ( 4 == iLogLevel ) ? true : false;
            level5ToolStripMenuItem.Checked = ( 5 == iLogLevel ) ? true : false;
        }

        private void aboutToolStripMenuItem_Click( object sender, EventArgs e )
        {
            ShowAboutInfo?.Invoke( this, e );
        }

        private void exitToolStripMenuItem_Click( object sender, EventArgs e )
        {
            OnExit?.Invoke( this, e );
        }

        /// <summary>
        /// menu RMC self-configuration
        /// </summary>
        /// <param name="sender">
        /// Not used
        /// </param>
        /// <param name="e">
        /// Not used
        /// </param>
        private void remuxAPIToolStripMenuItem_Click( object sender, EventArgs e )
        {
            // Starts from the last accepted values, which GetRmcSettings then overwrites through
            // its ref parameters.
            int iPortNr = m_MuxApiPortNr;
            bool bEnabled = m_MuxApiEnabled;

            // Cancelling the dialog discards any edits, and no event is raised.
            if ( DialogResult.OK == m_MuxApiSetting.ShowDialog() )
            {
                m_MuxApiSetting.GetRmcSettings( ref bEnabled, ref iPortNr
                    );
                // Only a real difference raises the event. For example, changing port 0 to 5000
                // stores 5000 and sends PortNr 5000 with the current Enabled flag, while OK with
                // unchanged values sends nothing.
                if ( iPortNr != m_MuxApiPortNr || bEnabled != m_MuxApiEnabled )
                {   // RmcSettings has changed
                    m_MuxApiPortNr = iPortNr;
                    m_MuxApiEnabled = bEnabled;
                    RmcSettingsEventArgs eData = new RmcSettingsEventArgs();
                    eData.PortNr = m_MuxApiPortNr;
                    eData.Enabled = m_MuxApiEnabled;
                    OnRemuxApiSettingsChanged?.Invoke( this, eData );
                }
            }
        }
        #endregion

        /// <summary>
        /// Enables or disables the menu entry that opens the API settings dialog.
        /// </summary>
        public void EnableRemuxApiSettings( bool enabled )
        {
            remuxAPIToolStripMenuItem.Enabled = enabled;
        }

        /// <summary>
        /// Passes the values to the dialog and stores them as the fields compared after the next
        /// OK.
        /// </summary>
        public void SetRemuxApiSettings( bool enabled, int portNr )
        {
            m_MuxApiEnabled = enabled;
            m_MuxApiPortNr  = portNr;
            m_MuxApiSetting.SetRmcSettings( enabled, portNr );
        }
    }
}
