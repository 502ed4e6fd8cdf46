/*
 * A compact Windows Forms user control for a transport-stream file player. It shows a group box
 * with the current file name, a play-state icon, a progress bar, an underflow indicator and a
 * button that opens a full TsFileInForm dialog. The control owns one TsFileInForm, created in the
 * constructor through UserInit. Most public setters forward their arguments to that form, so the
 * dialog stays current while it is hidden, and a few of them also update the compact view. Many
 * interface members for output, modulation and network settings have empty bodies and leave the
 * control unchanged. Dispose releases the form and the designer container together.
 */
namespace RemuxControls
{
  using System;
  using System.Drawing;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Runtime.ExceptionServices;
  using System.Runtime.InteropServices;
  using GarleRio.Mux.CommonTypes;
  using MultiplexConfig;

  public class TsFileInControlMini : UserControl, ITsFileInControl {
    protected GroupBox TsFileInGroupBox;
    /// <summary>
    /// Underflow indicator. SetStreamStatus makes it visible only while an underflow is reported
    /// and hides it otherwise.
    /// </summary>
    protected StreamStatus playerStatus;
    private Button button1;
    private ImageList imgListPlayState;
    private TextBox textBox1;
    private Label label1;
    private PictureBox pictureBox1;
    private ProgressBar progressBar1;
    /// <summary>
    /// Container that owns imgListPlayState, so disposing it in DisposeComponents also releases the
    /// image list.
    /// </summary>
    private IContainer components;
    /// <summary>
    /// Full player dialog owned by this control. It is created in UserInit, opened by button1_Click
    /// and disposed explicitly in DisposeComponents because it is not added to components.
    /// </summary>
    private TsFileInForm m_TsFileInForm;

    public TsFileInControlMini() {
      // flag becomes true only after both initialization steps finish. If either one throws, the
      // finally block calls the base Dispose(true) on the partly built control before the
      // exception leaves the constructor.
      bool flag = false;
      try {
        InitializeComponent();
        this.UserInit();
        flag = true;
      }
      finally {
        if (!flag) {
          base.Dispose(true);
        }
      }
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      // With disposing true, the owned container and form are released first, and the finally
      // makes sure base.Dispose(true) still runs if either of them throws. On the finalizer path
      // only the base class is asked to clean up.
      if (disposing) {
        try {
          this.DisposeComponents();
        }
        finally {
          base.Dispose(true);
        }
      }
      else {
        base.Dispose(false);
      }
    }

    private void DisposeComponents() {
      IContainer components = this.components;
      if (components != null) {
        components.Dispose();
      }
      if (this.m_TsFileInForm != null) {
        this.m_TsFileInForm.Dispose();
      }
      // GC.KeepAlive(this) keeps the control reachable up to this point, so it cannot be collected
      // while a call into it is still running. The public methods below end with the same call.
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Builds the child widgets and places them inside the group box. The order of the SetKeyName
    /// entries fixes the image indices that SetPlayerState uses: 0 playing, 1 paused, 2 stopped, 3
    /// waiting. The SuspendLayout and BeginInit calls are paired with ResumeLayout and EndInit at
    /// the end, so layout runs once after all properties are set.
    /// </summary>
    private void InitializeComponent() {
      this.components = new Container();
      ComponentResourceManager manager = new ComponentResourceManager(typeof(TsFileInControlMini));
      this.TsFileInGroupBox = new GroupBox();
      this.progressBar1 = new ProgressBar();
      this.pictureBox1 = new PictureBox();
      this.label1 = new Label();
      this.textBox1 = new TextBox();
      this.button1 = new Button();
      this.playerStatus = new StreamStatus();
      this.imgListPlayState = new ImageList(this.components);
      this.TsFileInGroupBox.SuspendLayout();
      ((ISupportInitialize)this.pictureBox1).BeginInit();
      base.SuspendLayout();
      this.TsFileInGroupBox.BackgroundImageLayout = ImageLayout.Center;
      this.TsFileInGroupBox.Controls.Add(this.progressBar1);
      this.TsFileInGroupBox.Controls.Add(this.pictureBox1);
      this.TsFileInGroupBox.Controls.Add(this.label1);
      this.TsFileInGroupBox.Controls.Add(this.textBox1);
      this.TsFileInGroupBox.Controls.Add(this.button1);
      this.TsFileInGroupBox.Controls.Add(this.playerStatus);
      this.TsFileInGroupBox.FlatStyle = FlatStyle.Flat;
      this.TsFileInGroupBox.Location = new Point(0, 0);
      this.TsFileInGroupBox.Name = "TsFileInGroupBox";
      this.TsFileInGroupBox.Size = new Size(380, 90);
      this.TsFileInGroupBox.TabIndex = 1;
      this.TsFileInGroupBox.TabStop = false;
      this.TsFileInGroupBox.Text = "TS-Input";
      this.progressBar1.Location = new Point(0x2f, 0x2d);
      this.progressBar1.Name = "progressBar1";
      this.progressBar1.Size = new Size(0x132, 11);
      this.progressBar1.TabIndex = 2;
      this.pictureBox1.BackgroundImageLayout = ImageLayout.Center;
      this.pictureBox1.Location = new Point(0x2f, 0x40);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new Size(20, 20);
      this.pictureBox1.TabIndex = 11;
      this.pictureBox1.TabStop = false;
      this.label1.AutoSize = true;
      this.label1.Location = new Point(0x12, 0x17);
      this.label1.Name = "label1";
      this.label1.Size = new Size(0x17, 13);
      this.label1.TabIndex = 10;
      this.label1.Text = "File";
      this.textBox1.BackColor = SystemColors.ActiveCaptionText;
      this.textBox1.Location = new Point(0x2f, 0x13);
      this.textBox1.Name = "textBox1";
      this.textBox1.ReadOnly = true;
      this.textBox1.Size = new Size(0x132, 20);
      this.textBox1.TabIndex = 1;
      this.button1.BackColor = SystemColors.Control;
      this.button1.Image = (Image)manager.GetObject("button1.Image");
      this.button1.Location = new Point(0x14b, 0x3f);
      this.button1.Name = "button1";
      this.button1.Size = new Size(0x16, 0x16);
      this.button1.TabIndex = 4;
      this.button1.UseVisualStyleBackColor = false;
      this.button1.Click += new EventHandler(this.button1_Click);
      this.playerStatus.Location = new Point(0xbd, 0x40);
      this.playerStatus.Name = "playerStatus";
      this.playerStatus.Size = new Size(20, 20);
      this.playerStatus.TabIndex = 3;
      this.imgListPlayState.ImageStream = (ImageListStreamer)manager.GetObject("imgListPlayState.ImageStream");
      this.imgListPlayState.TransparentColor = Color.Transparent;
      this.imgListPlayState.Images.SetKeyName(0, "PlayState3.ico");
      this.imgListPlayState.Images.SetKeyName(1, "PausedState2.ico");
      this.imgListPlayState.Images.SetKeyName(2, "StoppedState2.ico");
      this.imgListPlayState.Images.SetKeyName(3, "WaitState4.ico");
      base.AutoScaleDimensions = new SizeF(6f, 13f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.Controls.Add(this.TsFileInGroupBox);
      base.Name = "TsFileInControlMini";
      base.Size = new Size(380, 90);
      this.TsFileInGroupBox.ResumeLayout(false);
      this.TsFileInGroupBox.PerformLayout();
      ((ISupportInitialize)this.pictureBox1).EndInit();
      base.ResumeLayout(false);
    }

    /// <summary>
    /// Must run before any public setter, since nearly all of them dereference m_TsFileInForm.
    /// </summary>
    private void UserInit() {
      this.m_TsFileInForm = new TsFileInForm();
    }

    public virtual void SetTsFileInControlPortInfo(LogTsIdType LogTsId, string gDescrName) {
      this.m_TsFileInForm.SetTsFileInControlPortInfo(LogTsId, gDescrName);
      // An undefined id marks the port as unused. Otherwise the title shows the name and the id
      // padded to two digits, so name "A" with id 7 gives "TS-File-Player -- A (07)".
      if (LogTsId.IsUndefined) {
        this.TsFileInGroupBox.Text = "TS-File-Player -- Not in use";
      }
      else {
        this.TsFileInGroupBox.Text = "TS-File-Player -- " + gDescrName + " (" + LogTsId.m_LogTsId.ToString("00") + ")";
      }
      GC.KeepAlive(this);
    }

    public virtual void SetFilePlayValues([MarshalAs(UnmanagedType.U1)] bool bStart, [MarshalAs(UnmanagedType.U1)] bool bPause, [MarshalAs(UnmanagedType.U1)] bool bStop, [MarshalAs(UnmanagedType.U1)] bool bLoopFile, [MarshalAs(UnmanagedType.U1)] bool bLoopList) {
      // Only forwards the play, pause, stop and loop flags to the dialog. The compact view shows
      // play state through SetPlayerState instead.
      this.m_TsFileInForm.SetFilePlayValues(bStart, bPause, bStop, bLoopFile, bLoopList);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Handlers passed to the Set...EventHandler methods are handed straight to the dialog, and
    /// this control stores no reference of its own.
    /// </summary>
    public virtual void SetFilePlayControlEventHandler(FilePlay.FilePlayControlEventHandler gEventHandler) {
      this.m_TsFileInForm.SetFilePlayControlEventHandler(gEventHandler);
      GC.KeepAlive(this);
    }

    public virtual void UpdateBitrate(int iRate) {
      // UpdateBitrate and SetBitrate both pass the value unchanged to the dialog and leave the
      // compact view as it is.
      this.m_TsFileInForm.UpdateBitrate(iRate);
      GC.KeepAlive(this);
    }

    public virtual void SetBitrate(int iBitrate) {
      this.m_TsFileInForm.SetBitrate(iBitrate);
      GC.KeepAlive(this);
    }

    public virtual void SetStreamStatus([MarshalAs(UnmanagedType.U1)] bool underFlow) {
      // The indicator is visible only while underFlow is true. The same flag also goes to the
      // indicator and to the dialog, so both show the same status.
      this.playerStatus.Visible = underFlow;
      this.playerStatus.SetFileStreamStatus(underFlow);
      this.m_TsFileInForm.SetStreamStatus(underFlow);
      GC.KeepAlive(this);
    }

    public virtual void SetBitrateChangedEventHandler(Rate.NewRateEventHandler gEventHandler) {
      this.m_TsFileInForm.SetBitrateChangedEventHandler(gEventHandler);
      GC.KeepAlive(this);
    }

    public virtual void SetDefaultBitrateEventHandler(EventHandler gEventHandler) {
      this.m_TsFileInForm.SetDefaultBitrateEventHandler(gEventHandler);
      GC.KeepAlive(this);
    }

    public virtual void SetFilePositionEventHandler(FilePosition.NewFilePositionEventHandler gEventHandler) {
      this.m_TsFileInForm.SetFilePositionEventHandler(gEventHandler);
      GC.KeepAlive(this);
    }

    public virtual void SetFilePosition(long liCurPosition, long liMaxPosition) {
      this.m_TsFileInForm.SetFilePosition(liCurPosition, liMaxPosition);
      // After forwarding the raw values, the bar is given a whole percentage of liMaxPosition,
      // truncated by integer division and clamped to 0..100, which is the bar's default range. For
      // example, 250 of 1000 gives 25. A zero or negative maximum leaves 0, and a position past
      // the maximum shows 100.
      long num = 0L;
      if (liMaxPosition > 0L) {
        num = (liCurPosition * 100L) / liMaxPosition;
      }
      num = Math.Max(num, 0L);
      num = Math.Min(num, 100L);
      this.progressBar1.Value = (int)num;
      GC.KeepAlive(this);
    }

    public virtual void SetLoopCount(int iLoopCount) {
      this.m_TsFileInForm.SetLoopCount(iLoopCount);
      GC.KeepAlive(this);
    }

    public virtual void SetFilePlayListEventHandler(PlayList.NewPlayListEventHandler gEventHandler) {
      this.m_TsFileInForm.SetFilePlayListEventHandler(gEventHandler);
      GC.KeepAlive(this);
    }

    public virtual void SetMaxPlayListSize(int iMaxPlayListSize) {
      this.m_TsFileInForm.SetMaxPlayListSize(iMaxPlayListSize);
      GC.KeepAlive(this);
    }

    public virtual void SetPlayListInfo(ITsFileIn00.FilePlayInfoType[] gFilePlayInfo) {
      this.m_TsFileInForm.SetPlayListInfo(gFilePlayInfo);
      GC.KeepAlive(this);
    }

    public virtual void SetPlayerState(ITsFileIn00.PlayerStatusType Status, string filename, long offset) {
      // An icon is shown only for a non-idle status with a non-empty file name; otherwise the icon
      // is cleared. The indices refer to imgListPlayState as filled in InitializeComponent.
      if (((Status != ITsFileIn00.PlayerStatusType.Idle) && (filename != null)) && (filename != "")) {
        if (Status == ITsFileIn00.PlayerStatusType.Playing) {
          this.pictureBox1.Image = this.imgListPlayState.Images[0];
        }
        else if (Status == ITsFileIn00.PlayerStatusType.Waiting) {
          this.pictureBox1.Image = this.imgListPlayState.Images[3];
        }
        else if ((Status == ITsFileIn00.PlayerStatusType.Paused) && (offset > 0L)) {
          this.pictureBox1.Image = this.imgListPlayState.Images[1];
        }
        else {
          this.pictureBox1.Image = this.imgListPlayState.Images[2];
        }
      }
      else {
        this.pictureBox1.Image = null;
      }

      // The file name is copied to the text box in every case, including idle, so a null or empty
      // name clears the box.
      this.textBox1.Text = filename;
      GC.KeepAlive(this);
    }

    public virtual void ClearTsInfo() {
      // ClearTsInfo, InsertTsInfo, UpdateTsBitrateInfo and SetCharCodeTable only forward to the
      // dialog, and none of them changes the compact view.
      this.m_TsFileInForm.ClearTsInfo();
      GC.KeepAlive(this);
    }

    public virtual void InsertTsInfo(CTs gTs) {
      this.m_TsFileInForm.InsertTsInfo(gTs);
      GC.KeepAlive(this);
    }

    public virtual void UpdateTsBitrateInfo(int[] gPidBitrates) {
      this.m_TsFileInForm.UpdateTsBitrateInfo(gPidBitrates);
      GC.KeepAlive(this);
    }

    public virtual void SetCharCodeTable(DvbCharTable codeTable) {
      this.m_TsFileInForm.SetCharCodeTable(codeTable);
      GC.KeepAlive(this);
    }

    #region Other IServiceList members (empty for the settings this control does not show)
    /// <summary>
    /// These members accept their arguments and return without changing anything. The Get methods
    /// leave their ref arguments as they were passed in.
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
    public void SetIpLinkStatus(IpLinkStatus ipLinkStatus) { }
    public void SetAdapterInfo(HwCategory HwCat, long Serial, int PciBusNumber, int SlotNumber, int UsbAddres, int TypeNumber, int SubType, int DeviceId, int VendorId, int SubSystemId, int SubVendorId, int NumHwFuncs, int FirmwareVersion, IpAddressType IpAddr, int PortNr) { }
    public void SetSvcSelAddEventHandler(ServiceList.SvcSelEventHandler gEventHandler) { }
    public void SetSvcSelRemoveEventHandler(ServiceList.SvcSelEventHandler gEventHandler) { }
    #endregion

    private void button1_Click(object sender,EventArgs e) {
      // Opens the dialog modally. The same form instance is reused on each click, so it shows the
      // values the setters forwarded while it was hidden.
      this.m_TsFileInForm.ShowDialog();
      GC.KeepAlive(this);
    }
  }
}
