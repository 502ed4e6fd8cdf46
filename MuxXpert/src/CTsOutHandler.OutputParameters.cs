/*
 * Configures one transport-stream output port: it works out the port's capabilities and connects
 * the settings control, pushes a configuration's output parameters to the output, shows the
 * current state in the control, and computes TS rates from symbol rates. The constructor leaves
 * m_bStop true, and Init clears it only after everything is wired, so UI handlers such as
 * CellIdEnableChanged ignore events until then. SetTsOutPars applies parameters in a fixed order:
 * modulation, then TS rate, then RF frequency, then RF level. Any non-zero result code stops the
 * sequence with a SetParException. The m_Cur* fields hold the last applied values; SetTsOutPars,
 * the rate helpers and UpdateUiTsOutPars all read them, and writers and UpdateUiTsOutPars take
 * m_Lock.
 */
using System;
using Logger;
using ITsOut00Wrapper;
using IUnknownWrapper;
using MultiplexConfig;
using RemuxConfigData;
using RemuxConfigDataTypes;
using RemuxControls;
using RmxRemotingTsInfo;
using GarleRio.Mux.CommonTypes;
using GarleRio.RemuxCommon;
using GarleRio.Mux.IHandlers;

public partial class CTsOutHandler
{
  #region construction and initialisation

  /// <summary>
  /// Creates a handler that ignores UI events until Init has run, using the internal clock
  /// generator by default.
  /// </summary>
  public CTsOutHandler()
  {
    m_Lock = new object();
    // m_bStop stays true until Init succeeds, and it also stays true if Init throws.
    m_bStop = true;
    m_CurClockGen = ClockGenMode.Internal;
  }

  /// <summary>
  /// Wires the handler to its output: it wraps the COM object, keeps the TS collections and
  /// configuration, derives what the port's interface type supports, and connects every change
  /// handler of the settings control. It must run before any parameters are set, because the
  /// capability flags and m_IoItf decide which steps SetTsOutPars and UpdateUiTsOutPars take.
  /// </summary>
  public void Init(
    CIUnknownRcw iUnkRcw,
    TsOutControl tsOutControl,
    CTsCollection tssIn,
    CTsCollection tssOut,
    CTsCollection tssActualsOut,
    LogHandlerType sendEventLog,
    LogHandlerType sendDebugLog,
    int logLevel,
    CLogTsIdMapper logTsIdMapper,
    CRemuxConfigData configData,
    int tsOutIdx)
  {
    try
    {
      m_gLogging = new CLogging(sendEventLog, sendDebugLog, logLevel);
      // Every parameter call made through the change handlers goes to the output through this
      // wrapper around the given IUnknown.
      m_gTsOutSwMuxlItf = new CIControlTsOut00Rcw(iUnkRcw);
      m_gTsOutUiControl = tsOutControl;
      m_gTssIn = tssIn;
      m_gTssOut = tssOut;
      m_gTssActualsOut = tssActualsOut;
      m_gLogTsIdMapper = logTsIdMapper;
      m_gConfigData = configData;
      m_TsOutIdx = tsOutIdx;
      // The interface type of the topology output index selects every branch below and the switch
      // cases in the other methods.
      m_IoItf = logTsIdMapper.TopoOutIdx2IoItfType(tsOutIdx);

      // Capabilities of the output port: ASI, SPI and IP outputs have no RF stage,
      // FEC is a feature of the IP output
      bool isModulator = (m_IoItf != IoItfType.AsiOut && m_IoItf != IoItfType.SpiOut
                          && m_IoItf != IoItfType.TsIpOut && m_IoItf != IoItfType.None);
      m_SupportsRfFreq = isModulator;
      m_SupportsRfLevel = isModulator;
      m_SupportsFec = (m_IoItf == IoItfType.TsIpOut);
      m_SupportsS2Apsk = (m_IoItf == IoItfType.Dvbs2XOut);
      m_SupportsRolloff = (m_IoItf == IoItfType.DvbsOut || m_IoItf == IoItfType.Dvbs2Out
                           || m_IoItf == IoItfType.Dvbs2XOut);
      // Output level range of a modulator: -31.5 to 0 dBm; none without an RF stage
      m_RfLevelMin = isModulator ? -31.5 : 0.0;
      // With no RF stage, both minimum and maximum are 0.0, which leaves an empty range.
      m_RfLevelMax = 0.0;
      m_RfLevelOffset = 0.0;

      m_RoTsInfo = RoTsInfo.GetRoTsInfo();

      // A null control is allowed; the handler then runs without a UI, and UpdateUiTsOutPars
      // returns at once.
      if (m_gTsOutUiControl != null)
      {
        m_gTsOutUiControl.SetTsOutControlItfType(m_IoItf, m_SupportsS2Apsk);
        m_gTsOutUiControl.SetTsOutControlPortInfo(logTsIdMapper.TopoOutIdx2LogTsId(tsOutIdx),
          logTsIdMapper.TopoOutIdx2DescrName(tsOutIdx));
        m_gTsOutUiControl.EnableRfFrequency(m_SupportsRfFreq);
        m_gTsOutUiControl.EnableRfLevel(m_SupportsRfLevel);
        m_gTsOutUiControl.EnableFec(m_SupportsFec);
        m_gTsOutUiControl.EnableDvbsRolloff(m_SupportsRolloff);
        m_gTsOutUiControl.EnableTsRecorder(m_IoItf == IoItfType.AsiOut);

        // After this point the control calls back into this handler; each callback is expected to
        // check m_bStop before touching the output.
        m_gTsOutUiControl.SetRateChangedEventHandler(RateChanged);
        m_gTsOutUiControl.SetRfRateChangedEventHandler(RfRateChanged);
        m_gTsOutUiControl.SetRfLevelChangedEventHandler(RfLevelChanged);
        m_gTsOutUiControl.SetTxModeChangedEventHandler(TxModeChanged);
        m_gTsOutUiControl.SetTsRecordEventHandler(OnTsRecordChanged);
        m_gTsOutUiControl.SetDvbsModTypeChangedEventHandler(OnDvbsModTypeChanged);
        m_gTsOutUiControl.SetDvbsCodeRateChangedEventHandler(OnDvbsCodeRateChanged);
        m_gTsOutUiControl.SetDvbsFecChangedEventHandler(OnDvbsFecChanged);
        m_gTsOutUiControl.SetDvbsPilotsChangedEventHandler(OnDvbsPilotsChanged);
        m_gTsOutUiControl.SetDvbsRolloffChangedEventHandler(OnDvbSorS2RolloffChanged);
        m_gTsOutUiControl.SetQambInterleavingChangedEventHandler(OnQambInterleavingChanged);
        m_gTsOutUiControl.SetAtscConstelChangedEventHandler(OnAtscConstelChanged);
        m_gTsOutUiControl.SetIpAddressChangedEventHandler(IpAddrChanged);
        m_gTsOutUiControl.SetIpPortNrChangedEventHandler(IpPortChanged);
        m_gTsOutUiControl.SetNumTpPerIpChangedEventHandler(NumTpPerIpChanged);
        m_gTsOutUiControl.SetTimeToLiveChangedEventHandler(TimeToLiveChanged);
        m_gTsOutUiControl.SetFecModeChangedEventHandler(FecModeChanged);
        m_gTsOutUiControl.SetProtocolChangedEventHandler(IpProtocolChanged);
        m_gTsOutUiControl.SetEnaCellIdChangedEventHandler(CellIdEnableChanged);
        m_gTsOutUiControl.SetS48S49ChangedEventHandler(S48S49EnableChanged);
        m_gTsOutUiControl.SetCellIdChangedEventHandler(CellIdChanged);
        m_gTsOutUiControl.SetTimeSlicingChangedEventHandler(TimeSlicingChanged);
        m_gTsOutUiControl.SetMpeFecChangedEventHandler(MpeFecChanged);
        // The OK click is subscribed with +=, so calling Init twice on the same control adds a
        // second subscription.
        m_gTsOutUiControl.OnSettingsOkClicked += OnSettingOkClicked;
      }

      m_bNewConfig = false;
      m_bUpdateTsOutPars = false;
      // Clearing the stop flag is the last step, so events only take effect once all fields above
      // are set.
      m_bStop = false;
    }
    catch (Exception exception)
    {
      // The failure goes to the event log, and the stack trace goes to the debug log only at level
      // 5 or higher.
      m_gLogging.EventLog(String.Concat("TS-Out Init failure\n\t", exception.Message.ToString()));
      CLogging logging = m_gLogging;
      if (logging != null && logging.IsInLevel(5))
        m_gLogging.DebugLog(5, "TS-Out Init failure\n" + exception.Message.ToString() + "\n" + exception.StackTrace.ToString());

      // Only the message is carried over into the RemuxException; the stack trace is in the debug
      // log alone.
      throw new RemuxException(exception.Message.ToString());
    }

    GC.KeepAlive(this);
  }

  #endregion

  #region output parameters

  /// <summary>Send the output parameters of the configuration to the output</summary>
  private void SetTsOutPars(TsOutParsType tsOutPars)
  {
    // All parameter calls in this method go through the working control interface, not the one
    // Init created.
    CIControlTsOut00Rcw itf = m_gTsOutControlItfWork;
    int result = 0;
    RfFrequencyType rfFrequency = RfFrequencyType.Undefined;
    RfLevelType rfLevel = RfLevelType.Undefined;

    // Each configuration type has its own branch, which sets the modulation parameters and notes
    // the RF frequency and level it carries. ASI, SPI and IP branches leave both as Undefined.
    if (tsOutPars is AsiOutParsType || tsOutPars is SpiOutParsType)
    {
      // ASI and SPI share this branch; the transmit mode is set first, and the bitrate is set only
      // if that succeeds.
      BitrateType bitrate = (tsOutPars is AsiOutParsType) ? ((AsiOutParsType)tsOutPars).Bitrate : ((SpiOutParsType)tsOutPars).Bitrate;
      TxMode txMode = (tsOutPars is AsiOutParsType) ? ((AsiOutParsType)tsOutPars).TransmitMode : ((SpiOutParsType)tsOutPars).TransmitMode;
      result = DoSetTxMode(itf, m_TsOutIdx, txMode);
      if (result == 0)
        result = DoSetBitrate(itf, m_TsOutIdx, m_CurClockGen, bitrate.m_Bitrate);
    }
    else if (tsOutPars is IpOutParsType)
    {
      IpOutParsType ip = (IpOutParsType)tsOutPars;
      result = DoSetIpPars(itf, m_TsOutIdx, ip.IpAddress.IpAddr0, ip.IpAddress.IpAddr1, ip.IpAddress.IpAddr2,
        ip.IpAddress.IpAddr3, (uint)ip.IpPortNr, ip.IpTimeToLive, ip.NumTpPerIp, ip.Protocol, ip.FecMode,
        ip.FecNumRows, ip.FecNumCols);
      if (result == 0)
        result = DoSetBitrate(itf, m_TsOutIdx, m_CurClockGen, ip.Bitrate.m_Bitrate);
    }
    else if (tsOutPars is DvbsOutParsType)
    {
      DvbsOutParsType s = (DvbsOutParsType)tsOutPars;
      // The symbol rate is stored before the modulation call, so the rate switch further down can
      // turn it into a TS rate.
      m_CurSymRate = s.SymbolRate.m_SymbolRate;
      result = DoSetDvbsPars(itf, m_TsOutIdx, s.ModulationType, s.CodeRate, s.Rolloff);
      rfFrequency = s.RfFrequency;
      rfLevel = s.RfLevel;
    }
    else if (tsOutPars is Dvbs2OutParsType)
    {
      Dvbs2OutParsType s2 = (Dvbs2OutParsType)tsOutPars;
      m_CurSymRate = s2.SymbolRate.m_SymbolRate;
      result = DoSetDvbsPars(itf, m_TsOutIdx, s2.ModulationType, s2.CodeRate, s2.Pilots, s2.FecFrameSize, s2.Rolloff);
      rfFrequency = s2.RfFrequency;
      rfLevel = s2.RfLevel;
    }
    else if (tsOutPars is DvbcOutParsType)
    {
      DvbcOutParsType c = (DvbcOutParsType)tsOutPars;
      m_CurSymRate = c.SymbolRate.m_SymbolRate;
      // DVB-C is sent as J.83 annex A without annex-B interleaving, and QAM-C in the same way as
      // annex C.
      result = DoSetQamPars(itf, m_TsOutIdx, c.ModulationType, J83Annex.A, QambInterleaving.Null);
      rfFrequency = c.RfFrequency;
      rfLevel = c.RfLevel;
    }
    else if (tsOutPars is QambOutParsType)
    {
      QambOutParsType b = (QambOutParsType)tsOutPars;
      result = DoSetQamPars(itf, m_TsOutIdx, b.ModulationType, J83Annex.B, b.Interleaving);
      // Annex B ignores the TS rate passed in (0 here) and returns the fixed symbol rate of the
      // constellation.
      m_CurSymRate = QamSymRateFromTsRate(0, b.ModulationType, J83Annex.B, b.Interleaving);
      rfFrequency = b.RfFrequency;
      rfLevel = b.RfLevel;
    }
    else if (tsOutPars is QamcOutParsType)
    {
      QamcOutParsType qc = (QamcOutParsType)tsOutPars;
      m_CurSymRate = qc.SymbolRate.m_SymbolRate;
      result = DoSetQamPars(itf, m_TsOutIdx, qc.ModulationType, J83Annex.C, QambInterleaving.Null);
      rfFrequency = qc.RfFrequency;
      rfLevel = qc.RfLevel;
    }
    else if (tsOutPars is AtscOutParsType)
    {
      AtscOutParsType a = (AtscOutParsType)tsOutPars;
      result = DoSetAtscPars(itf, m_TsOutIdx, ModType.Atsc, a.Constellation);
      // ATSC has no configurable symbol rate; it is computed after the ATSC parameters are set.
      m_CurSymRate = AtscComputeSymRate();
      rfFrequency = a.RfFrequency;
      rfLevel = a.RfLevel;
    }
    else if (tsOutPars is DvbtOutParsType)
    {
      DvbtOutParsType t = (DvbtOutParsType)tsOutPars;
      // DVB-T sends interleaving 0, no service indication and cell id -1; UpdateUiTsOutPars treats
      // a negative cell id as disabled.
      result = DoSetOfdmPars(itf, m_TsOutIdx, t.ModulationType, t.CodeRate, t.Bandwidth, t.Constellation,
        t.GuardInterval, 0, t.TransmissionMode, OfdmSvcIndication.None, -1);
      rfFrequency = t.RfFrequency;
      rfLevel = t.RfLevel;
    }
    else if (tsOutPars is DvbhOutParsType)
    {
      DvbhOutParsType h = (DvbhOutParsType)tsOutPars;
      OfdmSvcIndication svcInd = OfdmSvcIndication.None;
      // The DVB-H time-slicing and MPE-FEC settings become the S48 and S49 service-indication
      // flags; if both are 0, the indication stays None.
      if (h.TimeSlicing != 0)
        svcInd |= OfdmSvcIndication.S48;
      if (h.MpeFec != 0)
        svcInd |= OfdmSvcIndication.S49;
      result = DoSetOfdmPars(itf, m_TsOutIdx, h.ModulationType, h.CodeRate, h.Bandwidth, h.Constellation,
        h.GuardInterval, h.Interleaving, h.TransmissionMode, svcInd, h.CellIdentifier);
      rfFrequency = h.RfFrequency;
      rfLevel = h.RfLevel;
    }
    else if (tsOutPars is Dvbc2OutParsType)
    {
      Dvbc2OutParsType c2 = (Dvbc2OutParsType)tsOutPars;
      result = DoSetDvbc2Pars(itf, m_TsOutIdx, c2);
      rfFrequency = c2.Rf.RfFrequency;
      rfLevel = c2.Rf.RfLevel;
    }
    else if (tsOutPars is Dvbt2OutParsType)
    {
      Dvbt2OutParsType t2 = (Dvbt2OutParsType)tsOutPars;
      result = DoSetDvbt2Pars(itf, m_TsOutIdx, t2);
      rfFrequency = t2.Rf.RfFrequency;
      rfLevel = t2.Rf.RfLevel;
    }
    else if (tsOutPars is DmbthOutParsType)
    {
      DmbthOutParsType d = (DmbthOutParsType)tsOutPars;
      result = DoSetDtmbPars(itf, m_TsOutIdx, d.ModulationType, d.CodeRate, d.Bandwidth, d.Constellation,
        d.GuardInterval, d.InterleaverMode, d.FrameNumbering, 0);
      rfFrequency = d.RfFrequency;
      rfLevel = d.RfLevel;
    }
    else if (tsOutPars is AdtbtOutParsType)
    {
      AdtbtOutParsType d = (AdtbtOutParsType)tsOutPars;
      result = DoSetDtmbPars(itf, m_TsOutIdx, d.ModulationType, d.CodeRate, d.Bandwidth, d.Constellation,
        d.GuardInterval, d.InterleaverMode, d.FrameNumbering, d.Pilots);
      rfFrequency = d.RfFrequency;
      rfLevel = d.RfLevel;
    }
    else if (tsOutPars is IsdbtOutParsType)
    {
      IsdbtOutParsType it = (IsdbtOutParsType)tsOutPars;
      // Starts from m_CurIsdbtPars and overwrites the fields below, so any field not set here
      // keeps its value in that structure.
      ITsOut00.IsdbtPars isdbtPars = m_CurIsdbtPars;
      isdbtPars.m_DoMux = true;
      isdbtPars.m_BType = (ITsOut00.IsdbtBType)it.BroadcastType;
      isdbtPars.m_Mode = (int)it.TransmissionMode;
      isdbtPars.m_Guard = (ITsOut00.IsdbtGuard)it.GuardInterval;
      isdbtPars.m_PartialRx = it.PartialRx;
      isdbtPars.m_Emergency = it.Emergency;
      isdbtPars.m_IipPid = it.IipPid.m_Pid;
      // A layer that is not an IsdbtLayerParsType becomes freshly constructed layer parameters
      // (see IsdbtLayer2Pars).
      isdbtPars.m_LayerAPars = IsdbtLayer2Pars(it.LayerA);
      isdbtPars.m_LayerBPars = IsdbtLayer2Pars(it.LayerB);
      isdbtPars.m_LayerCPars = IsdbtLayer2Pars(it.LayerC);
      isdbtPars.m_LayerOther = (ITsOut00.IsdbtLayer)it.DefaultLayer;
      result = DoSetIsdbtModPars(itf, m_TsOutIdx, isdbtPars);
      rfFrequency = it.RfFrequency;
      rfLevel = it.RfLevel;
    }
    else if (tsOutPars is IsdbsOutParsType)
    {
      IsdbsOutParsType s = (IsdbsOutParsType)tsOutPars;
      ITsOut00.IsdbsPars isdbsPars = new ITsOut00.IsdbsPars();
      isdbsPars.m_DoMux = true;
      isdbsPars.m_Emergency = s.Emergency;
      // Each copy loop stops at the shorter of the two arrays and skips a null source array.
      // Entries past the source length keep the values the new IsdbsPars gives them; extra source
      // entries are dropped.
      for (int i = 0; s.RelTs2TsId != null && i < s.RelTs2TsId.Length && i < isdbsPars.m_RelTs2TsId.Length; i++)
        isdbsPars.m_RelTs2TsId[i] = s.RelTs2TsId[i].m_TsId;
      for (int i = 0; s.Slot2RelTs != null && i < s.Slot2RelTs.Length && i < isdbsPars.m_Slot2RelTs.Length; i++)
        isdbsPars.m_Slot2RelTs[i] = s.Slot2RelTs[i];
      for (int i = 0; s.LayerPars != null && i < s.LayerPars.Length && i < isdbsPars.m_LayerPars.Length; i++)
      {
        isdbsPars.m_LayerPars[i].m_NumSlots = s.LayerPars[i].NumSlots;
        isdbsPars.m_LayerPars[i].m_ModCod = (ITsOut00.IsdbsModCod)s.LayerPars[i].ModCod;
      }
      // ISDB-S is set directly on the interface rather than through a DoSet helper, and
      // m_CurIsdbsPars changes only on success.
      result = itf.SetModControl(m_TsOutIdx, isdbsPars);
      if (result == 0)
        m_CurIsdbsPars = s;
      rfFrequency = s.RfFrequency;
      rfLevel = s.RfLevel;
    }

    // Result codes appear in hex, so a failing HRESULT of -2147467259 shows as 80004005.
    if (result != 0)
      throw new SetParException("TsOut::SetTsOutPars() Failure, ErrorCode : " + result.ToString("X"));

    // Modulators: the TS rate follows from the modulation parameters
    switch (m_IoItf)
    {
      // Modulators set the TS rate here from the stored m_Cur* fields, not from tsOutPars, so they
      // use what those fields hold after the modulation call above. Interfaces without a case
      // (ASI, SPI, IP, DVB-T/H, DTMB, ISDB-S) leave result at 0, so the check after the switch
      // passes.
      case IoItfType.DvbsOut:
      case IoItfType.Dvbs2Out:
      case IoItfType.Dvbs2XOut:
        result = DoSetBitrate(itf, m_TsOutIdx, m_CurClockGen, DvbsTsRateFromSymRate(m_CurSymRate, m_CurModType,
          m_CurCodeRate, m_CurDvbs2Pilots, m_CurDvbs2FecFrameSize));
        break;
      case IoItfType.DvbcOut:
      case IoItfType.QamcOut:
        result = DoSetBitrate(itf, m_TsOutIdx, m_CurClockGen, QamTsRateFromSymRate(m_CurSymRate, m_CurModType, m_CurJ83Annex));
        break;
      case IoItfType.QambOut:
        // QAM-B always uses annex B here, which gives a fixed TS rate for the constellation.
        result = DoSetBitrate(itf, m_TsOutIdx, m_CurClockGen, QamTsRateFromSymRate(m_CurSymRate, m_CurModType, J83Annex.B));
        break;
      case IoItfType.AtscOut:
        result = DoSetBitrate(itf, m_TsOutIdx, m_CurClockGen, AtscComputeTsRate(m_CurAtscConstel));
        break;
      case IoItfType.IsdbtOut:
        result = DoSetBitrate(itf, m_TsOutIdx, m_CurClockGen, IsdbtComputeTsRate(m_CurIsdbtPars));
        break;
      case IoItfType.Dvbc2Out:
        result = DoSetBitrate(itf, m_TsOutIdx, m_CurClockGen, m_CurDvbc2Pars.C2Pars2TsRate());
        break;
      case IoItfType.Dvbt2Out:
        result = DoSetBitrate(itf, m_TsOutIdx, m_CurClockGen, m_CurDvbt2Pars.T2Pars2TsRate());
        break;
    }
    if (result != 0)
      throw new SetParException("TsOut::SetBitrate() Failure, ErrorCode : " + result.ToString("X"));

    // RF stage
    if (!rfFrequency.IsUndefined)
    {
      // The RF frequency is sent only when the configuration defines one, so ASI, SPI and IP never
      // reach this call.
      result = DoSetRfFrequency(itf, m_TsOutIdx, rfFrequency);
      if (result != 0)
        throw new SetParException("TsOut::SetRfControl() Failure, ErrorCode : " + result.ToString("X"));
    }
    if (m_SupportsRfLevel)
    {
      // An undefined level, or one that RfLevelIsValid rejects, is replaced by RfLevelDefault, so
      // every port with an RF stage always gets a level.
      if (rfLevel.IsUndefined || !RfLevelIsValid(rfLevel.m_RfLevel))
        rfLevel = RfLevelDefault();
      result = DoSetRfLevel(itf, m_TsOutIdx, rfLevel);
      if (result != 0)
        throw new SetParException("TsOut::SetOutputLevel() Failure, ErrorCode : " + result.ToString("X"));
    }
  }

  /// <summary>
  /// Turns one configured ISDB-T layer into interface layer parameters. The layer arrives boxed as
  /// a ValueType, and any other type gives freshly constructed parameters.
  /// </summary>
  private static ITsOut00.IsdbtLayerPars IsdbtLayer2Pars(ValueType layer)
  {
    ITsOut00.IsdbtLayerPars layerPars = new ITsOut00.IsdbtLayerPars();
    if (layer is IsdbtLayerParsType)
    {
      IsdbtLayerParsType l = (IsdbtLayerParsType)layer;
      layerPars.m_NumSegments = l.NumSegments;
      layerPars.m_Modulation = (ITsOut00.IsdbtModType)l.ModulationType;
      layerPars.m_CodeRate = (ITsOut00.IsdbtCodeRate)l.CodeRate;
      layerPars.m_TimeInterleave = l.TimeInterleave;
    }
    return layerPars;
  }

  /// <summary>Show the current output parameters in the control</summary>
  private void UpdateUiTsOutPars()
  {
    // Without a control there is nothing to show; this is checked before the lock is taken.
    TsOutControl ui = m_gTsOutUiControl;
    if (ui == null)
      return;

    // The lock keeps the m_Cur* fields from changing midway, for example through DoSetDvbc2Pars,
    // so the control shows one consistent set.
    lock (m_Lock)
    {
      ui.SetTsOutControlItfType(m_IoItf, m_SupportsS2Apsk);
      ui.EnableRfFrequency(m_SupportsRfFreq);
      ui.EnableRfLevel(m_SupportsRfLevel);
      if (m_SupportsRfFreq)
        ui.SetRfRatekHz((int)((m_CurRfRate + 500) / 1000));
      if (m_SupportsRfLevel)
        ui.SetRfLevel(m_CurRfLevel);

      switch (m_IoItf)
      {
        case IoItfType.AsiOut:
        case IoItfType.SpiOut:
          ui.SetRate(m_CurBitrate);
          break;

        case IoItfType.TsIpOut:
          ui.SetIpAddress(m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3);
          ui.SetIpPortNr(m_CurIpPortNr);
          // The output's protocol list has UDP and RTP; automatic leaves the choice shown
          if (m_CurIpProtocol != IpProtocol.Auto)
            ui.SetProtocol(m_CurIpProtocol);
          ui.EnableFec(m_SupportsFec);
          // All FEC modes can be selected only for RTP; for other protocols the control limits the
          // choice.
          ui.AllowFullFecModeSelection(m_CurIpProtocol == IpProtocol.Rtp);
          ui.SetFecMode(m_CurFecMode, m_CurFecNumRows, m_CurFecNumCols);
          ui.SetNumTpPerIp(m_CurTpPerIp);
          // Time-to-live can be edited only for a multicast destination address.
          ui.EnableTimeToLive(IsMulticastAddress(m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3));
          ui.SetTimeToLive(m_CurIpTimeToLive);
          ui.SetRate(m_CurBitrate);
          break;

        case IoItfType.DvbsOut:
        case IoItfType.Dvbs2Out:
        case IoItfType.Dvbs2XOut:
          ui.SetDvbsModType(m_CurModType);
          ui.SetDvbsCodeRate(m_CurCodeRate);
          ui.SetDvbsFec(m_CurDvbs2FecFrameSize);
          ui.SetDvbsPilots(m_CurDvbs2Pilots);
          ui.SetDvbsRolloff(m_CurDvbSorS2Rolloff);
          // DVB-S(2) and QAM show the symbol rate in the rate box; the TS rate goes to
          // UpdateBitrate at the end.
          ui.SetRate(m_CurSymRate);
          break;

        case IoItfType.DvbcOut:
        case IoItfType.QambOut:
        case IoItfType.QamcOut:
          ui.SetQamModType(m_CurModType);
          ui.SetQambInterleaving(m_CurQambInterleaving);
          ui.SetRate(m_CurSymRate);
          break;

        case IoItfType.AtscOut:
          ui.SetAtscConstel(m_CurAtscConstel);
          ui.SetRate(m_CurSymRate);
          break;

        case IoItfType.DvbhOut:
          // A cell id of 0 or more means the cell id is enabled. With Dis4849 clear, the
          // indication is on, and S48 and S49 are read bit by bit.
          ui.SetSvcIndication(m_CurOfdmCellId >= 0, m_CurOfdmCellId,
            (m_CurOfdmSvcInd & OfdmSvcIndication.Dis4849) == 0,
            (m_CurOfdmSvcInd & OfdmSvcIndication.S48) != 0,
            (m_CurOfdmSvcInd & OfdmSvcIndication.S49) != 0);
          break;

        case IoItfType.DmbthOut:
        case IoItfType.AdtbtOut:
          ui.SetDtmbBandwidth(m_CurDtmbBandwidth);
          ui.SetDtmbConstel(m_CurDtmbConstel);
          ui.SetDtmbCodeRate(m_CurDtmbCodeRate);
          ui.SetDtmbFrameHdr(m_CurDtmbFrameHdr);
          ui.SetDtmbIlMode(m_CurDtmbIlMode);
          ui.SetDtmbFrameNrs(m_CurDtmbFrameNrs);
          ui.SetDtmbPilots(m_CurDtmbPilots);
          break;

        case IoItfType.DvbtOut:
        case IoItfType.IsdbtOut:
          ui.SetRate(m_CurBitrate);
          break;

        case IoItfType.IsdbsOut:
          // m_CurIsdbsPars is set only after a successful ISDB-S call, so before that nothing is
          // shown here.
          if (m_CurIsdbsPars is IsdbsOutParsType)
            ui.SetIsdbsEmergency(((IsdbsOutParsType)m_CurIsdbsPars).Emergency);
          break;

        case IoItfType.Dvbc2Out:
        {
          // The form keeps what it does not show, so OK without a change sends these again
          Dvbc2GeneralType g = m_CurDvbc2Pars.General;
          Dvbc2DSliceParsType d = m_CurDvbc2Pars.DSlice0;
          Dvbc2PlpParsType p = d.Plp0;
          // Copies the stored DVB-C2 parameters field by field into the settings form's own type.
          Dvbc2Settings.Dvbc2ParsType c2Pars = new Dvbc2Settings.Dvbc2ParsType();
          c2Pars.General.Bandwidth = g.Bandwidth;
          c2Pars.General.C2Bandwidth = g.C2Bandwidth;
          c2Pars.General.StartFrequency = g.StartFrequency;
          c2Pars.General.GuardInterval = g.GuardInterval;
          c2Pars.General.ReservedTone = g.ReservedTone;
          c2Pars.General.L1TiMode = g.L1TiMode;
          c2Pars.General.NetworkId = g.NetworkId;
          c2Pars.General.C2SystemId = g.C2SystemId;
          c2Pars.DSlice0.Type = d.Type;
          c2Pars.DSlice0.TunePosition = d.TunePosition;
          c2Pars.DSlice0.OffsetLeft = d.OffsetLeft;
          c2Pars.DSlice0.OffsetRight = d.OffsetRight;
          c2Pars.DSlice0.FecHdr = d.FecHdr;
          c2Pars.DSlice0.TiDepth = d.TiDepth;
          c2Pars.DSlice0.Plp0.Modulation = p.Modulation;
          c2Pars.DSlice0.Plp0.CodeRate = p.CodeRate;
          c2Pars.DSlice0.Plp0.Fec = p.Fec;
          c2Pars.DSlice0.Plp0.Issy = p.Issy;
          c2Pars.DSlice0.Plp0.IssyBufs = p.IssyBufs;
          c2Pars.DSlice0.Plp0.Hem = p.Hem;
          c2Pars.DSlice0.Plp0.Npd = p.Npd;
          c2Pars.DSlice0.Plp0.HeaderCounter = p.HeaderCounter;
          c2Pars.DSlice0.Plp0.TsRate = p.TsRate;
          ui.SetDvbc2ModControl(c2Pars);
          break;
        }

        case IoItfType.Dvbt2Out:
        {
          // The form keeps what it does not show, so OK without a change sends these again
          Dvbt2T2GeneralType g = m_CurDvbt2Pars.General;
          Dvbt2FefType f = m_CurDvbt2Pars.Fef;
          Dvbt2PlpType p = m_CurDvbt2Pars.Plp0;
          Dvbt2Settings.Dvbt2ParsType t2Pars = new Dvbt2Settings.Dvbt2ParsType();
          t2Pars.General.Bandwidth = g.Bandwidth;
          t2Pars.General.ExtBandwidth = g.ExtBandwidth;
          t2Pars.General.FftMode = g.FftMode;
          t2Pars.General.GuardInterval = g.GuardInterval;
          t2Pars.General.L1Modulation = g.L1Modulation;
          t2Pars.General.PilotPattern = g.PilotPattern;
          t2Pars.General.Papr = g.Papr;
          t2Pars.General.Miso = g.Miso;
          t2Pars.General.NetworkId = g.NetworkId;
          t2Pars.General.T2SystemId = g.T2SystemId;
          t2Pars.General.CellId = g.CellId;
          t2Pars.General.Frequency = g.Frequency;
          t2Pars.T2Frame.NumT2Frames = m_CurDvbt2Pars.T2Frame.NumT2Frames;
          t2Pars.T2Frame.NumDataSymbols = m_CurDvbt2Pars.T2Frame.NumDataSymbols;
          t2Pars.Fef.Enable = f.Enable;
          t2Pars.Fef.FefType = f.FefType;
          t2Pars.Fef.S1 = f.S1;
          t2Pars.Fef.S2 = f.S2;
          t2Pars.Fef.Signal = f.Signal;
          t2Pars.Fef.Length = f.Length;
          t2Pars.Fef.Interval = f.Interval;
          t2Pars.Plp0.Modulation = p.Modulation;
          t2Pars.Plp0.CodeRate = p.CodeRate;
          t2Pars.Plp0.Fec = p.Fec;
          t2Pars.Plp0.IlType = p.IlType;
          t2Pars.Plp0.IlLength = p.IlLength;
          t2Pars.Plp0.Issy = p.Issy;
          t2Pars.Plp0.Hem = p.Hem;
          t2Pars.Plp0.Rotation = p.Rotation;
          t2Pars.Plp0.NumBlocks = p.NumBlocks;
          ui.SetDvbt2ModControl(t2Pars);
          break;
        }
      }
      // Every interface type ends by showing the current TS bitrate.
      ui.UpdateBitrate(m_CurBitrate);
    }
  }

  #endregion

  #region rate computations

  /// <summary>DVB-S(2): the TS rate follows from the symbol rate and the modulation parameters;
  /// set it on the output and show both</summary>
  private void DvbsUpdateBitrateOrSymbolRate()
  {
    // Reads the stored symbol rate and modulation fields; when the combination does not exist it
    // returns 0, and the output bitrate is then left alone.
    int tsRate = DvbsTsRateFromSymRate(m_CurSymRate, m_CurModType, m_CurCodeRate, m_CurDvbs2Pilots,
      m_CurDvbs2FecFrameSize);
    // The output is written only when the rate actually changes. The control is updated either
    // way, showing m_CurBitrate as it stands after the call.
    if (tsRate > 0 && tsRate != m_CurBitrate)
      DoSetBitrate(m_gTsOutSwMuxlItf, m_TsOutIdx, m_CurClockGen, tsRate);
    if (m_gTsOutUiControl != null)
    {
      m_gTsOutUiControl.SetRate(m_CurSymRate);
      m_gTsOutUiControl.UpdateBitrate(m_CurBitrate);
    }
  }

  // Information bits (Kbch) of a DVB-S2 BB frame per code rate, normal (64800) and short (16200) frames
  private static readonly int[] s_Dvbs2KbchNormal = { 32208, 43040, 48408, 51648, 53840, 0, 0, 16008, 21408, 25728, 38688, 57472, 58192 };
  /// <summary>
  /// Index by ModCodeRate value; a 0 entry marks a code rate that the frame size does not have, and
  /// the rate function returns 0 for it.
  /// </summary>
  private static readonly int[] s_Dvbs2KbchShort = { 7032, 10632, 11712, 12432, 13152, 0, 0, 3072, 5232, 6312, 9552, 14232, 0 };

  /// <summary>TS rate of a DVB-S or DVB-S2 signal; 0 for a combination that does not exist</summary>
  private static int DvbsTsRateFromSymRate(int symRate, ModType modType, ModCodeRate codeRate,
    DvbS2ModPars pilots, DvbS2ModPars fecFrameSize)
  {
    // The code-rate enum value is used directly as an index into the tables below.
    int cr = (int)codeRate;
    switch (modType)
    {
      case ModType.Dvbs_QPSK:
      case ModType.Dvbs_BPSK:
      {
        // Rate 1/2 .. 7/8 convolutional code, Reed-Solomon 188/204
        int[] num = { 1, 2, 3, 4, 5, 6, 7 };
        int[] den = { 2, 3, 4, 5, 6, 7, 8 };
        // Only indices 0 to 6 exist for DVB-S; anything higher gives rate 0.
        if (cr > 6)
          return 0;
        int bitsPerSymbol = (modType == ModType.Dvbs_QPSK) ? 2 : 1;
        // The product is done in long because it can exceed int, for example 27.5 Msym × 2 × 7 ×
        // 188. For QPSK at index 0 and 27,500,000 sym/s: 27,500,000 × 2 × 1 × 188 / (2 × 204) =
        // 25,343,137 bit/s after truncation.
        return (int)((long)symRate * bitsPerSymbol * num[cr] * 188 / ((long)den[cr] * 204));
      }
      case ModType.Dvbs2_QPSK:
      case ModType.Dvbs2_8PSK:
      case ModType.Dvbs2_16APSK:
      case ModType.Dvbs2_32APSK:
      {
        bool shortFrame = (fecFrameSize & DvbS2ModPars.ShortFrame) != 0;
        int[] kbchs = shortFrame ? s_Dvbs2KbchShort : s_Dvbs2KbchNormal;
        // An index past the table and a 0 entry both give 0.
        int kbch = (cr < kbchs.Length) ? kbchs[cr] : 0;
        if (kbch == 0)
          return 0;
        // The subtraction gives 2, 3, 4 and 5 bits only if the four enum members follow one
        // another in that order.
        int bitsPerSymbol = 2 + (modType - ModType.Dvbs2_QPSK);
        // Normal QPSK: 64800 / 2 / 90 = 360 slots; short 32APSK: 16200 / 5 / 90 = 36 slots.
        int slots = (shortFrame ? 16200 : 64800) / bitsPerSymbol / 90;
        // PL header 90 symbols, pilot blocks of 36 symbols every 16 slots
        int frameSymbols = 90 + slots * 90;
        if ((pilots & DvbS2ModPars.PilotsOn) != 0)
          frameSymbols += 36 * ((slots - 1) / 16);
        // Takes off the 80-bit base-band header. With QPSK normal frames, no pilots, index 0 (kbch
        // 32208) and 27,500,000 sym/s: 27,500,000 × 32128 / 32490 = 27,193,598 bit/s.
        return (int)((long)symRate * (kbch - 80) / frameSymbols);
      }
    }
    return 0;
  }

  /// <summary>
  /// Unknown constellations give 0, which makes the TS rate 0 and the symbol-rate inverse 0.
  /// </summary>
  private static int QamBitsPerSymbol(ModType modType)
  {
    switch (modType)
    {
      case ModType.QAM16: return 4;
      case ModType.QAM32: return 5;
      case ModType.QAM64: return 6;
      case ModType.QAM128: return 7;
      case ModType.QAM256: return 8;
    }
    return 0;
  }

  /// <summary>J.83 annex A and C: TS rate = symbol rate x bits per symbol x 188/204</summary>
  private static int QamTsRateFromSymRate(int symRate, ModType modType, J83Annex annex)
  {
    // Annex B does not use the symbol rate; QAM256 gets one fixed rate, and every other
    // constellation gets the other.
    if (annex == J83Annex.B)
      return (modType == ModType.QAM256) ? 38810700 : 26970350;
    // Annex A or C at 64-QAM and 6,900,000 sym/s: 6,900,000 × 6 × 188 / 204 = 38,152,941 bit/s
    // after truncation.
    return (int)((long)symRate * QamBitsPerSymbol(modType) * 188 / 204);
  }

  /// <summary>Symbol rate of a QAM signal that carries the TS rate; annex B has a fixed symbol
  /// rate per constellation</summary>
  private static int QamSymRateFromTsRate(int tsRate, ModType modType, J83Annex annex, QambInterleaving interleaving)
  {
    // Annex B returns a fixed symbol rate per constellation, whatever tsRate and interleaving are
    // passed.
    if (annex == J83Annex.B)
      return (modType == ModType.QAM256) ? 5360537 : 5056941;
    int bitsPerSymbol = QamBitsPerSymbol(modType);
    if (bitsPerSymbol == 0)
      return 0;
    // Inverse of QamTsRateFromSymRate: 38,152,941 bit/s at 64-QAM gives 38,152,941 × 204 / 1128 =
    // 6,899,999 sym/s, because both directions truncate.
    return (int)((long)tsRate * 204 / (188L * bitsPerSymbol));
  }

  /// <summary>ATSC A/53: 8-VSB carries 19.39 Mbps, 16-VSB twice that</summary>
  private static int AtscComputeTsRate(AtscModPar constellation)
  {
    // Only VSB16 gets the higher rate; every other constellation value gets the 8-VSB rate.
    return (constellation == AtscModPar.VSB16) ? 38785317 : 19392658;
  }

  #endregion

  #region DVB-C2 / DVB-T2

  private int DoSetDvbc2Pars(CIControlTsOut00Rcw tsOutControlItf, int tsOutIdx, Dvbc2OutParsType dvbc2Pars)
  {
    Dvbc2GeneralType g = dvbc2Pars.General;
    Dvbc2DSliceParsType d = dvbc2Pars.DSlice0;
    Dvbc2PlpParsType p = d.Plp0;
    // Each configuration enum is cast to its interface enum, so both need matching numeric values;
    // the PLP TS rate is passed as its raw bitrate.
    ITsOut00.Dvbc2Pars pars = new ITsOut00.Dvbc2Pars(
      new ITsOut00.Dvbc2GeneralType((ITsOut00.Dvbc2Bandwidth)g.Bandwidth, g.C2Bandwidth, g.StartFrequency,
        (ITsOut00.Dvbc2GuardInterval)g.GuardInterval, g.ReservedTone, (ITsOut00.Dvbc2L1TiMode)g.L1TiMode,
        g.NetworkId, g.C2SystemId),
      new ITsOut00.Dvbc2DSliceParsType((ITsOut00.Dvbc2DSliceType)d.Type, d.TunePosition, d.OffsetLeft,
        d.OffsetRight, (ITsOut00.Dvbc2DSliceFecHdr)d.FecHdr, (ITsOut00.Dvbc2DSliceTiDepth)d.TiDepth,
        new ITsOut00.Dvbc2PlpParsType((ITsOut00.Dvbc2PlpModulation)p.Modulation,
          (ITsOut00.Dvbc2PlpCodeRate)p.CodeRate, (ITsOut00.Dvbc2PlpFec)p.Fec, p.Issy, p.IssyBufs, p.Hem,
          p.Npd, p.HeaderCounter, p.TsRate.m_Bitrate)));
    // DVB-C2 uses the separate SetModControlDvbc2 call, whereas DVB-T2 uses the SetModControl
    // overload.
    int sResult = tsOutControlItf.SetModControlDvbc2(tsOutIdx, pars);
    if (sResult == 0)
    {
      // The stored parameters change only after the output accepts them. After a failure, the old
      // m_CurDvbc2Pars stays in place, both for the rate that SetTsOutPars computes and for what
      // the control shows.
      lock (m_Lock)
      {
        m_CurModType = ModType.Dvbc2;
        m_CurDvbc2Pars = dvbc2Pars;
      }
    }
    return sResult;
  }

  private int DoSetDvbt2Pars(CIControlTsOut00Rcw tsOutControlItf, int tsOutIdx, Dvbt2OutParsType dvbt2Pars)
  {
    Dvbt2T2GeneralType g = dvbt2Pars.General;
    Dvbt2FefType f = dvbt2Pars.Fef;
    Dvbt2PlpType p = dvbt2Pars.Plp0;
    ITsOut00.Dvbt2Pars pars = new ITsOut00.Dvbt2Pars(
      new ITsOut00.Dvbt2T2GeneralType((ITsOut00.Dvbt2Bandwidth)g.Bandwidth, g.ExtBandwidth,
        (ITsOut00.Dvbt2FftMode)g.FftMode, (ITsOut00.Dvbt2GuardInterval)g.GuardInterval,
        (ITsOut00.Dvbt2L1Modulation)g.L1Modulation, g.PilotPattern, (ITsOut00.Dvbt2Papr)g.Papr,
        (ITsOut00.Dvbt2Miso)g.Miso, g.NetworkId, g.T2SystemId, g.CellId, g.Frequency),
      new ITsOut00.Dvbt2T2FrameType(dvbt2Pars.T2Frame.NumT2Frames, dvbt2Pars.T2Frame.NumDataSymbols),
      new ITsOut00.Dvbt2FefType(f.Enable, f.FefType, f.S1, f.S2, (ITsOut00.Dvbt2FefSignal)f.Signal, f.Length, f.Interval),
      new ITsOut00.Dvbt2PlpType((ITsOut00.Dvbt2PlpModulation)p.Modulation, (ITsOut00.Dvbt2PlpCodeRate)p.CodeRate,
        (ITsOut00.Dvbt2PlpFec)p.Fec, p.IlType, p.IlLength, p.Issy, p.Hem, p.Rotation, p.NumBlocks));
    // As with DVB-C2, m_CurModType and m_CurDvbt2Pars are updated under the lock only on success.
    int sResult = tsOutControlItf.SetModControl(tsOutIdx, pars);
    if (sResult == 0)
    {
      lock (m_Lock)
      {
        m_CurModType = ModType.Dvbt2;
        m_CurDvbt2Pars = dvbt2Pars;
      }
    }
    return sResult;
  }

  private void CellIdEnableChanged(object sender, EventArgs e)
  {
    // Events that come before Init completes, or when there is no control, change nothing.
    if (m_bStop == true || m_gTsOutUiControl == null)
    {
      GC.KeepAlive(this);
      return;
    }

    // Send the service indication as the control shows it now
    lock (m_Lock)
    {
      bool indEnabled = false;
      int indVal = 0;
      bool s48Enabled = false;
      bool s49Enabled = false;
      bool s50Enabled = false;
      // The state is read back from the control rather than taken from the event, so the call
      // sends the whole current indication.
      m_gTsOutUiControl.GetSvcIndication(ref indEnabled, ref indVal, ref s48Enabled, ref s49Enabled, ref s50Enabled);
      OfdmSvcIndication svcInd = 0;
      // With the indication off, the cell id is sent as -1, which UpdateUiTsOutPars shows as
      // disabled.
      if (!indEnabled)
      {
        indVal = -1;
        svcInd |= OfdmSvcIndication.Dis4849;
      }
      if (!s48Enabled)
        svcInd |= OfdmSvcIndication.Dis4849;
      if (s49Enabled)
        svcInd |= OfdmSvcIndication.S48;
      if (s50Enabled)
        svcInd |= OfdmSvcIndication.S49;

      // All other OFDM parameters are sent again from the stored m_Cur* fields, so only the
      // service indication and cell id change.
      DoSetOfdmPars(m_gTsOutSwMuxlItf, m_TsOutIdx, m_CurModType,
        m_CurCodeRate, m_CurOfdmBandwidth, m_CurOfdmConstellation, m_CurOfdmGuardInterval,
        m_CurOfdmInterleaving, m_CurOfdmTransMode, svcInd, indVal);
    }
    GC.KeepAlive(this);
  }

  #endregion
}
