/*
 * Shows a fixed dialog for DVB-T output settings: an output bitrate in bps, an optional RF
 * frequency in kHz, an optional RF level in dBm, and the OFDM modulation parameters held by an
 * embedded modulation control. The owner sets values and subscribes to change events through thin
 * forwarding methods, and reads a multi-line summary from CreateSettingMsg. RF frequency and RF
 * level can be switched on or off with EnableRfFrequency and EnableRfLevel. The summary includes
 * those two lines only while the matching control is enabled. OK only hides the form, so one
 * instance can be reused.
 */
namespace RemuxControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using GarleRio.Mux.CommonTypes;

    public class DvbtSettings : Form
    {
        private Container components;
        private Button OkButton;
        /// <summary>
        /// Holds the output bitrate; UserInit labels it "Out rate" in bps.
        /// </summary>
        private Rate rate1;
        private Rate rfRate;
        private OfdmModControl ofdmModControl1;
        /// <summary>
        /// RF level selector whose items are integers in tenths of a dB, built in UserInit.
        /// </summary>
        private GenUpDown rfLevel;

        public DvbtSettings()
        {
            this.InitializeComponent();
            this.UserInit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.OkButton = new Button();
            this.ofdmModControl1 = new OfdmModControl();
            this.rfRate = new Rate();
            this.rate1 = new Rate();
            this.rfLevel = new GenUpDown();
            base.SuspendLayout();
            this.OkButton.DialogResult = DialogResult.OK;
            Point location = new Point(12, 0x117);
            this.OkButton.Location = location;
            this.OkButton.Name = "OkButton";
            Size size = new Size(0x4b, 0x17);
            this.OkButton.Size = size;
            this.OkButton.TabIndex = 5;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new EventHandler(this.OkButton_Click);
            location = new Point(12, 0x5c);
            this.ofdmModControl1.Location = location;
            this.ofdmModControl1.Name = "ofdmModControl1";
            size = new Size(0xb3, 0xa1);
            this.ofdmModControl1.Size = size;
            this.ofdmModControl1.TabIndex = 4;
            location = new Point(12, 0x26);
            this.rfRate.Location = location;
            this.rfRate.Name = "rfRate";
            size = new Size(0xbf, 20);
            this.rfRate.Size = size;
            this.rfRate.TabIndex = 2;
            location = new Point(12, 12);
            this.rate1.Location = location;
            this.rate1.Name = "rate1";
            size = new Size(0xbf, 20);
            this.rate1.Size = size;
            this.rate1.TabIndex = 1;
            location = new Point(12, 64);
            this.rfLevel.Location = location;
            this.rfLevel.Name = "rfLevel";
            size = new Size(0xcd, 0x16);
            this.rfLevel.Size = size;
            this.rfLevel.TabIndex = 3;
            SizeF ef = new SizeF(6f, 13f);
            base.AutoScaleDimensions = ef;
            AutoScaleMode fontt = AutoScaleMode.Font;
            base.AutoScaleMode = fontt;
            size = new Size(0xd7, 310);
            this.ClientSize = size;
            base.Controls.Add(this.rfLevel);
            base.Controls.Add(this.ofdmModControl1);
            base.Controls.Add(this.rfRate);
            base.Controls.Add(this.rate1);
            base.Controls.Add(this.OkButton);
            FormBorderStyle fixedDialog = FormBorderStyle.FixedDialog;
            base.FormBorderStyle = fixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            this.Name = "DvbtSettings";
            FormStartPosition manual = FormStartPosition.Manual;
            base.StartPosition = manual;
            this.Text = "DVB-T Settings";
            base.ResumeLayout(false);
        }

        /// <summary>
        /// The seven OFDM fields are read up front. The bitrate line is always written, the RF
        /// frequency and RF level lines are added only when their controls are enabled, and the
        /// seven OFDM lines follow. The last OFDM line has no trailing newline.
        /// </summary>
        public void CreateSettingMsg(ref string msg)
        {
            string newLine;
            string rate = null;
            string rfFreq = null;
            string rfLevelText = null;
            string modulation = null;
            string codeRate = null;
            string bandwidth = null;
            string constellation = null;
            string guardInterval = null;
            string interleaving = null;
            string transMode = null;
            this.ofdmModControl1.GetOfdmModControl(ref modulation, ref codeRate, ref bandwidth, ref constellation, ref guardInterval, ref interleaving, ref transMode);
            rate = null;
            this.rate1.GetRate(ref rate);
            msg = "DVB-T Settings:\n" + "  Bitrate\t\t\t: " + rate + " bps\n";
            // Tests the Enabled flag that EnableRfFrequency sets, so a hidden frequency control is
            // left out of the summary.
            if (this.rfRate.Enabled)
            {
                rfFreq = null;
                this.rfRate.GetRate(ref rfFreq);
                msg = msg + "  RF freq\t\t\t: " + rfFreq + " kHz\n";
            }
            if (this.rfLevel.IsEnabled())
            {
                rfLevelText = null;
                this.rfLevel.GetSelection(ref rfLevelText);
                msg = msg + "  RF level\t\t\t: " + rfLevelText + " dBm\n";
            }
            newLine = "\n";
            // string.Concat over an object array writes any null entry as an empty string, so a
            // field the OFDM control leaves null gives an empty value rather than an exception.
            msg = string.Concat(new object[] { 
                msg, "  Modulation type\t\t: ", modulation, newLine, "  Code rate\t\t: ", codeRate, newLine, "  Bandwidth\t\t: ", bandwidth, newLine, "  Constellation\t\t: ", constellation, newLine, "  Guard interval\t\t: ", guardInterval, 
                newLine, "  Interleaving\t\t: ", interleaving, newLine, "  Transmission mode\t: ", transMode
             });
        }

        /// <summary>
        /// Enabled and Visible are kept in step so the summary check on Enabled matches what the
        /// user sees.
        /// </summary>
        public void EnableRfFrequency(bool enable)
        {
            this.rfRate.Enabled = enable;
            this.rfRate.Visible = enable;
        }

        /// <summary>
        /// Both enabled state and visibility go through GenUpDown methods, and CreateSettingMsg
        /// checks IsEnabled.
        /// </summary>
        public void EnableRfLevel(bool enable)
        {
            this.rfLevel.Enable(enable);
            this.rfLevel.Visible(enable);
        }

        /// <summary>
        /// Set event handler for NewGenUpDown event.
        /// </summary>
        /// <param name="gEventHandler"> Event handler.</param>
        public void SetRfLevelChangedEventHandler(GenUpDown.NewGenUpDownEventHandler gEventHandler)
        {
            this.rfLevel.OnNewGenUpDown += gEventHandler;
        }

        public void SetOfdmModControl(ModType Modulation, ModCodeRate CodeRate, OfdmBandwidth Bandwidth, OfdmConstellation Constellation, OfdmGuardInterval GuardInterval, OfdmInterleaving Interleaving, OfdmTransmissionMode TransMode)
        {
            this.ofdmModControl1.SetOfdmModControl(Modulation, CodeRate, Bandwidth, Constellation, GuardInterval, Interleaving, TransMode);
        }

        public void SetOfdmModControlChangedEventHandler(OfdmModControl.NewOfdmModControlEventHandler gEventHandler)
        {
            this.ofdmModControl1.NewOfdmModControlSet += gEventHandler;
        }

        public void SetRate(int iRate)
        {
            this.rate1.SetRate(iRate);
        }

        public void SetRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
        {
            this.rate1.NewRateSet += gEventHandler;
        }

        /// <summary>
        /// The level is in tenths of a dB, matching the items built in UserInit; for example, -35
        /// selects the item labelled "-3.5".
        /// </summary>
        public void SetRfLevel(int level)
        {
            this.rfLevel.SetSelection((object)level);
        }

        public void SetRfRatekHz(int rfRatekHz)
        {
            this.rfRate.SetRate(rfRatekHz);
        }

        public void SetRfRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
        {
            this.rfRate.NewRateSet += gEventHandler;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            base.Hide();
        }

        private void UserInit()
        {
            this.Text = "DVB-T Settings";
            // Sets the modulation control up for the DvbtOut interface type.
            this.ofdmModControl1.InitOfdmMode(IoItfType.DvbtOut);
            this.rate1.InitRate(false, "Out rate", "bps", true, false, 0);
            this.rfRate.InitRate(false, "RF freq", "kHz", false, false, 0);
            // 0xc9 gives 201 RF level entries.
            int length = 0xc9;
            ValueType[] items = new ValueType[length];
            string[] strArray = new string[length];
            for (int index = 0; index < length; index++)
            {
                // Each step is -5 tenths of a dB: index 0 gives 0, index 1 gives -5, and index 200
                // gives -1000. Divided by 10 for display, these become "0.0", "-0.5" … "-100.0"
                // dBm.
                int level = (index * 10) / -2;
                items[index] = level;
                double leveldBm = level / 10d;
                strArray[index] = leveldBm.ToString("0.0");
            }
            // The final argument 0 is the position of the "0.0" entry.
            this.rfLevel.Init("RF level", "dBm", items, strArray, 0);
        }
    }
}
