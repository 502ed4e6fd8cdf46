/*
 * A fixed-size dialog that edits DVB-S/S2 input settings: a tuner frequency in kHz through a Rate
 * control, plus LNB enable, 22 kHz tone and H/V polarisation. The constructor builds the controls,
 * then UserInit sets defaults and hooks OnLnbEnableChanged so that toggling the enable box enables
 * or greys out the tone and polarisation controls. Callers push values with the Set methods,
 * subscribe to changes, and read values back with the Get methods or CreateSettingMsg.
 * m_PreventRecursion is raised while EnableLnb and SetLnbEnable change controls themselves, so the
 * internal handler skips those changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;

namespace RemuxControls
{
    /// <summary>Class for DVB-S/S2 Input Settings.</summary>
    public class Dvbs2InSettings : Form
    {
        private Button OkButton;
        private Rate rfRate;
        private CheckBox cbLnbEnable;
        private RadioButton rbPolVert;
        private RadioButton rbPolHorz;
        private CheckBox cbLnbTone;
        private Label lbPol;
        private System.ComponentModel.Container components;

        /// <summary>Flag to prevent recursion because of checking checkboxes.</summary>
        private bool m_PreventRecursion;

        /// <summary>Constructor for the input settings class.</summary>
        public Dvbs2InSettings()
        {
            InitializeComponent();
            UserInit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            OkButton = new Button();
            rfRate = new Rate();
            cbLnbEnable = new CheckBox();
            rbPolVert = new RadioButton();
            rbPolHorz = new RadioButton();
            cbLnbTone = new CheckBox();
            lbPol = new Label();
            SuspendLayout();
            // 
            // OkButton
            // 
            OkButton.DialogResult = DialogResult.OK;
            OkButton.Location = new Point(12, 112);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(75, 23);
            OkButton.TabIndex = 5;
            OkButton.Text = "OK";
            OkButton.UseVisualStyleBackColor = true;
            OkButton.Click += new EventHandler(OkButton_Click);
            // 
            // rfRate
            // 
            rfRate.Location = new Point(10, 12);
            rfRate.Name = "rfRate";
            rfRate.Size = new Size(191, 20);
            rfRate.TabIndex = 2;
            // 
            // cbLnbEnable
            // 
            cbLnbEnable.AutoSize = true;
            cbLnbEnable.Location = new Point(22, 38);
            cbLnbEnable.Name = "cbLnbEnable";
            cbLnbEnable.RightToLeft = RightToLeft.Yes;
            cbLnbEnable.Size = new Size(88, 17);
            cbLnbEnable.TabIndex = 7;
            cbLnbEnable.Text = "LNB enabled";
            cbLnbEnable.UseVisualStyleBackColor = true;
            // 
            // rbPolVert
            // 
            rbPolVert.AutoSize = true;
            rbPolVert.Location = new Point(135, 84);
            rbPolVert.Name = "rbPolVert";
            rbPolVert.Size = new Size(32, 17);
            rbPolVert.TabIndex = 8;
            rbPolVert.TabStop = true;
            rbPolVert.Text = "V";
            rbPolVert.UseVisualStyleBackColor = true;
            // 
            // rbPolHorz
            // 
            rbPolHorz.AutoSize = true;
            rbPolHorz.Location = new Point(96, 84);
            rbPolHorz.Name = "rbPolHorz";
            rbPolHorz.Size = new Size(33, 17);
            rbPolHorz.TabIndex = 9;
            rbPolHorz.TabStop = true;
            rbPolHorz.Text = "H";
            rbPolHorz.UseVisualStyleBackColor = true;
            // 
            // cbLnbTone
            // 
            cbLnbTone.AutoSize = true;
            cbLnbTone.Location = new Point(39, 61);
            cbLnbTone.Name = "cbLnbTone";
            cbLnbTone.RightToLeft = RightToLeft.Yes;
            cbLnbTone.Size = new Size(71, 17);
            cbLnbTone.TabIndex = 11;
            cbLnbTone.Text = "LNB tone";
            cbLnbTone.UseVisualStyleBackColor = true;
            // 
            // lbPol
            // 
            lbPol.AutoSize = true;
            lbPol.Location = new Point(32, 86);
            lbPol.Name = "lbPol";
            lbPol.Size = new Size(61, 13);
            lbPol.TabIndex = 12;
            lbPol.Text = "Polarisation";
            // 
            // Dvbs2InSettings
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(248, 147);
            Controls.Add(lbPol);
            Controls.Add(cbLnbTone);
            Controls.Add(rbPolHorz);
            Controls.Add(rbPolVert);
            Controls.Add(cbLnbEnable);
            Controls.Add(rfRate);
            Controls.Add(OkButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Dvbs2InSettings";
            StartPosition = FormStartPosition.Manual;
            Text = "DVB-S/S2 Settings";
            ResumeLayout(false);
            PerformLayout();
        }

        #region Public methods

        private void UserInit()
        {
            Text = "DVB-S/S2 Settings";
            rfRate.InitRate(false, "Tuner freq.", "kHz", false, false, 0);

            // Disable LNB controls if LNB is disabled
            EnableLnb(false);
            // Initialize controls
            SetLnbEnable(false);
            SetLnbTone(false);
            // Defaults are applied before OnLnbEnableChanged is registered, so the handler does
            // not run for these initial values.
            SetLnbPolarisation(Polarisation.Horz);
            // Register LNB enable changed handler
            cbLnbEnable.CheckStateChanged += OnLnbEnableChanged;
            // Prevention of recursion
            m_PreventRecursion = false;
        }

        /// <summary> Create string with dvbs/s2 settings. </summary>
        /// <param name="msg"> receives the string with dvbs/s2 settings. </param>
        public void CreateSettingMsg(ref string msg)
        {
            bool lnbEnable = false, lnbTone = false;
            Polarisation polarisation;
            string s;

            string rfRateStr = null;
            rfRate.GetRate(ref rfRateStr);
            GetLnbEnable(ref lnbEnable);
            GetLnbTone(ref lnbTone);
            // A ref argument must be definitely assigned, so it gets a value here even though
            // GetLnbPolarisation overwrites it.
            polarisation = Polarisation.Horz;
            GetLnbPolarisation(ref polarisation);

            // For a rate string of 11700000 this starts "DVB-S/S2 Settings:" followed by "  RF
            // freq" with tabs, ": 11700000 kHz" and a newline.
            s = "DVB-S/S2 Settings:\n" +
                "  RF freq\t\t\t: " + rfRateStr + " kHz\n";
            msg = s;
            // With the LNB disabled, the message ends after the LNB control line, and tone and
            // polarisation are left out.
            if (!lnbEnable)
            {
                msg = s + "  LNB control\t\t: " + " off \n";
                return;
            }
            if (lnbTone)
                msg = s + "  LNB 22kHz tone\t: " + " on \n";
            else
                msg = s + "  LNB 22kHz tone\t: " + " off \n";
            // Any polarisation other than Horz is reported as vertical.
            if (polarisation == Polarisation.Horz)
                msg = msg + "  LNB polarisation\t: " + " horizontal \n";
            else
                msg = msg + "  LNB polarisation\t: " + " vertical \n";
        }

        /// <summary>Set the RF frequency in kHz.</summary>
        public void SetRfRatekHz(int rfRatekHz)
        {
            rfRate.SetRate(rfRatekHz);
        }

        /// <summary>Set event handler for rate.</summary>
        public void SetRfRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
        {
            rfRate.NewRateSet += gEventHandler;
        }

        public void SetLnbEnableChangedEventHandler(EventHandler gEventHandler)
        {
            cbLnbEnable.CheckStateChanged += gEventHandler;
        }

        /// <summary>
        /// Passing false disables the enable box and every dependent control. Passing true
        /// re-enables only the enable box, and the dependents keep their current Enabled state.
        /// </summary>
        public void EnableLnb(bool LnbEnable)
        {
            m_PreventRecursion = true;
            cbLnbEnable.Enabled = LnbEnable;
            if (LnbEnable == false)
            {
                cbLnbTone.Enabled = false;
                lbPol.Enabled = false;
                rbPolHorz.Enabled = false;
                rbPolVert.Enabled = false;
            }
            m_PreventRecursion = false;
        }

        public void SetLnbEnable(bool LnbEnable)
        {
            m_PreventRecursion = true;
            // Changing Checked raises CheckStateChanged at once. The flag makes OnLnbEnableChanged
            // skip it, but handlers added through SetLnbEnableChangedEventHandler still fire.
            cbLnbEnable.Checked = LnbEnable;
            cbLnbTone.Enabled = LnbEnable;
            lbPol.Enabled = LnbEnable;
            rbPolHorz.Enabled = LnbEnable;
            rbPolVert.Enabled = LnbEnable;
            m_PreventRecursion = false;
        }

        // Fires when the Lnb Enable check box gets checked or unchecked
        // without keeping mouse button down.
        private void OnLnbEnableChanged(Object sender, System.EventArgs e)
        {
            // Runs only for changes not made by EnableLnb or SetLnbEnable, which set the dependent
            // controls themselves.
            if (!m_PreventRecursion)
            {
                var enable = cbLnbEnable.Checked;
                cbLnbTone.Enabled = enable;
                lbPol.Enabled = enable;
                rbPolHorz.Enabled = enable;
                rbPolVert.Enabled = enable;
            }
        }

        public void GetLnbEnable(ref bool LnbEnable)
        {
            LnbEnable = cbLnbEnable.Checked;
        }

        public void SetLnbToneChangedEventHandler(EventHandler gEventHandler)
        {
            cbLnbTone.CheckStateChanged += gEventHandler;
        }

        public void SetLnbTone(bool LnbTone)
        {
            cbLnbTone.Checked = LnbTone;
        }

        public void GetLnbTone(ref bool LnbTone)
        {
            LnbTone = cbLnbTone.Checked;
        }

        public void SetLnbPolarisationChangedEventHandler(EventHandler gEventHandler)
        {
            // Only the horizontal button is hooked. Both radio buttons share the form as their
            // container, so selecting either one flips rbPolHorz.Checked and raises this event.
            rbPolHorz.CheckedChanged += gEventHandler;
        }

        public void SetLnbPolarisation(Polarisation LnbPolarisation)
        {
            // A value that is neither Horz nor Vert leaves both buttons unchecked, and
            // GetLnbPolarisation then reports Vert.
            byte byIM = (byte)(LnbPolarisation == Polarisation.Horz ? 1 : 0);
            rbPolHorz.Checked = (byIM == 0) ? false : true;
            byIM = (byte)(LnbPolarisation == Polarisation.Vert ? 1 : 0);
            rbPolVert.Checked = (byIM == 0) ? false : true;
        }

        public void GetLnbPolarisation(ref Polarisation LnbPolarisation)
        {
            // Any state other than horizontal checked counts as vertical.
            LnbPolarisation = rbPolHorz.Checked ? Polarisation.Horz : Polarisation.Vert;
        }

        #endregion Public methods

        private void OkButton_Click(
            Object sender,
            System.EventArgs e)
        {
            // Hiding keeps the instance and its control values, so the dialog can be shown again
            // with the same settings.
            Hide();
        }
    }
}
