namespace RemuxControls
{
    using GarleRio.Mux.CommonTypes;

    using ITsFileIn00;

    using MultiplexConfig;

    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>Control to display the settings and status of a TS File input.</summary>
    public partial class TsFileInControl : UserControl, ITsFileInControl
    {
        protected StreamStatus playerStatus;

        //========================================================================
        // CONSTRUCTORS
        //========================================================================
        public TsFileInControl()
        {
            try
            {
                this.InitializeComponent();
                this.UserInit();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        //========================================================================
        // OTHER PUBLIC FUNCTIONS
        //========================================================================
        public virtual void SetTsFileInControlPortInfo(LogTsIdType LogTsId, String gDescrName)
        {
            if (LogTsId.IsUndefined)
            {
                TsFileInGroupBox.Text = "TS-File-Player -- Not in use";
            }
            else
            {
                int iVal = LogTsId.m_LogTsId;
                TsFileInGroupBox.Text = "TS-File-Player -- " + gDescrName + " (" + iVal.ToString("00") + ")";
            }
            this.serviceList1.LogTsId = LogTsId;
        }

        public virtual unsafe void GetFilePlayValues(bool* bStart, bool* bPause, bool* bStop, bool* bLoopFile, bool* bLoopList)
        {
            this.filePlay1.GetFilePlayValues(bStart, bPause, bStop, bLoopFile, bLoopList);
        }

        public virtual void SetFilePlayValues([MarshalAs(UnmanagedType.U1)]bool bStart, [MarshalAs(UnmanagedType.U1)]bool bPause, [MarshalAs(UnmanagedType.U1)]bool bStop, [MarshalAs(UnmanagedType.U1)]bool bLoopFile, [MarshalAs(UnmanagedType.U1)]bool bLoopList)
        {
            this.filePlay1.SetFilePlayValues(bStart, bPause, bStop, bLoopFile, bLoopList);
        }

        public virtual void SetFilePlayControlEventHandler(FilePlay.FilePlayControlEventHandler gEventHandler)
        {
            this.filePlay1.FilePlayControl += gEventHandler;
        }

        public virtual void UpdateBitrate(int iRate)
        {
            this.serviceList1.SetTsBitrate(iRate);
        }

        public virtual void SetBitrate(int iBitrate)
        {
            this.rate1.SetRate(iBitrate);
        }

        public virtual void SetStreamStatus([MarshalAs(UnmanagedType.U1)]bool underFlow)
        {
            this.playerStatus.Visible = underFlow;
            this.playerStatus.SetFileStreamStatus(underFlow);
        }

        public virtual void SetBitrateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
        {
            this.rate1.NewRateSet += gEventHandler;
        }

        public virtual void SetDefaultBitrateEventHandler(EventHandler gEventHandler)
        {
            this.btnDefaultRate.Click += gEventHandler;
        }

        public virtual void SetFilePositionEventHandler(FilePosition.NewFilePositionEventHandler gEventHandler)
        {
            this.filePosition1.NewFilePositionSet += gEventHandler;
        }

        public virtual void SetFilePosition(long liCurPosition, long liMaxPosition)
        {
            this.filePosition1.SetFilePosition(liCurPosition, liMaxPosition);
        }

        public virtual void SetLoopCount(int iLoopCount)
        {
            int iVal = iLoopCount;
            this.txtBoxLoopCount.Text = iVal.ToString("##,###,##0");
        }
        
        public virtual void SetFilePlayListEventHandler(PlayList.NewPlayListEventHandler gEventHandler)
        {
            this.playList1.NewFilePlayListSet += gEventHandler;
        }

        public virtual void SetMaxPlayListSize(int iMaxPlayListSize)
        {
            this.playList1.SetMaxPlayListSize(iMaxPlayListSize);
        }

        public virtual void SetPlayListInfo(FilePlayInfoType[] gFilePlayInfo)
        {
            this.playList1.SetPlayListInfo(gFilePlayInfo);
        }

        public virtual void SetPlayerState(PlayerStatusType Status, string filename, long offset)
        {
        }

        public virtual void ClearTsInfo()
        {
            this.serviceList1.ClearTsInfo();
        }

        public virtual void InsertTsInfo(CTs gTs)
        {
            this.serviceList1.InsertTsInfo(gTs);
        }

        public virtual void UpdateTsBitrateInfo(int[] gPidBitrates)
        {
            this.serviceList1.UpdateTsBitrateInfo(gPidBitrates);            
        }

        public virtual void SetCharCodeTable(DvbCharTable codeTable)
        {
            this.serviceList1.SetCharCodeTable(codeTable);
        }

        //========================================================================
        // LOCAL FUNCTIONS
        //========================================================================
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(
            [MarshalAs(UnmanagedType.U1)]
            bool          A_0)
        {
            if (A_0)
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }

                }
                finally
                {
                    base.Dispose(A_0);
                }
            }
            else
            {
                base.Dispose(A_0);
            }
        }
        private void UserInit()
        {
            this.rate1.InitRate(true, "bps", false, true, 0);
            this.serviceList1.AllowSvcCopy = true;
            this.serviceList1.AllowSvcAdd = false;
            this.serviceList1.AllowSvcRemove = false;

            this.playerStatus.Visible = false;
        }

        private void btnDefaultRate_MouseHover(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(btnDefaultRate, "Set rate to default");
        }
    }
}
