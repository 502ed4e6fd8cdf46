/*
 * Provides a WinForms strip for recording a transport stream. The user picks a file, starts and
 * stops recording through the OnNewTsRecord event, and sees the recorded size, elapsed time, error
 * state and a blinking status light. A record click builds a NewTsRecordEventArgs and raises the
 * event, and StartRecording changes the UI state only when a handler sets Accepted. The host
 * reports progress through SetRecordStatus, which stores the status and byte count that
 * SelRecordImage and the error tooltip read. A 500 ms timer runs only while recording; it updates
 * the elapsed time and toggles the light.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using GarleRio.Mux.CommonTypes;

namespace RemuxControls
{
    public partial class TsRecorder : UserControl
    {
        private System.Windows.Forms.ImageList imgListRecorder;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button btSave;
        private System.Windows.Forms.Button btRecord;
        private System.Windows.Forms.Label lbMemUnits;
        private System.Windows.Forms.TextBox tbRecTime;
        private System.Windows.Forms.TextBox tbFilename;
        private System.Windows.Forms.TextBox tbRecSize;
        private System.Windows.Forms.PictureBox pbRecStatus;
        private System.Windows.Forms.Label lblError;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Indexes into imgListRecorder. They must follow the key order set in InitializeComponent,
        /// from 0 for no image to 5 for the lit light.
        /// </summary>
        private const int cImgIdxNone = 0;
        private const int cImgIdxSaveButton = 1;
        private const int cImgIdxRecButton = 2;
        private const int cImgIdxStopButton = 3;
        private const int cImgIdxRecLedOff = 4;
        private const int cImgIdxRecLedOn = 5;

        private CGenFileDialog m_gTsFileSave;
        private string m_RecordError;
        private string m_Filename;
        /// <summary>
        /// Flags value last passed to SetRecordStatus; each error kind is tested with a bitwise
        /// AND.
        /// </summary>
        private RecordStatus m_RecordStatus;
        private long m_NumWritten;
        private TimeSpan m_RecordDuration;
        private DateTime m_RecordStartTime;
        /// <summary>
        /// True from an accepted start until an accepted stop. It gates the save button, the timer
        /// work and the status image.
        /// </summary>
        private bool m_RecordBusy;
        /// <summary>
        /// Flipped on each timer tick while recording, which makes the status light blink.
        /// </summary>
        private bool m_RecordLedOn;

        /// <summary>
        /// Carries a start or stop request to OnNewTsRecord handlers. A handler sets Accepted to
        /// true to let the control change state; a stop request carries an empty file name.
        /// </summary>
        public class NewTsRecordEventArgs : EventArgs
        {
            private string m_TsRecordFile;
            private bool m_TsRecordOnOff;
            private bool m_Accepted;

            public string TsRecordFile
            {
                get { return m_TsRecordFile; }
                set { m_TsRecordFile = value; }
            }

            public bool TsRecordOnOff
            {
                get { return m_TsRecordOnOff; }
                set { m_TsRecordOnOff = value; }
            }

            public bool Accepted
            {
                get { return m_Accepted; }
                set { m_Accepted = value; }
            }
        }
        public delegate void NewTsRecordEventHandler(object sender, NewTsRecordEventArgs e);
        public event NewTsRecordEventHandler OnNewTsRecord;


        public TsRecorder()
        {
            // UserInit writes to the controls that InitializeComponent creates, so it must run
            // second.
            this.InitializeComponent();
            this.UserInit();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TsRecorder));
            this.imgListRecorder = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.btSave = new System.Windows.Forms.Button();
            this.btRecord = new System.Windows.Forms.Button();
            this.lbMemUnits = new System.Windows.Forms.Label();
            this.tbRecTime = new System.Windows.Forms.TextBox();
            this.tbFilename = new System.Windows.Forms.TextBox();
            this.tbRecSize = new System.Windows.Forms.TextBox();
            this.pbRecStatus = new System.Windows.Forms.PictureBox();
            this.lblError = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbRecStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // imgListRecorder
            // 
            this.imgListRecorder.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListRecorder.ImageStream")));
            this.imgListRecorder.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListRecorder.Images.SetKeyName(0, "RecImgNone.ico");
            this.imgListRecorder.Images.SetKeyName(1, "SaveRecordButton.ico");
            this.imgListRecorder.Images.SetKeyName(2, "StartRecordButton.ico");
            this.imgListRecorder.Images.SetKeyName(3, "StopRecordButton.ico");
            this.imgListRecorder.Images.SetKeyName(4, "RecStatusOff.ico");
            this.imgListRecorder.Images.SetKeyName(5, "RecStatusOn.ico");
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // btSave
            // 
            this.btSave.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btSave.ImageKey = "SaveRecordButton.ico";
            this.btSave.ImageList = this.imgListRecorder;
            this.btSave.Location = new System.Drawing.Point(0, 0);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(20, 20);
            this.btSave.TabIndex = 0;
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            this.btSave.MouseHover += new System.EventHandler(this.btSave_MouseHover);
            // 
            // btRecord
            // 
            this.btRecord.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btRecord.ImageIndex = 2;
            this.btRecord.ImageList = this.imgListRecorder;
            this.btRecord.Location = new System.Drawing.Point(130, 0);
            this.btRecord.Name = "btRecord";
            this.btRecord.Size = new System.Drawing.Size(20, 20);
            this.btRecord.TabIndex = 2;
            this.btRecord.UseVisualStyleBackColor = true;
            this.btRecord.Click += new System.EventHandler(this.btRecord_Click);
            this.btRecord.MouseHover += new System.EventHandler(this.btRecord_MouseHover);
            // 
            // lbMemUnits
            // 
            this.lbMemUnits.Location = new System.Drawing.Point(192, 3);
            this.lbMemUnits.Name = "lbMemUnits";
            this.lbMemUnits.Size = new System.Drawing.Size(23, 13);
            this.lbMemUnits.TabIndex = 4;
            this.lbMemUnits.Text = "MB";
            // 
            // tbRecTime
            // 
            this.tbRecTime.BackColor = System.Drawing.SystemColors.Control;
            this.tbRecTime.Cursor = System.Windows.Forms.Cursors.No;
            this.tbRecTime.Location = new System.Drawing.Point(221, 0);
            this.tbRecTime.Name = "tbRecTime";
            this.tbRecTime.ReadOnly = true;
            this.tbRecTime.Size = new System.Drawing.Size(50, 20);
            this.tbRecTime.TabIndex = 5;
            // 
            // tbFilename
            // 
            this.tbFilename.BackColor = System.Drawing.SystemColors.Control;
            this.tbFilename.Location = new System.Drawing.Point(20, 0);
            this.tbFilename.Name = "tbFilename";
            this.tbFilename.ReadOnly = true;
            this.tbFilename.Size = new System.Drawing.Size(104, 20);
            this.tbFilename.TabIndex = 1;
            this.tbFilename.MouseHover += new System.EventHandler(this.tbFilename_MouseHover);
            // 
            // tbRecSize
            // 
            this.tbRecSize.BackColor = System.Drawing.SystemColors.Control;
            this.tbRecSize.Cursor = System.Windows.Forms.Cursors.No;
            this.tbRecSize.Location = new System.Drawing.Point(150, 0);
            this.tbRecSize.Name = "tbRecSize";
            this.tbRecSize.ReadOnly = true;
            this.tbRecSize.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tbRecSize.Size = new System.Drawing.Size(42, 20);
            this.tbRecSize.TabIndex = 3;
            // 
            // pbRecStatus
            // 
            this.pbRecStatus.Location = new System.Drawing.Point(282, 0);
            this.pbRecStatus.Name = "pbRecStatus";
            this.pbRecStatus.Size = new System.Drawing.Size(20, 20);
            this.pbRecStatus.TabIndex = 4;
            this.pbRecStatus.TabStop = false;
            // 
            // lblError
            // 
            this.lblError.AutoSize = true;
            this.lblError.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblError.ForeColor = System.Drawing.Color.Red;
            this.lblError.Location = new System.Drawing.Point(308, 3);
            this.lblError.Name = "lblError";
            this.lblError.Size = new System.Drawing.Size(0, 16);
            this.lblError.TabIndex = 4;
            this.lblError.MouseHover += new System.EventHandler(this.lblError_MouseHover);
            // 
            // TsRecorder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.pbRecStatus);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.lbMemUnits);
            this.Controls.Add(this.tbRecSize);
            this.Controls.Add(this.tbRecTime);
            this.Controls.Add(this.btSave);
            this.Controls.Add(this.btRecord);
            this.Controls.Add(this.tbFilename);
            this.Name = "TsRecorder";
            this.Size = new System.Drawing.Size(370, 23);
            ((System.ComponentModel.ISupportInitialize)(this.pbRecStatus)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Sets the idle state and shows it right away, so the fields read 0 MB, an empty file name
        /// and 00:00:00 before any recording starts.
        /// </summary>
        void UserInit()
        {
            m_gTsFileSave = new CGenFileDialog();
            m_RecordError = "";
            m_Filename = "";
            m_RecordStatus = RecordStatus.None;
            m_NumWritten = 0;
            m_RecordBusy = false;
            m_RecordLedOn = false;

            m_RecordDuration = new TimeSpan(0);
            m_RecordStartTime = DateTime.Now;

            // Show recorder status
            tbRecSize.Text = (m_NumWritten / 1048576).ToString("##,###,##0");
            tbFilename.Text = System.IO.Path.GetFileName(m_Filename);
            // Keeps only hours, minutes and whole seconds, so ToString shows no days or fractions.
            TimeSpan RecordDuration = new TimeSpan(m_RecordDuration.Hours, m_RecordDuration.Minutes, m_RecordDuration.Seconds);
            tbRecTime.Text = RecordDuration.ToString();
            SelRecordImage();
        }

        /// <summary>
        /// Switches the UI between recording and idle. A repeat call with the current value changes
        /// nothing except refreshing the status image.
        /// </summary>
        void StartRecording(bool start)
        {
            if (m_RecordBusy != start)
            {
                m_RecordBusy = start;
                if (start)
                {
                    btRecord.ImageIndex = cImgIdxStopButton;
                    btSave.Enabled = false;
                    m_RecordStartTime = System.DateTime.Now;
                    // Clears the previous recording's errors and byte count, so the display starts
                    // from 0 MB.
                    SetRecordStatus(RecordStatus.None, 0);
                    m_RecordLedOn = true;
                    timer1.Enabled = true;
                }
                else
                {
                    btRecord.ImageIndex = cImgIdxRecButton;
                    btSave.Enabled = true;
                    // Re-applies the last reported status and count, which refreshes the size text
                    // and the error label after the stop.
                    SetRecordStatus(m_RecordStatus, m_NumWritten);
                    timer1.Enabled = false;
                    m_RecordLedOn = false;
                }
            }
            SelRecordImage();
        }


        /// <summary>
        /// Integer division by 1048576 (1024×1024) truncates to whole megabytes; for example,
        /// 5,000,000 bytes shows 4. The error text is rebuilt on each call, one line per set flag,
        /// and the label shows "Error" for any status other than None.
        /// </summary>
        public void SetRecordStatus(RecordStatus status, long numWritten)
        {
            m_RecordStatus = status;
            m_NumWritten = numWritten;

            // Show the number of MBytes written and the errors met
            tbRecSize.Text = (m_NumWritten / 1048576).ToString("##,###,##0");
            m_RecordError = "";
            if ((status & RecordStatus.FileOpenError) != 0)
                m_RecordError += "Failed to open/create the record file\n";
            if ((status & RecordStatus.FileWriteError) != 0)
                m_RecordError += "Error while writing the record file\n";
            if ((status & RecordStatus.Overflow) != 0)
                m_RecordError += "Recorder FIFO overflow\n";
            lblError.Text = (status != RecordStatus.None) ? "Error" : "";
            SelRecordImage();
        }

        /// <summary>
        /// Acts only while idle. An empty result from Browse is treated as no selection and keeps
        /// the previous file.
        /// </summary>
        private void btSave_Click(object sender, EventArgs e)
        {
            if (!m_RecordBusy)
            {
                string sFilename;

                sFilename = m_gTsFileSave.Browse("Transport Stream Files (*.ts;*.trp)|*.ts;*.trp" 
                                                + "|All Types (*.*)|*.*", false);
                if (!sFilename.Equals(""))
                {
                    m_Filename = sFilename;
                    tbFilename.Text = System.IO.Path.GetFileName(sFilename);
                }
            }
        }

        /// <summary>
        /// Stop path: raises the event with an empty file and the off flag. If no handler is
        /// attached or none accepts, Accepted stays false and the control keeps recording.
        /// </summary>
        private void btRecord_Click(object sender, EventArgs e)
        {
            string sFilename;

            if (m_RecordBusy)
            {
                NewTsRecordEventArgs ea = new NewTsRecordEventArgs();

                // Send stop command to driver
                ea.Accepted = false;
                ea.TsRecordFile = "";
                ea.TsRecordOnOff = false;
                if (OnNewTsRecord != null)
                    OnNewTsRecord(this, ea);
                if (ea.Accepted)
                {
                    StartRecording(false);
                }
            }
            else
            {
                // Start path: uses the stored file, or asks for one if none is set. If the name is
                // still empty, no event is raised.
                sFilename = m_Filename;
                if (sFilename.Equals(""))
                {
                    // No filename set, let user select one
                    sFilename = m_gTsFileSave.Browse("Transport Stream Files (*.ts;*.trp)|*.ts;*.trp" 
                                                + "|All Types (*.*)|*.*", false);
                }
                if (!sFilename.Equals(""))
                {
                    // Send start command to driver
                    NewTsRecordEventArgs ea = new NewTsRecordEventArgs();
                    ea.Accepted = false;
                    ea.TsRecordFile = sFilename;
                    ea.TsRecordOnOff = true;
                    if (OnNewTsRecord != null)
                        OnNewTsRecord(this, ea);
                    if (ea.Accepted)
                    {
                        // The file is stored only after the start is accepted, so a rejected start
                        // leaves the earlier choice in place.
                        m_Filename = sFilename;
                        tbFilename.Text = System.IO.Path.GetFileName(sFilename);
                        StartRecording(true);
                    }
                }
            }
        }

        private void lblError_MouseHover(object sender, EventArgs e)
        {
            // Set on hover so the tooltip shows the error text from the latest SetRecordStatus
            // call.
            toolTip1.SetToolTip(lblError, m_RecordError);
        }

        private void tbFilename_MouseHover(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(tbFilename, m_Filename);
        }

        private void btSave_MouseHover(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(btSave, "Select Record File");
        }

        private void btRecord_MouseHover(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(btRecord, "Start/Stop Recording");
        }

        /// <summary>
        /// Elapsed time comes from the wall clock minus the start time rather than from counting
        /// ticks, so late ticks add no drift. For example, 1 h 2 min 3.6 s shows 01:02:03.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            TimeSpan RecordDuration;
            
            if (m_RecordBusy)
            {
                m_RecordLedOn = !m_RecordLedOn;
                m_RecordDuration = System.DateTime.Now - m_RecordStartTime;
                RecordDuration = new TimeSpan(m_RecordDuration.Hours, m_RecordDuration.Minutes, m_RecordDuration.Seconds);
                tbRecTime.Text = RecordDuration.ToString();
                SelRecordImage();
            }
        }

        /// <summary>
        /// Shows a blank image while idle. While recording, the image follows m_RecordLedOn, so it
        /// alternates between the lit and unlit lights on each tick.
        /// </summary>
        private void SelRecordImage()
        {
            if (!m_RecordBusy)
            {
                pbRecStatus.Image = imgListRecorder.Images[cImgIdxNone];
                return;
            }
            if (m_RecordLedOn)
            {
                if (m_RecordStatus == RecordStatus.None)
                {
                     pbRecStatus.Image = imgListRecorder.Images[cImgIdxRecLedOn];
                }
                else
                {
                     pbRecStatus.Image = imgListRecorder.Images[cImgIdxRecLedOn];
                }
            }
            else
            {
                if (m_RecordStatus == RecordStatus.None)
                {
                    pbRecStatus.Image = imgListRecorder.Images[cImgIdxRecLedOff];
                }
                else
                {
                    pbRecStatus.Image = imgListRecorder.Images[cImgIdxRecLedOff];
                }
            }
        }
    }
}
