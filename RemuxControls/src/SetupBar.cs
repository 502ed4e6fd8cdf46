/*
 * Turns the menu strip built in the designer file into typed events for a host, and keeps the
 * state the host needs to see in each event. The host first pushes its current values in through
 * the Set* and Init methods, which raise no events. User actions on the menu then change the
 * cached fields and raise RemuxSettingsChanged, OnRmcSettingsChanged, OnRemuxApiSettingsChanged or
 * OnNewCharCodeTable. The character table selector depends on three things staying in step: the
 * combo box entries, the parallel m_SelectionItems array and m_CurSelection. A table change is
 * kept only when an event handler accepts it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RemuxControls;

namespace RemuxControls
{
    public partial class SetupBar : System.Windows.Forms.UserControl
    {
        #region class RemuxConfigFileOpenEventArgs
        /// <summary>
        /// Raised through RemuxConfigFileOpened. OpenRead is true when the chosen file should be
        /// read and false when it should be written, and Filename is the path returned by the file
        /// dialog.
        /// </summary>
        public class RemuxConfigFileOpenEventArgs : System.EventArgs
        {
            //-----------------------------------------------------------------------
            public bool OpenRead
            {
                set
                {
                    m_bOpenRead = value;
                }
                get
                {
                    return m_bOpenRead;
                }
            }
            //-----------------------------------------------------------------------
            public string Filename
            {
                set
                {
                    m_sFilename = value;
                }
                get
                {
                    return m_sFilename;
                }
            }
            //-----------------------------------------------------------------------
			private bool m_bOpenRead;
			private string m_sFilename;            
        }
        #endregion class RemuxConfigFileOpenEventArgs

        #region class RemuxSettingsEventArgs
        /// <summary>
        /// Every time this is raised, both properties are filled from the control's current fields.
        /// A handler therefore always receives the full logging state, not only the value that just
        /// changed.
        /// </summary>
        public class RemuxSettingsEventArgs : System.EventArgs
        {
            //-----------------------------------------------------------------------
            public bool ShowMessages
            {
                set
                {
                    m_bShowMessages = value;
                }
                get
                {
                    return m_bShowMessages;
                }
            }
            //-----------------------------------------------------------------------
            public int LogLevel
            {
                set
                {
                    m_iLogLevel = value;
                }
                get
                {
                    return m_iLogLevel;
                }
            }
            //-----------------------------------------------------------------------
			private bool m_bShowMessages;
			private int m_iLogLevel;
        }
        #endregion class RemuxSettingsEventArgs

        #region class RmcSettingsEventArgs
        /// <summary>
        /// Shared by OnRmcSettingsChanged and OnRemuxApiSettingsChanged. Which of the two settings
        /// it describes depends only on the event that carries it.
        /// </summary>
        public class RmcSettingsEventArgs : System.EventArgs
        {
            //-----------------------------------------------------------------------
            public bool Enabled
            {
                set
                {
                    m_bEnabled = value;
                }
                get
                {
                    return m_bEnabled;
                }
            }
            //-----------------------------------------------------------------------
            public int PortNr
            {
                set
                {
                    m_iPortNr = value;
                }
                get
                {
                    return m_iPortNr;
                }
            }
            //-----------------------------------------------------------------------
			private bool m_bEnabled;
			private int m_iPortNr;
        }
        #endregion class RmcSettingsEventArgs

        #region NewCharCodeTableEventArgs
        /// <summary>
        /// Works in both directions: NewCharCodeTable goes out to the handler, and Accepted comes
        /// back from it. The combo box keeps the new table only if a handler sets Accepted to true.
        /// </summary>
        public class NewCharCodeTableEventArgs : System.EventArgs
        {
            //-----------------------------------------------------------------------
            public DvbCharTable NewCharCodeTable
            {
                set
                {
                    m_NewCharCodeTable = value;
                }
                get
                {
                    return m_NewCharCodeTable;
                }
            }
            //-----------------------------------------------------------------------
			private DvbCharTable m_NewCharCodeTable;

            //-----------------------------------------------------------------------
            public bool Accepted
            {
                set
                {
                    m_bAccepted = value;
                }
                get
                {
                    return m_bAccepted;
                }
            }
            /// <summary>
            /// A bool field starts as false, and CodeTableSelectorComboBox_SelectedIndexChanged
            /// also sets it to false explicitly. With no handler attached, every change is treated
            /// as rejected.
            /// </summary>
            private bool m_bAccepted;
        }
        #endregion NewCharCodeTableEventArgs

        //=======================================================================
        public delegate void RemuxConfigFileOpenEventHandler(
                         object                       sender, 
                         RemuxConfigFileOpenEventArgs e);
        public delegate void RemuxSettingsEventHandler(
                         object                       sender, 
                         RemuxSettingsEventArgs       e);
        public delegate void ShowInfoEventHandler(
                         object                       sender, 
                         System.EventArgs             e);
        public delegate void RmcSettingsEventHandler(
                         object                       sender, 
                         RmcSettingsEventArgs         e);
        public delegate void NewCharCodeTableEventHandler(
                         object                       sender, 
                         NewCharCodeTableEventArgs    e);

        /// <summary>
        /// Every event is raised with ?.Invoke, so when no subscriber is attached the user action
        /// only updates the control's own state.
        /// </summary>
        public event RemuxConfigFileOpenEventHandler    RemuxConfigFileOpened;
        public event RemuxSettingsEventHandler          RemuxSettingsChanged;
        public event ShowInfoEventHandler               ShowAboutInfo;
        public event RmcSettingsEventHandler            OnRmcSettingsChanged;
        public event RmcSettingsEventHandler            OnRemuxApiSettingsChanged;
        public event NewCharCodeTableEventHandler       OnNewCharCodeTable;

        //=======================================================================
        public SetupBar()
        {
            // InitializeComponent must run first, because UserInit fills CodeTableSelectorComboBox
            // through InitCodeTableSelector and that field is only created here.
            this.InitializeComponent();
            this.UserInit();
        }

        //=======================================================================
        private void UserInit()
        {
            // One file dialog helper is created here and reused by both the load and the save
            // handlers.
            m_gConfigLoad = new CGenFileDialog();
            m_bShowMessages = false;
            m_iLogLevel = 0;

            // Each dialog is paired with cached enabled/port fields. The click handlers compare
            // the dialog's result against these cached values to decide whether to raise an event.
            m_RemoteContolSetting = new RmcSettings();
            m_RmcEnabled = false;
            m_RmcPortNr = 0;

            m_MuxApiSetting = new RmcSettings();
            // Of the two RmcSettings dialogs, only the Mux API one is passed a label string
            // through Init.
            m_MuxApiSetting.Init("Mux API Settings");
            m_MuxApiEnabled = false;
            m_MuxApiPortNr = 0;

            // Parallel to names below: combo entry i stands for items[i]. Both arrays hold 22
            // entries and must keep the same length and order, or a selection will map to the
            // wrong table.
            DvbCharTable[] items = {DvbCharTable.char_table_auto_detect,
                                    DvbCharTable.char_table_default,
                                    DvbCharTable.char_table_iso8859_1,
                                    DvbCharTable.char_table_iso8859_2,
                                    DvbCharTable.char_table_iso8859_3,
                                    DvbCharTable.char_table_iso8859_4,
                                    DvbCharTable.char_table_iso8859_5,
                                    DvbCharTable.char_table_iso8859_6,
                                    DvbCharTable.char_table_iso8859_7,
                                    DvbCharTable.char_table_iso8859_8,
                                    DvbCharTable.char_table_iso8859_9,
                                    DvbCharTable.char_table_iso8859_10,
                                    DvbCharTable.char_table_iso8859_11,
                                    DvbCharTable.char_table_iso8859_13,
                                    DvbCharTable.char_table_iso8859_14,
                                    DvbCharTable.char_table_iso8859_15,
                                    DvbCharTable.char_table_iso10646_1,
                                    DvbCharTable.char_table_kcs5601,
                                    DvbCharTable.char_table_gb2312,
                                    DvbCharTable.char_table_big5_subset_iso10646_1,
                                    DvbCharTable.char_table_utf8,
                                    DvbCharTable.char_table_arib};
            string[] names = {"Auto Detect",                   
                            "Default DVB (ISO 6937)",            
                            "West European (ISO 8859-1)",        
                            "East European (ISO 8859-2)",        
                            "South European (ISO 8859-3)",       
                            "North(-East) European (ISO 8859-4)",
                            "Latin/Cyrillic (ISO 8859-5)",       
                            "Latin/Arabic (ISO 8859-6)",         
                            "Latin/Greek (ISO 8859-7)",          
                            "Latin/Hebrew (ISO 8859-8)",         
                            "West European & Turkish (ISO 8859-9)", 
                            "North European (ISO 8859-10)",      
                            "Thai (ISO 8859-11)",                
                            "Baltic (ISO 8859-13)",              
                            "Celtic (ISO 8859-14)",              
                            "West European (ISO 8859-15)",       
                            "UTF-16 (ISO 10646-1)",                               
                            "Korean (KCS5601-1987)",             
                            "Simplified Chinese (GB2312-1980)",  
                            "Traditional Chinese (Big5 subset)", 
                            "UTF-8 (ISO 10646-1)",
                            "ARIB (Japanese)"};
            // Default index 0 selects Auto Detect. SetCodeTableSelection records 0 in
            // m_CurSelection before setting the combo index, so this start-up selection raises no
            // OnNewCharCodeTable.
            InitCodeTableSelector(items, names, 0);
	}

        //=======================================================================
        public void SetLogSetting([MarshalAs(UnmanagedType.U1)] bool bShowMessages, int iLogLevel)
        {
            // Updates the fields and the check marks but raises no RemuxSettingsChanged. Initial
            // values pushed by the host are therefore not echoed back to it.
            m_bShowMessages = bShowMessages;
            ShowMessages.Checked = bShowMessages;
            m_iLogLevel      = iLogLevel;
            SetLogLevelMenu(iLogLevel);
        }

        //=======================================================================
        private void loadReMuxConfigToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The second argument is true here and false in the save handler. Each handler then
            // sets OpenRead to match.
            string sFile = m_gConfigLoad.Browse("Configuration Files (*.xml)|*.xml"+
                                                "|All Types (*.*)|*.*", true);
            // An empty result means no file was chosen, and no event is raised.
            if(!sFile.Equals(""))
            {
                RemuxConfigFileOpenEventArgs args = new RemuxConfigFileOpenEventArgs();
                args.Filename = sFile;
                args.OpenRead = true;//File should be read
                RemuxConfigFileOpened?.Invoke(this, args);
            }
        }
        private void saveRMCDataFileToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            string sFile = m_gConfigLoad.Browse("Configuration Files (*.xml)|*.xml"+
                                                "|All Types (*.*)|*.*", false);
            if(!sFile.Equals(""))
            {
                RemuxConfigFileOpenEventArgs args = new RemuxConfigFileOpenEventArgs();
                args.Filename = sFile;
                args.OpenRead = false;//File should be written
                RemuxConfigFileOpened?.Invoke(this, args);
            }
        }

        //=======================================================================
        private void ShowMessages_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // The item has no CheckOnClick set, so the handler flips the check mark itself. The
            // event then carries the new flag together with the unchanged log level.
            m_bShowMessages = ShowMessages.Checked ? false : true;
            ShowMessages.Checked = m_bShowMessages;
            RemuxSettingsEventArgs args = new RemuxSettingsEventArgs();
            args.ShowMessages   = m_bShowMessages;
            args.LogLevel = m_iLogLevel;
            RemuxSettingsChanged?.Invoke(this, args);
        }

        //=======================================================================
        private void offToolStripMenuItem_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Each log-level item maps to a fixed level: Off is 0, and Level 1 to Level 5 are 1 to
            // 5.
            SetLogLevel(0);
        }

        //=======================================================================
        private void level1ToolStripMenuItem_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            SetLogLevel(1);
        }

        //=======================================================================
        private void level2ToolStripMenuItem_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            SetLogLevel(2);
        }

        //=======================================================================
        private void level3ToolStripMenuItem_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            SetLogLevel(3);
        }

        //=======================================================================
        private void level4ToolStripMenuItem_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            SetLogLevel(4);
        }

        //=======================================================================
        private void level5ToolStripMenuItem_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            SetLogLevel(5);
        }

        //=======================================================================
        private void SetLogLevel(int iLogLevel)
        {
            // Stores the level, moves the check mark, then raises RemuxSettingsChanged with the
            // current ShowMessages flag. For example, picking Level 3 while messages are shown
            // sends ShowMessages true and LogLevel 3.
            m_iLogLevel = iLogLevel;
            SetLogLevelMenu(iLogLevel);
            RemuxSettingsEventArgs args = new RemuxSettingsEventArgs();
            args.ShowMessages   = m_bShowMessages;
            args.LogLevel = m_iLogLevel;
            RemuxSettingsChanged?.Invoke(this, args);
        }

        //=======================================================================
        private void SetLogLevelMenu(int iLogLevel)
        {
            // At most one item is checked. A level outside 0 to 5, which is possible through
            // SetLogSetting, leaves all six items unchecked.
            offToolStripMenuItem.Checked    = (0==iLogLevel) ? true : false;
            level1ToolStripMenuItem.Checked = (1==iLogLevel) ? true : false;
            level2ToolStripMenuItem.Checked = (2==iLogLevel) ? true : false;
            level3ToolStripMenuItem.Checked = (3==iLogLevel) ? true : false;
            level4ToolStripMenuItem.Checked = (4==iLogLevel) ? true : false;
            level5ToolStripMenuItem.Checked = (5==iLogLevel) ? true : false;
            // GC.KeepAlive(this) keeps this instance reachable until this point of the method.
            GC.KeepAlive(this);
        }

        //=======================================================================
        private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ShowAboutInfo?.Invoke(this, e);
        }

        /*
         * Set RMC specific settings, this method is used to initialize dialog.
         */
        public void SetRmcSettings([MarshalAs(UnmanagedType.U1)] bool enabled, int portNr)
        {
            // Loads the dialog and caches the same values. The cached copies are the baseline the
            // click handler compares against, so no event fires for values the host already knows.
            m_RemoteContolSetting.SetRmcSettings(enabled, portNr);
            m_RmcEnabled = enabled;
            m_RmcPortNr = portNr;
            GC.KeepAlive(this);
        }

        /**
         * Remote Control Settings - Enable RMC & set the port nr to be used.
         */
        private void remoteControlToolStripMenuItem_Click(
            object sender, 
            System.EventArgs e)
        {
            // Both locals are ref arguments and must be assigned before the call, so they start
            // from the cached values.
            int portNr = m_RmcPortNr;
            bool enabled = m_RmcEnabled;
            if (DialogResult.OK == m_RemoteContolSetting.ShowDialog())
            {
                m_RemoteContolSetting.GetRmcSettings(ref enabled, ref portNr);
                // Cancelling, or pressing OK with unchanged values, raises nothing. For example,
                // cached disabled/port 0 followed by OK with enabled/port 5000 updates both fields
                // and sends Enabled true and PortNr 5000.
                if ((m_RmcPortNr != portNr) || (m_RmcEnabled != enabled))
                {
                    m_RmcPortNr = portNr;
                    m_RmcEnabled = enabled;
                    RmcSettingsEventArgs args = new RmcSettingsEventArgs();
                    args.PortNr = m_RmcPortNr;
                    args.Enabled = m_RmcEnabled;
                    OnRmcSettingsChanged?.Invoke(this, args);
                }
            }
        }

        /**
         * Enable or disable the Mux API settings menu entry.
         */
        public void EnableRemuxApiSettings([MarshalAs(UnmanagedType.U1)] bool enabled)
        {
            // Only enables or disables the menu entry. The cached Mux API values and the dialog
            // contents are left as they are.
            remuxAPIToolStripMenuItem.Enabled = enabled;
            GC.KeepAlive(this);
        }

        /**
         * Set RemuxApi specific settings, this method is used to initialize dialog.
         */
        public void SetRemuxApiSettings([MarshalAs(UnmanagedType.U1)] bool enabled, int portNr)
        {
            // Same pattern as SetRmcSettings, applied to the Mux API dialog and its cached fields,
            // which remuxAPIToolStripMenuItem_Click uses as its baseline.
            m_MuxApiSetting.SetRmcSettings(enabled, portNr);
            m_MuxApiEnabled = enabled;
            m_MuxApiPortNr = portNr;
            GC.KeepAlive(this);
        }

        /**
         * Mux Api Settings - Enable Mux API & set the port nr to be used.
         */
        private void remuxAPIToolStripMenuItem_Click(
            object sender, 
            System.EventArgs e)
        {
            // Mirrors remoteControlToolStripMenuItem_Click, but uses the Mux API dialog and fields
            // and raises OnRemuxApiSettingsChanged.
            int portNr = m_MuxApiPortNr;
            bool enabled = m_MuxApiEnabled;
            if (DialogResult.OK == m_MuxApiSetting.ShowDialog())
            {
                m_MuxApiSetting.GetRmcSettings(ref enabled, ref portNr);
                if ((m_MuxApiPortNr != portNr) || (m_MuxApiEnabled != enabled))
                {
                    m_MuxApiPortNr = portNr;
                    m_MuxApiEnabled = enabled;
                    RmcSettingsEventArgs args = new RmcSettingsEventArgs();
                    args.PortNr = m_MuxApiPortNr;
                    args.Enabled = m_MuxApiEnabled;
                    OnRemuxApiSettingsChanged?.Invoke(this, args);
                }
            }
        }

        /*
         * Used to initialize the character code table selector with a set of 
         * possible selection values. 
         *
         * The selector is updated accordingly and the default selection is
         * set to defaultSel.
         */
        public void InitCodeTableSelector(DvbCharTable[]        selItems,
                                          System.String[]       selItemNames,
                                          int                   defaultSel)
        {
            // The combo entries come from selItemNames, while lookups by the same index go into
            // selItems. The two arrays must have equal length for the lookups to stay in range.
            int idx;
            m_SelectionItems = selItems;
            // Set to -1 before the items are cleared. If clearing reports a change to index -1,
            // the change handler sees the two values as equal and raises nothing.
            m_CurSelection = -1;
            CodeTableSelectorComboBox.Items.Clear();
            // With null selItems or null names, the combo stays empty and m_CurSelection stays -1.
            // Both GetCodeTableSelection overloads then report no selection.
            if(null==selItems)
                GC.KeepAlive(this);
            else if(null != selItemNames)
            {
                for(idx=0; idx<selItemNames.Length; ++idx)
                {
                    String itemName = selItemNames[idx];
                    CodeTableSelectorComboBox.Items.Add(itemName);
                }
                // A defaultSel that is not below the number of names throws RemuxControlsException
                // from SetCodeTableSelection.
                SetCodeTableSelection(defaultSel);
            }
        }
        /*
         * Update the code table selector to the given selection (char_table)
         */
        public void SetCodeTableSelection(DvbCharTable selTable)
        {
            // Does a linear search of m_SelectionItems, so the first matching entry wins. With the
            // default list, char_table_iso8859_1 is found at index 2 and the index overload is
            // called with 2. A table not in the list throws.
            Int32 i;
            Int32 num;

            //-----------------------------------------------------------------------
            for(i=0, num=m_SelectionItems.Length; i<num; ++i)
            {
                if(selTable==m_SelectionItems[i])
                    break;
            }
            if(i>=num)
                throw new RemuxControlsException("Invalid CodeTableSelectorComboBox Selection");
            SetCodeTableSelection(i);
        }
        /*
         * Update the code table selector to the given selection (index [0.1.2...])
         */
        public void SetCodeTableSelection(int selIdx)
        {
            // Only the upper bound is checked here, and it is checked against the combo box item
            // count.
            if(selIdx >= CodeTableSelectorComboBox.Items.Count)
                throw new RemuxControlsException("Invalid CodeTableSelectorComboBox Selection");
            // m_CurSelection is updated before SelectedIndex. The change handler then sees the two
            // values as equal, so a selection made from code is never offered to
            // OnNewCharCodeTable for acceptance.
            m_CurSelection = selIdx;
            CodeTableSelectorComboBox.SelectedIndex = selIdx;
            GC.KeepAlive(this);
        }
        /*
         * Retrieve the current selection (selString)
         */
        public void GetCodeTableSelection(ref string selString)
        {
            // A negative m_CurSelection means nothing is selected, and an empty string is
            // returned. Otherwise the item is turned into its text by string concatenation.
            int curSel = m_CurSelection;
            if(0 > curSel)
                selString = "";
            else
                selString = ""+CodeTableSelectorComboBox.Items[curSel];
            GC.KeepAlive(this);
        }
        /*
         * Retrieve the current selection (selTable)
         */
        public void GetCodeTableSelection(ref DvbCharTable selTable)
        {
            // With no selection this reports char_table_default, not the Auto Detect entry.
            int curSel = m_CurSelection;
            if(0 > curSel)
                selTable = DvbCharTable.char_table_default;
            else
                selTable = m_SelectionItems[curSel];
        }

        private void CodeTableSelectorComboBox_SelectedIndexChanged(
            object      sender,
            System.EventArgs e)
        {
            // Only a change made by the user differs from m_CurSelection. Changes made through
            // SetCodeTableSelection set m_CurSelection first and skip this block.
            if(CodeTableSelectorComboBox.SelectedIndex != m_CurSelection)
            {
                NewCharCodeTableEventArgs args = new NewCharCodeTableEventArgs();
                args.Accepted = false;
                // Relies on the combo index lining up with m_SelectionItems, as set up in
                // InitCodeTableSelector.
                args.NewCharCodeTable = m_SelectionItems[CodeTableSelectorComboBox.SelectedIndex];
                OnNewCharCodeTable?.Invoke(this, args);
                if(args.Accepted)
                    m_CurSelection = CodeTableSelectorComboBox.SelectedIndex;
                // Writing m_CurSelection back undoes a rejected choice. That assignment runs this
                // handler again, but the index now matches, so no second event is raised. For
                // example, from 0 the user picks 3 and the handler rejects it, so the index
                // returns to 0. If the handler accepts, m_CurSelection becomes 3 and the selection
                // stays.
                CodeTableSelectorComboBox.SelectedIndex = m_CurSelection;
            }
            GC.KeepAlive(this);
        }

		/// <summary>
		/// Together with m_iLogLevel, mirrors the state sent in every RemuxSettingsEventArgs. Both
		/// are written by SetLogSetting and by the menu handlers.
		/// </summary>
		private bool m_bShowMessages;
        private int m_iLogLevel;
        /// <summary>
        /// Shared by the load and save handlers. Created once in UserInit.
        /// </summary>
        private CGenFileDialog m_gConfigLoad;

        /// <summary>
        /// Each RmcSettings dialog is paired with the last enabled/port values known to the host.
        /// These are the values its click handler compares against.
        /// </summary>
        private RmcSettings m_RemoteContolSetting;
        private bool m_RmcEnabled;
        private int m_RmcPortNr;

        private RmcSettings m_MuxApiSetting;
        private bool m_MuxApiEnabled;
        private int m_MuxApiPortNr;

        /// <summary>
        /// When disposing is true, the designer components are released first, and base.Dispose
        /// runs in finally even if that throws. When it is false, only the base class is called.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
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
        /* character code table selection*/
        DvbCharTable[] m_SelectionItems;
        /// <summary>
        /// -1 means no selection. Any other value indexes both the combo items and
        /// m_SelectionItems, the table array stored by InitCodeTableSelector.
        /// </summary>
        private int m_CurSelection;
    }
}
