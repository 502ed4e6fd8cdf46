/*
 * A toolbar control with Play, Pause, Stop and Loop buttons that asks its host before it changes
 * any state. Each click fills a FilePlayControlEventArgs, raises FilePlayControl, and updates the
 * check marks or loop mode only if a handler set Accepted to true. With no subscriber, nothing
 * changes. The Loop button cycles Off, File, List and back to Off, keeping LoopMode and the button
 * image from imgListPlayControl in step. GetFilePlayValues and SetFilePlayValues read and restore
 * the same state, so the host can save it and reapply it without raising events.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RemuxControls
{
	/////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Class to implement a user control for TsFileIn and TsFileOut file
    /// control
	/// </summary>
	/////////////////////////////////////////////////////////////////////////
	public class FilePlay : System.Windows.Forms.UserControl
	{
		//-------------------------------------------------------------
		// Event support
		//-------------------------------------------------------------
		// Event arguments
		public class FilePlayControlEventArgs : System.EventArgs
		{
			/// <summary>
			/// Which button the event reports; the host decides from this value what to accept.
			/// </summary>
			private FilePlayControlType m_ePlayControl;
			/// <summary>
			/// State the click asks for; for Play, Pause and Loop it is always true.
			/// </summary>
			private bool m_bChecked;
			/// <summary>
			/// Starts false on every click; a handler must set it to true before the control
			/// changes any button.
			/// </summary>
			private bool m_bAccepted;

			public FilePlayControlType FilePlayControl
			{
				get
				{
					return m_ePlayControl;
				}
				set 
				{
					m_ePlayControl = value;
				}
			}    
				
			public bool Checked
			{
				// U1 marshals the bool as a single byte when this property is reached through
				// interop.
				[return:MarshalAs(UnmanagedType.U1)]
				get
				{
					return m_bChecked;
				}
				[param:MarshalAs(UnmanagedType.U1)]
				set 
				{
					m_bChecked = value;
				}
			}    
				
			public bool Accepted
			{
				[return:MarshalAs(UnmanagedType.U1)]
				get
				{
					return m_bAccepted;
				}
				[param:MarshalAs(UnmanagedType.U1)]
				set 
				{
					m_bAccepted = value;
				}
			}    
		}
			
		// Event Delegate
		public delegate void FilePlayControlEventHandler(object sender, FilePlayControlEventArgs e);    
		// Event receiver
		new public event FilePlayControlEventHandler FilePlayControl;

		//-------------------------------------------------------------
		// Members for implementation
		//-------------------------------------------------------------
        private ToolStripContainer toolStripContainer1;
        private ToolStrip TsFileInToolStrip;
        private ToolStripButton PlayStripButton1;
        private ToolStripButton PauseStripButton2;
        private ToolStripButton StopStripButton3;
        private ToolStripSeparator toolStripSplitButton2;
        private ToolStripButton LoopToolStripButton4;

        /// <summary>
        /// Values 0, 1 and 2 are relied on by the modulo-3 step in LoopToolStripButton4_Click and
        /// match image indices 0 to 2 of imgListPlayControl.
        /// </summary>
        private enum LoopModeType { Off = 0, File = 1, List = 2};
        private const int cImgIdxLoopOff = 0;
        private const int cImgIdxLoopFile = 1;
        private const int cImgIdxLoopList = 2;
        /// <summary>
        /// Starts as Off (0) until SetFilePlayValues or an accepted Loop click changes it.
        /// </summary>
        private LoopModeType LoopMode;
        /// <summary>
        /// Holds the three loop icons, keyed LoopOff, LoopFile and LoopList at indices 0, 1 and 2.
        /// It is created with components as its container, so Removed disposes it.
        /// </summary>
        private ImageList imgListPlayControl;
        private System.ComponentModel.IContainer components;

		//-------------------------------------------------------------
		// Member functions
		//-------------------------------------------------------------
        public FilePlay()
        {
            // Builds the buttons and hooks their Click handlers; no loop icon is chosen until
            // SetFilePlayValues or a Loop click runs.
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the components container and, with it, imgListPlayControl; it is called only
        /// from Dispose(true).
        /// </summary>
        void Removed()
        {
            // Clean-up any resources being used.
            if (components != null) 
            {
                components.Dispose();
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilePlay));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.TsFileInToolStrip = new System.Windows.Forms.ToolStrip();
            this.PlayStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.PauseStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.StopStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSplitButton2 = new System.Windows.Forms.ToolStripSeparator();
            this.LoopToolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.imgListPlayControl = new System.Windows.Forms.ImageList(this.components);
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.TsFileInToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.BottomToolStripPanelVisible = false;
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(106, 17);
            this.toolStripContainer1.LeftToolStripPanelVisible = false;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.RightToolStripPanelVisible = false;
            this.toolStripContainer1.Size = new System.Drawing.Size(106, 40);
            this.toolStripContainer1.TabIndex = 1;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.TsFileInToolStrip);
            // 
            // TsFileInToolStrip
            // 
            this.TsFileInToolStrip.CanOverflow = false;
            this.TsFileInToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.TsFileInToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PlayStripButton1,
            this.PauseStripButton2,
            this.StopStripButton3,
            this.toolStripSplitButton2,
            this.LoopToolStripButton4});
            this.TsFileInToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.TsFileInToolStrip.Location = new System.Drawing.Point(3, 0);
            this.TsFileInToolStrip.Name = "TsFileInToolStrip";
            this.TsFileInToolStrip.Size = new System.Drawing.Size(103, 23);
            this.TsFileInToolStrip.TabIndex = 0;
            // 
            // PlayStripButton1
            // 
            this.PlayStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PlayStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("PlayStripButton1.Image")));
            this.PlayStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PlayStripButton1.Name = "PlayStripButton1";
            this.PlayStripButton1.Size = new System.Drawing.Size(23, 20);
            this.PlayStripButton1.Text = "Play";
            this.PlayStripButton1.Click += new System.EventHandler(this.PlayStripButton1_Click);
            // 
            // PauseStripButton2
            // 
            this.PauseStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PauseStripButton2.Image = ((System.Drawing.Image)(resources.GetObject("PauseStripButton2.Image")));
            this.PauseStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PauseStripButton2.Name = "PauseStripButton2";
            this.PauseStripButton2.Size = new System.Drawing.Size(23, 20);
            this.PauseStripButton2.Text = "Pause";
            this.PauseStripButton2.Click += new System.EventHandler(this.PauseStripButton2_Click);
            // 
            // StopStripButton3
            // 
            this.StopStripButton3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.StopStripButton3.Image = ((System.Drawing.Image)(resources.GetObject("StopStripButton3.Image")));
            this.StopStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.StopStripButton3.Name = "StopStripButton3";
            this.StopStripButton3.Size = new System.Drawing.Size(23, 20);
            this.StopStripButton3.Text = "Stop";
            this.StopStripButton3.Click += new System.EventHandler(this.StopStripButton3_Click);
            // 
            // toolStripSplitButton2
            // 
            this.toolStripSplitButton2.Name = "toolStripSplitButton2";
            this.toolStripSplitButton2.Size = new System.Drawing.Size(6, 23);
            // 
            // LoopToolStripButton4
            // 
            this.LoopToolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.LoopToolStripButton4.Image = ((System.Drawing.Image)(resources.GetObject("LoopToolStripButton4.Image")));
            this.LoopToolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.LoopToolStripButton4.Name = "LoopToolStripButton4";
            this.LoopToolStripButton4.Size = new System.Drawing.Size(23, 20);
            this.LoopToolStripButton4.Text = "Loop";
            this.LoopToolStripButton4.Click += new System.EventHandler(this.LoopToolStripButton4_Click);
            // 
            // imgListPlayControl
            // 
            this.imgListPlayControl.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgListPlayControl.ImageStream")));
            this.imgListPlayControl.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListPlayControl.Images.SetKeyName(0, "LoopOff.ico");
            this.imgListPlayControl.Images.SetKeyName(1, "LoopFile.ico");
            this.imgListPlayControl.Images.SetKeyName(2, "LoopList.ico");
            // 
            // FilePlay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripContainer1);
            this.Name = "FilePlay";
            this.Size = new System.Drawing.Size(103, 25);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.TsFileInToolStrip.ResumeLayout(false);
            this.TsFileInToolStrip.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        //-------------------------------------------------------------
        // Returns the TsFileIn file play controls
        //-------------------------------------------------------------
		public unsafe void GetFilePlayValues(
			bool* bStart,
			bool* bPause,
			bool* bStop,
			bool* bLoopFile,
			bool* bLoopList)
		{			
			*bStart = PlayStripButton1.Checked;			
			*bPause = PauseStripButton2.Checked;			
			*bStop = StopStripButton3.Checked;

			*bLoopFile = (LoopMode == LoopModeType.File);			
			*bLoopList = (LoopMode == LoopModeType.List);			
		}

        //-------------------------------------------------------------
        // Set/restore the TsFileIn file play controls
        //-------------------------------------------------------------
        public void SetFilePlayValues (
			[MarshalAs(UnmanagedType.U1)]bool bStart,
			[MarshalAs(UnmanagedType.U1)]bool bPause,
			[MarshalAs(UnmanagedType.U1)]bool bStop,
			[MarshalAs(UnmanagedType.U1)]bool bLoopFile,
			[MarshalAs(UnmanagedType.U1)]bool bLoopList)
		{
            // Setting Checked does not raise Click, so restoring values here sends no
            // FilePlayControl event to the host.
            PlayStripButton1.Checked       = bStart;
            PauseStripButton2.Checked      = bPause;
            StopStripButton3.Checked       = bStop;
            // The button shows as checked for either loop mode and unchecked only when both flags
            // are false.
            LoopToolStripButton4.Checked   = bLoopFile || bLoopList;
			// If both bLoopFile and bLoopList are true, File wins, and the list flag only affects
			// the checked state above.
			if (bLoopFile)
            {
                LoopToolStripButton4.Image = imgListPlayControl.Images[1];
                LoopMode = LoopModeType.File;
            }
			else if (bLoopList)
			{
                LoopToolStripButton4.Image = imgListPlayControl.Images[2];
                LoopMode = LoopModeType.List;
            }
			else
			{
                // With neither loop flag set, the icon and mode fall back to Off.
                LoopToolStripButton4.Image = imgListPlayControl.Images[0];
                LoopMode = LoopModeType.Off;
            }
		}

        //-------------------------------------------------------------
        // Clicked an entry in the Tool strip
        //-------------------------------------------------------------
        private void PlayStripButton1_Click(object sender, EventArgs e)
        {
            // Send Event to host
            FilePlayControlEventArgs evArgs = new FilePlayControlEventArgs();
            // Play always requests the checked state; the host tells a refusal by leaving Accepted
            // false.
            evArgs.FilePlayControl = FilePlayControlType.Play;
            evArgs.Checked = true;
            evArgs.Accepted = false;
            // The null-conditional invoke skips raising when no handler is attached, so Accepted
            // stays false and no button changes.
            this.FilePlayControl?.Invoke(this, evArgs);

            // Act upon acceptance
            if (evArgs.Accepted)
            {
                // Play, Pause and Stop are kept mutually exclusive: the accepted button is checked
                // and the other two are cleared.
                PlayStripButton1.Checked   = true;
                PauseStripButton2.Checked  = false;
                StopStripButton3.Checked   = false;
            }
        }

        //-------------------------------------------------------------
        // Clicked PauseButton
        //-------------------------------------------------------------
        private void PauseStripButton2_Click(object sender, EventArgs e)
        {
            // Send Event to host
            FilePlayControlEventArgs evArgs = new FilePlayControlEventArgs();
            // Pause follows the same request-and-accept pattern as Play.
            evArgs.FilePlayControl = FilePlayControlType.Pause;
            evArgs.Checked = true;
            evArgs.Accepted = false;
            this.FilePlayControl?.Invoke(this, evArgs);

            // Act upon acceptance
            if (evArgs.Accepted)
            {
                // After acceptance, only Pause stays checked.
                PlayStripButton1.Checked   = false;
                PauseStripButton2.Checked  = true;
                StopStripButton3.Checked   = false;
            }
        }

        //-------------------------------------------------------------
        // ClickedStopButton
        //-------------------------------------------------------------
        private void StopStripButton3_Click(object sender, EventArgs e)
        {
            // Send Event to host
            FilePlayControlEventArgs evArgs = new FilePlayControlEventArgs();
            evArgs.FilePlayControl = FilePlayControlType.Stop;
            // Unlike Play and Pause, this carries the inverse of Stop's current check; for
            // example, it is false when Stop is already checked.
            evArgs.Checked = !StopStripButton3.Checked;
            evArgs.Accepted = false;
            this.FilePlayControl?.Invoke(this, evArgs);
            
            // Act upon acceptance
            if (evArgs.Accepted)
            {
                // On acceptance, Stop becomes checked whatever value Checked carried above.
                PlayStripButton1.Checked   = false;
                PauseStripButton2.Checked  = false;
                StopStripButton3.Checked   = true;
            }
        }

        //-------------------------------------------------------------
        // Clicked LoopButton
        //-------------------------------------------------------------
        private void LoopToolStripButton4_Click(object sender, EventArgs e)
        {
            // Next mode
            FilePlayControlEventArgs evArgs = new FilePlayControlEventArgs();
			// Proposes the next mode without storing it yet: Off(0)+1 gives File(1), File(1)+1
			// gives List(2), and List(2)+1 = 3 % 3 = 0 gives Off.
			LoopModeType newLoop = (LoopModeType)((int)((int)(LoopMode + 1) % 3));
            if (newLoop == LoopModeType.File)
            {
                evArgs.FilePlayControl = FilePlayControlType.LoopFile;
            }
            else if (newLoop == LoopModeType.List)
            {
                evArgs.FilePlayControl = FilePlayControlType.LoopList;
            }
            else
            {
                // Reached only when the cycle wraps from List back to Off.
                evArgs.FilePlayControl = FilePlayControlType.LoopOff;
            }
            // Checked is true even when proposing Off; the requested mode is carried in
            // FilePlayControl.
            evArgs.Checked = true;
            evArgs.Accepted = false;
            this.FilePlayControl?.Invoke(this, evArgs);

			// If the host refuses, LoopMode keeps its value, so the next click proposes the same
			// mode again.
			if (evArgs.Accepted)
			{
				// The button stays checked while either loop mode is active.
				LoopToolStripButton4.Checked = (newLoop != LoopModeType.Off);
				LoopMode                     = newLoop;
                if (newLoop == LoopModeType.File)
                {
                    LoopToolStripButton4.Image = imgListPlayControl.Images[1];
                }
                else if (newLoop == LoopModeType.List)
                {
                    LoopToolStripButton4.Image = imgListPlayControl.Images[2];
                }
                else
                {
                    LoopToolStripButton4.Image = imgListPlayControl.Images[0];
                }
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)]  bool disposing)
		{
			// Managed resources are released only when disposing is true; base.Dispose runs in
			// both branches.
			if (disposing)
			{
				Removed();
				base.Dispose(disposing);
			}
			else
			{
				base.Dispose(disposing);
			}
		}
	}
}
