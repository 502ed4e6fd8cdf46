/*
 * Wraps one file-player panel in a fixed-size dialog and passes every public call on to that panel
 * unchanged. The owner assigns a port through SetTsFileInControlPortInfo, which also sets the
 * window title. It then registers the callbacks and pushes playback flags, bitrate, file position,
 * loop count, playlist and stream content as they change. The form keeps no state of its own apart
 * from the panel field, and handlers are handed to the panel as given without the form subscribing
 * to them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RemuxControls
{
	public class TsFileInForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The panel field is null until InitializeComponent runs here, so every forwarding method
		/// below depends on construction having completed.
		/// </summary>
		public TsFileInForm()
			: base()
		{
			InitializeComponent();
		}

		//Form overrides dispose to clean up the component list.
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// True means explicit disposal. The private Dispose releases the component container,
			// and the finally block makes sure the base Form still disposes its handle and child
			// controls even if that step throws.
			if (disposing) {
				try {
					Dispose();
				} finally {
					base.Dispose(true);
				}
			} else {
				// On the finalizer path only the base class cleans up, and the component container
				// is left alone.
				base.Dispose(false);
			}
		}
		
		/// <summary>
		/// Inside this class a parameterless Dispose() call binds to this private method rather
		/// than the inherited public one, so the call in Dispose(bool) does not re-enter the base
		/// disposal.
		/// </summary>
		private void Dispose()
		{
		    // InitializeComponent never assigns components, so it stays null here, and this check
		    // stops disposal from throwing.
		    if (components != null) {
		        components.Dispose();
		    }
		    // KeepAlive keeps the form reachable until this point, so it cannot be finalized while
		    // a call on it is still running. Every forwarding method below ends with the same
		    // call.
		    System.GC.KeepAlive(this);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		private TsFileInControl tsFileInControl1;

		/// <summary>
		/// Places the 380x380 panel at (12,12) in a 404x403 client area, which leaves 12 pixels on
		/// the left, top and right and 11 at the bottom. The fixed dialog border with no minimize
		/// or maximize box keeps that size.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            this.tsFileInControl1 = new RemuxControls.TsFileInControl();
            this.SuspendLayout();
            // 
            // tsFileInControl1
            // 
            this.tsFileInControl1.Location = new System.Drawing.Point(12, 12);
            this.tsFileInControl1.Name = "tsFileInControl1";
            this.tsFileInControl1.Size = new System.Drawing.Size(380, 380);
            this.tsFileInControl1.TabIndex = 2;
            // 
            // TsFileInForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(404, 403);
            this.Controls.Add(this.tsFileInControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TsFileInForm";
            this.Text = "TsFileInForm";
            this.ResumeLayout(false);

		}

		/********************************************************
		*	
		*	SetTsFileInControlPortInfo
		*	
		********************************************************/
        public void SetTsFileInControlPortInfo(GarleRio.Mux.CommonTypes.LogTsIdType LogTsId, string gDescrName)
		{
			// The panel gets the port before the title changes, and it gets it whether or not the
			// id is undefined.
			tsFileInControl1.SetTsFileInControlPortInfo(LogTsId, gDescrName);
			// An undefined id gives a title that marks the player unused. Otherwise the title is
			// the description plus the id padded to two digits, so id 7 with description X gives
			// "TS-File-Player -- X (07)". Ids of 100 or more print all their digits.
			if (LogTsId.IsUndefined)
				this.Text = "TS-File-Player -- Not in use";
			else
				this.Text = "TS-File-Player -- " + gDescrName + " (" + LogTsId.m_LogTsId.ToString("00") + ")";
            System.GC.KeepAlive(this);
		}

        /********************************************************
         *	
         *	SetFilePlayValues
         *	
         *	Purpose:
         *		Update the ControlSection of the TsFileIn control
         *		interface with the information passed as parameters.
         *	
         ********************************************************/
        public void SetFilePlayValues([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bStart,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bPause,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bStop,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bLoopFile,
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bLoopList)
        {
            // The five flags are passed as one set, and the form does not check that only one of
            // start, pause and stop is true.
            tsFileInControl1.SetFilePlayValues(bStart, bPause, bStop, bLoopFile, bLoopList);
            System.GC.KeepAlive(this);
        }


        /********************************************************
         *	
         *	SetFilePlayControlEventHandler
         *	
         *	Purpose:
         *		Sets the event handler to be called when the
         *		file Play variables are changed.
         *	
         ********************************************************/
        public void SetFilePlayControlEventHandler(FilePlay.FilePlayControlEventHandler gEventHandler)
        {
            // The form keeps no copy of the handler.
            tsFileInControl1.SetFilePlayControlEventHandler(gEventHandler);
            System.GC.KeepAlive(this);
        }


        /********************************************************
         *	
         *	UpdateBitrate
         *	
         *	Purpose:
         *		Update the StreamControlSection of the TsFileIn
         *      control with the information passed as parameter
        ********************************************************/
        public void UpdateBitrate(int iRate)
        {
            // This goes to a different panel method than SetBitrate below, and the form applies no
            // range check to the rate.
            tsFileInControl1.UpdateBitrate(iRate);
            System.GC.KeepAlive(this);
        }


        public void SetBitrate(int iBitrate)
        {
            // This has the same int-forwarding shape as UpdateBitrate, and any difference between
            // the two comes from the panel.
            tsFileInControl1.SetBitrate(iBitrate);
            System.GC.KeepAlive(this);
        }
		
		/********************************************************
		*	
		*	SetStreamStatus
		*	
		*	Purpose:
		*		Update the StreamControlSection of the TsFileIn control
		*		interface with the information passed as parameters.
		*	
		********************************************************/
        public void SetStreamStatus([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool underFlow)
        {
            // The underflow flag is passed as received, with no state kept in the form.
            tsFileInControl1.SetStreamStatus(underFlow);
            System.GC.KeepAlive(this);
        }
		
		/********************************************************
		*	
		*	SetBitrateChangedEventHandler
		*	
		*	Purpose:
		*		Sets the event handler to be called when the
		*		bitrate is changed.
		*	
		********************************************************/
		public void SetBitrateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
		{
			// The new-rate handler is handed over as given, and null is not filtered here.
			tsFileInControl1.SetBitrateChangedEventHandler(gEventHandler);
            System.GC.KeepAlive(this);
		}


		/********************************************************
		*	
		*	SetDefaultBitrateEventHandler
		*	
		*	Purpose:
		*		Sets the event handler to be called when the
		*		default bitrate is requested.
		*	
		********************************************************/
		public void SetDefaultBitrateEventHandler(System.EventHandler gEventHandler)
		{
			// A plain EventHandler is enough because a default-bitrate request carries no data
			// beyond the sender.
			tsFileInControl1.SetDefaultBitrateEventHandler(gEventHandler);
            System.GC.KeepAlive(this);
		}

        /********************************************************
         *	
         *	SetFilePositionEventHandler
         *	
         *	Purpose:
         *		Sets the event handler for new Seek Position events
         *	
        ********************************************************/
        public void SetFilePositionEventHandler(FilePosition.NewFilePositionEventHandler gEventHandler)
        {
            // The seek handler is forwarded directly, and the form does not react to seeks itself.
            tsFileInControl1.SetFilePositionEventHandler(gEventHandler);
            System.GC.KeepAlive(this);
        }


        /********************************************************
         *	
         *	SetFilePosition
         *	
         *	Purpose:
         *		Update the file player control with the file 
         *      position information.
         *	
        ********************************************************/
        public void SetFilePosition(Int64 liCurPosition, Int64 liMaxPosition)
        {
            // Both positions are 64-bit, so offsets in files over 2 GB are not truncated. The form
            // does not check that the current position is at most the maximum.
            tsFileInControl1.SetFilePosition(liCurPosition, liMaxPosition);
            System.GC.KeepAlive(this);
        }


        /********************************************************
         *	
         *	SetLoopCount
         *	
         *	Purpose:
         *		Update the player controls with the number of times
         *      the playlist has been played.
         *	
        ********************************************************/
        public void SetLoopCount(int iLoopCount)
        {
            // The count is forwarded without any check for negative values.
            tsFileInControl1.SetLoopCount(iLoopCount);
            System.GC.KeepAlive(this);
        }


        /********************************************************
         *	
         *	SetFilePlayListEventHandler
         *	
         *	Purpose:
         *		Sets the event handler that is called when the
         *      playlist is modified.
         *	
        ********************************************************/
        public void SetFilePlayListEventHandler(PlayList.NewPlayListEventHandler gEventHandler)
        {
            // The playlist-change handler is forwarded directly, and the form keeps no copy.
            tsFileInControl1.SetFilePlayListEventHandler(gEventHandler);
            System.GC.KeepAlive(this);
        }


        /********************************************************
         *	
         *	SetMaxPlayListSize
         *	
         *	Purpose:
         *		Set the maximum playlist length
         *	
        ********************************************************/
        public void SetMaxPlayListSize(int iMaxPlayListSize)
        {
            // The limit is stored only by whatever the panel does with it. The form does not
            // enforce it in SetPlayListInfo.
            tsFileInControl1.SetMaxPlayListSize(iMaxPlayListSize);
            System.GC.KeepAlive(this);
        }


        /********************************************************
         *	
         *	SetPlayListInfo
         *	
         *	Purpose:
         *		Update the player control with the new playlist.
         *	
        ********************************************************/
        public void SetPlayListInfo(ITsFileIn00.FilePlayInfoType[] gFilePlayInfo)
        {
            // The array reference is passed as given. A null array, or one longer than the size
            // set through SetMaxPlayListSize, reaches the panel unchanged.
            tsFileInControl1.SetPlayListInfo(gFilePlayInfo);
            System.GC.KeepAlive(this);
        }

		
		/********************************************************
		*	
		*	ClearTsInfo
		*	
		*	Purpose:
		*		Clears all TS information before displaying new TS.
		*	
		********************************************************/
		virtual public void ClearTsInfo()
		{
			// These stream-content methods are virtual, so a derived form can override them. Per
			// the method header, callers clear first and then insert the new stream.
			tsFileInControl1.ClearTsInfo();
            System.GC.KeepAlive(this);
		}


		/********************************************************
		*	
		*	InsertTsInfo
		*	
		*	Purpose:
		*		Insert the specified TS information
		*	
		********************************************************/
		virtual public void InsertTsInfo(MultiplexConfig.CTs gTs)
		{
			// The stream description object is passed through by reference.
			tsFileInControl1.InsertTsInfo(gTs);
            System.GC.KeepAlive(this);
		}

		
		/********************************************************
		*	
		*	UpdateTsBitrateInfo
		*	
		*	Purpose:
		*		Called when the bitrate information has changed.
		*	
		********************************************************/
		virtual public void UpdateTsBitrateInfo(int[] gPidBitrates)
		{
			// The per-PID rates arrive as one array and are forwarded whole.
			tsFileInControl1.UpdateTsBitrateInfo(gPidBitrates);
            System.GC.KeepAlive(this);
		}
		
		/********************************************************
		*	
		*	SetCharCodeTable
		*	
		*	Purpose:
		*		Sets the character table to use.
		*	
		********************************************************/
		virtual public void SetCharCodeTable(DvbCharTable codeTable)
		{
			// The character table passes straight to the panel, so text decoding there follows
			// whatever table was set last.
			tsFileInControl1.SetCharCodeTable(codeTable);
            System.GC.KeepAlive(this);
		}
	}
}
