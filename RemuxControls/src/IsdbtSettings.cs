/*
 * A fixed-size dialog that shows and edits ISDB-T output settings: a transport stream rate, three
 * layer rates, an RF frequency in kHz and an RF level. Callers push values in through the Set
 * methods and can attach handlers that fire when the RF frequency or RF level changes. They can
 * also show or hide the two RF controls and read everything back as one text block from
 * CreateSettingMsg. The constructor configures the controls only after InitializeComponent has
 * created them. The OK button hides the form rather than closing it, so the same instance and its
 * values can be shown and read again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RemuxControls
{
    /// <summary>
    /// Summary description for IsdbtSettings.
    /// </summary>
    public class IsdbtSettings : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button OkButton;
        private RemuxControls.Rate tsRate;
        /// <summary>
        /// Unlike the other Rate controls, this one is set up in kHz and can be shown or hidden on
        /// its own through EnableRfFrequency.
        /// </summary>
        private RemuxControls.Rate rfRate;
        /// <summary>
        /// Holds a fixed list of RF levels stored as boxed ints in tenths of a dBm, each paired
        /// with a display string.
        /// </summary>
        private RemuxControls.GenUpDown rfLevel;
        private RemuxControls.Rate lARate;
        private RemuxControls.Rate lBRate;
        private RemuxControls.Rate lCRate;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public IsdbtSettings()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // This must run after InitializeComponent, because it calls methods on the Rate and
            // GenUpDown instances that InitializeComponent creates.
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
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.OkButton = new System.Windows.Forms.Button();
            this.rfLevel = new RemuxControls.GenUpDown();
            this.lCRate = new RemuxControls.Rate();
            this.lBRate = new RemuxControls.Rate();
            this.lARate = new RemuxControls.Rate();
            this.rfRate = new RemuxControls.Rate();
            this.tsRate = new RemuxControls.Rate();
            this.SuspendLayout();
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point(12, 182);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 7;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // rfLevel
            // 
            this.rfLevel.Location = new System.Drawing.Point(12, 142);
            this.rfLevel.Name = "rfLevel";
            this.rfLevel.Size = new System.Drawing.Size(201, 22);
            this.rfLevel.TabIndex = 6;
            // 
            // lCRate
            // 
            this.lCRate.Location = new System.Drawing.Point(12, 90);
            this.lCRate.Name = "lCRate";
            this.lCRate.Size = new System.Drawing.Size(191, 20);
            this.lCRate.TabIndex = 4;
            // 
            // lBRate
            // 
            this.lBRate.Location = new System.Drawing.Point(12, 64);
            this.lBRate.Name = "lBRate";
            this.lBRate.Size = new System.Drawing.Size(191, 20);
            this.lBRate.TabIndex = 3;
            // 
            // lARate
            // 
            this.lARate.Location = new System.Drawing.Point(12, 38);
            this.lARate.Name = "lARate";
            this.lARate.Size = new System.Drawing.Size(191, 20);
            this.lARate.TabIndex = 2;
            // 
            // rfRate
            // 
            this.rfRate.Location = new System.Drawing.Point(12, 116);
            this.rfRate.Name = "rfRate";
            this.rfRate.Size = new System.Drawing.Size(191, 20);
            this.rfRate.TabIndex = 5;
            // 
            // tsRate
            // 
            this.tsRate.Location = new System.Drawing.Point(12, 12);
            this.tsRate.Name = "tsRate";
            this.tsRate.Size = new System.Drawing.Size(191, 20);
            this.tsRate.TabIndex = 1;
            // 
            // IsdbtSettings
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(215, 217);
            this.Controls.Add(this.rfLevel);
            this.Controls.Add(this.lCRate);
            this.Controls.Add(this.lBRate);
            this.Controls.Add(this.lARate);
            this.Controls.Add(this.rfRate);
            this.Controls.Add(this.tsRate);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IsdbtSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "ISDB-T Settings";
            this.ResumeLayout(false);
        }
        #endregion
        private void UserInit()
        {
            // The first four controls are set up the same way in bps, and the RF frequency control
            // in kHz; the remaining arguments are identical for all five.
            tsRate.InitRate(false, "Out rate", "bps", true, false, 0);
            lARate.InitRate(false, "Layer A rate", "bps", true, false, 0);
            lBRate.InitRate(false, "Layer B rate", "bps", true, false, 0);
            lCRate.InitRate(false, "Layer C rate", "bps", true, false, 0);
            rfRate.InitRate(false, "RF freq", "kHz", false, false, 0);

            //Fill int values 0 down to -1000 (0.1dBm steps) with displayed names 0.0dBm to -100.0dBm
            ValueType[] values = new ValueType[201];
            string[] names = new string[201];
            for (int i = 0; i < values.Length; i++)
            {
                // The step between entries is 5 tenths, so the list covers 0 to -100.0 dBm in 0.5
                // dBm steps. For example, i = 1 gives 10 / -2 = -5, shown as -0.5, and i = 200
                // gives -1000, shown as -100.0.
                int value = (i * 10) / -2;
                values[i] = value;
                double dblName = value / 10.0;
                // The "0.0" format always shows one decimal place, using the current culture's
                // decimal separator.
                names[i] = dblName.ToString("0.0");
            }
            rfLevel.Init("RF level", "dBm", values, names, 0);
        }
        /// <summary>
        /// CreateSettingMsg
        /// </summary>
        /// <param name="msg">(OUT) Settings message</param>
        public void CreateSettingMsg(ref string msg)
        {
            string bitRate = null;
            string outRateA = null;
            string outRateB = null;
            string outRateC = null;
            string rfMsg = null;
            string rfLevelMsg = null;
            tsRate.GetRate(ref bitRate);
            lARate.GetRate(ref outRateA);
            lBRate.GetRate(ref outRateB);
            lCRate.GetRate(ref outRateC);
            const string inc = " bps\n";
            // The four rate lines always appear, and each ends with " bps" and a newline, whatever
            // value the Rate controls return.
            msg = "ISDB-T Settings:\n" +
                  "  Bitrate\t\t\t: " + bitRate + inc +
                  "  Layer A rate\t\t: " + outRateA + inc +
                  "  Layer B rate\t\t: " + outRateB + inc +
                  "  Layer C rate\t\t: " + outRateC + inc;
            // The RF frequency line is added only while the control is enabled.
            // EnableRfFrequency(false) therefore leaves it out of the message.
            if (rfRate.Enabled)
            {
                rfMsg = null;
                rfRate.GetRate(ref rfMsg);
                msg += ("  RF freq\t\t\t: " + rfMsg + " kHz\n");
            }
            if (rfLevel.IsEnabled() == true)
            {
                rfLevelMsg = null;
                rfLevel.GetSelection(ref rfLevelMsg);
                // The RF level line is preceded by an extra blank line and, unlike the other
                // lines, has no trailing newline.
                msg += ("\n" + "  RF level\t\t\t: " + rfLevelMsg + " dBm");
            }
        }
        /// <summary>
        /// SetRate
        /// </summary>
        /// <param name="iRate">(IN) Transport stream rate in bps</param>
        public void SetRate(int iRate)
        {
            tsRate.SetRate(iRate);
        }
        /// <summary>
        /// SetLayerRates
        /// </summary>
        /// <param name="rateA">(IN) Layer A rate in bps</param>
        /// <param name="rateB">(IN) Layer B rate in bps</param>
        /// <param name="rateC">(IN) Layer C rate in bps</param>
        public void SetLayerRates(int rateA, int rateB, int rateC)
        {
            lARate.SetRate(rateA);
            lBRate.SetRate(rateB);
            lCRate.SetRate(rateC);
        }
        /// <summary>
        /// SetRfLevelChangedEventHandler
        /// </summary>
        /// <param name="gEventHandler">(IN) new NewGenUpDownEventHandler</param>
        public void SetRfLevelChangedEventHandler(GenUpDown.NewGenUpDownEventHandler gEventHandler)
        {
            // Handlers are added with +=, so calling this twice with the same handler subscribes
            // it twice.
            rfLevel.OnNewGenUpDown += gEventHandler;
        }
        /// <summary>
        /// SetRfLevel
        /// </summary>
        /// <param name="level">(IN) RF level</param>
        public void SetRfLevel(int level)
        {
            // The level is boxed as an int, the same type as the entries UserInit stores. Like
            // those entries, it is given in tenths of a dBm, so -5 stands for -0.5 dBm.
            rfLevel.SetSelection((object)level);
        }
        /// <summary>
        /// EnableRfLevel
        /// </summary>
        /// <param name="enable">(IN) Enable/disable rf level control</param>
        public void EnableRfLevel(bool enable)
        {
            rfLevel.Enable(enable);
            // The control is hidden as well as disabled, and CreateSettingMsg then omits the RF
            // level line.
            rfLevel.Visible(enable);
        }

        /// <summary>
        /// SetRfRatekHz
        /// </summary>
        /// <param name="rfRatekHz">(IN) rfRatekHz</param>
        public void SetRfRatekHz(int rfRatekHz)
        {
            rfRate.SetRate(rfRatekHz);
        }
        /// <summary>
        /// SetRfRateChangedEventHandler
        /// </summary>
        /// <param name="gEventHandler">(IN) new NewRateEventHandler</param>
        public void SetRfRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
        {
            // As with the RF level handler, repeated calls add the same handler more than once.
            rfRate.NewRateSet += gEventHandler;
        }
        /// <summary>
        /// EnableRfFrequency
        /// </summary>
        /// <param name="enable">(IN) Enable/disable rf rate control</param>
        public void EnableRfFrequency(bool enable)
        {
            rfRate.Enabled = enable;
            rfRate.Visible = enable;
        }
        #region Event handler
        #region OkButton_Click
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // Hiding the form keeps the instance and its control values alive, so CreateSettingMsg
            // can still read them after the dialog is dismissed.
            Hide();
        }
        #endregion
        #endregion
    }
}
