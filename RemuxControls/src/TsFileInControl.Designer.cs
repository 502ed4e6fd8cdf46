namespace RemuxControls
{
    partial class TsFileInControl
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
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.TsFileInGroupBox = new System.Windows.Forms.GroupBox();
            this.playerStatus = new RemuxControls.StreamStatus();
            this.filePosition1 = new RemuxControls.FilePosition();
            this.btnDefaultRate = new System.Windows.Forms.Button();
            this.txtBoxLoopCount = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.filePlay1 = new RemuxControls.FilePlay();
            this.serviceList1 = new RemuxControls.ServiceList();
            this.rate1 = new RemuxControls.Rate();
            this.playList1 = new RemuxControls.PlayList();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.TsFileInGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // TsFileInGroupBox
            // 
            this.TsFileInGroupBox.Controls.Add(this.playerStatus);
            this.TsFileInGroupBox.Controls.Add(this.filePosition1);
            this.TsFileInGroupBox.Controls.Add(this.btnDefaultRate);
            this.TsFileInGroupBox.Controls.Add(this.txtBoxLoopCount);
            this.TsFileInGroupBox.Controls.Add(this.label2);
            this.TsFileInGroupBox.Controls.Add(this.label1);
            this.TsFileInGroupBox.Controls.Add(this.filePlay1);
            this.TsFileInGroupBox.Controls.Add(this.serviceList1);
            this.TsFileInGroupBox.Controls.Add(this.rate1);
            this.TsFileInGroupBox.Controls.Add(this.playList1);
            this.TsFileInGroupBox.Location = new System.Drawing.Point(0, 0);
            this.TsFileInGroupBox.Name = "TsFileInGroupBox";
            this.TsFileInGroupBox.Size = new System.Drawing.Size(380, 380);
            this.TsFileInGroupBox.TabIndex = 0;
            this.TsFileInGroupBox.TabStop = false;
            this.TsFileInGroupBox.Text = "TS-File-Input";
            // 
            // playerStatus
            // 
            this.playerStatus.Location = new System.Drawing.Point(26, 60);
            this.playerStatus.Name = "playerStatus";
            this.playerStatus.Size = new System.Drawing.Size(20, 20);
            this.playerStatus.TabIndex = 2;
            // 
            // filePosition1
            // 
            this.filePosition1.Location = new System.Drawing.Point(9, 302);
            this.filePosition1.Name = "filePosition1";
            this.filePosition1.Size = new System.Drawing.Size(365, 32);
            this.filePosition1.TabIndex = 4;
            // 
            // btnDefaultRate
            // 
            this.btnDefaultRate.Location = new System.Drawing.Point(324, 353);
            this.btnDefaultRate.Name = "btnDefaultRate";
            this.btnDefaultRate.Size = new System.Drawing.Size(50, 20);
            this.btnDefaultRate.TabIndex = 9;
            this.btnDefaultRate.Text = "Default";
            this.btnDefaultRate.UseVisualStyleBackColor = true;
            this.btnDefaultRate.MouseHover += new System.EventHandler(this.btnDefaultRate_MouseHover);
            // 
            // txtBoxLoopCount
            // 
            this.txtBoxLoopCount.BackColor = System.Drawing.SystemColors.Control;
            this.txtBoxLoopCount.Location = new System.Drawing.Point(118, 353);
            this.txtBoxLoopCount.Name = "txtBoxLoopCount";
            this.txtBoxLoopCount.ReadOnly = true;
            this.txtBoxLoopCount.Size = new System.Drawing.Size(60, 20);
            this.txtBoxLoopCount.TabIndex = 6;
            this.txtBoxLoopCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(243, 337);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(30, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "Rate";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(127, 337);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "#Loops";
            // 
            // filePlay1
            // 
            this.filePlay1.Location = new System.Drawing.Point(9, 350);
            this.filePlay1.Name = "filePlay1";
            this.filePlay1.Size = new System.Drawing.Size(103, 23);
            this.filePlay1.TabIndex = 5;
            // 
            // serviceList1
            // 
            this.serviceList1.AllowSvcAdd = false;
            this.serviceList1.AllowSvcCopy = false;
            this.serviceList1.AllowSvcRemove = false;
            this.serviceList1.CharCodeTable = DvbCharTable.char_table_auto_detect;
            this.serviceList1.Location = new System.Drawing.Point(72, 14);
            this.serviceList1.Name = "serviceList1";
            this.serviceList1.Size = new System.Drawing.Size(302, 166);
            this.serviceList1.TabIndex = 1;
            // 
            // rate1
            // 
            this.rate1.Location = new System.Drawing.Point(225, 353);
            this.rate1.Name = "rate1";
            this.rate1.Size = new System.Drawing.Size(151, 20);
            this.rate1.TabIndex = 8;
            // 
            // playList1
            // 
            this.playList1.Location = new System.Drawing.Point(9, 190);
            this.playList1.Name = "playList1";
            this.playList1.Size = new System.Drawing.Size(365, 107);
            this.playList1.TabIndex = 3;
            // 
            // TsFileInControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TsFileInGroupBox);
            this.Name = "TsFileInControl";
            this.Size = new System.Drawing.Size(380, 380);
            this.TsFileInGroupBox.ResumeLayout(false);
            this.TsFileInGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox TsFileInGroupBox;
        private Rate rate1;
        private ServiceList serviceList1;
        private FilePlay filePlay1;
        private System.Windows.Forms.TextBox txtBoxLoopCount;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnDefaultRate;
        private FilePosition filePosition1;
        private PlayList playList1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label2;
    }
}
