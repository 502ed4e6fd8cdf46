/*
 * A trackbar control that shows how far playback has got through a file and reports seeks the user
 * makes. SetFilePosition scales the host's current and maximum positions onto the 0 to 4096
 * trackbar range, and user edits are reported through NewFilePositionSet as a fraction between 0.0
 * and 1.0. m_iSetFilePosition remembers the last value set by code, so ValueChanged can tell those
 * changes apart from user edits. m_bEditingFilePosition blocks host updates while the mouse drags
 * the thumb; the mouse-up handler clears it and raises the event.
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
    public class FilePosition : System.Windows.Forms.UserControl
	{
		//-------------------------------------------------------------
		// Event support
		//-------------------------------------------------------------
		// Event arguments
		public class NewFilePositionEventArgs : System.EventArgs
		{
			/// <summary>
			/// Fraction of the trackbar range, Value divided by Maximum, sent to the host.
			/// </summary>
			private double m_RelativeFilePos;
			private bool m_bAccepted;

			public double RelativeFilePos
			{
				get
				{
					return m_RelativeFilePos;
				}
				set 
				{
					m_RelativeFilePos = value;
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
		public delegate void NewFilePositionEventHandler(object sender, NewFilePositionEventArgs e);    
		// Event receiver
		new public event NewFilePositionEventHandler NewFilePositionSet;

		//-------------------------------------------------------------
		// Members for implementation
		//-------------------------------------------------------------
		private System.Windows.Forms.TrackBar FilePositionTrackBar;

		/// <summary>
		/// True while a mouse-driven drag is in progress; SetFilePosition ignores updates during
		/// that time so the thumb does not jump under the cursor.
		/// </summary>
		private bool m_bEditingFilePosition;
			
		/// <summary>
		/// Last trackbar value written by SetFilePosition; a ValueChanged that matches it came from
		/// code, not the user.
		/// </summary>
		private int m_iSetFilePosition;

		//-------------------------------------------------------------
		// Member functions
		//-------------------------------------------------------------
		#region Component Designer generated code
        private System.ComponentModel.Container components = null;

        public FilePosition()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the editing flag and stored position start
            // cleared.
            UserInit();
        }

        void Removed()
        {
            // Clean-up any resources being used.
            if (components != null) 
            {
                components.Dispose();
            }
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.FilePositionTrackBar = new System.Windows.Forms.TrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.FilePositionTrackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // FilePositionTrackBar
            // 
            this.FilePositionTrackBar.Location = new System.Drawing.Point(0, 0);
            this.FilePositionTrackBar.Maximum = 4096;
            this.FilePositionTrackBar.Name = "FilePositionTrackBar";
            this.FilePositionTrackBar.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.FilePositionTrackBar.Size = new System.Drawing.Size(365, 45);
            this.FilePositionTrackBar.TabIndex = 2;
            this.FilePositionTrackBar.Tag = "";
            this.FilePositionTrackBar.TickFrequency = 64;
            this.FilePositionTrackBar.ValueChanged += new System.EventHandler(this.FilePositionTrackBar_ValueChanged);
            this.FilePositionTrackBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FilePositionTrackBar_MouseUp);
            // 
            // FilePosition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FilePositionTrackBar);
            this.Name = "FilePosition";
            this.Size = new System.Drawing.Size(365, 45);
            ((System.ComponentModel.ISupportInitialize)(this.FilePositionTrackBar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

		//-------------------------------------------------------------
		// Init user defined options
		//-------------------------------------------------------------
        private void UserInit() 
		{
            m_bEditingFilePosition = false;
            m_iSetFilePosition = 0;
		}
			
		//-------------------------------------------------------------
		// Set the new Position sliders
		//-------------------------------------------------------------
        public void SetFilePosition(long liCurPosition, long liMaxPosition) 
		{
            // Host position updates are dropped while the user drags, so a drag is not
            // overwritten.
            if (m_bEditingFilePosition == false)
            {
                int iTMCurPosition = 0;
                // A zero maximum leaves the thumb at 0 instead of dividing by zero.
                if (liMaxPosition != 0)
                {
                    // The product is computed in long before the division. For example, Maximum
                    // 4096, current 500 and maximum 1000 give 4096*500/1000 = 2048. The current
                    // position must not exceed the maximum, or the result falls outside the range
                    // TrackBar accepts.
                    iTMCurPosition = (int)(FilePositionTrackBar.Maximum  * liCurPosition / liMaxPosition);
                }
                // Stored before Value is assigned, so the ValueChanged this triggers sees equal
                // values and treats it as a programmatic change.
                m_iSetFilePosition = iTMCurPosition;
                FilePositionTrackBar.Value = iTMCurPosition;
            }
		}

		//-------------------------------------------------------------
		// Callbacks
		//-------------------------------------------------------------
		// Implies Set-Set or user edit
		private void FilePositionTrackBar_ValueChanged(Object sender,EventArgs e)
		{
			// Equal values mean SetFilePosition made the change, so no event is raised.
			if (m_iSetFilePosition != FilePositionTrackBar.Value)
			{
				// Checks whether any mouse button is down at this moment to tell a drag apart from
				// other edits.
				if (Control.MouseButtons == System.Windows.Forms.MouseButtons.None)
				{
					// Keyboard or wheel edit: no mouse up will follow
					FilePositionTrackBar_MouseUp(sender, null);
				}
				else
				{
					// A drag is under way; the event is raised later from MouseUp.
					m_bEditingFilePosition = true;
				}
			}
		}

		// Observed mouse up event
		private void FilePositionTrackBar_MouseUp(Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Clearing the flag lets SetFilePosition drive the thumb again.
			m_bEditingFilePosition = false;
			NewFilePositionEventArgs evArgs = new NewFilePositionEventArgs();
			Double pos = (Double)FilePositionTrackBar.Value;
			// For example, Value 2048 with Maximum 4096 gives 0.5.
			evArgs.RelativeFilePos = pos / FilePositionTrackBar.Maximum;		
			evArgs.Accepted = true;
			// Raised on every mouse up over the trackbar, even when the value did not change.
			this.NewFilePositionSet?.Invoke(this, evArgs);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)]  bool disposing)
		{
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
