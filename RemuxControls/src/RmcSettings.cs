/*
 * A small dialog that edits two remote-control settings: an enabled flag and a listen port number.
 * The caller fills it with SetRmcSettings, shows it, and reads the values back with GetRmcSettings
 * after OK has hidden it. Whenever the check box changes, its handler enables or disables the port
 * field to match. The dialog title can be replaced through Init.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RemuxControls
{
    /// <summary>
    /// Summary description for RmcSettings.
    /// </summary>
    public class RmcSettings : Form
    {
        private Button OkButton;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;
        private CheckBox cbRmcEnabled;
        private GenericNum ipPort1;

        public RmcSettings()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // This must follow InitializeComponent, because UserInit configures the check box and
            // the port field that InitializeComponent creates.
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
            this.cbRmcEnabled = new System.Windows.Forms.CheckBox();
            this.ipPort1 = new RemuxControls.GenericNum();
            this.SuspendLayout();
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point(12, 71);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 4;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // cbRmcEnabled
            // 
            this.cbRmcEnabled.AutoSize = true;
            this.cbRmcEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbRmcEnabled.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbRmcEnabled.Location = new System.Drawing.Point(47, 12);
            this.cbRmcEnabled.Name = "cbRmcEnabled";
            this.cbRmcEnabled.Size = new System.Drawing.Size(65, 17);
            this.cbRmcEnabled.TabIndex = 5;
            this.cbRmcEnabled.Text = "Enabled";
            this.cbRmcEnabled.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.cbRmcEnabled.UseVisualStyleBackColor = true;
            this.cbRmcEnabled.CheckedChanged += new System.EventHandler(this.cbRmcEnabled_CheckedChanged);
            // 
            // ipPort1
            // 
            this.ipPort1.Location = new System.Drawing.Point(12, 35);
            this.ipPort1.Name = "ipPort1";
            this.ipPort1.Size = new System.Drawing.Size(135, 20);
            this.ipPort1.TabIndex = 6;
            // 
            // RmcSettings
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(189, 106);
            this.Controls.Add(this.ipPort1);
            this.Controls.Add(this.cbRmcEnabled);
            this.Controls.Add(this.OkButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RmcSettings";
            this.Text = "Remote Control Setting";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private void UserInit()
        {
            // The box already starts unchecked, so setting it to false raises no CheckedChanged
            // event. That is why the port field is disabled explicitly two lines below.
            cbRmcEnabled.Checked = false;
            ipPort1.InitGenericNum("IP port", false, 0, 0, 65535);
            ipPort1.Enabled = false;
        }

        /// <summary>
        /// Init
        /// </summary>
        /// <param name="text">(IN) Dialog title</param>
        public void Init(string text)
        {
            this.Text = text;
        }
        /// <summary>
        /// SetRmcSettings
        /// </summary>
        /// <param name="enabled">(IN) True if RMC is enabled, false else</param>
        /// <param name="portNr">(IN) RMC listen port number</param>
        public void SetRmcSettings(bool enabled, int portNr)
        {
            // Assigning Checked raises CheckedChanged only when the value actually changes. The
            // next two lines therefore update the port field directly, so it is correct even when
            // the flag is unchanged.
            cbRmcEnabled.Checked = enabled;
            ipPort1.SetGenericNum(portNr);
            ipPort1.Enabled = enabled;
        }
        /// <summary>
        /// GetRmcSettings
        /// </summary>
        /// <param name="enabled">(OUT) True if RMC is enabled, false else</param>
        /// <param name="portNr">(OUT)RMC listen port number</param>
        public void GetRmcSettings(ref bool enabled, ref int portNr)
        {
            enabled = cbRmcEnabled.Checked;
            // The port is read even when remote control is disabled, so the caller gets whatever
            // value the field holds.
            ipPort1.GetGenericNum(ref portNr);
        }
        #region Event handlers
        #region cbRmcEnabled_CheckedChanged
        private void cbRmcEnabled_CheckedChanged(object sender, EventArgs e)
        {
            ipPort1.Enabled = cbRmcEnabled.Checked;
        }
        #endregion
        #region OkButton_Click
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // The form is hidden rather than closed, so GetRmcSettings can still read the check
            // box and the port field afterwards.
            Hide();
        }
        #endregion
        #endregion
    }
}
