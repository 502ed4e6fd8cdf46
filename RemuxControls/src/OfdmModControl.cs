/*
 * Presents OFDM modulator settings as six drop-down lists: code rate, bandwidth, constellation,
 * guard interval, interleaving and transmission mode. It keeps two matching copies of the
 * committed choice, one as list positions and one as CommonTypes enum values. The output interface
 * stored by InitOfdmMode decides whether the transmission-mode list holds two or three entries,
 * and which index table the other methods use. SetOfdmModControl pushes caller values into the
 * lists with change handling suppressed, and the two GetOfdmModControl overloads read the
 * committed state back as display text or as enums. When the user picks a different entry, the
 * shared handler raises NewOfdmModControlSet and commits the pick only if a subscriber sets
 * Accepted; otherwise the lists snap back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;

namespace RemuxControls
{
    /// <summary>
    /// RF modulation control for OFDM modulator (DVB-T/H).
    /// </summary>
    public class OfdmModControl : UserControl
    {
        #region Internal constants

        private const int cMtSelOfdm = 0;

        /// <summary>
        /// Positions of the entries in CodeRateComboBox, in the order its items are added.
        /// SetOfdmModControl maps ModCodeRate to these and the change handler maps them back, so
        /// reordering the items needs the same change here.
        /// </summary>
        private const int cCrSel1_2 = 0;
        private const int cCrSel2_3 = 1;
        private const int cCrSel3_4 = 2;
        private const int cCrSel5_6 = 3;
        private const int cCrSel7_8 = 4;

        /// <summary>
        /// Positions of the bandwidth entries, with 5 MHz at index 0 and 8 MHz at index 3.
        /// </summary>
        private const int cBwSel5MHz = 0;
        private const int cBwSel6MHz = 1;
        private const int cBwSel7MHz = 2;
        private const int cBwSel8MHz = 3;

        /// <summary>
        /// Positions of the constellation entries, matching the item order QPSK, 16 QAM, 64 QAM.
        /// </summary>
        private const int cConsSelQpsk = 0;
        private const int cConsSelQam16 = 1;
        private const int cConsSelQam64 = 2;

        /// <summary>
        /// Guard interval positions run from 1/32 at index 0 to 1/4 at index 3, matching the item
        /// order rather than the enum order used in the switches.
        /// </summary>
        private const int cGiSel1_32 = 0;
        private const int cGiSel1_16 = 1;
        private const int cGiSel1_8 = 2;
        private const int cGiSel1_4 = 3;

        /// <summary>
        /// Interleaving positions; InitOfdmMode always selects index 1, which is Native.
        /// </summary>
        private const int cIlSelIndepth = 0;
        private const int cIlSelNative = 1;

        /// <summary>
        /// Transmission-mode positions used when the output interface is DvbtOut, where
        /// InitOfdmMode fills the list with only 2k and 8k, so 8k sits at index 1 here.
        /// </summary>
        private const int cTmtSel2k = 0;
        private const int cTmtSel8k = 1;

        /// <summary>
        /// Transmission-mode positions for every other interface, where the list holds 2k, 4k and
        /// 8k and 8k is index 2. The same index means a different mode in the two tables, and
        /// m_ioItf decides which one applies.
        /// </summary>
        private const int cTmhSel2k = 0;
        private const int cTmhSel4k = 1;
        private const int cTmhSel8k = 2;

        #endregion Internal constants

        #region Public Event, EventArgs, and EventHandler Declarations

        /// <summary>
        /// Carries the values the user has just picked to NewOfdmModControlSet subscribers.
        /// Accepted is the only property the control reads back, and the pick is committed only
        /// when it is true after the event returns.
        /// </summary>
        public class NewOfdmModControlEventArgs : EventArgs
        {
            private ModType m_NewModType;
            public ModType NewModType
            {
                get { return m_NewModType; }
                set { m_NewModType = value; }
            }
            private ModCodeRate m_NewCodeRate;
            public ModCodeRate NewCodeRate
            {
                get { return m_NewCodeRate; }
                set { m_NewCodeRate = value; }
            }

            private OfdmBandwidth m_NewBandwidth;
            public OfdmBandwidth NewBandwidth
            {
                get { return m_NewBandwidth; }
                set { m_NewBandwidth = value; }
            }

            private OfdmConstellation m_NewConstellation;
            public OfdmConstellation NewConstellation
            {
                get { return m_NewConstellation; }
                set { m_NewConstellation = value; }
            }

            private OfdmGuardInterval m_NewGuardInterval;
            public OfdmGuardInterval NewGuardInterval
            {
                get { return m_NewGuardInterval; }
                set { m_NewGuardInterval = value; }
            }

            private OfdmInterleaving m_NewInterleaving;
            public OfdmInterleaving NewInterleaving
            {
                get { return m_NewInterleaving; }
                set { m_NewInterleaving = value; }
            }

            private OfdmTransmissionMode m_NewTransMode;
            public OfdmTransmissionMode NewTransMode
            {
                get { return m_NewTransMode; }
                set { m_NewTransMode = value; }
            }

            private bool m_Accepted;
            public bool Accepted
            {
                get { return m_Accepted; }
                set { m_Accepted = value; }
            }
        }
        public delegate void NewOfdmModControlEventHandler(object sender, 
                            NewOfdmModControlEventArgs e);
        /// <summary>
        /// Raised only from the combo change handler, after its dirty-flag check and its no-change
        /// check have both passed.
        /// </summary>
        public event NewOfdmModControlEventHandler NewOfdmModControlSet;
        #endregion Public Event, EventArgs, and EventHandler Declarations

        #region Private Data Members

        /// <summary>
        /// Committed list positions. The handler compares them with the live SelectedIndex values
        /// to detect a real edit, and writes them back to revert a rejected one.
        /// </summary>
        private int m_iSelectedCodeRate;
        private int m_iSelectedBandwidth;
        private int m_iSelectedConstellation;
        private int m_iSelectedGuardInterval;
        private int m_iSelectedInterleaving;
        private int m_iSelectedTransMode;

        /// <summary>
        /// Enum form of the committed settings, kept in step with the indices by SetOfdmModControl
        /// and by an accepted edit, and returned by the enum overload of GetOfdmModControl. Until
        /// one of those runs, each field holds its enum's default value.
        /// </summary>
        private ModType m_ModType;
        private ModCodeRate m_CodeRate;
        private OfdmBandwidth m_Bandwidth;
        private OfdmConstellation m_Constellation;
        private OfdmGuardInterval m_GuardInterval;
        private OfdmInterleaving m_Interleaving;
        private OfdmTransmissionMode m_TransMode;

        /// <summary>
        /// Each batch of programmatic SelectedIndex assignments sets this first and clears it
        /// afterwards. While it is set, the handler returns at once instead of raising the event
        /// for every assignment.
        /// </summary>
        private bool m_bSelectionDirty; // true during program selection (by the program) to avoid handling code

        /// <summary>
        /// Output interface recorded by InitOfdmMode. DvbtOut selects the two-entry
        /// transmission-mode table, and any other value selects the three-entry one. Until
        /// InitOfdmMode runs it holds the enum's default.
        /// </summary>
        private GarleRio.Mux.CommonTypes.IoItfType m_ioItf;

        #endregion

        #region Windows Form Designer generated code

        private System.Windows.Forms.ComboBox CodeRateComboBox;
        private System.Windows.Forms.ComboBox BandwidthComboBox;
        private System.Windows.Forms.ComboBox ConstellationComboBox;
        private System.Windows.Forms.ComboBox GuardIntervalComboBox;
        private System.Windows.Forms.ComboBox InterleavingComboBox;
        private System.Windows.Forms.ComboBox TransModeComboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// TsMux OFDM Modulator Control.
        /// </summary>
        public OfdmModControl()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            // Runs after InitializeComponent because it needs the combos and their items to exist.
            // The index fields are still zero at this point, so every list opens on its first
            // entry.
            UserInit();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are released only on an explicit dispose; base.Dispose runs in
            // both cases.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CodeRateComboBox = new System.Windows.Forms.ComboBox();
            this.BandwidthComboBox = new System.Windows.Forms.ComboBox();
            this.ConstellationComboBox = new System.Windows.Forms.ComboBox();
            this.GuardIntervalComboBox = new System.Windows.Forms.ComboBox();
            this.InterleavingComboBox = new System.Windows.Forms.ComboBox();
            this.TransModeComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // CodeRateComboBox
            // 
            this.CodeRateComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.CodeRateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CodeRateComboBox.Items.AddRange(new object[] {
                                "1/2",
                                "2/3",
                                "3/4",
                                "5/6",
                                "7/8"});
            this.CodeRateComboBox.Location = new System.Drawing.Point(86, 3);
            this.CodeRateComboBox.Name = "CodeRateComboBox";
            this.CodeRateComboBox.Size = new System.Drawing.Size(75, 21);
            this.CodeRateComboBox.TabIndex = 1;
            this.CodeRateComboBox.SelectedIndexChanged += new System.EventHandler(this.ModParsComboBox_SelectedItemChanged);
            // 
            // BandwidthComboBox
            // 
            this.BandwidthComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.BandwidthComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BandwidthComboBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.BandwidthComboBox.Items.AddRange(new object[] {
                                "5 MHz",
                                "6 MHz",
                                "7 MHz",
                                "8 MHz"});
            this.BandwidthComboBox.Location = new System.Drawing.Point(86, 30);
            this.BandwidthComboBox.Name = "BandwidthComboBox";
            this.BandwidthComboBox.Size = new System.Drawing.Size(75, 21);
            this.BandwidthComboBox.TabIndex = 2;
            this.BandwidthComboBox.SelectedIndexChanged += new System.EventHandler(this.ModParsComboBox_SelectedItemChanged);
            // 
            // ConstellationComboBox
            // 
            this.ConstellationComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.ConstellationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ConstellationComboBox.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ConstellationComboBox.Items.AddRange(new object[] {
                                "QPSK",
                                "16 QAM",
                                "64 QAM"});
            this.ConstellationComboBox.Location = new System.Drawing.Point(86, 57);
            this.ConstellationComboBox.Name = "ConstellationComboBox";
            this.ConstellationComboBox.Size = new System.Drawing.Size(75, 21);
            this.ConstellationComboBox.TabIndex = 3;
            this.ConstellationComboBox.SelectedIndexChanged += new System.EventHandler(this.ModParsComboBox_SelectedItemChanged);
            // 
            // GuardIntervalComboBox
            // 
            this.GuardIntervalComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.GuardIntervalComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.GuardIntervalComboBox.Items.AddRange(new object[] {
                                "1/32",
                                "1/16",
                                "1/8",
                                "1/4"});
            this.GuardIntervalComboBox.Location = new System.Drawing.Point(86, 84);
            this.GuardIntervalComboBox.Name = "GuardIntervalComboBox";
            this.GuardIntervalComboBox.Size = new System.Drawing.Size(75, 21);
            this.GuardIntervalComboBox.TabIndex = 4;
            this.GuardIntervalComboBox.SelectedIndexChanged += new System.EventHandler(this.ModParsComboBox_SelectedItemChanged);
            // 
            // InterleavingComboBox
            // 
            this.InterleavingComboBox.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.InterleavingComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.InterleavingComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.InterleavingComboBox.Items.AddRange(new object[] {
                                "Indepth",
                                "Native"});
            this.InterleavingComboBox.Location = new System.Drawing.Point(86, 111);
            this.InterleavingComboBox.Name = "InterleavingComboBox";
            this.InterleavingComboBox.Size = new System.Drawing.Size(75, 21);
            this.InterleavingComboBox.TabIndex = 5;
            this.InterleavingComboBox.SelectedIndexChanged += new System.EventHandler(this.ModParsComboBox_SelectedItemChanged);
            // 
            // TransModeComboBox
            // 
            this.TransModeComboBox.BackColor = System.Drawing.SystemColors.Window;
            this.TransModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.TransModeComboBox.Items.AddRange(new object[] {
                                "2k",
                                "4k",
                                "8k"});
            this.TransModeComboBox.Location = new System.Drawing.Point(86, 138);
            this.TransModeComboBox.Name = "TransModeComboBox";
            this.TransModeComboBox.Size = new System.Drawing.Size(75, 21);
            this.TransModeComboBox.TabIndex = 6;
            this.TransModeComboBox.SelectedIndexChanged += new System.EventHandler(this.ModParsComboBox_SelectedItemChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 6);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Code rate";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(0, 33);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(80, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Bandwidth";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(0, 60);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "Constellation";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(0, 87);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "Guard interval";
            this.label5.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(0, 114);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "Interleaving";
            this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(0, 141);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(80, 13);
            this.label7.TabIndex = 13;
            this.label7.Text = "Trans. mode";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // OfdmModControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TransModeComboBox);
            this.Controls.Add(this.InterleavingComboBox);
            this.Controls.Add(this.GuardIntervalComboBox);
            this.Controls.Add(this.ConstellationComboBox);
            this.Controls.Add(this.BandwidthComboBox);
            this.Controls.Add(this.CodeRateComboBox);
            this.Name = "OfdmModControl";
            this.Size = new System.Drawing.Size(179, 160);
            this.ResumeLayout(false);
        }
        #endregion

        #endregion 

        #region Private Methods
        /// <summary>
        /// Initialize user control
        /// </summary>
        private void UserInit()
        {
            // Suppresses the change handler while the lists are loaded from the index fields.
            m_bSelectionDirty = true;
            CodeRateComboBox.SelectedIndex = m_iSelectedCodeRate;
            CodeRateComboBox.SelectedIndex = m_iSelectedCodeRate;
            BandwidthComboBox.SelectedIndex = m_iSelectedBandwidth;
            ConstellationComboBox.SelectedIndex = m_iSelectedConstellation;
            GuardIntervalComboBox.SelectedIndex = m_iSelectedGuardInterval;
            InterleavingComboBox.SelectedIndex = m_iSelectedInterleaving;
            TransModeComboBox.SelectedIndex = m_iSelectedTransMode;
            m_bSelectionDirty = false;
        }

        /// <summary>
        /// Initialize modulation mode
        /// </summary>
        public void InitOfdmMode(GarleRio.Mux.CommonTypes.IoItfType ioItf)
        {
            // On DvbtOut the interleaving choice is locked and the transmission-mode list shrinks
            // to 2k and 8k. Other interfaces get the full three-entry list with interleaving
            // editable.
            if (ioItf == GarleRio.Mux.CommonTypes.IoItfType.DvbtOut)
            {
                label6.Enabled = false;
                InterleavingComboBox.Enabled = false;
                // The field is set before the combo, so the pair already matches when the
                // handler's no-change check compares them; this assignment is not covered by
                // m_bSelectionDirty.
                m_iSelectedInterleaving = 1;
                InterleavingComboBox.SelectedIndex = 1;

                // Replacing the items invalidates the old position, so a fresh index is derived
                // from the committed m_TransMode below.
                TransModeComboBox.Items.Clear();
                TransModeComboBox.Items.AddRange(new object[] {
                            "2k",
                            "8k"});
                // Only TM_8K maps to the 8k entry (index 1); any other mode, including TM_4K,
                // lands on 2k (index 0). m_TransMode itself is left unchanged.
                m_iSelectedTransMode = (m_TransMode == OfdmTransmissionMode.TM_8K) ? cTmtSel8k : cTmtSel2k;
            }
            else
            {
                label6.Enabled = true;
                InterleavingComboBox.Enabled = true;
                m_iSelectedInterleaving = 1;
                InterleavingComboBox.SelectedIndex = 1;

                TransModeComboBox.Items.Clear();
                TransModeComboBox.Items.AddRange(new object[] {
                            "2k",
                            "4k",
                            "8k"});
                // Example: TM_4K gives cTmhSel4k (1), TM_8K gives cTmhSel8k (2), and anything else
                // gives 2k (0).
                m_iSelectedTransMode = (m_TransMode == OfdmTransmissionMode.TM_8K) ? cTmhSel8k :
                    ((m_TransMode == OfdmTransmissionMode.TM_4K) ? cTmhSel4k : cTmhSel2k);
            }
            // The flag covers only the transmission-mode assignment, so that selection raises no
            // event.
            m_bSelectionDirty = true;
            TransModeComboBox.SelectedIndex = m_iSelectedTransMode;
            m_bSelectionDirty = false;
            // Stored last; SetOfdmModControl and the change handler read it to pick the matching
            // transmission-mode table.
            m_ioItf = ioItf;
        }

        /// <summary>
        /// Set OFDM modulator control
        /// </summary>
        public void SetOfdmModControl(ModType modType, ModCodeRate codeRate,
            OfdmBandwidth bandwidth, OfdmConstellation constellation, 
            OfdmGuardInterval guardInterval, OfdmInterleaving interleaving, 
            OfdmTransmissionMode transMode)
        {
            // DVB-T modulation
            m_ModType = modType;

            // Each parameter is translated to its list position and its enum is stored in turn. An
            // unrecognised value throws RemuxControlsException, leaving settings already handled
            // earlier in this call updated while the combos keep showing the old selection.
            // modType is stored as given, with no check.
            switch (codeRate)
            {
                case ModCodeRate.CR_1_2:
                    m_iSelectedCodeRate = cCrSel1_2;
                    break;

                case ModCodeRate.CR_2_3:
                    m_iSelectedCodeRate = cCrSel2_3;
                    break;

                case ModCodeRate.CR_3_4:
                    m_iSelectedCodeRate = cCrSel3_4;
                    break;

                case ModCodeRate.CR_5_6:
                    m_iSelectedCodeRate = cCrSel5_6;
                    break;

                case ModCodeRate.CR_7_8:
                    m_iSelectedCodeRate = cCrSel7_8;
                    break;
                default:
                    throw new RemuxControlsException("Invalid codeRate");
            }
            m_CodeRate = codeRate;

            switch (bandwidth)
            {
                case OfdmBandwidth.BW_5MHZ:
                    m_iSelectedBandwidth = cBwSel5MHz;
                    break;

                case OfdmBandwidth.BW_6MHZ:
                    m_iSelectedBandwidth = cBwSel6MHz;
                    break;

                case OfdmBandwidth.BW_7MHZ:
                    m_iSelectedBandwidth = cBwSel7MHz;
                    break;

                case OfdmBandwidth.BW_8MHZ:
                    m_iSelectedBandwidth = cBwSel8MHz;
                    break;
                default:
                    throw new RemuxControlsException("Invalid bandwidth");
            }
            m_Bandwidth = bandwidth;

            switch (constellation)
            {
                case OfdmConstellation.QPSK:
                    m_iSelectedConstellation = cConsSelQpsk;
                    break;

                case OfdmConstellation.QAM16:
                    m_iSelectedConstellation = cConsSelQam16;
                    break;

                case OfdmConstellation.QAM64:
                    m_iSelectedConstellation = cConsSelQam64;
                    break;

                default:
                    throw new RemuxControlsException("Invalid constellation");
            }
            m_Constellation = constellation;

            switch (guardInterval)
            {
                case OfdmGuardInterval.G_1_4:
                    m_iSelectedGuardInterval = cGiSel1_4;
                    break;

                case OfdmGuardInterval.G_1_8:
                    m_iSelectedGuardInterval = cGiSel1_8;
                    break;

                case OfdmGuardInterval.G_1_16:
                    m_iSelectedGuardInterval = cGiSel1_16;
                    break;

                case OfdmGuardInterval.G_1_32:
                    m_iSelectedGuardInterval = cGiSel1_32;
                    break;

                default:
                    throw new RemuxControlsException("Invalid guardInterval");
            }
            m_GuardInterval = guardInterval;

            switch (interleaving)
            {
                case OfdmInterleaving.Indepth:
                    m_iSelectedInterleaving = cIlSelIndepth;
                    break;

                case OfdmInterleaving.Native:
                    m_iSelectedInterleaving = cIlSelNative;
                    break;

                default:
                    throw new RemuxControlsException("Invalid interleaving");
            }
            m_Interleaving = interleaving;

            // Transmission mode is checked against the table for the stored interface. On DvbtOut,
            // TM_4K has no entry and throws, so the interface last passed to InitOfdmMode decides
            // which modes are accepted.
            if (m_ioItf == GarleRio.Mux.CommonTypes.IoItfType.DvbtOut)
            {
                switch (transMode)
                {
                    case OfdmTransmissionMode.TM_2K:
                        m_iSelectedTransMode = cTmtSel2k;
                        break;

                    case OfdmTransmissionMode.TM_8K:
                        m_iSelectedTransMode = cTmtSel8k;
                        break;

                    default:
                        throw new RemuxControlsException("Invalid transMode");
                }
                m_TransMode = transMode;
            }
            else
            {
                switch (transMode)
                {
                    case OfdmTransmissionMode.TM_2K:
                        m_iSelectedTransMode = cTmhSel2k;
                        break;

                    case OfdmTransmissionMode.TM_4K:
                        m_iSelectedTransMode = cTmhSel4k;
                        break;

                    case OfdmTransmissionMode.TM_8K:
                        m_iSelectedTransMode = cTmhSel8k;
                        break;

                    default:
                        throw new RemuxControlsException("Invalid transMode");
                }
                m_TransMode = transMode;
            }

            // All six lists are updated with handling suppressed, so pushing values from the
            // caller never raises NewOfdmModControlSet.
            m_bSelectionDirty = true;
            CodeRateComboBox.SelectedIndex = m_iSelectedCodeRate;
            BandwidthComboBox.SelectedIndex = m_iSelectedBandwidth;
            ConstellationComboBox.SelectedIndex = m_iSelectedConstellation;
            GuardIntervalComboBox.SelectedIndex = m_iSelectedGuardInterval;
            InterleavingComboBox.SelectedIndex = m_iSelectedInterleaving;
            TransModeComboBox.SelectedIndex = m_iSelectedTransMode;
            m_bSelectionDirty = false;
        }

        /// <summary>
        /// Get OFDM modulator control
        /// </summary>
        public void GetOfdmModControl(ref String modType, ref String codeRate, 
            ref String bandwidth, ref String constellation, 
            ref String guardInterval, ref String interleaving, 
            ref String transMode)
        {
            // The mode text is fixed and does not depend on m_ModType. The other strings are the
            // item text at the committed positions; for example, guard-interval index 2 yields
            // "1/8".
            modType = "DVB-T/H";
            codeRate = CodeRateComboBox.Items[m_iSelectedCodeRate].ToString();
            bandwidth = BandwidthComboBox.Items[m_iSelectedBandwidth].ToString();
            constellation = ConstellationComboBox.Items[m_iSelectedConstellation].ToString();
            guardInterval = GuardIntervalComboBox.Items[m_iSelectedGuardInterval].ToString();
            interleaving = InterleavingComboBox.Items[m_iSelectedInterleaving].ToString();
            // Index 1 reads "8k" on DvbtOut but "4k" otherwise, because InitOfdmMode rebuilt the
            // list.
            transMode = TransModeComboBox.Items[m_iSelectedTransMode].ToString();
        }

        /// <summary>
        /// Get OFDM modulator control
        /// </summary>
        public void GetOfdmModControl(ref ModType modType, ref ModCodeRate codeRate,
            ref OfdmBandwidth bandwidth, ref OfdmConstellation constellation,
            ref OfdmGuardInterval guardInterval, ref OfdmInterleaving interleaving,
            ref OfdmTransmissionMode transMode)
        {
            // Returns the committed enums straight from the fields, without reading the combos.
            modType = m_ModType;
            codeRate = m_CodeRate;
            bandwidth = m_Bandwidth; 
            constellation = m_Constellation;
            guardInterval = m_GuardInterval;
            interleaving = m_Interleaving;
            transMode = m_TransMode;
        }
        #endregion Methods

        #region Event Handling

        private void ModParsComboBox_SelectedItemChanged(object sender, EventArgs e)
        {
            // Programmatic updates set this flag, and returning here keeps them from reaching
            // subscribers.
            if (m_bSelectionDirty)
                return;

            // Also ends re-entry. When the write-back at the end of this method changes a combo,
            // the event fires again, and once the lists match the committed indices the nested
            // call returns here.
            if (m_iSelectedCodeRate == CodeRateComboBox.SelectedIndex &&
                m_iSelectedBandwidth == BandwidthComboBox.SelectedIndex &&
                m_iSelectedConstellation == ConstellationComboBox.SelectedIndex &&
                m_iSelectedGuardInterval == GuardIntervalComboBox.SelectedIndex &&
                m_iSelectedInterleaving == InterleavingComboBox.SelectedIndex &&
                m_iSelectedTransMode == TransModeComboBox.SelectedIndex)
                return;

            ModCodeRate codeRate;
            OfdmBandwidth bandwidth;
            OfdmConstellation constellation;
            OfdmGuardInterval guardInterval;
            OfdmInterleaving interleaving;
            OfdmTransmissionMode transMode;

            // Each live index is mapped back to its enum. A SelectedIndex of -1 (no entry) or any
            // other unlisted value throws RemuxControlsException.
            switch (CodeRateComboBox.SelectedIndex)
            {
                case cCrSel1_2:
                    codeRate = ModCodeRate.CR_1_2;
                    break;

                case cCrSel2_3:
                    codeRate = ModCodeRate.CR_2_3;
                    break;

                case cCrSel3_4:
                    codeRate = ModCodeRate.CR_3_4;
                    break;

                case cCrSel5_6:
                    codeRate = ModCodeRate.CR_5_6;
                    break;

                case cCrSel7_8:
                    codeRate = ModCodeRate.CR_7_8;
                    break;

                default:
                    throw new RemuxControlsException("Invalid codeRate");
            }

            switch (BandwidthComboBox.SelectedIndex)
            {
                case cBwSel5MHz:
                    bandwidth = OfdmBandwidth.BW_5MHZ;
                    break;

                case cBwSel6MHz:
                    bandwidth = OfdmBandwidth.BW_6MHZ;
                    break;

                case cBwSel7MHz:
                    bandwidth = OfdmBandwidth.BW_7MHZ;
                    break;

                case cBwSel8MHz:
                    bandwidth = OfdmBandwidth.BW_8MHZ;
                    break;

                default:
                    throw new RemuxControlsException("Invalid bandwidth");
            }

            switch (ConstellationComboBox.SelectedIndex)
            {
                case cConsSelQpsk:
                    constellation = OfdmConstellation.QPSK;
                    break;

                case cConsSelQam16:
                    constellation = OfdmConstellation.QAM16;
                    break;

                case cConsSelQam64:
                    constellation = OfdmConstellation.QAM64;
                    break;

                default:
                    throw new RemuxControlsException("Invalid constellation");
            }

            switch (GuardIntervalComboBox.SelectedIndex)
            {
                case cGiSel1_4:
                    guardInterval = OfdmGuardInterval.G_1_4;
                    break;

                case cGiSel1_8:
                    guardInterval = OfdmGuardInterval.G_1_8;
                    break;

                case cGiSel1_16:
                    guardInterval = OfdmGuardInterval.G_1_16;
                    break;

                case cGiSel1_32:
                    guardInterval = OfdmGuardInterval.G_1_32;
                    break;

                default:
                    throw new RemuxControlsException("Invalid guardInterval");
            }

            switch (InterleavingComboBox.SelectedIndex)
            {
                case cIlSelIndepth:
                    interleaving = OfdmInterleaving.Indepth;
                    break;

                case cIlSelNative:
                    interleaving = OfdmInterleaving.Native;
                    break;

                default:
                    throw new RemuxControlsException("Invalid interleaving");
            }

            // The same index means different modes per interface; for example, index 1 is TM_8K on
            // DvbtOut and TM_4K otherwise.
            if (m_ioItf == GarleRio.Mux.CommonTypes.IoItfType.DvbtOut)
            {
                switch (TransModeComboBox.SelectedIndex)
                {
                    case cTmtSel2k:
                        transMode = OfdmTransmissionMode.TM_2K;
                        break;

                    case cTmtSel8k:
                        transMode = OfdmTransmissionMode.TM_8K;
                        break;

                    default:
                        throw new RemuxControlsException("Invalid transMode");
                }
            }
            else
            {
                switch (TransModeComboBox.SelectedIndex)
                {
                    case cTmhSel2k:
                        transMode = OfdmTransmissionMode.TM_2K;
                        break;

                    case cTmhSel4k:
                        transMode = OfdmTransmissionMode.TM_4K;
                        break;

                    case cTmhSel8k:
                        transMode = OfdmTransmissionMode.TM_8K;
                        break;

                    default:
                        throw new RemuxControlsException("Invalid transMode");
                }
            }

            // Mode type is always reported as Dvbt. Accepted starts false, so with no subscriber,
            // or with one that leaves it false, the edit is discarded.
            NewOfdmModControlEventArgs e_new = new NewOfdmModControlEventArgs();
            e_new.NewModType = ModType.Dvbt;
            e_new.NewCodeRate = codeRate;
            e_new.NewBandwidth = bandwidth;
            e_new.NewConstellation = constellation;
            e_new.NewGuardInterval = guardInterval;
            e_new.NewInterleaving = interleaving;
            e_new.NewTransMode = transMode;
            e_new.Accepted = false;

            if (this.NewOfdmModControlSet != null)
                this.NewOfdmModControlSet(this, e_new);
            // Only an accepted edit updates both the index fields and the enum fields, keeping the
            // two copies in step.
            if (e_new.Accepted)
            {
                m_iSelectedCodeRate = CodeRateComboBox.SelectedIndex;
                m_iSelectedBandwidth = BandwidthComboBox.SelectedIndex;
                m_iSelectedConstellation = ConstellationComboBox.SelectedIndex;
                m_iSelectedGuardInterval = GuardIntervalComboBox.SelectedIndex;
                m_iSelectedInterleaving = InterleavingComboBox.SelectedIndex;
                m_iSelectedTransMode = TransModeComboBox.SelectedIndex;
                m_ModType = ModType.Dvbt;
                m_CodeRate = codeRate;
                m_Bandwidth = bandwidth;
                m_Constellation = constellation;
                m_GuardInterval = guardInterval;
                m_Interleaving = interleaving;
                m_TransMode = transMode;
            }

            // Writes the committed positions back without setting the dirty flag. After a
            // rejection this reverts the user's pick, re-entering the handler, which stops at the
            // no-change check; after acceptance each index already matches.
            CodeRateComboBox.SelectedIndex = m_iSelectedCodeRate;
            BandwidthComboBox.SelectedIndex = m_iSelectedBandwidth;
            ConstellationComboBox.SelectedIndex = m_iSelectedConstellation;
            GuardIntervalComboBox.SelectedIndex = m_iSelectedGuardInterval;
            InterleavingComboBox.SelectedIndex = m_iSelectedInterleaving;
            TransModeComboBox.SelectedIndex = m_iSelectedTransMode;
        }
    };
    #endregion Event Handling
}
