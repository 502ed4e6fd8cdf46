namespace RemuxControls
{
    partial class StreamStatus
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StreamStatus));
            this.StreamStatusPictureBox = new System.Windows.Forms.PictureBox();
            this.StreamStatusToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.StatusImageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.StreamStatusPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // StreamStatusPictureBox
            // 
            this.StreamStatusPictureBox.Location = new System.Drawing.Point(0, 0);
            this.StreamStatusPictureBox.Name = "StreamStatusPictureBox";
            this.StreamStatusPictureBox.Size = new System.Drawing.Size(20, 20);
            this.StreamStatusPictureBox.TabIndex = 5;
            this.StreamStatusPictureBox.TabStop = false;
            this.StreamStatusPictureBox.MouseHover += new System.EventHandler(this.StreamStatusPictureBox_MouseHover);
            // 
            // StreamStatusToolTip
            // 
            this.StreamStatusToolTip.ShowAlways = true;
            // 
            // StatusImageList
            // 
            this.StatusImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("StatusImageList.ImageStream")));
            this.StatusImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.StatusImageList.Images.SetKeyName(0, "StreamWarning.ICO");
            this.StatusImageList.Images.SetKeyName(1, "StreamOK.ICO");
            // 
            // StreamStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.StreamStatusPictureBox);
            this.Name = "StreamStatus";
            this.Size = new System.Drawing.Size(20, 20);
            ((System.ComponentModel.ISupportInitialize)(this.StreamStatusPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox StreamStatusPictureBox;
        private System.Windows.Forms.ToolTip StreamStatusToolTip;
        private System.Windows.Forms.ImageList StatusImageList;
    }
}
