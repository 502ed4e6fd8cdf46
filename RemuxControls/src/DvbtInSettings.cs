/*
 * Shows a fixed dialog for DVB-T input settings: a tuner frequency in kHz, an OFDM bandwidth
 * choice and an antenna power checkbox. The owner pushes values in through the Set methods,
 * subscribes to each control's change event through the matching forwarding method, and reads a
 * text summary from CreateSettingMsg. The antenna power checkbox starts hidden and disabled, and
 * stays out of the summary until EnableAntPower(true) is called. OK only hides the form, so the
 * same instance and its values can be shown again.
 */
namespace RemuxControls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using GarleRio.Mux.CommonTypes;

    public class DvbtInSettings : Form
    {
        private Container components;
        private Button OkButton;
        private Rate rfRate;
        private GenSelector genSelBandwidth;
        private CheckBox cbAntPower;

        /// <summary>
        /// UserInit must run after InitializeComponent because it configures the controls created
        /// there.
        /// </summary>
        public DvbtInSettings()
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
            this.cbAntPower = new CheckBox();
            this.genSelBandwidth = new GenSelector();
            this.rfRate = new Rate();
            base.SuspendLayout();
            this.OkButton.DialogResult = DialogResult.OK;
            Point location = new Point(12, 0x69);
            this.OkButton.Location = location;
            this.OkButton.Name = "OkButton";
            Size size = new Size(0x4b, 0x17);
            this.OkButton.Size = size;
            this.OkButton.TabIndex = 5;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new EventHandler(this.OkButton_Click);
            this.cbAntPower.AutoSize = true;
            ContentAlignment checkAlign = ContentAlignment.MiddleRight;
            this.cbAntPower.CheckAlign = checkAlign;
            location = new Point(12, 0x41);
            this.cbAntPower.Location = location;
            this.cbAntPower.Name = "cbAntPower";
            RightToLeft rightToLeft = RightToLeft.No;
            this.cbAntPower.RightToLeft = rightToLeft;
            size = new Size(0x62, 0x11);
            this.cbAntPower.Size = size;
            this.cbAntPower.TabIndex = 7;
            this.cbAntPower.Text = "Antenna power";
            this.cbAntPower.UseVisualStyleBackColor = true;
            location = new Point(10, 0x26);
            this.genSelBandwidth.Location = location;
            this.genSelBandwidth.Name = "genSelBandwidth";
            size = new Size(0xcd, 0x15);
            this.genSelBandwidth.Size = size;
            this.genSelBandwidth.TabIndex = 6;
            location = new Point(10, 12);
            this.rfRate.Location = location;
            this.rfRate.Name = "rfRate";
            size = new Size(0xbf, 20);
            this.rfRate.Size = size;
            this.rfRate.TabIndex = 2;
            SizeF ef = new SizeF(6f, 13f);
            base.AutoScaleDimensions = ef;
            AutoScaleMode fontt = AutoScaleMode.Font;
            base.AutoScaleMode = fontt;
            size = new Size(0xdd, 140);
            this.ClientSize = size;
            base.Controls.Add(this.cbAntPower);
            base.Controls.Add(this.genSelBandwidth);
            base.Controls.Add(this.rfRate);
            base.Controls.Add(this.OkButton);
            FormBorderStyle fixedDialog = FormBorderStyle.FixedDialog;
            base.FormBorderStyle = fixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            this.Name = "DvbtInSettings";
            FormStartPosition manual = FormStartPosition.Manual;
            base.StartPosition = manual;
            this.Text = "DVB-T Settings";
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Builds the summary from the controls' current state, for example "  RF freq\t\t\t:
        /// 474000 kHz\n  Bandwidth\t\t: 8 MHz\n" followed by "  Antenna power\t: On" only when the
        /// checkbox is enabled; that last line has no trailing newline.
        /// </summary>
        public void CreateSettingMsg(ref string msg)
        {
            string str;
            bool isChecked;
            string str2 = null;
            this.genSelBandwidth.GetSelection(ref str2);
            str = null;
            this.rfRate.GetRate(ref str);
            isChecked = this.cbAntPower.Checked;
            msg = "DVB-T Settings:\n" + "  RF freq\t\t\t: " + str + " kHz\n" + "  Bandwidth\t\t: " + str2 + "\n";
            if (this.cbAntPower.Enabled)
            {
                if (isChecked)
                {
                    msg = msg + "  Antenna power\t: On";
                }
                else
                {
                    msg = msg + "  Antenna power\t: Off";
                }
            }
        }

        /// <summary>
        /// Enabled and Visible are switched together, and CreateSettingMsg tests Enabled, so hiding
        /// the checkbox also drops it from the summary.
        /// </summary>
        public void EnableAntPower(bool enable)
        {
            this.cbAntPower.Enabled = enable;
            this.cbAntPower.Visible = enable;
        }

        /// <summary>
        /// Returns the checked state even while the checkbox is disabled and hidden.
        /// </summary>
        public void GetAntPower(ref bool antPower)
        {
            antPower = this.cbAntPower.Checked;
        }

        /// <summary>
        /// Set event handler for CheckStateChanged event.
        /// </summary>
        /// <param name="gEventHandler"> Event handler.</param>
        public void SetAntPowerChangedEventHandler(EventHandler gEventHandler)
        {
            // Each call adds another subscription; nothing here removes earlier handlers.
            this.cbAntPower.CheckStateChanged += gEventHandler;
        }

        /// <summary>
        /// Set event handler for OnNewGenSelector event.
        /// </summary>
        /// <param name="gEventHandler"> Event handler.</param>
        public void SetBandwidthChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            this.genSelBandwidth.OnNewGenSelector += gEventHandler;
        }

        public void SetAntPower(bool antPower)
        {
            // Changing Checked from code raises CheckStateChanged, so handlers added through
            // SetAntPowerChangedEventHandler also fire on programmatic changes.
            this.cbAntPower.Checked = antPower;
        }

        public void SetBandwidth(OfdmBandwidth bandwidth)
        {
            // UserInit only offers BW_6MHZ, BW_7MHZ and BW_8MHZ.
            this.genSelBandwidth.SetSelection(bandwidth);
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
            // Hide rather than Close keeps the form and its control values alive for the next
            // Show.
            base.Hide();
        }

        private void UserInit()
        {
            this.Text = "DVB-T Settings";
            this.rfRate.InitRate(false, "Tuner freq.", "kHz", false, false, 0);
            // Values and labels are paired by position, and the final argument 2 is the position
            // of the 8 MHz pair in these arrays.
            this.genSelBandwidth.Init("Bandwidth", new object[] { OfdmBandwidth.BW_6MHZ, OfdmBandwidth.BW_7MHZ, OfdmBandwidth.BW_8MHZ }, new string[] { "6 MHz", "7 MHz", "8 MHz" }, 2);
            // Antenna power starts off and hidden until the owner opts in through EnableAntPower.
            this.cbAntPower.Enabled = false;
            this.cbAntPower.Visible = false;
            this.cbAntPower.Checked = false;
        }
    }
}
