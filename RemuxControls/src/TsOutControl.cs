using System;
using System.Drawing;
using System.Windows.Forms;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using ITblIns00;

namespace RemuxControls
{
# pragma warning disable 1591
    public interface IServiceList
    {
        void SetTsOutControlItfType(IoItfType ioItf, bool supS2Apsk);

        void SetTsOutControlPortInfo(LogTsIdType LogTsId, String gDescrName);

        void SetRate(int iRate);
        void SetRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler);

        void SetLayerRates(int rateA, int rateB, int rateC);

        void EnableTsRecorder(bool enable);
        void SetRecordStatus(RecordStatus status, long numWritten);

        void EnableRfLevel(bool enable);
        void SetRfLevel(int level);
        void SetRfLevelChangedEventHandler(GenUpDown.NewGenUpDownEventHandler gEventHandler);

        void SetTxModeChangedEventHandler(TxmitMode.NewTxModeEventHandler gEventHandler);

        void SetRfRatekHz(int rfRatekHz);
        void SetRfRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler);

        void EnableRfFrequency(bool enable);

        void SetAtscConstel(AtscModPar constel);
        void SetAtscConstelChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);

        void SetDvbsModType(ModType modulation);
        void SetDvbsModTypeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);

        void SetDvbsCodeRate(ModCodeRate codeRate);
        void SetDvbsCodeRateChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);

        void SetDvbsFec(DvbS2ModPars fec);
        void SetDvbsFecChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);

        void SetDvbsPilots(DvbS2ModPars pilots);
        void SetDvbsPilotsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);

        void EnableDvbsRolloff(bool enable);

        void SetDvbsRolloff(DvbS2Rolloff rolloff);
        void SetDvbsRolloff(DvbsRolloff rolloff);
        void SetDvbsRolloffChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);

        void SetDtmbBandwidth(DtmbModPars value);
        void SetDtmbBandwidthChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);
        void SetDtmbConstel(DtmbModPars value);
        void SetDtmbConstelChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);
        void SetDtmbCodeRate(DtmbModPars value);
        void SetDtmbCodeRateChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);
        void SetDtmbFrameHdr(DtmbModPars value);
        void SetDtmbFrameHdrChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);
        void SetDtmbIlMode(DtmbModPars value);
        void SetDtmbIlModeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);
        void SetDtmbFrameNrs(DtmbModPars value);
        void SetDtmbFrameNrsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);
        void SetDtmbPilots(DtmbModPars value);
        void SetDtmbPilotsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);

        void SetQamModType(ModType modType);

        void SetQambInterleaving(QambInterleaving interleaving);
        void SetQambInterleavingChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);

        void SetDvbc2ModControl(System.ValueType c2Pars);
        void GetDvbc2ModControl(ref Dvbc2Settings.Dvbc2ParsType c2Pars);

        void SetDvbt2ModControl(System.ValueType c2Pars);
        void GetDvbt2ModControl(ref Dvbt2Settings.Dvbt2ParsType t2Pars);

        void SetSvcIndication(bool svcIndEnabled, int cellIdentifier, bool svcS48S49Enabled, bool timeSlicing, bool mpeFec);
        void GetSvcIndication(ref bool svcIndEnabled, ref int cellIdentifier, ref bool svcS48S49Enabled, ref bool timeSlicing, ref bool mpeFec);
        void SetEnaCellIdChangedEventHandler(EventHandler gEventHandler);
        void SetS48S49ChangedEventHandler(EventHandler gEventHandler);
        void SetCellIdChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler);
        void SetTimeSlicingChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);
        void SetMpeFecChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);

        void SetIpAddress(byte ipAddr0, byte ipAddr1, byte ipAddr2, byte ipAddr3);
        void SetIpAddressChangedEventHandler(IpAddress.NewIpAddrEventHandler gEventHandler);

        void SetIpPortNr(int ipport);
        void SetIpPortNrChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler);

        void SetNumTpPerIp(int num);
        void SetNumTpPerIpChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler);

        void SetProtocol(IpProtocol protocol);
        void SetProtocolChangedEventHandler(Protocol.NewProtocolEventHandler gEventHandler);

        void EnableFec(bool enableFec);
        void SetFecMode(IpFecMode fecMode, int numRows, int numCols);
        void AllowFullFecModeSelection(bool enable);
        void SetFecModeChangedEventHandler(FecMode.NewFecModeEventHandler gEventHandler);

        void EnableTimeToLive(bool enable);
        void SetTimeToLive(int num);
        void SetTimeToLiveChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler);

        void SetIsdbsModCodType(IsdbsModCod modCod);
        void SetIsdbsModCodTypeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler);

        void SetIsdbsTsId(int tsId);
        void SetIsdbsTsIdChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler);

        void SetIsdbsEmergency(bool value);
        void GetIsdbsEmergency(ref bool value);
        void SetIsdbsEmergencyChangedEventHandler(EventHandler gEventHandler);

        void SetPsiSiOutStreamInfo(int iCurRate, CycleBoundType PsiCyclingStatus, CycleBoundType PsiDroppingStatus);
        void SetTsOutStreamInfo(int rate, bool overflow);
        void SetTsOutLayerInfo(int rateA, int rateB, int rateC);
        void SetIpLinkStatus(IpLinkStatus ipLinkStatus);

        void SetAdapterInfo(HwCategory HwCat, long Serial, int PciBusNumber, int SlotNumber, int UsbAddres, int TypeNumber,
                            int SubType, int DeviceId, int VendorId,
                            int SubSystemId, int SubVendorId,
                            int NumHwFuncs, int FirmwareVersion,
                            IpAddressType IpAddr, int PortNr);

        void ClearTsInfo();
        void InsertTsInfo(CTs gTs);
        void UpdateTsBitrateInfo(Int32[] gPidRates);
        void UpdateBitrate(int iRate);

        void SetCharCodeTable(DvbCharTable codeTable);

        void SetSvcSelAddEventHandler(ServiceList.SvcSelEventHandler gEventHandler);
        void SetSvcSelRemoveEventHandler(ServiceList.SvcSelEventHandler gEventHandler);

    }
# pragma warning restore 1591

    /// <summary>
    /// TS-Output control
    /// </summary>
    public class TsOutControl : UserControl, IServiceList
    {
        #region Designer Variables
        protected System.Windows.Forms.GroupBox TsOutGroupBox;
        protected ServiceList serviceList1;
        protected AdapterInfo AdapterInfo1;
        protected StreamStatus streamStatus1;
        protected TsRecorder tsRecorder1;
        private System.Windows.Forms.ToolTip SettingToolTip;
        private System.Windows.Forms.Button SettingsButton;
        private System.ComponentModel.IContainer components;
        #endregion

        #region OnSettingsOkClicked Event

        /// <summary>
        /// Event handler type
        /// </summary>
        public event EventHandler OnSettingsOkClicked = null;

        #endregion

        #region Member variables

        // TS-output info
        private int                     m_iNetTsRate;   // in bits/sec
        private int                     m_iLayerARate;  // in bits/sec
        private int                     m_iLayerBRate;  // in bits/sec
        private int                     m_iLayerCRate;  // in bits/sec
        private bool                    m_bMuxOverflow;

        // Ts-output PSI/SI info
        private int                     m_iCurPsiSiRate;        // in bits/sec
        private CycleBoundType          m_PsiCyclingStatus;
        private CycleBoundType          m_PsiDroppingStatus;

        private AtscSettings            m_gAtscSettingsForm;    // Modulator settings
        private DvbcSettings            m_gJ83SettingsForm;     // Modulator settings
        private Dvbc2Settings           m_gDvbc2SettingsForm;   // DVB-C.2 modulator settings
        private DvbhSettings            m_gDvbhSettingsForm;    // Modulator settings
        private DvbtSettings            m_gDvbtSettingsForm;    // Modulator settings
        private Dvbt2Settings           m_gDvbt2SettingsForm;   // DVB-T.2 modulator settings
        private DvbsSettings            m_gDvbsSettingsForm;    // Modulator settings
        private AsiSpiSettings          m_gAsiSettingsForm;     // ASI modulator settings
        private AsiSpiSettings          m_gSpiSettingsForm;     // SPI modulator settings
        private OutIpSettings           m_gIpSettingsForm;      // IP modulator settings
        private IsdbsSettings           m_gIsdbsSettingsForm;   // Modulator settings
        private IsdbtSettings           m_gIsdbtSettingsForm;   // Modulator settings
        private DtmbSettings            m_gDtmbSettingsForm;    // FEC Settings

        private IoItfType               m_ioItf;
        #endregion

        #region Constructors
        /// <param name="doNothing">Unused</param>
        // This constructor is needed because of how the designer constructs derived UserControls.
        public TsOutControl( bool doNothing )
            : base()
        {
        }

        public TsOutControl()
            : base()
        {
            try
            {
                InitializeComponent();

                UserInit();
            }
            catch
            {
                // Clean up if initialization fails
                Dispose();

                throw;
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                m_gAtscSettingsForm?.Dispose();
                m_gJ83SettingsForm?.Dispose();
                m_gDvbc2SettingsForm?.Dispose();
                m_gDvbhSettingsForm?.Dispose();
                m_gDvbtSettingsForm?.Dispose();
                m_gDvbt2SettingsForm?.Dispose();
                m_gDvbsSettingsForm?.Dispose();
                m_gAsiSettingsForm?.Dispose();
                m_gSpiSettingsForm?.Dispose();
                m_gIpSettingsForm?.Dispose();
                m_gIsdbsSettingsForm?.Dispose();
                m_gIsdbtSettingsForm?.Dispose();
                m_gDtmbSettingsForm?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TsOutControl));
            this.TsOutGroupBox = new System.Windows.Forms.GroupBox();
            this.SettingsButton = new System.Windows.Forms.Button();
            this.SettingToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.streamStatus1 = new StreamStatus();
            this.tsRecorder1 = new TsRecorder();
            this.AdapterInfo1 = new AdapterInfo();
            this.serviceList1 = new ServiceList();
            this.TsOutGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // TsOutGroupBox
            // 
            this.TsOutGroupBox.Controls.Add(this.SettingsButton);
            this.TsOutGroupBox.Controls.Add(this.streamStatus1);
            this.TsOutGroupBox.Controls.Add(this.tsRecorder1);
            this.TsOutGroupBox.Controls.Add(this.AdapterInfo1);
            this.TsOutGroupBox.Controls.Add(this.serviceList1);
            this.TsOutGroupBox.Location = new System.Drawing.Point(0, 0);
            this.TsOutGroupBox.Name = "TsOutGroupBox";
            this.TsOutGroupBox.Size = new System.Drawing.Size(380, 380);
            this.TsOutGroupBox.TabIndex = 0;
            this.TsOutGroupBox.TabStop = false;
            this.TsOutGroupBox.Text = "Ts-Output";
            // 
            // SettingsButton
            // 
            this.SettingsButton.FlatAppearance.BorderSize = 0;
            this.SettingsButton.Image = ((System.Drawing.Image)(resources.GetObject("SettingsButton.Image")));
            this.SettingsButton.Location = new System.Drawing.Point(328, 86);
            this.SettingsButton.Name = "SettingsButton";
            this.SettingsButton.Size = new System.Drawing.Size(32, 32);
            this.SettingsButton.TabIndex = 3;
            this.SettingsButton.UseVisualStyleBackColor = true;
            this.SettingsButton.Click += new System.EventHandler(this.SettingsButton_Click);
            this.SettingsButton.MouseHover += new System.EventHandler(this.SettingsButton_MouseHover);
            // 
            // streamStatus1
            // 
            this.streamStatus1.Location = new System.Drawing.Point(334, 60);
            this.streamStatus1.Name = "streamStatus1";
            this.streamStatus1.Size = new System.Drawing.Size(20, 20);
            this.streamStatus1.TabIndex = 4;
            // 
            // tsRecorder1
            // 
            this.tsRecorder1.AutoSize = true;
            this.tsRecorder1.Location = new System.Drawing.Point(6, 353);
            this.tsRecorder1.Name = "tsRecorder1";
            this.tsRecorder1.Size = new System.Drawing.Size(370, 23);
            this.tsRecorder1.TabIndex = 5;
            // 
            // AdapterInfo1
            // 
            this.AdapterInfo1.Location = new System.Drawing.Point(314, 14);
            this.AdapterInfo1.Name = "AdapterInfo1";
            this.AdapterInfo1.Size = new System.Drawing.Size(60, 40);
            this.AdapterInfo1.TabIndex = 2;
            // 
            // serviceList1
            // 
            this.serviceList1.AllowSvcAdd = false;
            this.serviceList1.AllowSvcCopy = false;
            this.serviceList1.AllowSvcRemove = false;
            this.serviceList1.CharCodeTable = DvbCharTable.char_table_auto_detect;
            this.serviceList1.Location = new System.Drawing.Point(6, 14);
            this.serviceList1.Name = "serviceList1";
            this.serviceList1.Size = new System.Drawing.Size(302, 333);
            this.serviceList1.TabIndex = 1;
            // 
            // TsOutControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TsOutGroupBox);
            this.Name = "TsOutControl";
            this.Size = new System.Drawing.Size(380, 380);
            this.TsOutGroupBox.ResumeLayout(false);
            this.TsOutGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Settings button Clicked event handler: Check input!
        /// </summary>
        private void SettingsButton_Click( object sender, EventArgs e )
        {
            System.Windows.Forms.Form gSettingsForm = null;

            switch (m_ioItf)
            {
                case IoItfType.AsiOut: gSettingsForm = m_gAsiSettingsForm; break;
                case IoItfType.AtscOut: gSettingsForm = m_gAtscSettingsForm; break;
                case IoItfType.SpiOut: gSettingsForm = m_gSpiSettingsForm; break;
                case IoItfType.Dvbc2Out: gSettingsForm = m_gDvbc2SettingsForm; break;

                case IoItfType.Dvbt2Out: gSettingsForm = m_gDvbt2SettingsForm; break;
                case IoItfType.DvbcOut:
                case IoItfType.QambOut:
                case IoItfType.QamcOut: gSettingsForm = m_gJ83SettingsForm; break;
                case IoItfType.DmbthOut: 
                case IoItfType.AdtbtOut: gSettingsForm = m_gDtmbSettingsForm; break;
                case IoItfType.DvbtOut: gSettingsForm = m_gDvbtSettingsForm; break;
                case IoItfType.Dvbs2Out:
                case IoItfType.Dvbs2XOut:
                case IoItfType.DvbsOut: gSettingsForm = m_gDvbsSettingsForm; break;
                case IoItfType.DvbhOut: gSettingsForm = m_gDvbhSettingsForm; break;
                case IoItfType.TsIpOut: gSettingsForm = m_gIpSettingsForm; break;
                case IoItfType.IsdbsOut: gSettingsForm = m_gIsdbsSettingsForm; break;
                case IoItfType.IsdbtOut: gSettingsForm = m_gIsdbtSettingsForm; break;
            }

            if (gSettingsForm != null)
            {
                // Determine our desired location X co-ordinate
                Point gDesiredLocation = MousePosition;
                gDesiredLocation.X -= gSettingsForm.Size.Width / 2;
                if (gDesiredLocation.X < 0)
                    gDesiredLocation.X = 0;

                // Adjust position before showing dialog
                gSettingsForm.Location = gDesiredLocation;

                if (gSettingsForm.ShowDialog() == DialogResult.OK)
                {
                    // Raise event only if OK clicked
                    if (null != OnSettingsOkClicked)
                        OnSettingsOkClicked(this, new EventArgs());
                }
            }
        }

        private void SettingsButton_MouseHover(object sender, EventArgs e)
        {
            String          strMessage = "";

            switch (m_ioItf)
            {
                case IoItfType.AsiOut:
                    m_gAsiSettingsForm.CreateSettingMsg(ref strMessage);
                    break;
                case IoItfType.AtscOut:
                    m_gAtscSettingsForm.CreateSettingMsg(ref strMessage);
                    break;
                case IoItfType.SpiOut:
                    m_gSpiSettingsForm.CreateSettingMsg(ref strMessage);
                    break;
                case IoItfType.Dvbc2Out:
                    m_gDvbc2SettingsForm.CreateSettingMsg(ref strMessage);
                    break;
                case IoItfType.Dvbt2Out:
                    m_gDvbt2SettingsForm.CreateSettingMsg(ref strMessage);
                    break;
                case IoItfType.DvbcOut:
                case IoItfType.QambOut:
                case IoItfType.QamcOut:
                    m_gJ83SettingsForm.CreateSettingMsg(ref strMessage);
                    break;
                case IoItfType.DmbthOut: 
                case IoItfType.AdtbtOut:
                    m_gDtmbSettingsForm.CreateSettingMsg(ref strMessage); break;
                case IoItfType.DvbtOut:
                    m_gDvbtSettingsForm.CreateSettingMsg(ref strMessage);
                    break;
                case IoItfType.Dvbs2Out:
                case IoItfType.Dvbs2XOut:
                case IoItfType.DvbsOut:
                    m_gDvbsSettingsForm.CreateSettingMsg(ref strMessage);
                    break;
                case IoItfType.DvbhOut:
                    m_gDvbhSettingsForm.CreateSettingMsg(ref strMessage);
                    break;
                case IoItfType.TsIpOut:
                    m_gIpSettingsForm.CreateSettingMsg(ref strMessage);
                    break;
                case IoItfType.IsdbsOut:
                    m_gIsdbsSettingsForm.CreateSettingMsg(ref strMessage);
                    break;
                case IoItfType.IsdbtOut:
                    m_gIsdbtSettingsForm.CreateSettingMsg(ref strMessage);
                    break;
            }

            // This won't delete the last tooltip until OnSettingsButtonMouseHover is run again, i.e.
            // not until you have loaded a setting page.
            SettingToolTip.SetToolTip(SettingsButton, strMessage);
        }
        #endregion

        #region TsOutControl Interface Methods

        /// <summary>
        /// Sets the info about the port where the TS originates from.
        /// </summary>
        /// <param name="LogTsId">Id of the Logical TS</param>
        /// <param name="gDescrName">Name of the input channel that delivers this TS</param>
        public virtual void SetTsOutControlPortInfo(LogTsIdType LogTsId, String gDescrName)
        {
            if (LogTsId.IsUndefined)
                TsOutGroupBox.Text = "TS-Output -- Not in use";
            else
            {
                TsOutGroupBox.Text = "TS-Output -- "
                                  + gDescrName
                                  + " (" + LogTsId.m_LogTsId.ToString("00") + ")";
            }

            this.serviceList1.LogTsId = LogTsId;
        }

        /// <summary>
        /// Updates the rate to the selected service rate
        /// </summary>
        public virtual void UpdateBitrate(int iRate)
        {
            this.serviceList1.SetTsBitrate(iRate);
        }

        #endregion //TsOutControl Interface Methods

        #region IServiceList Implementation

        #region Initialize

        /// <summary>
        /// Sets up control after initialized constructed
        /// </summary>
        private void UserInit()
        {
            // Create setting forms
            m_gAsiSettingsForm = new AsiSpiSettings(IoItfType.AsiOut);
            m_gAtscSettingsForm = new AtscSettings();
            m_gDtmbSettingsForm = new DtmbSettings();
            m_gDvbc2SettingsForm = new Dvbc2Settings();
            m_gDvbhSettingsForm = new DvbhSettings();
            m_gDvbtSettingsForm = new DvbtSettings();
            m_gDvbt2SettingsForm = new Dvbt2Settings();
            m_gDvbsSettingsForm = new DvbsSettings();
            m_gIpSettingsForm = new OutIpSettings();
            m_gIsdbsSettingsForm = new IsdbsSettings();
            m_gIsdbtSettingsForm = new IsdbtSettings();
            m_gJ83SettingsForm = new DvbcSettings();
            m_gSpiSettingsForm = new AsiSpiSettings(IoItfType.SpiOut);

            m_ioItf = IoItfType.AsiOut;
            m_iNetTsRate        = 0;    // No TS yet
            m_iLayerARate       = 0;    // No TS yet
            m_iLayerBRate       = 0;    // No TS yet
            m_iLayerCRate       = 0;    // No TS yet
            m_bMuxOverflow      = false;// No mux overflow yet

            m_iCurPsiSiRate     = 0;    // No TS Over Time yet
            m_PsiCyclingStatus  = CycleBoundType.None;
            m_PsiDroppingStatus = CycleBoundType.None;

            // Start of with no copy allowed
            this.serviceList1.AllowSvcCopy = false;
            this.serviceList1.AllowSvcAdd = true;
            this.serviceList1.AllowSvcRemove = true;

            // We need the tsRecorder only for the ASI interface
            EnableTsRecorder(false);
        }

        #endregion IServiceList Implementation

        #region Set Tab-Page for Physical Interface
        /// <summary>
        /// Use interface type to select appropriate settings page
        /// </summary> 
        /// <param name="ioItf">Interface type</param>
        /// <param name="supS2Apsk">Has the device support for S2 APSK under a special licence</param>
        public virtual void SetTsOutControlItfType(IoItfType ioItf, bool supS2Apsk)
        {
            if (ioItf != m_ioItf)
            {
                switch (ioItf)
                {
                    case IoItfType.DmbthOut:
                    case IoItfType.AdtbtOut:
                        m_gDtmbSettingsForm.SetModStandard(ioItf);
                        break;

                    case IoItfType.DvbcOut:
                    case IoItfType.QambOut:
                    case IoItfType.QamcOut:
                        m_gJ83SettingsForm.SetModStandard(ioItf);
                        break;

                    case IoItfType.DvbsOut:
                    case IoItfType.Dvbs2Out:
                    case IoItfType.Dvbs2XOut:
                        m_gDvbsSettingsForm.SetModStandard(ioItf, supS2Apsk);
                        break;
                }

                m_ioItf = ioItf;
            }
        }
        #endregion
        #region Transmit Settings


        /// <summary>
        /// Set the bitrate. The unit of the value is bps
        /// </summary>
        /// <param name="iRate">Bitrate</param>
        public virtual void SetRate(int iRate)
        {
            switch (m_ioItf)
            {
                case IoItfType.AsiOut:
                    m_gAsiSettingsForm.SetRate(iRate);
                    break;

                case IoItfType.DmbthOut:
                case IoItfType.AdtbtOut:
                    m_gDtmbSettingsForm.SetRate(iRate);
                    break;

                case IoItfType.DvbcOut:
                case IoItfType.QambOut:
                case IoItfType.QamcOut:
                    m_gJ83SettingsForm.SetRate(iRate);
                    break;

                case IoItfType.Dvbs2Out:
                case IoItfType.Dvbs2XOut:
                case IoItfType.DvbsOut:
                    m_gDvbsSettingsForm.SetRate(iRate);
                    break;

                case IoItfType.DvbhOut:
                    m_gDvbhSettingsForm.SetRate(iRate);
                    break;

                case IoItfType.DvbtOut:
                    m_gDvbtSettingsForm.SetRate(iRate);
                    break;

                case IoItfType.AtscOut:
                    m_gAtscSettingsForm.SetRate(iRate);
                    break;

                case IoItfType.SpiOut:
                    m_gSpiSettingsForm.SetRate(iRate);
                    break;

                case IoItfType.TsIpOut:
                    m_gIpSettingsForm.SetRate(iRate);
                    break;

                case IoItfType.IsdbsOut:
                    m_gIsdbsSettingsForm.SetRate(iRate);
                    break;

                case IoItfType.IsdbtOut:
                    m_gIsdbtSettingsForm.SetRate(iRate);
                    break;
            }
        }

        /// <summary>
        /// Set the handler that will be called on different events regarding
        /// bitrate for each ItfType.
        /// </summary>
        /// <param name="gEventHandler">The delegate to call</param>
        public virtual void SetRateChangedEventHandler(Rate.NewRateEventHandler gEventHandler)
        {
            switch (m_ioItf)
            {
                case IoItfType.AsiOut: m_gAsiSettingsForm.SetRateChangedEventHandler(gEventHandler); break;
                case IoItfType.SpiOut: m_gSpiSettingsForm.SetRateChangedEventHandler(gEventHandler); break;

                case IoItfType.DvbcOut:
                case IoItfType.QambOut:
                case IoItfType.QamcOut:
                    m_gJ83SettingsForm.SetRateChangedEventHandler(gEventHandler); break;

                case IoItfType.Dvbs2Out:
                case IoItfType.Dvbs2XOut:
                case IoItfType.DvbsOut:
                    m_gDvbsSettingsForm.SetRateChangedEventHandler(gEventHandler);
                    break;

                case IoItfType.DvbhOut: m_gDvbhSettingsForm.SetRateChangedEventHandler(gEventHandler); break;

                case IoItfType.TsIpOut: m_gIpSettingsForm.SetRateChangedEventHandler(gEventHandler); break;
            }
        }

        /// <summary>
        /// Set the values for the three layer indication fields
        /// </summary>
        /// <param name="rateA">Rate of layer A (in bps)</param>
        /// <param name="rateB">Rate of layer B (in bps)</param>
        /// <param name="rateC">Rate of layer C (in bps)</param>
        public void SetLayerRates(int rateA, int rateB, int rateC)
        {
            if (m_ioItf == IoItfType.IsdbtOut)
            {
                m_gIsdbtSettingsForm.SetLayerRates(rateA, rateB, rateC);
            }
        }

        /// <summary>
        /// Enable or disable the Ts recording sub-section
        /// </summary>
        public void EnableTsRecorder(bool enable)
        {
            tsRecorder1.Enabled = enable;
            tsRecorder1.Visible = enable;
        }

        /// <summary>
        /// Sets the state of the TS recording
        /// </summary>
        public virtual void SetRecordStatus(RecordStatus status, long numWritten)
        {
            this.tsRecorder1.SetRecordStatus(status, numWritten);
        }

        /// <summary>
        /// Set the handler that will be called when the state of the TS recorder control is set
        /// </summary>
        public void SetTsRecordEventHandler(TsRecorder.NewTsRecordEventHandler gEventHandler)
        {
            tsRecorder1.OnNewTsRecord += gEventHandler;
        }
        #endregion

        #region Generic RF interface (RfStd, Level and RateRange)

        /// <summary>
        /// Enable/Disable the RF generic interface setting
        /// </summary>
        /// <param name="enable">True:Enable, False:Disable</param>
        public virtual void EnableRfLevel(bool enable)
        {
            switch (m_ioItf)
            {
                case IoItfType.AtscOut: m_gAtscSettingsForm.EnableRfLevel(enable); break;

                case IoItfType.DmbthOut:
                case IoItfType.AdtbtOut:
                    m_gDtmbSettingsForm.EnableRfLevel(enable); break;

                case IoItfType.DvbcOut:
                case IoItfType.QambOut:
                case IoItfType.QamcOut:
                    m_gJ83SettingsForm.EnableRfLevel(enable);
                    break;

                case IoItfType.Dvbc2Out: m_gDvbc2SettingsForm.EnableRfLevel(enable); break;

                case IoItfType.DvbhOut: m_gDvbhSettingsForm.EnableRfLevel(enable); break;

                case IoItfType.Dvbs2Out:
                case IoItfType.Dvbs2XOut:
                case IoItfType.DvbsOut:
                    m_gDvbsSettingsForm.EnableRfLevel(enable);
                    break;

                case IoItfType.DvbtOut: m_gDvbtSettingsForm.EnableRfLevel(enable); break;

                case IoItfType.Dvbt2Out:
                    m_gDvbt2SettingsForm.EnableRfLevel(enable);
                    break;

                case IoItfType.IsdbsOut:
                    m_gIsdbsSettingsForm.EnableRfLevel(enable);
                    break;

                case IoItfType.IsdbtOut: m_gIsdbtSettingsForm.EnableRfLevel(enable); break;
            }
        }

        /// <summary>
        /// Sets the RF level 
        /// </summary>
        public virtual void SetRfLevel(int level)
        {
            switch (m_ioItf)
            {
                case IoItfType.AtscOut: m_gAtscSettingsForm.SetRfLevel(level); break;

                case IoItfType.DmbthOut:
                case IoItfType.AdtbtOut:
                    m_gDtmbSettingsForm.SetRfLevel(level); break;

                case IoItfType.DvbcOut:
                case IoItfType.QambOut:
                case IoItfType.QamcOut:
                    m_gJ83SettingsForm.SetRfLevel(level);
                    break;

                case IoItfType.Dvbc2Out: m_gDvbc2SettingsForm.SetRfLevel(level); break;

                case IoItfType.DvbhOut: m_gDvbhSettingsForm.SetRfLevel(level); break;

                case IoItfType.Dvbs2Out:
                case IoItfType.Dvbs2XOut:
                case IoItfType.DvbsOut:
                    m_gDvbsSettingsForm.SetRfLevel(level);
                    break;

                case IoItfType.DvbtOut: m_gDvbtSettingsForm.SetRfLevel(level); break;

                case IoItfType.Dvbt2Out:
                    m_gDvbt2SettingsForm.SetRfLevel(level);
                    break;

                case IoItfType.IsdbsOut:
                    m_gIsdbsSettingsForm.SetRfLevel(level);
                    break;

                case IoItfType.IsdbtOut:
                    m_gIsdbtSettingsForm.SetRfLevel(level);
                    break;
            }
        }

        /// <summary>
        /// Set the handler that will be called when the RF level control is modified
        /// </summary>
        public virtual void SetRfLevelChangedEventHandler(GenUpDown.NewGenUpDownEventHandler gEventHandler)
        {
            switch (m_ioItf)
            {
                case IoItfType.AtscOut: m_gAtscSettingsForm.SetRfLevelChangedEventHandler(gEventHandler); break;

                case IoItfType.DmbthOut:
                case IoItfType.AdtbtOut:
                    m_gDtmbSettingsForm.SetRfLevelChangedEventHandler(gEventHandler); break;

                case IoItfType.DvbcOut:
                case IoItfType.QambOut:
                case IoItfType.QamcOut:
                    m_gJ83SettingsForm.SetRfLevelChangedEventHandler(gEventHandler);
                    break;

                case IoItfType.Dvbc2Out: m_gDvbc2SettingsForm.SetRfLevelChangedEventHandler(gEventHandler); break;

                case IoItfType.DvbhOut: m_gDvbhSettingsForm.SetRfLevelChangedEventHandler(gEventHandler); break;

                case IoItfType.Dvbs2Out:
                case IoItfType.Dvbs2XOut:
                case IoItfType.DvbsOut:
                    m_gDvbsSettingsForm.SetRfLevelChangedEventHandler(gEventHandler);
                    break;

                case IoItfType.DvbtOut: m_gDvbtSettingsForm.SetRfLevelChangedEventHandler(gEventHandler); break;

                case IoItfType.Dvbt2Out:
                    m_gDvbt2SettingsForm.SetRfLevelChangedEventHandler(gEventHandler);
                    break;

                case IoItfType.IsdbsOut:
                    m_gIsdbsSettingsForm.SetRfLevelChangedEventHandler(gEventHandler);
                    break;

                case IoItfType.IsdbtOut: m_gIsdbtSettingsForm.SetRfLevelChangedEventHandler(gEventHandler); break;
            }
        }

        /// <summary>
        /// Set the handler that will be called when the TX mode is changed
        /// </summary>
        public virtual void SetTxModeChangedEventHandler(TxmitMode.NewTxModeEventHandler gEventHandler)
        {
            m_gAsiSettingsForm.SetTxModeChangedEventHandler(gEventHandler);
            m_gSpiSettingsForm.SetTxModeChangedEventHandler(gEventHandler);
        }

        #region RF Rate

        /// <summary>
        /// Sets the RF rate 
        /// </summary>
        /// <param name="rfRatekHz">RF rate in kHz</param>
        public virtual void SetRfRatekHz( int rfRatekHz )
        {
            switch ( m_ioItf )
            {
                case IoItfType.AtscOut: m_gAtscSettingsForm.SetRfRatekHz( rfRatekHz ); break;

                case IoItfType.DmbthOut:
                case IoItfType.AdtbtOut:
                    m_gDtmbSettingsForm.SetRfRatekHz( rfRatekHz ); break;

                case IoItfType.DvbcOut:
                case IoItfType.QambOut:
                case IoItfType.QamcOut:
                    m_gJ83SettingsForm.SetRfRatekHz( rfRatekHz );
                    break;

                case IoItfType.Dvbc2Out: m_gDvbc2SettingsForm.SetRfRatekHz( rfRatekHz ); break;

                case IoItfType.DvbhOut: m_gDvbhSettingsForm.SetRfRatekHz( rfRatekHz ); break;

                case IoItfType.Dvbs2Out:
                case IoItfType.Dvbs2XOut:
                case IoItfType.DvbsOut:
                    m_gDvbsSettingsForm.SetRfRatekHz( rfRatekHz );
                    break;

                case IoItfType.DvbtOut: m_gDvbtSettingsForm.SetRfRatekHz( rfRatekHz ); break;

                case IoItfType.Dvbt2Out:
                    m_gDvbt2SettingsForm.SetRfRatekHz( rfRatekHz ); break;

                case IoItfType.IsdbsOut:
                    m_gIsdbsSettingsForm.SetRfRatekHz( rfRatekHz ); break;

                case IoItfType.IsdbtOut: m_gIsdbtSettingsForm.SetRfRatekHz( rfRatekHz ); break;
            }
        }

        /// <summary>
        /// Sets the handler that will be called if the RF rate is changed
        /// </summary>
        public virtual void SetRfRateChangedEventHandler( Rate.NewRateEventHandler gEventHandler )
        {
            switch ( m_ioItf )
            {
                case IoItfType.AtscOut: m_gAtscSettingsForm.SetRfRateChangedEventHandler( gEventHandler ); break;

                case IoItfType.DmbthOut:
                case IoItfType.AdtbtOut:
                    m_gDtmbSettingsForm.SetRfRateChangedEventHandler( gEventHandler ); break;

                case IoItfType.DvbcOut:
                case IoItfType.QambOut:
                case IoItfType.QamcOut:
                    m_gJ83SettingsForm.SetRfRateChangedEventHandler( gEventHandler );
                    break;

                case IoItfType.Dvbc2Out: m_gDvbc2SettingsForm.SetRfRateChangedEventHandler( gEventHandler ); break;

                case IoItfType.DvbhOut: m_gDvbhSettingsForm.SetRfRateChangedEventHandler( gEventHandler ); break;

                case IoItfType.Dvbs2Out:
                case IoItfType.Dvbs2XOut:
                case IoItfType.DvbsOut:
                    m_gDvbsSettingsForm.SetRfRateChangedEventHandler( gEventHandler );
                    break;

                case IoItfType.DvbtOut: m_gDvbtSettingsForm.SetRfRateChangedEventHandler( gEventHandler ); break;

                case IoItfType.Dvbt2Out:
                    m_gDvbt2SettingsForm.SetRfRateChangedEventHandler( gEventHandler ); break;

                case IoItfType.IsdbsOut:
                    m_gIsdbsSettingsForm.SetRfRateChangedEventHandler( gEventHandler ); break;

                case IoItfType.IsdbtOut: m_gIsdbtSettingsForm.SetRfRateChangedEventHandler( gEventHandler ); break;
            }
        }

        #endregion

        #region RF Frequency

        /// <summary>
        /// Enables or disables the RF frequency 
        /// </summary>
        /// <param name="enable">True if enable; false if disable</param>
        public virtual void EnableRfFrequency( bool enable )
        {
            switch ( m_ioItf )
            {
                case IoItfType.AtscOut: m_gAtscSettingsForm.EnableRfFrequency( enable ); break;

                case IoItfType.DmbthOut:
                case IoItfType.AdtbtOut:
                    m_gDtmbSettingsForm.EnableRfFrequency( enable ); break;

                case IoItfType.DvbcOut:
                case IoItfType.QambOut:
                case IoItfType.QamcOut:
                    m_gJ83SettingsForm.EnableRfFrequency( enable );
                    break;

                case IoItfType.Dvbc2Out: m_gDvbc2SettingsForm.EnableRfFrequency( enable ); break;

                case IoItfType.DvbhOut: m_gDvbhSettingsForm.EnableRfFrequency( enable ); break;

                case IoItfType.DvbtOut: m_gDvbtSettingsForm.EnableRfFrequency( enable ); break;

                case IoItfType.Dvbt2Out:
                    m_gDvbt2SettingsForm.EnableRfFrequency( enable ); break;

                case IoItfType.IsdbtOut: m_gIsdbtSettingsForm.EnableRfFrequency( enable ); break;
            }
        }

        #endregion

        #endregion

        #region ATSC Modulator Settings

        /// <summary>
        /// Sets the modulation parameter for the physical layer
        /// </summary> 
        public void SetAtscConstel(AtscModPar constel)
        {
            m_gAtscSettingsForm.SetAtscConstel(constel);
        }

        /// <summary>
        /// Sets the event handler for new selector event handler
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetAtscConstelChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gAtscSettingsForm.SetAtscConstelChangedEventHandler(gEventHandler);
        }


        #endregion

        #region DVB-S Modulator Settings

        /// <summary>
        /// Sets the modulation type
        /// </summary>
        /// <param name="Modulation">The modulation type</param>
        public void SetDvbsModType(ModType Modulation)
        {
            m_gDvbsSettingsForm.SetDvbsModType(m_ioItf, Modulation);
        }

        /// <summary>
        /// Sets the event handler for new modulation type event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetDvbsModTypeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDvbsSettingsForm.SetDvbsModTypeChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets Code Rate
        /// </summary>
        /// <param name="CodeRate">Code Rate</param>
        public void SetDvbsCodeRate(ModCodeRate CodeRate)
        {
            m_gDvbsSettingsForm.SetDvbsCodeRate(CodeRate);
        }

        /// <summary>
        /// Sets the event handler for new Code Rate event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetDvbsCodeRateChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDvbsSettingsForm.SetDvbsCodeRateChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the Fec Frame
        /// </summary>
        /// <param name="Fec">The Fec Frame</param>
        public void SetDvbsFec(DvbS2ModPars Fec)
        {
            m_gDvbsSettingsForm.SetDvbsFec(Fec);
        }

        /// <summary>
        /// Sets the event handler for new Fec Frame event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetDvbsFecChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDvbsSettingsForm.SetDvbsFecChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the Pilots value
        /// </summary>
        /// <param name="Pilots">The Pilots values</param>
        public void SetDvbsPilots(DvbS2ModPars Pilots)
        {
            m_gDvbsSettingsForm.SetDvbsPilots(Pilots);
        }

        /// <summary>
        /// Sets the event handler for new Pilots event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetDvbsPilotsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDvbsSettingsForm.SetDvbsPilotsChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Enables rollof
        /// </summary>
        /// <param name="enable">True if enable; false if disable</param>
        public void EnableDvbsRolloff(bool enable)
        {
            m_gDvbsSettingsForm.EnableDvbsRolloff(enable);
        }

        /// <summary>
        /// Sets the rolloff
        /// </summary>
        /// <param name="rolloff">The rolloff value</param>
        public void SetDvbsRolloff(DvbS2Rolloff rolloff)
        {
            m_gDvbsSettingsForm.SetDvbsRolloff(rolloff);
        }

        public void SetDvbsRolloff(DvbsRolloff rolloff)
        {
            m_gDvbsSettingsForm.SetDvbsRolloff(rolloff);
        }

        /// <summary>
        /// Sets the event handler for new rolloff event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetDvbsRolloffChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDvbsSettingsForm.SetDvbsRolloffChangedEventHandler(gEventHandler);
        }

        #endregion

        #region DTMB Modulator Settings

        /// <summary>
        /// Sets the Bandwidth value
        /// </summary>
        /// <param name="bandwidth">The Bandwidth values</param>
        public void SetDtmbBandwidth(DtmbModPars bandwidth)
        {
            m_gDtmbSettingsForm.SetDtmbBandwidth(bandwidth);
        }

        /// <summary>
        /// Sets the event handler for new Bandwidth value event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetDtmbBandwidthChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDtmbSettingsForm.SetDtmbBandwidthChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the Constellation value
        /// </summary>
        /// <param name="constel">The Constellation values</param>
        public void SetDtmbConstel(DtmbModPars constel)
        {
            m_gDtmbSettingsForm.SetDtmbConstel(constel);
        }

        /// <summary>
        /// Sets the event handler for new Constellation value event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetDtmbConstelChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDtmbSettingsForm.SetDtmbConstelChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the Code Rate value
        /// </summary>
        /// <param name="codeRate">The Code Rate values</param>
        public void SetDtmbCodeRate(DtmbModPars codeRate)
        {
            m_gDtmbSettingsForm.SetDtmbCodeRate(codeRate);
        }

        /// <summary>
        /// Sets the event handler for new Code Rate value event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetDtmbCodeRateChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDtmbSettingsForm.SetDtmbCodeRateChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the Frame Header value
        /// </summary>
        /// <param name="frameHdr">The Frame Header values</param>
        public void SetDtmbFrameHdr(DtmbModPars frameHdr)
        {
            m_gDtmbSettingsForm.SetDtmbFrameHdr(frameHdr);
        }

        /// <summary>
        /// Sets the event handler for new Frame Header value event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetDtmbFrameHdrChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDtmbSettingsForm.SetDtmbFrameHdrChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the Interleaver Mode value
        /// </summary>
        /// <param name="ilMode">The Interleaver Mode values</param>
        public void SetDtmbIlMode(DtmbModPars ilMode)
        {
            m_gDtmbSettingsForm.SetDtmbIlMode(ilMode);
        }

        /// <summary>
        /// Sets the event handler for new Interleaver Mode value event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetDtmbIlModeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDtmbSettingsForm.SetDtmbIlModeChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the Dtmb Frame Nrs
        /// </summary>
        /// <param name="frameNrs">The Dtmb Frame Nrs</param>
        public void SetDtmbFrameNrs(DtmbModPars frameNrs)
        {
            m_gDtmbSettingsForm.SetDtmbFrameNrs(frameNrs);
        }

        /// <summary>
        /// Sets the event handler for new Dtmb Frame Nrs event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetDtmbFrameNrsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDtmbSettingsForm.SetDtmbFrameNrsChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the Pilots value
        /// </summary>
        /// <param name="pilots">The Pilots values</param>
        public void SetDtmbPilots(DtmbModPars pilots)
        {
            m_gDtmbSettingsForm.SetDtmbPilots(pilots);
        }

        /// <summary>
        /// Sets the event handler for new Pilots value event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetDtmbPilotsChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDtmbSettingsForm.SetDtmbPilotsChangedEventHandler(gEventHandler);
        }

        #endregion

        #region Qam (J83) Modulator Settings

        /// <summary>
        /// Sets the modulation parameter for the physical layer
        /// </summary> 
        public virtual void SetQamModType(ModType modType)
        {
            this.m_gJ83SettingsForm.SetQamModType(modType);
        }

        /// <summary>
        /// Sets the modulation parameter for the physical layer
        /// </summary> 
        /// <param name="interleaving">Interleaving mode</param> 
        public virtual void SetQambInterleaving(QambInterleaving interleaving)
        {
            this.m_gJ83SettingsForm.SetQambInterleaving(interleaving);
        }

        /// <summary>
        /// Sets the event handler for new interleaving 
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public virtual void SetQambInterleavingChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            if (m_ioItf == IoItfType.QambOut)
                m_gJ83SettingsForm.SetQambInterleavingChangedEventHandler(gEventHandler);
        }
        #endregion

        #region DVB-C2 Modulator Settings

        // Sets modulation control parameter
        // the first argument is a Dvbc2ParsType structure, defined inside Dvbc2Settings.cs
        public void SetDvbc2ModControl(System.ValueType c2Pars) { m_gDvbc2SettingsForm.SetModControl(c2Pars); }

        // Gets modulation control parameter values
        // the first argument is a Dvbc2ParsType structure, defined inside Dvbc2Settings.cs
        public void GetDvbc2ModControl(ref Dvbc2Settings.Dvbc2ParsType c2Pars) { m_gDvbc2SettingsForm.GetModControl(ref c2Pars); }

        #endregion

        #region DVB-T2 Modulator Settings

        // Sets modulation control parameter
        // the first argument is a Dvbt2ParsType structure, defined inside Dvbt2Settings.cs
        public void SetDvbt2ModControl(System.ValueType t2Pars) { m_gDvbt2SettingsForm.SetModControl(t2Pars); }

        // Gets modulation control parameter values
        // the first argument is a Dvbt2ParsType structure, defined inside Dvbt2Settings.cs
        public void GetDvbt2ModControl(ref Dvbt2Settings.Dvbt2ParsType t2Pars) { m_gDvbt2SettingsForm.GetModControl(ref t2Pars); }

        #endregion

        #region DVB-H Modulator Settings

        /// <summary>
        /// Sets the Service indication info
        /// </summary>
        /// <param name="svcIndEnabled">Enabled the settings</param>
        /// <param name="cellIdentifier">The cell identifier</param>
        /// <param name="svcS48S49Enabled">Enable S48S49 signaling</param>
        /// <param name="timeSlicing">Enable time slicing</param>
        /// <param name="mpeFec">Enable MPE-FEC</param>
        public void SetSvcIndication(  bool svcIndEnabled
                                     , int  cellIdentifier
                                     , bool svcS48S49Enabled
                                     , bool timeSlicing
                                     , bool mpeFec
                                    )
        {
            m_gDvbhSettingsForm.SetSvcIndication( svcIndEnabled, cellIdentifier, svcS48S49Enabled, timeSlicing, mpeFec );
        }

        /// <summary>
        /// Returns the Service indication info
        /// </summary>
        /// <param name="svcIndEnabled">Enabled the settings</param>
        /// <param name="cellIdentifier">The cell identifier</param>
        /// <param name="svcS48S49Enabled">Enable S48S49 signaling</param>
        /// <param name="timeSlicing">Enable time slicing</param>
        /// <param name="mpeFec">Enable MPE-FEC</param>
        public void GetSvcIndication( ref bool svcIndEnabled
                                    , ref int  cellIdentifier
                                    , ref bool svcS48S49Enabled
                                    , ref bool timeSlicing
                                    , ref bool mpeFec
                                    )
        {
            m_gDvbhSettingsForm.GetSvcIndication( ref svcIndEnabled, ref cellIdentifier, ref svcS48S49Enabled, ref timeSlicing, ref mpeFec );
        }

        /// <summary>
        /// Sets the event handler for new EnableCellId  event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetEnaCellIdChangedEventHandler(EventHandler gEventHandler)
        {
            m_gDvbhSettingsForm.SetEnaCellIdChangedEventHandler(gEventHandler);
        }


        /// <summary>
        /// Sets the event handler for new S48S49 event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetS48S49ChangedEventHandler(EventHandler gEventHandler)
        {
            m_gDvbhSettingsForm.SetS48S49ChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the event handler for new cell identifier event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetCellIdChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler)
        {
            m_gDvbhSettingsForm.SetCellIdChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the event handler for new time slicing event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetTimeSlicingChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDvbhSettingsForm.SetTimeSlicingChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the event handler for new MPE-FEC event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetMpeFecChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gDvbhSettingsForm.SetMpeFecChangedEventHandler(gEventHandler);
        }

        #endregion

        #region DVB-T Modulator Settings

        #endregion DVB-T Modulator Settings

        #region IP Settings

        /// <summary>
        /// Sets the IP address
        /// </summary>
        public void SetIpAddress(byte ipAddr0, byte ipAddr1, byte ipAddr2, byte ipAddr3)
        {
            m_gIpSettingsForm.SetIpAddress(ipAddr0, ipAddr1, ipAddr2, ipAddr3);
        }

        /// <summary>
        /// Sets the handler that will be called if the IP address is changed
        /// </summary>
        public void SetIpAddressChangedEventHandler(IpAddress.NewIpAddrEventHandler gEventHandler)
        {
            m_gIpSettingsForm.SetIpAddressChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the IP port number 
        /// </summary>
        /// <param name="ipPort">The IP port number</param>
        public virtual void SetIpPortNr(int ipPort)
        {
            m_gIpSettingsForm.SetIpPortNr(ipPort);
        }

        /// <summary>
        /// Sets the handler that will be called if the IP port number is changed
        /// </summary>
        /// <param name="gEventHandler">The handler to call</param>
        public virtual void SetIpPortNrChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler)
        {
            m_gIpSettingsForm.SetIpPortNrChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Set the number of TSPs per IP packet
        /// </summary>
        public virtual void SetNumTpPerIp(int num)
        {
            m_gIpSettingsForm.SetNumTpPerIp(num);
        }

        /// <summary>
        /// Sets the handler that will be called if the number of TSPs per IP packet is changed
        /// </summary>
        /// <param name="gEventHandler">The handler to call</param>
        public virtual void SetNumTpPerIpChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler)
        {
            m_gIpSettingsForm.SetNumTpPerIpChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the IP protocol to use: RTP, UDP or auto
        /// </summary> 
        public virtual void SetProtocol(IpProtocol protocol)
        {
            m_gIpSettingsForm.SetProtocol(protocol);
        }

        /// <summary>
        /// Sets the handler that will be called if the protocol is changed
        /// </summary>
        /// <param name="gEventHandler">The handler to call</param>
        public virtual void SetProtocolChangedEventHandler
                                                (Protocol.NewProtocolEventHandler gEventHandler)
        {
            m_gIpSettingsForm.SetProtocolChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Enables/Disables the FEC setting.
        /// </summary>
        /// <param name="EnableFec">
        /// True if the FEC setting should be enabled, false if the 'None' button should be forced.
        /// </param>
        public virtual void EnableFec(bool EnableFec)
        {
            m_gIpSettingsForm.EnableFec(EnableFec);
        }
        /// <summary>
        /// Sets the FEC mode
        /// </summary>
        /// <param name="fecMode">FEC mode</param>
        /// <param name="numRows">Number of rows</param>
        /// <param name="numCols">Number of cols</param>
        public virtual void SetFecMode(IpFecMode fecMode, int numRows, int numCols)
        {
            this.m_gIpSettingsForm.SetFecMode(fecMode, numRows, numCols);
        }

        /// <summary>
        /// Control if 2D-FEC should be rejected or not
        /// </summary>
        /// <param name="enable">
        /// False: 2D-FEC selection has no effect
        /// True: 2D-FEC selection is rejected
        /// </param>
        public void AllowFullFecModeSelection(bool enable)
        {
            m_gIpSettingsForm.AllowFullFecModeSelection(enable);
        }

        /// <summary>
        /// Sets the handler that will be called if the FEC mode is changed
        /// </summary>
        /// <param name="gEventHandler">The handler to call</param>
        public virtual void SetFecModeChangedEventHandler(FecMode.NewFecModeEventHandler gEventHandler)
        {
            m_gIpSettingsForm.SetFecModeChangedEventHandler(gEventHandler);
        }

        #region Time to live

        /// <summary>
        /// Enables or disables time-to-live
        /// </summary>
        /// <param name="enable">True if enable; false if disable</param>
        public void EnableTimeToLive(bool enable)
        {
            m_gIpSettingsForm.EnableTimeToLive(enable);
        }

        /// <summary>
        /// Sets a new time-to-live 
        /// </summary>
        /// <param name="num">New time-to-live</param>
        public void SetTimeToLive(int num)
        {
            m_gIpSettingsForm.SetTimeToLive(num);
        }

        /// <summary>
        /// Sets the handler that will be called if the time-to-live is changed
        /// </summary>
        /// <param name="gEventHandler">The handler to call</param>
        public void SetTimeToLiveChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler)
        {
            m_gIpSettingsForm.SetTimeToLiveChangedEventHandler(gEventHandler);
        }
        
        #endregion

        #endregion

        #region Isdb-S Settings

        /// <summary>
        /// Sets the modulation type
        /// </summary>
        /// <param name="ModCod">Modulation and coding type</param>
        public void SetIsdbsModCodType(IsdbsModCod ModCod)
        {
            m_gIsdbsSettingsForm.SetModCodType(ModCod);
        }

        /// <summary>
        /// Sets the event handler for new modulation type event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetIsdbsModCodTypeChangedEventHandler(GenSelector.NewGenSelectorEventHandler gEventHandler)
        {
            m_gIsdbsSettingsForm.SetModCodTypeChangedEventHandler(gEventHandler);
        }

        /// <summary>
        /// Sets the Id of the TS
        /// </summary>
        /// <param name="TsId">The TSid</param>
        public void SetIsdbsTsId(int TsId)
        {
            m_gIsdbsSettingsForm.SetTsId(TsId);
        }

        /// <summary>
        /// Sets the event handler for new TsId event
        /// </summary>
        /// <param name="gEventHandler">The event handler</param>
        public void SetIsdbsTsIdChangedEventHandler(GenericNum.NewGenericNumEventHandler gEventHandler)
        {
            m_gIsdbsSettingsForm.SetTsIdChangedEventHandler(gEventHandler);
        }

        public void SetIsdbsEmergency(bool value)
        {
            m_gIsdbsSettingsForm.SetEmergency(value);
        }

        public void GetIsdbsEmergency(ref bool value)
        {
            m_gIsdbsSettingsForm.GetEmergency(ref value);
        }

        public void SetIsdbsEmergencyChangedEventHandler(EventHandler gEventHandler)
        {
            m_gIsdbsSettingsForm.SetEmergencyChangedEventHandler(gEventHandler);
        }

        #endregion Isdb-S Settings

        #region Set Clock info for Output forms

        /// <summary>
        /// TsInfo for output stream (PSI/SI; e.g. created/dropped packets per cycle)
        /// </summary>
        public virtual void SetPsiSiOutStreamInfo(int iCurRate, CycleBoundType PsiCyclingStatus, CycleBoundType PsiDroppingStatus)
        {
            m_iCurPsiSiRate = iCurRate;
            m_PsiCyclingStatus = PsiCyclingStatus;
            m_PsiDroppingStatus = PsiDroppingStatus;

            if (m_ioItf == IoItfType.IsdbtOut)
            {
                this.streamStatus1.SetOutStreamStatus(m_iNetTsRate, m_iLayerARate, m_iLayerBRate, m_iLayerCRate, m_bMuxOverflow, iCurRate, PsiCyclingStatus, PsiDroppingStatus);
            }
            else
            {
                this.streamStatus1.SetOutStreamStatus(m_iNetTsRate, m_bMuxOverflow, iCurRate, PsiCyclingStatus, PsiDroppingStatus);
            }
        }

        /// <summary>
        /// TsInfo for output stream (Total bitrate and overflow indicator)
        /// </summary>
        public virtual void SetTsOutStreamInfo(int iNetRate, bool bOverflow)
        {
            m_iNetTsRate = iNetRate;
            m_bMuxOverflow = bOverflow;

            if (m_ioItf == IoItfType.IsdbtOut)
            {
                this.streamStatus1.SetOutStreamStatus(iNetRate, m_iLayerARate, m_iLayerBRate, m_iLayerCRate, bOverflow, m_iCurPsiSiRate, m_PsiCyclingStatus, m_PsiDroppingStatus);
            }
            else
            {
                this.streamStatus1.SetOutStreamStatus(iNetRate, bOverflow, m_iCurPsiSiRate, m_PsiCyclingStatus, m_PsiDroppingStatus);
            }
        }

        /// <summary>
        /// TsInfo for output three layers (Layers A, B and C for Isdb-T)
        /// </summary>
        public virtual void SetTsOutLayerInfo(int iRateA, int iRateB, int iRateC)
        {
            m_iLayerARate = iRateA;
            m_iLayerBRate = iRateB;
            m_iLayerCRate = iRateC;

            if (m_ioItf == IoItfType.IsdbtOut)
            {
                this.streamStatus1.SetOutStreamStatus(m_iNetTsRate, iRateA, iRateB, iRateC, m_bMuxOverflow, m_iCurPsiSiRate, m_PsiCyclingStatus, m_PsiDroppingStatus);
            }
            else
            {
                this.streamStatus1.SetOutStreamStatus(m_iNetTsRate, m_bMuxOverflow, m_iCurPsiSiRate, m_PsiCyclingStatus, m_PsiDroppingStatus);
            }
        }

        public virtual void SetIpLinkStatus(IpLinkStatus ipLinkStatus)
        {
            streamStatus1.SetIpLinkStatus(ipLinkStatus);
        }

        #endregion

        /// <summary>
        /// Passes the adapter information to the adapter info control.
        /// </summary>
        public virtual void SetAdapterInfo( HwCategory HwCat,
                                            long Serial,
                                            int PciBusNumber,
                                            int SlotNumber,
                                            int UsbAddres,
                                            int TypeNumber,
                                            int SubType,
                                            int DeviceId, int VendorId,
                                            int SubSystemId, int SubVendorId,
                                            int NumHwFuncs, int FirmwareVersion,
                                            IpAddressType IpAddr, int PortNr )
        {
            AdapterInfo1.SetAdapterInfo( HwCat, Serial, PciBusNumber, SlotNumber, UsbAddres, TypeNumber,
                                         SubType, DeviceId, VendorId, SubSystemId, SubVendorId,
                                         NumHwFuncs, FirmwareVersion, IpAddr, PortNr );
        }

        #region TS services

        /// <summary>
        /// Clears the service list
        /// </summary>
        public virtual void ClearTsInfo()
        {
            this.serviceList1.ClearTsInfo();
        }

        /// <summary>
        /// Sets the name and nr of services and update corresponding controls
        /// </summary> 
        public virtual void InsertTsInfo(CTs gTs)
        {
            this.serviceList1.InsertTsInfo(gTs);
        }

        /// <summary>
        /// Sets the Service bitrate info
        /// </summary>
        /// <param name="gPidRates">An array with the PID bitrates</param>
        public virtual void UpdateTsBitrateInfo(Int32[] gPidRates)
        {
            this.serviceList1.UpdateTsBitrateInfo(gPidRates);
        }

        /// <summary>
        /// Set the character code table used for character set selection
        /// </summary>
        public virtual void SetCharCodeTable(DvbCharTable codeTable)
        {
            this.serviceList1.CharCodeTable = codeTable;
        }

        /// <summary>
        /// Sets the handler that will be called if a new service has been added
        /// </summary>
        public void SetSvcSelAddEventHandler(ServiceList.SvcSelEventHandler gEventHandler)
        {
            this.serviceList1.OnSvcSelAdd += gEventHandler;
        }
        /// <summary>
        /// Sets the handler that will be called if a new service has been removed
        /// </summary>
        public void SetSvcSelRemoveEventHandler(ServiceList.SvcSelEventHandler gEventHandler)
        {
            this.serviceList1.OnSvcSelRemove += gEventHandler;
        }
        #endregion //TS services

        #endregion
    }
}
