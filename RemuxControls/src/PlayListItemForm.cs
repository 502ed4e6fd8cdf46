/*
 * Modal dialog that edits one play list entry through properties that read and write its controls
 * directly, so a caller sets them before ShowDialog and reads them afterwards. The caller passes
 * the start times of the neighbouring entries as boxed DateTime values or null. OkButton_Click
 * checks the optional UTC start against those bounds, and only on success sets Succeeded and
 * closes with OK. The UTC start check box decides whether UtcStartDateTime yields a value, and its
 * CheckedChanged handler keeps the date picker enabled in step with it.
 */
using System;
using System.Windows.Forms;

namespace RemuxControls
{
    /// <summary>
    /// Dialog to enter or modify one item of the play list. A UTC start time, when given,
    /// must lie between the start times of the items before and after it.
    /// </summary>
    public class PlayListItemForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label FileLabel;
        private System.Windows.Forms.TextBox FileTextBox;
        private System.Windows.Forms.Button BrowseButton;
        private System.Windows.Forms.Label BitrateLabel;
        private System.Windows.Forms.NumericUpDown BitrateUpDown;
        private System.Windows.Forms.CheckBox VarTsRateCheckBox;
        private System.Windows.Forms.Label LoopsLabel;
        private System.Windows.Forms.NumericUpDown LoopsUpDown;
        private System.Windows.Forms.Label StartLabel;
        private System.Windows.Forms.NumericUpDown StartUpDown;
        private System.Windows.Forms.Label EndLabel;
        private System.Windows.Forms.NumericUpDown EndUpDown;
        private System.Windows.Forms.CheckBox UtcStartCheckBox;
        private System.Windows.Forms.DateTimePicker UtcStartPicker;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button CancelButton1;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Set only on the successful OK path; the Cancel button closes through its designer
        /// DialogResult and leaves this false.
        /// </summary>
        private bool m_bSucceeded;
        /// <summary>
        /// Lower bound for the UTC start, a boxed DateTime or null for no bound; it also seeds the
        /// picker in the constructor.
        /// </summary>
        private System.ValueType m_gUtcStartBefore;
        /// <summary>
        /// Upper bound for the UTC start, a boxed DateTime or null when there is no upper bound to
        /// check.
        /// </summary>
        private System.ValueType m_gUtcStartAfter;
        private CGenFileDialog m_gFileLoad;

        public PlayListItemForm(string gTitle, System.ValueType gUtcStartBefore, System.ValueType gUtcStartAfter)
        {
            InitializeComponent();

            this.Text = gTitle;
            m_gUtcStartBefore = gUtcStartBefore;
            m_gUtcStartAfter = gUtcStartAfter;
            m_bSucceeded = false;
            m_gFileLoad = new CGenFileDialog();
            // The picker starts at the previous item's start time, or else at the current UTC
            // time, so the first value offered already meets the inclusive lower bound.
            UtcStartPicker.Value = (gUtcStartBefore != null) ? (DateTime)gUtcStartBefore : DateTime.UtcNow;
            // Stays disabled until the check box is ticked; setting UtcStartDateTime to a value
            // ticks it, and the CheckedChanged handler then enables the picker.
            UtcStartPicker.Enabled = false;
        }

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
        private void InitializeComponent()
        {
            this.FileLabel = new System.Windows.Forms.Label();
            this.FileTextBox = new System.Windows.Forms.TextBox();
            this.BrowseButton = new System.Windows.Forms.Button();
            this.BitrateLabel = new System.Windows.Forms.Label();
            this.BitrateUpDown = new System.Windows.Forms.NumericUpDown();
            this.VarTsRateCheckBox = new System.Windows.Forms.CheckBox();
            this.LoopsLabel = new System.Windows.Forms.Label();
            this.LoopsUpDown = new System.Windows.Forms.NumericUpDown();
            this.StartLabel = new System.Windows.Forms.Label();
            this.StartUpDown = new System.Windows.Forms.NumericUpDown();
            this.EndLabel = new System.Windows.Forms.Label();
            this.EndUpDown = new System.Windows.Forms.NumericUpDown();
            this.UtcStartCheckBox = new System.Windows.Forms.CheckBox();
            this.UtcStartPicker = new System.Windows.Forms.DateTimePicker();
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelButton1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // FileLabel
            // 
            this.FileLabel.Location = new System.Drawing.Point(12, 15);
            this.FileLabel.Name = "FileLabel";
            this.FileLabel.Size = new System.Drawing.Size(80, 13);
            this.FileLabel.Text = "File";
            // 
            // FileTextBox
            // 
            this.FileTextBox.Location = new System.Drawing.Point(98, 12);
            this.FileTextBox.Name = "FileTextBox";
            this.FileTextBox.Size = new System.Drawing.Size(200, 20);
            this.FileTextBox.TabIndex = 0;
            // 
            // BrowseButton
            // 
            this.BrowseButton.Location = new System.Drawing.Point(304, 10);
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.Size = new System.Drawing.Size(30, 23);
            this.BrowseButton.TabIndex = 1;
            this.BrowseButton.Text = "...";
            this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // BitrateLabel
            // 
            this.BitrateLabel.Location = new System.Drawing.Point(12, 41);
            this.BitrateLabel.Name = "BitrateLabel";
            this.BitrateLabel.Size = new System.Drawing.Size(80, 13);
            this.BitrateLabel.Text = "Bitrate (bps)";
            // 
            // BitrateUpDown
            // 
            this.BitrateUpDown.Location = new System.Drawing.Point(98, 38);
            this.BitrateUpDown.Maximum = new decimal(Int32.MaxValue);
            this.BitrateUpDown.Name = "BitrateUpDown";
            this.BitrateUpDown.Size = new System.Drawing.Size(120, 20);
            this.BitrateUpDown.TabIndex = 2;
            this.BitrateUpDown.ThousandsSeparator = true;
            // 
            // VarTsRateCheckBox
            // 
            this.VarTsRateCheckBox.Location = new System.Drawing.Point(228, 38);
            this.VarTsRateCheckBox.Name = "VarTsRateCheckBox";
            this.VarTsRateCheckBox.Size = new System.Drawing.Size(106, 20);
            this.VarTsRateCheckBox.TabIndex = 3;
            this.VarTsRateCheckBox.Text = "Variable rate";
            // 
            // LoopsLabel
            // 
            this.LoopsLabel.Location = new System.Drawing.Point(12, 67);
            this.LoopsLabel.Name = "LoopsLabel";
            this.LoopsLabel.Size = new System.Drawing.Size(80, 13);
            this.LoopsLabel.Text = "Loops";
            // 
            // LoopsUpDown
            // 
            this.LoopsUpDown.Location = new System.Drawing.Point(98, 64);
            this.LoopsUpDown.Maximum = new decimal(Int32.MaxValue);
            this.LoopsUpDown.Minimum = new decimal(-1);
            this.LoopsUpDown.Name = "LoopsUpDown";
            this.LoopsUpDown.Size = new System.Drawing.Size(120, 20);
            this.LoopsUpDown.TabIndex = 4;
            // 
            // StartLabel
            // 
            this.StartLabel.Location = new System.Drawing.Point(12, 93);
            this.StartLabel.Name = "StartLabel";
            this.StartLabel.Size = new System.Drawing.Size(80, 13);
            this.StartLabel.Text = "Start position";
            // 
            // StartUpDown
            // 
            this.StartUpDown.Location = new System.Drawing.Point(98, 90);
            this.StartUpDown.Maximum = new decimal(Int64.MaxValue);
            this.StartUpDown.Name = "StartUpDown";
            this.StartUpDown.Size = new System.Drawing.Size(120, 20);
            this.StartUpDown.TabIndex = 5;
            this.StartUpDown.ThousandsSeparator = true;
            // 
            // EndLabel
            // 
            this.EndLabel.Location = new System.Drawing.Point(12, 119);
            this.EndLabel.Name = "EndLabel";
            this.EndLabel.Size = new System.Drawing.Size(80, 13);
            this.EndLabel.Text = "End position";
            // 
            // EndUpDown
            // 
            this.EndUpDown.Location = new System.Drawing.Point(98, 116);
            this.EndUpDown.Maximum = new decimal(Int64.MaxValue);
            this.EndUpDown.Name = "EndUpDown";
            this.EndUpDown.Size = new System.Drawing.Size(120, 20);
            this.EndUpDown.TabIndex = 6;
            this.EndUpDown.ThousandsSeparator = true;
            // 
            // UtcStartCheckBox
            // 
            this.UtcStartCheckBox.Location = new System.Drawing.Point(12, 142);
            this.UtcStartCheckBox.Name = "UtcStartCheckBox";
            this.UtcStartCheckBox.Size = new System.Drawing.Size(80, 20);
            this.UtcStartCheckBox.TabIndex = 7;
            this.UtcStartCheckBox.Text = "UTC start";
            this.UtcStartCheckBox.CheckedChanged += new System.EventHandler(this.UtcStartCheckBox_CheckedChanged);
            // 
            // UtcStartPicker
            // 
            this.UtcStartPicker.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            this.UtcStartPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.UtcStartPicker.Location = new System.Drawing.Point(98, 142);
            this.UtcStartPicker.Name = "UtcStartPicker";
            this.UtcStartPicker.Size = new System.Drawing.Size(160, 20);
            this.UtcStartPicker.TabIndex = 8;
            // 
            // OkButton
            // 
            this.OkButton.Location = new System.Drawing.Point(12, 175);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 9;
            this.OkButton.Text = "OK";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // CancelButton1
            // 
            this.CancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton1.Location = new System.Drawing.Point(98, 175);
            this.CancelButton1.Name = "CancelButton1";
            this.CancelButton1.Size = new System.Drawing.Size(75, 23);
            this.CancelButton1.TabIndex = 10;
            this.CancelButton1.Text = "Cancel";
            // 
            // PlayListItemForm
            // 
            this.AcceptButton = this.OkButton;
            this.CancelButton = this.CancelButton1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(346, 210);
            this.Controls.Add(this.FileLabel);
            this.Controls.Add(this.FileTextBox);
            this.Controls.Add(this.BrowseButton);
            this.Controls.Add(this.BitrateLabel);
            this.Controls.Add(this.BitrateUpDown);
            this.Controls.Add(this.VarTsRateCheckBox);
            this.Controls.Add(this.LoopsLabel);
            this.Controls.Add(this.LoopsUpDown);
            this.Controls.Add(this.StartLabel);
            this.Controls.Add(this.StartUpDown);
            this.Controls.Add(this.EndLabel);
            this.Controls.Add(this.EndUpDown);
            this.Controls.Add(this.UtcStartCheckBox);
            this.Controls.Add(this.UtcStartPicker);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.CancelButton1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PlayListItemForm";
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Properties
        public bool Succeeded
        {
            get { return m_bSucceeded; }
        }

        public string FileName
        {
            get { return FileTextBox.Text; }
            set { FileTextBox.Text = value; }
        }

        /// <summary>
        /// NumericUpDown throws when a value outside its 0 to Int32.MaxValue range is set, and
        /// because of that maximum the getter's cast cannot overflow.
        /// </summary>
        public int Bitrate
        {
            get { return (int)BitrateUpDown.Value; }
            set { BitrateUpDown.Value = value; }
        }

        public bool VarTsRate
        {
            get { return VarTsRateCheckBox.Checked; }
            set { VarTsRateCheckBox.Checked = value; }
        }

        /// <summary>
        /// The loops control allows -1 as its lowest value, and setting anything below that throws.
        /// </summary>
        public int NumLoops
        {
            get { return (int)LoopsUpDown.Value; }
            set { LoopsUpDown.Value = value; }
        }

        /// <summary>
        /// Declared with new, so it hides Form.StartPosition, which is why the designer code sets
        /// the window placement through base.StartPosition; through a PlayListItemForm reference
        /// this returns the start position control's value.
        /// </summary>
        public new long StartPosition
        {
            get { return (long)StartUpDown.Value; }
            set { StartUpDown.Value = value; }
        }

        public long EndPosition
        {
            get { return (long)EndUpDown.Value; }
            set { EndUpDown.Value = value; }
        }

        /// <summary>
        /// Requested UTC start time (a boxed DateTime), or null to play after the previous item
        /// </summary>
        public System.ValueType UtcStartDateTime
        {
            get
            {
                // Returns the picker value boxed as a DateTime only while the box is ticked, so a
                // picker that holds a time but is unticked still yields null.
                if (UtcStartCheckBox.Checked)
                    return UtcStartPicker.Value;
                return null;
            }
            set
            {
                // Null unticks the box and leaves the picker value as it was, so ticking the box
                // again shows the earlier time.
                UtcStartCheckBox.Checked = (value != null);
                if (value != null)
                    UtcStartPicker.Value = (DateTime)value;
            }
        }
        #endregion

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            string sFile = m_gFileLoad.Browse("Transport Stream Files (*.ts;*.trp)|*.ts;*.trp"
                                              + "|All Types (*.*)|*.*", true);
            // An empty result from Browse keeps the current file name.
            if (!sFile.Equals(""))
                FileTextBox.Text = sFile;
        }

        private void UtcStartCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UtcStartPicker.Enabled = UtcStartCheckBox.Checked;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            System.ValueType utcStart = UtcStartDateTime;
            if (utcStart != null)
            {
                // Both bounds are inclusive: with 10:00 before and 12:00 after, 09:59 and 12:01
                // are refused while 10:00 and 12:00 pass; a null bound is not checked.
                if (((m_gUtcStartBefore != null) && ((DateTime)utcStart < (DateTime)m_gUtcStartBefore)) ||
                    ((m_gUtcStartAfter != null) && ((DateTime)utcStart > (DateTime)m_gUtcStartAfter)))
                {
                    MessageBox.Show("The UTC start time must lie between the start times of the items before and after it.",
                                    this.Text);
                    // Returning here keeps the dialog open with Succeeded still false, so the user
                    // can correct the time.
                    return;
                }
            }
            m_bSucceeded = true;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
