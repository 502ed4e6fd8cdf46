using GarleRio.Mux.CommonTypes;
using System;
using System.Windows.Forms;

namespace RemuxControls
{
    public class DvbhSettings : Form
    {
        // Private variables
        private Button OkButton;
        private CheckBox enaCellIdCheckBox;
        private GenericNum cellIdGenericNum;
        private CheckBox enaS48S49CheckBox;
        private Rate rate1;
        private Rate rfRate;
        private OfdmModControl ofdmModControl1;
        private GenSelector timeSlicingOnOff;
        private GenSelector mpeFecOnOff;
        private GenUpDown rfLevel;
        private System.ComponentModel.Container components;
        private bool m_EnaCellId;
        private bool m_EnaS48S49;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DvbhSettings()
        {
            InitializeComponent();
            UserInit();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.OkButton = new System.Windows.Forms.Button();
            this.enaCellIdCheckBox = new System.Windows.Forms.CheckBox();
            this.enaS48S49CheckBox = new System.Windows.Forms.CheckBox();
            this.mpeFecOnOff = new RemuxControls.GenSelector();
            this.timeSlicingOnOff = new RemuxControls.GenSelector();
            this.ofdmModControl1 = new RemuxControls.OfdmModControl();
            this.rfRate = new RemuxControls.Rate();
            this.rate1 = new RemuxControls.Rate();
            this.cellIdGenericNum = new RemuxControls.GenericNum();
            this.rfLevel = new RemuxControls.GenUpDown();
            this.SuspendLayout();
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point(12, 423);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 10;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // enaCellIdCheckBox
            // 
            this.enaCellIdCheckBox.AutoSize = true;
            this.enaCellIdCheckBox.Location = new System.Drawing.Point(12, 273);
            this.enaCellIdCheckBox.Name = "enaCellIdCheckBox";
            this.enaCellIdCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.enaCellIdCheckBox.Size = new System.Drawing.Size(138, 17);
            this.enaCellIdCheckBox.TabIndex = 5;
            this.enaCellIdCheckBox.Text = "Enable cell id, s48, s49 ";
            this.enaCellIdCheckBox.UseVisualStyleBackColor = true;
            this.enaCellIdCheckBox.CheckStateChanged += new System.EventHandler(this.enaCellIdCheckBox_CheckStateChanged);
            // 
            // enaS48S49CheckBox
            // 
            this.enaS48S49CheckBox.AutoSize = true;
            this.enaS48S49CheckBox.Location = new System.Drawing.Point(12, 334);
            this.enaS48S49CheckBox.Name = "enaS48S49CheckBox";
            this.enaS48S49CheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.enaS48S49CheckBox.Size = new System.Drawing.Size(102, 17);
            this.enaS48S49CheckBox.TabIndex = 7;
            this.enaS48S49CheckBox.Text = "Enable s48, s49";
            this.enaS48S49CheckBox.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.enaS48S49CheckBox.UseVisualStyleBackColor = true;
            this.enaS48S49CheckBox.CheckStateChanged += new System.EventHandler(this.enaS48S49CheckBox_CheckStateChanged);
            // 
            // mpeFecOnOff
            // 
            this.mpeFecOnOff.Location = new System.Drawing.Point(12, 384);
            this.mpeFecOnOff.Name = "mpeFecOnOff";
            this.mpeFecOnOff.Size = new System.Drawing.Size(205, 21);
            this.mpeFecOnOff.TabIndex = 9;
            // 
            // timeSlicingOnOff
            // 
            this.timeSlicingOnOff.Location = new System.Drawing.Point(12, 357);
            this.timeSlicingOnOff.Name = "timeSlicingOnOff";
            this.timeSlicingOnOff.Size = new System.Drawing.Size(205, 21);
            this.timeSlicingOnOff.TabIndex = 8;
            // 
            // ofdmModControl1
            // 
            this.ofdmModControl1.Location = new System.Drawing.Point(12, 92);
            this.ofdmModControl1.Name = "ofdmModControl1";
            this.ofdmModControl1.Size = new System.Drawing.Size(179, 160);
            this.ofdmModControl1.TabIndex = 4;
            // 
            // rfRate
            // 
            this.rfRate.Location = new System.Drawing.Point(12, 38);
            this.rfRate.Name = "rfRate";
            this.rfRate.Size = new System.Drawing.Size(191, 20);
            this.rfRate.TabIndex = 2;
            // 
            // rate1
            // 
            this.rate1.Location = new System.Drawing.Point(12, 12);
            this.rate1.Name = "rate1";
            this.rate1.Size = new System.Drawing.Size(191, 20);
            this.rate1.TabIndex = 1;
            // 
            // cellIdGenericNum
            // 
            this.cellIdGenericNum.Location = new System.Drawing.Point(12, 296);
            this.cellIdGenericNum.Name = "cellIdGenericNum";
            this.cellIdGenericNum.Size = new System.Drawing.Size(170, 20);
            this.cellIdGenericNum.TabIndex = 6;
            // 
            // rfLevel
            // 
            this.rfLevel.Location = new System.Drawing.Point(12, 64);
            this.rfLevel.Name = "rfLevel";
            this.rfLevel.Size = new System.Drawing.Size(205, 22);
            this.rfLevel.TabIndex = 3;
            // 
            // DvbhSettings
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(215, 458);
            this.Controls.Add(this.rfLevel);
            this.Controls.Add(this.mpeFecOnOff);
            this.Controls.Add(this.timeSlicingOnOff);
            this.Controls.Add(this.ofdmModControl1);
            this.Controls.Add(this.rfRate);
            this.Controls.Add(this.rate1);
            this.Controls.Add(this.enaS48S49CheckBox);
            this.Controls.Add(this.cellIdGenericNum);
            this.Controls.Add(this.enaCellIdCheckBox);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DvbhSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DVB-H Settings";
            this.ResumeLayout(false);
            this.PerformLayout();
		
		}

        /// <summary>
        /// Event raised when user switches the S48 S49 checkbox.
        /// </summary>
        public event EventHandler OnEnaS48S49Change;

        /// <summary>
        /// Event raised when user switches the Cell Id checkbox.
        /// </summary>
        public event EventHandler OnEnaCellIdChange;

        /// <summary>
        /// This method is called by constructor.
        /// User specific user initialization.
        /// </summary>
        private void UserInit()
        {
            // Set form attributes
            this.Text = "DVB-H Settings";

            // Initialize OFDM Modulation and transmission controls and its controls
            ofdmModControl1.InitOfdmMode(IoItfType.DvbhOut);

            // Set bitrate control
            rate1.InitRate(false, "Out rate", "bps", true, false,0);

			// Set RF frequency control
            int fRateMin = 0;
			rfRate.InitRate(false,"RF freq", "kHz", false, false, fRateMin);

            // Set RF level control
            const int RF_NELEM = 201;
            ValueType[] rf_values = new ValueType[RF_NELEM];
            string[] rf_strings = new string[RF_NELEM];
            for (int x = 0, level = 0; x < RF_NELEM; level = level - 5, x++)
            {
                rf_values[x] = level;
                double RF_val = (double)level / 10.0;
                rf_strings[x] = RF_val.ToString("0.0");
            }
            rfLevel.Init("RF level", "dBm", rf_values, rf_strings, 0);

            // Cell Id
            m_EnaCellId = false;
            cellIdGenericNum.InitGenericNum("Cell identifier", false, 0, 0, 65535);

            // S48S49
            m_EnaS48S49 = false;
            object[] svcindvalues = new object[2];
            svcindvalues[0] = false;
            svcindvalues[1] = true;
            string[] svcindstrings = new string[2];
            svcindstrings[0] = "Unused";
            svcindstrings[1] = "Used";
            timeSlicingOnOff.Init("Time slicing", svcindvalues, svcindstrings, 0);
            svcindvalues = new object[2];
            svcindvalues[0] = false;
            svcindvalues[1] = true;
            svcindstrings = new string[2];
            svcindstrings[0] = "Unused";
            svcindstrings[1] = "Used";
            mpeFecOnOff.Init("MPE FEC", svcindvalues, svcindstrings, 0);
        }
        /// <summary>
        /// Constructs a message showing the current dvb-h settings
        /// </summary>
        /// <param name="msg">
        /// The contructed message is returned in this string
        /// </param>
        public void CreateSettingMsg(ref string msg)
        {
            msg = "DVB-H Settings:\n";

            // Bitrate
            string bitrate = null;
            rate1.GetRate(ref bitrate);
            msg += "  Bitrate\t\t\t: " + bitrate + " bps\n";

            // RF Frequency
            if (rfRate.Enabled)
            {
                string RfRateString = null;
                rfRate.GetRate(ref RfRateString);
                msg += "  RF freq\t\t\t: " + RfRateString + " kHz\n";
            }

            // RF Level
            if (rfLevel.IsEnabled())
            {
                string RfLevelString = null;
                rfLevel.GetSelection(ref RfLevelString);
                msg += "  RF level\t\t\t: " + RfLevelString + " dBm\n";
            }

            // OFDM Modulation and Transmission Controls
            string Modulation = null, Bandwidth = null, CodeRate = null, 
                   Constellation = null, GuardInterval = null, Interleaving = null,
                   TransMode = null;
            ofdmModControl1.GetOfdmModControl(
                ref Modulation, ref Bandwidth, ref CodeRate, ref Constellation, 
                ref GuardInterval, ref Interleaving, ref TransMode);
            string nl = "\n";
            msg +=
                "  Modulation type\t\t: " + Modulation + nl +
                "  Code rate\t\t: " + Bandwidth + nl +
                "  Bandwidth\t\t: " + CodeRate + nl +
                "  Constellation\t\t: " + Constellation + nl +
                "  Guard interval\t\t: " + GuardInterval + nl +
                "  Interleaving\t\t: " + Interleaving + nl +
                "  Transmission mode\t: " + TransMode;

            // CellId, S48S49
            if (m_EnaCellId)
            {
                string cellId = null;
                cellIdGenericNum.GetGenericNum(ref cellId);
                msg += "\n" +
                    "  Cell identifier\t\t: " + cellId;
                if (m_EnaS48S49)
                {
                    string timeSlicing = null;
                    string mpeFec = null;
                    timeSlicingOnOff.GetSelection(ref timeSlicing);
                    mpeFecOnOff.GetSelection(ref mpeFec);
                    msg += "\n" +
                        "  Time slicing (S48)\t: " + timeSlicing + nl +
                        "  MPE FEC (S49)\t\t: " + mpeFec;
                }
            }
        }

        /// <summary>
        /// Set bitrate control to selected rate
        /// </summary>
        /// <param name="iRate"> The selected bitrate in Hz.</param>
        public void SetRate(int iRate)
        {
            rate1.SetRate(iRate);
        }

        /// <summary>
        /// This method is used to assign an event handler to the new rate event
        /// </summary>
        /// <param name="gEventHandler">
        /// The event handler to be invoked when a new rate is selected.
        /// </param>
        public void SetRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
        {
            rate1.NewRateSet += gEventHandler;
        }

        /// <summary>
        /// This method is used to assign an event handler to the new RF level event
        /// </summary>
        /// <param name="gEventHandler">
        /// The event handler to be invoked when a new RF level is selected.
        /// </param>
        public void SetRfLevelChangedEventHandler(GenUpDown.NewGenUpDownEventHandler gEventHandler)
        {
            rfLevel.OnNewGenUpDown += gEventHandler;
        }

        /// <summary>
        /// Set RF level control to selected level
        /// </summary>
        /// <param name="level"> The selected rf level in tenth of dbm.</param>
        public void SetRfLevel(Int32 level)
        {
            rfLevel.SetSelection((object)level);
        }

        /// <summary>
        /// Enable/disable RF level control
        /// </summary>
        /// <param name="enable"> Enable or disable the control.</param>
        public void EnableRfLevel(bool enable)
        {
            rfLevel.Enable(enable);
            rfLevel.Visible(enable);
        }

        /// <summary>
        /// Set RF Frequency control to selected frequency
        /// </summary>
        /// <param name="rfRatekHz"> The selected RF frequency in kHz.</param>
        /// <returns> Nothing </returns>
        public void SetRfRatekHz(int rfRatekHz)
        {
            rfRate.SetRate(rfRatekHz);
        }

        /// <summary>
        /// This method is used to assign an event handler to the new RF rate event.
        /// </summary>
        /// <param name="gEventHandler">
        /// The event handler to be invoked when a new rate is selected.
        /// </param>
        public void SetRfRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
        {
            rfRate.NewRateSet += gEventHandler;
        }

        /// <summary>
        /// Enable/disable RF Frequency control.
        /// </summary>
        /// <param name="enable"> Enable or disable the control.</param>
        public void EnableRfFrequency(bool enable)
        {
            rfRate.Enabled = enable;
            rfRate.Visible = enable;
        }

        /// <summary>
        /// Set OFDM Modulation And Transmission Controls to the given values
        /// </summary>
        public void SetOfdmModControl(
            ModType                 Modulation,
            ModCodeRate             CodeRate,
            OfdmBandwidth           Bandwidth,
            OfdmConstellation       Constellation,
            OfdmGuardInterval       GuardInterval,
            OfdmInterleaving        Interleaving,
            OfdmTransmissionMode    TransMode)
        {
            this.ofdmModControl1.SetOfdmModControl(Modulation, CodeRate, Bandwidth, 
                Constellation, GuardInterval, Interleaving, TransMode);
        }

        /// <summary>
        /// This method is used to assign an event handler to the OFDM modulation and transmission
        /// parameter changed event.
        /// </summary>
        /// <param name="gEventHandler">
        /// The event handler to be invoked OFDM modulation and transmission parameters is changed.
        /// </param>
        public void SetOfdmModControlChangedEventHandler(OfdmModControl.NewOfdmModControlEventHandler gEventHandler)
        {
            this.ofdmModControl1.NewOfdmModControlSet += gEventHandler;
        }

        /// <summary>
        /// This method is used to assign an event handler to the Cell Id enable mode changed event.
        /// </summary>
        /// <param name="gEventHandler">
        /// The event handler to be invoked when Cell Id enable mode is changed.
        /// </param>
        public void SetEnaCellIdChangedEventHandler(EventHandler gEventHandler)
        {
            OnEnaCellIdChange += gEventHandler;
        }

        /// <summary>
        /// This method is used to assign an event handler to the S48S49 enable mode changed event.
        /// </summary>
        /// <param name="gEventHandler">
        /// The event handler to be invoked when S48S49 enable mode is changed.
        /// </param>
        public void SetS48S49ChangedEventHandler(EventHandler gEventHandler)
        {
            OnEnaS48S49Change += gEventHandler;
        }

        /// <summary>
        /// This method is used to assign an event handler to the cell identifier changed event.
        /// </summary>
        /// <param name="gEventHandler">
        /// The event handler to be invoked cell identifier is changed.
        /// </param>
        public void SetCellIdChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler)
        {
            cellIdGenericNum.NewGenericNumSet += gEventHandler;
        }

        /// <summary>
        /// This method is used to assign an event handler to the Time Slicing on/off changed event.
        /// </summary>
        /// <param name="gEventHandler">
        /// The event handler to be invoked when Time Slicing on/off is changed.
        /// </param>
        public void SetTimeSlicingChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            timeSlicingOnOff.OnNewGenSelector += gEventHandler;
        }

        /// <summary>
        /// This method is used to assign an event handler to the MPE FEC on/off changed event.
        /// </summary>
        /// <param name="gEventHandler">
        /// The event handler to be invoked when MPE FEC on/off is changed.
        /// </param>
        public void SetMpeFecChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            mpeFecOnOff.OnNewGenSelector += gEventHandler;
        }

        /// <summary>
        /// Set the Service Indication items.
        /// </summary>
        /// <param name="svcIndEnabled">
        /// DVB-H service indication enabled.
        /// </param>
        /// <param name="cellIdentifier">
        /// Cell identifier.
        /// </param>
        /// <param name="svcS48S49Enabled">
        /// Signaling of time slicing and MPE FEC enabled.
        /// </param>
        /// <param name="timeSlicing">
        /// Indicates service uses time slicing for bursty transmission of time sliced data
        /// </param>
        /// <param name="mpeFec">
        /// Indicates time sliced data in this service uses MPE FEC
        /// </param>
        public void SetSvcIndication(bool svcIndEnabled, int cellIdentifier, 
                                  bool svcS48S49Enabled, bool timeSlicing, bool mpeFec)
        {
            if (svcIndEnabled == false)
                svcS48S49Enabled = false;
            m_EnaCellId = svcIndEnabled;
            enaCellIdCheckBox.Checked = svcIndEnabled;
            cellIdGenericNum.Enabled = svcIndEnabled;
            if (svcIndEnabled == true)
                cellIdGenericNum.SetGenericNum(cellIdentifier);
            else
                cellIdGenericNum.SetGenericNum(0);
            if (svcS48S49Enabled != true)
            {
                timeSlicing = false;
                mpeFec = false;
            }
            enaS48S49CheckBox.Enabled = svcIndEnabled;
            m_EnaS48S49 = svcS48S49Enabled;
            enaS48S49CheckBox.Checked = svcS48S49Enabled;
            timeSlicingOnOff.Enabled = svcS48S49Enabled;
            timeSlicingOnOff.SetSelection(timeSlicing);
            mpeFecOnOff.Enabled = svcS48S49Enabled;
            mpeFecOnOff.SetSelection(mpeFec);
        }
        /// <summary>
        /// Get the Service Indication items.
        /// </summary>
        /// <param name="svcIndEnabled">
        /// DVB-H service indication enabled.
        /// </param>
        /// <param name="cellIdentifier">
        /// Cell identifier.
        /// </param>
        /// <param name="svcS48S49Enabled">
        /// Signaling of time slicing and MPE FEC enabled.
        /// </param>
        /// <param name="timeSlicing">
        /// Indicates service uses time slicing for bursty transmission of time sliced data
        /// </param>
        /// <param name="mpeFec">
        /// Indicates time sliced data in this service uses MPE FEC
        /// </param>
        public void GetSvcIndication(ref bool svcIndEnabled, ref int cellIdentifier, 
                                  ref bool svcS48S49Enabled, ref bool timeSlicing, ref bool mpeFec)
        {
            object varSel = null;
            svcIndEnabled = m_EnaCellId;
            cellIdGenericNum.GetGenericNum(ref cellIdentifier);
            svcS48S49Enabled = m_EnaS48S49;
            timeSlicingOnOff.GetSelection(ref varSel);
            timeSlicing = (bool)varSel;
            mpeFecOnOff.GetSelection(ref varSel);
            mpeFec = (bool)varSel;
        }

        /// <summary>
        /// Handles a change of the Cell Id checkbox.
        /// </summary>
        /// <param name="sender"> Sender of message.</param>
        /// <param name="e"> Event arguments.</param>
        /// <returns> Nothing </returns>
        private void enaCellIdCheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            if (enaCellIdCheckBox.Checked != m_EnaCellId)
            {
                m_EnaCellId = enaCellIdCheckBox.Checked;

                // Raise the OnEnaCellIdChanged event to any listening forms.
                OnEnaCellIdChange?.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Handles a change of the S48/S49 checkbox.
        /// </summary>
        /// <param name="sender"> Sender of message.</param>
        /// <param name="e"> Event arguments.</param>
        /// <returns> Nothing </returns>
        private void enaS48S49CheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            if (enaS48S49CheckBox.Checked != m_EnaS48S49)
            {
                m_EnaS48S49 = enaS48S49CheckBox.Checked;

                // Raise the OnEnaS48S49Changed event to any listening forms.
                OnEnaS48S49Change?.Invoke(sender, e);
            }
        }
        
        /// <summary>
        /// Callback for OK button.
        /// </summary>
        /// <param name="sender"> Sender of message.</param>
        /// <param name="e"> Event arguments.</param>
        /// <returns> Nothing </returns>
        private void OkButton_Click(object sender, EventArgs e)
        {
            this.Hide();
        }
    }
}
