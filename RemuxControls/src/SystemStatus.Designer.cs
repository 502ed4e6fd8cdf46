namespace RemuxControls
{
    partial class SystemStatus
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.SystemInfoStatusStrip = new System.Windows.Forms.StatusStrip();
            this.StatusToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.LoadToolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.SystemInfoStatusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // SystemInfoStatusStrip
            // 
            this.SystemInfoStatusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.StatusToolStripStatusLabel,
            this.LoadToolStripStatusLabel});
            this.SystemInfoStatusStrip.Location = new System.Drawing.Point(0, -1);
            this.SystemInfoStatusStrip.Name = "SystemInfoStatusStrip";
            this.SystemInfoStatusStrip.Size = new System.Drawing.Size(614, 22);
            this.SystemInfoStatusStrip.TabIndex = 0;
            this.SystemInfoStatusStrip.Text = "statusStrip1";
            // 
            // StatusToolStripStatusLabel
            // 
            this.StatusToolStripStatusLabel.AutoSize = false;
            this.StatusToolStripStatusLabel.Name = "StatusToolStripStatusLabel";
            this.StatusToolStripStatusLabel.Size = new System.Drawing.Size(150, 17);
            this.StatusToolStripStatusLabel.Text = "Status : ";
            this.StatusToolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // LoadToolStripStatusLabel
            // 
            this.LoadToolStripStatusLabel.AutoSize = false;
            this.LoadToolStripStatusLabel.Name = "LoadToolStripStatusLabel";
            this.LoadToolStripStatusLabel.Size = new System.Drawing.Size(109, 17);
            this.LoadToolStripStatusLabel.Text = "Load : ";
            this.LoadToolStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // SystemStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SystemInfoStatusStrip);
            this.Name = "SystemStatus";
            this.Size = new System.Drawing.Size(614, 21);
            this.SystemInfoStatusStrip.ResumeLayout(false);
            this.SystemInfoStatusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip SystemInfoStatusStrip;
        private System.Windows.Forms.ToolStripStatusLabel StatusToolStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel LoadToolStripStatusLabel;
    }
}
