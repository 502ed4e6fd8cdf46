/*
 * A composite panel for one TS file player input. A group box holds a service list, a play list, a
 * file position bar, play buttons, a rate editor, a read-only loop counter and a status icon.
 * Nearly every public method either forwards a value to one child control or attaches the caller's
 * handler to a child's event, so the owning code drives the panel through ITsFileInControl and
 * receives user actions as those events. A large block of interface members for output, modulation
 * and IP settings have empty bodies. In that block, only the two service-selection methods do
 * anything. UserInit runs after designer setup, limits the service list to copying, and hides the
 * status icon until an underflow is reported.
 */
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
        /// <summary>
        /// Created and placed by InitializeComponent. It is hidden by UserInit and made visible
        /// only while SetStreamStatus reports an underflow.
        /// </summary>
        protected StreamStatus playerStatus;

        //========================================================================
        // CONSTRUCTORS
        //========================================================================
        public TsFileInControl()
        {
            try
            {
                // UserInit must follow InitializeComponent because it uses rate1, serviceList1 and
                // playerStatus, which are null until the designer code creates them.
                this.InitializeComponent();
                this.UserInit();
            }
            catch
            {
                // On any setup failure, the partly built control is disposed through the base
                // class and the original exception is rethrown with its stack trace intact.
                base.Dispose(true);
                throw;
            }
        }

        //========================================================================
        // OTHER PUBLIC FUNCTIONS
        //========================================================================
        public virtual void SetTsFileInControlPortInfo(LogTsIdType LogTsId, String gDescrName)
        {
            // An undefined id marks the panel as not in use. Otherwise the title shows the
            // description and the id padded to two digits. For example, id 3 with "Port" gives
            // "TS-File-Player -- Port (03)", and ids above 99 print in full.
            if (LogTsId.IsUndefined)
            {
                TsFileInGroupBox.Text = "TS-File-Player -- Not in use";
            }
            else
            {
                int iVal = LogTsId.m_LogTsId;
                TsFileInGroupBox.Text = "TS-File-Player -- " + gDescrName + " (" + iVal.ToString("00") + ")";
            }
            // The id is passed to the service list in both branches, including when it is
            // undefined.
            this.serviceList1.LogTsId = LogTsId;
        }

        public virtual unsafe void GetFilePlayValues(bool* bStart, bool* bPause, bool* bStop, bool* bLoopFile, bool* bLoopList)
        {
            // The five pointers go to the FilePlay child unchanged. This method neither reads nor
            // writes through them, and callers need an unsafe context to supply them.
            this.filePlay1.GetFilePlayValues(bStart, bPause, bStop, bLoopFile, bLoopList);
        }

        public virtual void SetFilePlayValues([MarshalAs(UnmanagedType.U1)]bool bStart, [MarshalAs(UnmanagedType.U1)]bool bPause, [MarshalAs(UnmanagedType.U1)]bool bStop, [MarshalAs(UnmanagedType.U1)]bool bLoopFile, [MarshalAs(UnmanagedType.U1)]bool bLoopList)
        {
            // The MarshalAs U1 attributes make each bool a one-byte value for interop callers. The
            // values themselves pass straight to the FilePlay buttons.
            this.filePlay1.SetFilePlayValues(bStart, bPause, bStop, bLoopFile, bLoopList);
        }

        public virtual void SetFilePlayControlEventHandler(FilePlay.FilePlayControlEventHandler gEventHandler)
        {
            // Each call adds one more subscription to the play-control event. Nothing here removes
            // one, so registering the same handler twice runs it twice.
            this.filePlay1.FilePlayControl += gEventHandler;
        }

        public virtual void UpdateBitrate(int iRate)
        {
            // Sets the transport stream bitrate shown by the service list, unlike SetBitrate,
            // which sets the value in the rate editor.
            this.serviceList1.SetTsBitrate(iRate);
        }

        public virtual void SetBitrate(int iBitrate)
        {
            // Sets the rate editor's value. User edits come back through the handler registered
            // with SetBitrateChangedEventHandler.
            this.rate1.SetRate(iBitrate);
        }

        public virtual void SetStreamStatus([MarshalAs(UnmanagedType.U1)]bool underFlow)
        {
            // The icon is visible only while underflow is true, so users see the warning image and
            // text. When false it is hidden, although its report is still set to OK.
            this.playerStatus.Visible = underFlow;
            this.playerStatus.SetFileStreamStatus(underFlow);
        }

        public virtual void SetBitrateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
        {
            // Handlers run when the rate editor reports a new rate. Another call adds another
            // handler.
            this.rate1.NewRateSet += gEventHandler;
        }

        public virtual void SetDefaultBitrateEventHandler(EventHandler gEventHandler)
        {
            // Clicking Default runs only the handlers attached here. The panel does not reset the
            // rate by itself.
            this.btnDefaultRate.Click += gEventHandler;
        }

        public virtual void SetFilePositionEventHandler(FilePosition.NewFilePositionEventHandler gEventHandler)
        {
            // The position bar reports a user-chosen file position through these handlers.
            this.filePosition1.NewFilePositionSet += gEventHandler;
        }

        public virtual void SetFilePosition(long liCurPosition, long liMaxPosition)
        {
            // Current and maximum positions are passed together to the position bar.
            this.filePosition1.SetFilePosition(liCurPosition, liMaxPosition);
        }

        public virtual void SetLoopCount(int iLoopCount)
        {
            int iVal = iLoopCount;
            // The text box is read-only, so this is the only way the count changes. The
            // "##,###,##0" format gives 12345 as "12,345" with comma grouping and 0 as "0".
            this.txtBoxLoopCount.Text = iVal.ToString("##,###,##0");
        }
        
        public virtual void SetFilePlayListEventHandler(PlayList.NewPlayListEventHandler gEventHandler)
        {
            // Play list edits made by the user reach the owner through these handlers.
            this.playList1.NewFilePlayListSet += gEventHandler;
        }

        public virtual void SetMaxPlayListSize(int iMaxPlayListSize)
        {
            // The limit is applied by the play list child.
            this.playList1.SetMaxPlayListSize(iMaxPlayListSize);
        }

        public virtual void SetPlayListInfo(FilePlayInfoType[] gFilePlayInfo)
        {
            // The array is handed to the play list child as it is.
            this.playList1.SetPlayListInfo(gFilePlayInfo);
        }

        public virtual void SetPlayerState(PlayerStatusType Status, string filename, long offset)
        {
        }

        public virtual void ClearTsInfo()
        {
            // This method and the three below pass transport stream content to the service list:
            // clearing it, inserting stream data, per-PID bitrates and the character table used
            // for text.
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

        #region Other IServiceList members (empty for the settings this control does not show)
        /// <summary>
        /// These members have empty bodies. Calls for output, modulation, IP and adapter settings
        /// are accepted with no effect. The Get methods with ref parameters leave the caller's
        /// variables as they were.
        /// </summary>
        public void SetTsOutControlItfType(IoItfType ioItf, bool supS2Apsk) { }
        public void SetTsOutControlPortInfo(LogTsIdType LogTsId, String gDescrName) { }
        public void SetRate(int iRate) { }
        public void SetRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler) { }
        public void SetLayerRates(int rateA, int rateB, int rateC) { }
        public void EnableTsRecorder(bool enable) { }
        public void SetRecordStatus(RecordStatus status, long numWritten) { }
        public void EnableRfLevel(bool enable) { }
        public void SetRfLevel(int level) { }
        public void SetRfLevelChangedEventHandler(GenUpDown.NewGenUpDownEventHandler gEventHandler) { }
        public void SetTxModeChangedEventHandler(TxmitMode.NewTxModeEventHandler gEventHandler) { }
        public void SetRfRatekHz(int rfRatekHz) { }
        public void SetRfRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler) { }
        public void EnableRfFrequency(bool enable) { }
        public void SetAtscConstel(AtscModPar constel) { }
        public void SetAtscConstelChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetDvbsModType(ModType modulation) { }
        public void SetDvbsModTypeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetDvbsCodeRate(ModCodeRate codeRate) { }
        public void SetDvbsCodeRateChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetDvbsFec(DvbS2ModPars fec) { }
        public void SetDvbsFecChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetDvbsPilots(DvbS2ModPars pilots) { }
        public void SetDvbsPilotsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void EnableDvbsRolloff(bool enable) { }
        public void SetDvbsRolloff(DvbS2Rolloff rolloff) { }
        public void SetDvbsRolloff(DvbsRolloff rolloff) { }
        public void SetDvbsRolloffChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetDtmbBandwidth(DtmbModPars value) { }
        public void SetDtmbBandwidthChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetDtmbConstel(DtmbModPars value) { }
        public void SetDtmbConstelChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetDtmbCodeRate(DtmbModPars value) { }
        public void SetDtmbCodeRateChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetDtmbFrameHdr(DtmbModPars value) { }
        public void SetDtmbFrameHdrChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetDtmbIlMode(DtmbModPars value) { }
        public void SetDtmbIlModeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetDtmbFrameNrs(DtmbModPars value) { }
        public void SetDtmbFrameNrsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetDtmbPilots(DtmbModPars value) { }
        public void SetDtmbPilotsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetQamModType(ModType modType) { }
        public void SetQambInterleaving(QambInterleaving interleaving) { }
        public void SetQambInterleavingChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetDvbc2ModControl(System.ValueType c2Pars) { }
        public void GetDvbc2ModControl(ref Dvbc2Settings.Dvbc2ParsType c2Pars) { }
        public void SetDvbt2ModControl(System.ValueType c2Pars) { }
        public void GetDvbt2ModControl(ref Dvbt2Settings.Dvbt2ParsType t2Pars) { }
        public void SetSvcIndication(bool svcIndEnabled, int cellIdentifier, bool svcS48S49Enabled, bool timeSlicing, bool mpeFec) { }
        public void GetSvcIndication(ref bool svcIndEnabled, ref int cellIdentifier, ref bool svcS48S49Enabled, ref bool timeSlicing, ref bool mpeFec) { }
        public void SetEnaCellIdChangedEventHandler(EventHandler gEventHandler) { }
        public void SetS48S49ChangedEventHandler(EventHandler gEventHandler) { }
        public void SetCellIdChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler) { }
        public void SetTimeSlicingChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetMpeFecChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetIpAddress(byte ipAddr0, byte ipAddr1, byte ipAddr2, byte ipAddr3) { }
        public void SetIpAddressChangedEventHandler(IpAddress.NewIpAddrEventHandler gEventHandler) { }
        public void SetIpPortNr(int ipport) { }
        public void SetIpPortNrChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler) { }
        public void SetNumTpPerIp(int num) { }
        public void SetNumTpPerIpChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler) { }
        public void SetProtocol(IpProtocol protocol) { }
        public void SetProtocolChangedEventHandler(Protocol.NewProtocolEventHandler gEventHandler) { }
        public void EnableFec(bool enableFec) { }
        public void SetFecMode(IpFecMode fecMode, int numRows, int numCols) { }
        public void AllowFullFecModeSelection(bool enable) { }
        public void SetFecModeChangedEventHandler(FecMode.NewFecModeEventHandler gEventHandler) { }
        public void EnableTimeToLive(bool enable) { }
        public void SetTimeToLive(int num) { }
        public void SetTimeToLiveChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler) { }
        public void SetIsdbsModCodType(IsdbsModCod modCod) { }
        public void SetIsdbsModCodTypeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler) { }
        public void SetIsdbsTsId(int tsId) { }
        public void SetIsdbsTsIdChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler) { }
        public void SetIsdbsEmergency(bool value) { }
        public void GetIsdbsEmergency(ref bool value) { }
        public void SetIsdbsEmergencyChangedEventHandler(EventHandler gEventHandler) { }
        public void SetPsiSiOutStreamInfo(int iCurRate, ITblIns00.CycleBoundType PsiCyclingStatus, ITblIns00.CycleBoundType PsiDroppingStatus) { }
        public void SetTsOutStreamInfo(int rate, bool overflow) { }
        public void SetTsOutLayerInfo(int rateA, int rateB, int rateC) { }
        /// <summary>
        /// Unlike StreamStatus.SetIpLinkStatus, this one stores nothing.
        /// </summary>
        public void SetIpLinkStatus(IpLinkStatus ipLinkStatus) { }
        public void SetAdapterInfo(HwCategory HwCat, long Serial, int PciBusNumber, int SlotNumber, int UsbAddres, int TypeNumber, int SubType, int DeviceId, int VendorId, int SubSystemId, int SubVendorId, int NumHwFuncs, int FirmwareVersion, IpAddressType IpAddr, int PortNr) { }
        /// <summary>
        /// This method and the next one are the only members of this block with an effect. They
        /// subscribe the caller's handlers to the service list's selection add and remove events.
        /// </summary>
        public void SetSvcSelAddEventHandler(ServiceList.SvcSelEventHandler gEventHandler) { serviceList1.OnSvcSelAdd += gEventHandler; }
        public void SetSvcSelRemoveEventHandler(ServiceList.SvcSelEventHandler gEventHandler) { serviceList1.OnSvcSelRemove += gEventHandler; }
        #endregion

        //========================================================================
        // LOCAL FUNCTIONS
        //========================================================================
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(
            [MarshalAs(UnmanagedType.U1)]
            bool          disposing)
        {
            // The container holds toolTip1 and is disposed first. The base disposal in finally
            // then disposes the child controls in the Controls collection, including playerStatus
            // and the other custom children.
            if (disposing)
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
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
        private void UserInit()
        {
            // Sets the rate editor's unit text to "bps" along with the other startup options it
            // takes.
            this.rate1.InitRate(true, "bps", false, true, 0);
            // Overrides the designer setting so services can be copied out of this list, while
            // adding and removing stay disabled.
            this.serviceList1.AllowSvcCopy = true;
            this.serviceList1.AllowSvcAdd = false;
            this.serviceList1.AllowSvcRemove = false;

            // Hidden at start. Only an underflow passed to SetStreamStatus makes the icon appear.
            this.playerStatus.Visible = false;
        }

        private void btnDefaultRate_MouseHover(object sender, EventArgs e)
        {
            // The tip text is set again on every hover. Because it is constant, only the first
            // call changes anything.
            toolTip1.SetToolTip(btnDefaultRate, "Set rate to default");
        }
    }
}
