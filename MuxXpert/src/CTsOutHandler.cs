/*
 * Connects one transport-stream output port to its output control interface and to its UI control.
 * UI event handlers send each new rate, RF, modulation, IP, OFDM or DVB-T2/C2 setting through a
 * DoSet helper, which caches the accepted values in the m_Cur fields under m_Lock, but only when
 * the interface call returns zero. DoSomethingWork reacts to remux change flags: it resolves the
 * output TS and its allocator, refreshes the TS info, applies configuration and redoes the ISDB-T
 * PID-to-layer map. It also raises m_bNewConfig and m_bUpdateTsOutPars, which DoSomethingUI later
 * clears after trying the lock for 10 ms. InitWorker must create the worker interface before a
 * ConfigChanged pass, and Dispose runs Cleanup, which releases both interfaces and sets m_bStop so
 * later calls return early.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Allocator;
using Logger;
using ITsOut00Wrapper;
using IUnknownWrapper;
using MultiplexConfig;
using RemuxConfigData;
using RemuxConfigDataTypes;
using RemuxControls;
using RmxRemotingMuxConfig;
using RmxRemotingTsInfo;
using GarleRio.Mux.CommonTypes;
using GarleRio.RemuxCommon;
using GarleRio.Mux.IHandlers;

public partial class CTsOutHandler : IHandler, IDisposable
{
  #region data members
  /// <summary>
  /// Interface used by the UI path and the event handlers; Cleanup disposes it and sets it to null.
  /// </summary>
  private ITsOut00Wrapper.CIControlTsOut00Rcw m_gTsOutSwMuxlItf;
  private TsOutControl m_gTsOutUiControl;
  /// <summary>
  /// Port index passed to every interface call and to the mapper that turns it into a logical TS
  /// id, an I/O interface type or a descriptive name.
  /// </summary>
  private int m_TsOutIdx;
  private CLogTsIdMapper m_gLogTsIdMapper;
  /// <summary>
  /// I/O interface type of this port, refreshed on each ConfigChanged pass; it selects the rate
  /// conversion in RateChanged, the DVB-S2(X) consistency steps and the DVB-T2/C2 dialog branch.
  /// </summary>
  private IoItfType m_IoItf;
  /// <summary>
  /// Set by Cleanup; the UI path, the worker path and the event handlers test it first and, where
  /// there is an event, reject the change.
  /// </summary>
  private bool m_bStop;
  private CRemuxConfigData m_gConfigData;
  private CTs m_gTsOut;
  private CTsCollection m_gTssIn;
  private CTsCollection m_gTssOut;
  private CTsCollection m_gTssActualsOut;
  /// <summary>
  /// Guards the m_Cur fields and the two update flags shared by the worker and UI threads; every
  /// lock on it in this class can nest, because Monitor locks are reentrant.
  /// </summary>
  private readonly object m_Lock;
  private CLogging m_gLogging;
  /// <summary>
  /// Set by the worker after a config is applied, cleared by DoSomethingUI when it refreshes the
  /// bitrate and parameters in the UI.
  /// </summary>
  private bool m_bUpdateTsOutPars;
  /// <summary>
  /// Set by the worker on ConfigChanged, cleared by DoSomethingUI when it refreshes the port info
  /// of the UI control.
  /// </summary>
  private bool m_bNewConfig;
  /// <summary>
  /// Interface created by InitWorker and used by the worker path, including ISDB-T mapping and
  /// output enable.
  /// </summary>
  private ITsOut00Wrapper.CIControlTsOut00Rcw m_gTsOutControlItfWork;
  private CAllocator m_gAllocator;
  private RoTsInfo m_RoTsInfo;
  /// <summary>
  /// TS bitrate last accepted by DoSetBitrate; the UI bitrate display and the QAM symbol-rate
  /// recalculation read it.
  /// </summary>
  private int m_CurBitrate;
  private int m_CurSymRate;
  private ClockGenMode m_CurClockGen;
  /// <summary>
  /// RF frequency last cached by DoSetRfFrequency; RfRateChanged builds it as the UI value in kHz
  /// times 1000.
  /// </summary>
  private long m_CurRfRate;
  /// <summary>
  /// Output level last cached by DoSetRfLevel, in units of 0.1 dBm rounded to 0.5 dB steps.
  /// </summary>
  private int m_CurRfLevel;
  private TxMode m_CurTxMode;
  private ModCodeRate m_CurCodeRate;
  private ModType m_CurModType;
  private int m_TypeNumber;
  private bool m_SupportsFec;
  private bool m_SupportsRfFreq;
  private bool m_SupportsRfLevel;
  private bool m_SupportsS2Apsk;
  private bool m_SupportsRolloff;
  /// <summary>
  /// Limits for the RF level; RfLevelIsValid shifts both by m_RfLevelOffset before comparing.
  /// </summary>
  private double m_RfLevelMax;
  private double m_RfLevelMin;
  private double m_RfLevelOffset;
  private OfdmBandwidth m_CurOfdmBandwidth;
  private OfdmConstellation m_CurOfdmConstellation;
  private OfdmGuardInterval m_CurOfdmGuardInterval;
  private OfdmInterleaving m_CurOfdmInterleaving;
  private OfdmTransmissionMode m_CurOfdmTransMode;
  private OfdmSvcIndication m_CurOfdmSvcInd;
  private int m_CurOfdmCellId;
  private Dvbc2OutParsType m_CurDvbc2Pars;
  private Dvbt2OutParsType m_CurDvbt2Pars;
  private AtscModPar m_CurAtscConstel;
  private J83Annex m_CurJ83Annex;
  private QambInterleaving m_CurQambInterleaving;
  /// <summary>
  /// DVB-S2 pilots and FEC frame size share the DvbS2ModPars type; DoSetDvbsPars ORs both with the
  /// rolloff into one parameter word.
  /// </summary>
  private DvbS2ModPars m_CurDvbs2Pilots;
  private DvbS2ModPars m_CurDvbs2FecFrameSize;
  private DvbS2Rolloff m_CurDvbSorS2Rolloff;
  /// <summary>
  /// The DTMB fields below hold the parts that DoSetDtmbPars ORs into a single parameter; the frame
  /// header field receives the guard interval argument.
  /// </summary>
  private DtmbModPars m_CurDtmbCodeRate;
  private DtmbModPars m_CurDtmbBandwidth;
  private DtmbModPars m_CurDtmbConstel;
  private DtmbModPars m_CurDtmbFrameHdr;
  private DtmbModPars m_CurDtmbIlMode;
  private DtmbModPars m_CurDtmbFrameNrs;
  private DtmbModPars m_CurDtmbPilots;
  private byte m_CurIpAddr0;
  private byte m_CurIpAddr1;
  private byte m_CurIpAddr2;
  private byte m_CurIpAddr3;
  private int m_CurIpPortNr;
  private IpProtocol m_CurIpProtocol;
  private IpFecMode m_CurFecMode;
  private int m_CurFecNumRows;
  private int m_CurFecNumCols;
  private int m_CurTpPerIp;
  private int m_CurIpTimeToLive;
  private ValueType m_CurIsdbsPars;
  /// <summary>
  /// ISDB-T parameters last accepted by the modulator; DoIsdbtLayerMapping compares its m_Pid2Layer
  /// with the newly computed map.
  /// </summary>
  private ITsOut00.IsdbtPars m_CurIsdbtPars;
  #endregion

  #region private functions
  /// <summary>Check if input RF level is valid</summary>
  /// <param name="level">RF level for transmitter</param>
  /// <returns>True if provided level is valid</returns>
  private bool RfLevelIsValid(double level)
  {
    // Compute output level with RfLevelOffset taken into account
    double RfLevelOffsetAdjust = m_RfLevelOffset;

    // Check if output level is in valid range
    return (level <= m_RfLevelMax + RfLevelOffsetAdjust)
      && (level >= m_RfLevelMin + RfLevelOffsetAdjust);
  }

  /// <summary>Return default output RF level</summary>
  /// <returns>Default output RF level</returns>
  private RfLevelType RfLevelDefault()
  {
    // The default is the lowest level that RfLevelIsValid accepts; for example a minimum of -30
    // and an offset of 2 gives -28.
    return new RfLevelType(m_RfLevelOffset + m_RfLevelMin);
  }

  /// <summary>
  /// Undoes the registration and the interface ownership of this handler. The TS-info removal comes
  /// first because it needs the mapper and the port index. m_bStop is set last, so later UI events
  /// and worker passes return early instead of calling the released interfaces.
  /// </summary>
  private void Cleanup()
  {
    // Remove ourself from the TsInfo
    if (m_RoTsInfo != null)
    {
      // Local copy so that the null test and the call see the same reference.
      CLogTsIdMapper gLogTsIdMapper = m_gLogTsIdMapper;
      if (gLogTsIdMapper  != null)
      {
        // RoTsInfo is keyed by logical TS id, so the port index is mapped first.
        LogTsIdType tsIdType = gLogTsIdMapper.TopoOutIdx2LogTsId(m_TsOutIdx);
        m_RoTsInfo.RemoveTs(tsIdType);
      }
    }

    // Release the COM object immediately
    CIControlTsOut00Rcw gTsOutSwMuxlItf = m_gTsOutSwMuxlItf;
    // Disposed through IDisposable, then set to null below so that a second Cleanup skips it.
    if (gTsOutSwMuxlItf != null)
      ((System.IDisposable)gTsOutSwMuxlItf).Dispose();

    // Drop the reference so the COM object is not disposed again
    this.m_gTsOutSwMuxlItf = null;

    // The worker interface is a separate wrapper and is released on its own.
    if (m_gTsOutControlItfWork != null)
      m_gTsOutControlItfWork.Dispose();
    m_gTsOutControlItfWork = null;

    // Relinquish ptr to user data - avoid dangling ptrs
    m_gTsOut = null;

    // From here on every guarded entry point returns without touching the interfaces.
    m_bStop = true;
  }

  #endregion

  #region IHandler overrides

  /// <summary>
  /// Applies the new level to this handler's logging and, if a config object exists, to the config
  /// data too; m_gLogging must already be set.
  /// </summary>
  public override void SetLogLevel(int newLogLevel)
  {
    m_gLogging.SetLogLevel(newLogLevel);

    CRemuxConfigData gConfigData = m_gConfigData;
    if (gConfigData != null) 
      gConfigData.SetLogLevel(newLogLevel);
      
    // Keeps this handler reachable until the method ends, so it cannot be collected or finalized
    // while the call is still running.
    GC.KeepAlive(this);
  }

  /// <summary>
  /// Polled from the UI side: it shows the recording status and IP link status, then consumes the
  /// flags set by the worker. Any failure is logged and rethrown as RemuxException.
  /// </summary>
  public override void DoSomethingUI()
  {
    if (m_bStop == true)
    {
      // Handler is stopped, so leave
      return;
    }

    try
    {
      int sETsOutStatResult;

      // Default values for the ref parameters; only a running recording leads to a UI update
      // below.
      ITsOut00.RecordStatus eRecStatus = (ITsOut00.RecordStatus) 0;
      long tsRecFileSize = -1;
      bool recRunning = false;
      sETsOutStatResult = m_gTsOutSwMuxlItf.GetTsRecordStatus(
        m_TsOutIdx, 
        ref eRecStatus, 
        ref tsRecFileSize, 
        ref recRunning);

      // Update record status when a recording is running
      if (recRunning == true)
      {
        TsOutControl gTsOutUiControl = m_gTsOutUiControl;
        if (gTsOutUiControl != null)
          gTsOutUiControl.SetRecordStatus((RecordStatus)eRecStatus, tsRecFileSize);
      }

      ITsOut00.IpLinkStatus sEIpLinkStatus = (ITsOut00.IpLinkStatus)(-1);
      sETsOutStatResult = m_gTsOutSwMuxlItf.GetIpLinkStatus(m_TsOutIdx, ref sEIpLinkStatus);
      TsOutControl uiControl;
      // A nonzero code becomes a SetParException with the code in hex (for example 255 shows as
      // "FF"); the catch below logs it and rethrows it as RemuxException.
      if (sETsOutStatResult != 0)
      {
        throw new SetParException(String.Concat("TsOut::GetIpLinkStatus() Failure, ErrorCode : ", sETsOutStatResult.ToString("X")));
      }

      uiControl = m_gTsOutUiControl;
      if (uiControl != null)
        uiControl.SetIpLinkStatus((IpLinkStatus)sEIpLinkStatus);

      // If the lock cannot be taken within 10 ms, the flag stays set and the update is retried on
      // the next poll.
      if (m_bUpdateTsOutPars == true)
      {
        // Lock data, give up if not available within 10 ms
        if (Monitor.TryEnter(m_Lock, 10))
        {
          // The flag is cleared before UpdateUiTsOutPars runs, so an exception from it does not
          // cause a retry on the next poll.
          try
          {
            // Reset trigger
            m_bUpdateTsOutPars = false;

            // Update bitrate and params
            UpdateUiTsOutPars();
          }
          finally
          {
            Monitor.Exit(m_Lock);
          }
        }
      }

      // Check if we have a new config
      if (m_bNewConfig == true)
      {
        // Lock data, give up if not available within 10 ms
        if (Monitor.TryEnter(m_Lock, 10))
        {
          try
          {
            // Reset trigger
            m_bNewConfig = false;

            // Update TS-Out control table - if we have one
            if (m_gTsOutUiControl != null)
            {
              // The UI gets both the logical TS id and the descriptive name of the port.
              LogTsIdType tsIdType = m_gLogTsIdMapper.TopoOutIdx2LogTsId(m_TsOutIdx);
              m_gTsOutUiControl.SetTsOutControlPortInfo(
                tsIdType, 
                m_gLogTsIdMapper.TopoOutIdx2DescrName(m_TsOutIdx));
            }
          }
          finally
          {
            Monitor.Exit(m_Lock);
          }
        }
      }
    }
    catch (Exception exception)
    {
      // Every failure is written to the event log; the debug log gets the stack trace only at
      // level 5. The rethrown RemuxException carries only the message.
      m_gLogging.EventLog(String.Concat("TS-Out UI failure\n\t", exception.Message.ToString()));
      CLogging logging = m_gLogging;
      if (logging != null && logging.IsInLevel(5))
      {
        String title = "TS-Out Init UI failure";
        String message = exception.Message.ToString();
        String stackTrace = exception.StackTrace.ToString();
        m_gLogging.DebugLog(5, String.Concat(String.Concat(String.Concat(String.Concat(title, "\n"), message), "\n"), stackTrace));
      }

      throw new RemuxException(exception.Message.ToString());
    }

    GC.KeepAlive(this);
  }


  /// <summary>
  /// Wraps the given IUnknown wrapper in the control interface that DoSomethingWork and
  /// DoIsdbtLayerMapping use; a ConfigChanged pass needs it. Failures are logged and rethrown as
  /// RemuxException.
  /// </summary>
  public void InitWorker(CIUnknownRcw iUnkRcw)
  {
    try
    {
      m_gTsOutControlItfWork = new CIControlTsOut00Rcw(iUnkRcw);
    }
    catch (Exception exception)
    {
      m_gLogging.EventLog(String.Concat("TS-Out Init Worker failure\n\t", exception.Message.ToString()));
      CLogging logging = m_gLogging;
      if (logging != null && logging.IsInLevel(5))
      {
        String title = "TS-Out Init Worker failure";
        String message = exception.Message.ToString();
        String stackTrace = exception.StackTrace.ToString();
        m_gLogging.DebugLog(5, String.Concat(String.Concat(String.Concat(String.Concat(title, "\n"), message), "\n"), stackTrace));
      }

      throw new RemuxException(exception.Message.ToString());
    }

    GC.KeepAlive(this);
  }

  /// <summary>
  /// Worker pass, run once per batch of remux changes. It resolves the output TS, updates the TS
  /// info for content-affecting flags, applies the config on ConfigChanged and redoes ISDB-T
  /// mapping when needed. Config errors are added to the current config error list, parameter
  /// errors are only logged, and any other exception is rethrown as RemuxException.
  /// </summary>
  public void DoSomethingWork(ref RemuxChangeType remuxChange)
  {
    try
    {
      // A zero change mask means there is nothing to do.
      if (m_bStop == true || remuxChange == 0)
      {
        // Stopped or nothing changed, so leave
        return;
      }

      // The output TS and its allocator are looked up again on every pass, because a new
      // composition can replace them.
      LogTsIdType tsOutIdType = m_gLogTsIdMapper.TopoOutIdx2LogTsId(m_TsOutIdx);

      // An undefined logical id clears both references; a ConfigChanged pass then throws "No TsOut
      // available".
      if (!tsOutIdType.IsUndefined)
      {
        LogTsSelType gLogTsSelType = new LogTsSelType(tsOutIdType);
        CTs gTsOut = m_gTssOut.GetTs(gLogTsSelType);
        m_gTsOut = gTsOut;
        CAllocator gAllocator = (CAllocator)(gTsOut.Allocator);
        m_gAllocator = gAllocator;
      }
      else
      {
        m_gTsOut = null;
        m_gAllocator = null;
      }

      // Any of these four flags changes what the output carries, so the TS info is reloaded; it is
      // passed null when no output TS was found.
      if ((remuxChange & (RemuxChangeType.AdaptationChanged | RemuxChangeType.NitActualOutChanged
        | RemuxChangeType.CompositionChanged | RemuxChangeType.ConfigChanged)) != 0)
      {
        m_RoTsInfo.SetTsContents(m_gTsOut);
      }

      // The whole config application runs under m_Lock, so the UI thread never sees half-applied
      // parameters.
      if ((remuxChange & RemuxChangeType.ConfigChanged) != 0)
      {
        // Lock data
        lock (m_Lock)
        {
          if (m_gTsOut == null)
            throw new RemuxException("No TsOut available");

          m_bNewConfig = true;
          // The interface type is refreshed before SetTsOutPars, and the ISDB-T check at the end
          // of this method reads it.
          m_IoItf = m_gLogTsIdMapper.TopoOutIdx2IoItfType(m_TsOutIdx);
          TsOutParsType tsOutPars = m_gConfigData.GetTsOutPars(tsOutIdType);
          SetTsOutPars(tsOutPars);

          // The output is enabled only after the new parameters have been set; a nonzero code
          // aborts with RemuxException.
          int sTsOutResult
            = m_gTsOutControlItfWork.SetOutputEnable(m_TsOutIdx, true);
          if (sTsOutResult != 0)
          {
            throw new RemuxException(String.Concat(
              "TsOut::SetOutputEnable() Failure, ErrorCode : ", sTsOutResult.ToString("X")));
          }

          // Update tsOutPars, do it here for efficiency reasons
          m_bUpdateTsOutPars = true;
        }
      }

      // If mapping is changed, do ISDBT mapping
      if (((remuxChange & (RemuxChangeType.CompositionChanged | RemuxChangeType.ConfigChanged)) != 0)
        && m_IoItf == IoItfType.IsdbtOut)
      {
        // Runs on composition or config change for ISDB-T ports; on a composition-only change,
        // m_IoItf still holds the value from the last config pass.
        DoIsdbtLayerMapping();
      }
    }
    catch (ConfigDataException configDataException)
    {
      // Config errors are not rethrown; besides logging, they are reported through the current
      // config error list.
      m_gLogging.EventLog(String.Concat("Configuration Error\n\t", 
        configDataException.Message.ToString()));
      CLogging logging = m_gLogging;
      if (logging != null && logging.IsInLevel(5))
      {
        String title = "Configuration Error";
        String message = configDataException.Message.ToString();
        String stackTrace = configDataException.StackTrace.ToString();
        m_gLogging.DebugLog(5, String.Concat(String.Concat(String.Concat(String.Concat(title, "\n"), message), "\n"), stackTrace));
      }

      RoMuxConfigs.GetRoMuxConfigs().AddCurrentConfigErrors(
        String.Concat("Configuration Error: ", configDataException.Message.ToString()));
    }
    catch (SetParException setParException)
    {
      // Parameter errors are logged and swallowed, so the worker continues with the next change.
      m_gLogging.EventLog(String.Concat("Setting TsOutPars error\n\t", setParException.Message.ToString()));
      CLogging logging = m_gLogging;
      if (logging != null && logging.IsInLevel(5))
      {
        String title = "Setting TsOutPars error";
        String message = setParException.Message.ToString();
        String stackTrace = setParException.StackTrace.ToString();
        m_gLogging.DebugLog(5, 
          String.Concat(String.Concat(String.Concat(String.Concat(title, "\n"), message), "\n"), stackTrace));
      }
    }
    catch (Exception exception)
    {
      m_gLogging.EventLog(String.Concat("TS-Out Worker failure\n\t", exception.Message.ToString()));
      CLogging logging = m_gLogging;
      if (logging != null && logging.IsInLevel(5))
      {
        String title = "TS-Out Worker failure";
        String message = exception.Message.ToString();
        String stackTrace = exception.StackTrace.ToString();
        m_gLogging.DebugLog(5, String.Concat(String.Concat(String.Concat(String.Concat(title, "\n"), message), "\n"), stackTrace));
      }

      throw new RemuxException(exception.Message.ToString());
    }

    GC.KeepAlive(this);
  }

  /// <summary>
  /// Builds the PID-to-layer map from the allocator for the current output TS and sends it with the
  /// last accepted ISDB-T parameters, but only when the map differs from the one already in use. A
  /// nonzero result throws SetParException, which DoSomethingWork logs without rethrowing.
  /// </summary>
  public void DoIsdbtLayerMapping()
  {
    // Update Pid2Layer
    if (m_gTsOut == null)
      throw new RemuxException("No TsOut available");

    Dictionary<int, IsdbtLayer> Pid2Layer = m_gAllocator.GetPid2Layer(m_gTsOut);
    // The enum values are cast one by one from the allocator's layer type to the interface's layer
    // type; the capacity matches the source count.
    Dictionary<int, ITsOut00.IsdbtLayer> dictionary = new Dictionary<int, ITsOut00.IsdbtLayer>(Pid2Layer.Count);
    foreach (KeyValuePair<int, IsdbtLayer> keyValuePair in Pid2Layer)
      dictionary[keyValuePair.Key] = (ITsOut00.IsdbtLayer)keyValuePair.Value;

    // Update the modulator's Pid2Layer dictionary only if they differ
    Dictionary<int, ITsOut00.IsdbtLayer> curPid2Layer = this.m_CurIsdbtPars.m_Pid2Layer;
    // A null current map means none has been sent yet, so the first call always sends.
    if (curPid2Layer == null || !this.AreEqual(dictionary, curPid2Layer))
    {
      ITsOut00.IsdbtPars isdbtPars = this.m_CurIsdbtPars;
      isdbtPars.m_Pid2Layer = dictionary;

      int sResult = DoSetIsdbtModPars(this.m_gTsOutControlItfWork, this.m_TsOutIdx, isdbtPars);
      if (sResult != 0)
      {
        throw new SetParException(String.Concat(
          "DoSetIsdbtModPars() Failure, ErrorCode : ", sResult.ToString("X")));
      }
    }
    GC.KeepAlive(this);
  }

  /// <summary>
  /// Returns true when both maps hold the same keys with the same layers. Equal counts plus every
  /// key of m1 found in m2 with an equal value proves equal key sets. Both arguments must be
  /// non-null, because Count is read outside the try.
  /// </summary>
  public bool AreEqual(Dictionary<int, ITsOut00.IsdbtLayer> m1, Dictionary<int, ITsOut00.IsdbtLayer> m2)
  {
    // Fast test on length
    if (m1.Count != m2.Count)
    {
      GC.KeepAlive(this);
      return false;
    }

    try
    {
      // A key of m1 that is absent from m2 throws on lookup, and the catch turns that into false;
      // for example {100:A} against {101:A} has equal counts but fails here.
      foreach (KeyValuePair<int, ITsOut00.IsdbtLayer> val in m1)
      {
        // Fast out if value differs
        if (m2[val.Key] != val.Value)
          return false;
      }

      GC.KeepAlive(this);
      return true;
    }
    catch(Exception)
    {
      // Exception is thrown if key does not exist
      return false;
    }
  }

  #endregion

  #region Event Handlers
  // eventhandlers for outputcontrol

  private void RfRateChanged(
    object sender,
    RemuxControls.Rate.NewRateEventArgs e)
  {
    // A stopped handler rejects every change; the control uses e.Accepted to keep or revert its
    // displayed value.
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    // Try to set and get new values; accept if succesful
    try
    {
      // The cast to long comes before the multiplication, so large values cannot overflow int; for
      // example 5,000,000 kHz gives 5,000,000,000.
      RfFrequencyType newRfFrequency = new RfFrequencyType(
        (long)e.NewRate * 1000 /* kHz */);
      // Accepted only when DoSetRfFrequency returns zero; an exception also rejects the value.
      e.Accepted = DoSetRfFrequency(m_gTsOutSwMuxlItf, m_TsOutIdx, newRfFrequency)
        == 0;
    }
    catch (Exception)
    {
      // Exception during setting; do not accept
      e.Accepted = false;
    }

    GC.KeepAlive(this);
  }

  /// <summary>
  /// Treats the entered rate as a symbol rate for DVB-S/S2/S2X and QAM ports and as a TS rate for
  /// all others. For the symbol-rate ports, the TS rate is derived from the current modulation
  /// settings before DoSetBitrate is called.
  /// </summary>
  private void RateChanged(
    object sender,
    RemuxControls.Rate.NewRateEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    // ASI, SPI and IP take the new rate as TS rate; DVB-S(2) and QAM as symbol rate,
    // the TS rate following from it and the modulation parameters
    lock (m_Lock)
    {
      // Starts as the entered value, so ports outside the listed cases pass it to DoSetBitrate
      // unchanged.
      int tsRate = e.NewRate;
      bool isSymRate = true;
      switch (m_IoItf)
      {
        case IoItfType.DvbsOut:
        case IoItfType.Dvbs2Out:
        case IoItfType.Dvbs2XOut:
          tsRate = DvbsTsRateFromSymRate(e.NewRate, m_CurModType, m_CurCodeRate, m_CurDvbs2Pilots,
            m_CurDvbs2FecFrameSize);
          break;
        case IoItfType.DvbcOut:
        case IoItfType.QambOut:
        case IoItfType.QamcOut:
          tsRate = QamTsRateFromSymRate(e.NewRate, m_CurModType, m_CurJ83Annex);
          break;
        default:
          isSymRate = false;
          break;
      }
      // A derived rate of zero or less is rejected before the interface is called, because &&
      // stops evaluating.
      e.Accepted = (tsRate > 0 && DoSetBitrate(m_gTsOutSwMuxlItf, m_TsOutIdx, m_CurClockGen, tsRate) == 0);
      if (e.Accepted)
      {
        // The symbol rate is stored only for symbol-rate interfaces; DoSetBitrate has already
        // stored the bitrate that the UI now shows.
        if (isSymRate)
          m_CurSymRate = e.NewRate;
        if (m_gTsOutUiControl != null)
          m_gTsOutUiControl.UpdateBitrate(m_CurBitrate);
      }
    }
    GC.KeepAlive(this);
  }

  /// <summary>
  /// The control delivers tenths of a dB, so a selection of 253 becomes 25.3. The value must pass
  /// RfLevelIsValid before it is sent, and an out-of-range value or any exception rejects it.
  /// </summary>
  private void RfLevelChanged(
    object sender,
    RemuxControls.GenUpDown.NewGenUpDownEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    // Try to set and get new values; accept if succesful
    try
    {
      // The cast truncates a fractional selection before the division.
      int lvl = (int)e.NewSelection;
      RfLevelType newRfLevel = new RfLevelType(lvl / 10.0);
      if (RfLevelIsValid(newRfLevel.m_RfLevel))
      {
        e.Accepted = (DoSetRfLevel(m_gTsOutSwMuxlItf, m_TsOutIdx, newRfLevel)== 0);
      }
      else
      {
        e.Accepted = false; // Value is out of range
      }
    }
    catch (Exception)
    {
      // Exception during setting; do not accept
      e.Accepted = false;
    }

    GC.KeepAlive(this);
  }

  /// <summary>
  /// Forwards the chosen transmit mode; acceptance follows the return code, and no exception is
  /// caught here.
  /// </summary>
  private void TxModeChanged(
    object sender,
    RemuxControls.TxmitMode.NewTxModeEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    e.Accepted = DoSetTxMode(m_gTsOutSwMuxlItf, m_TsOutIdx, e.NewTxMode) == 0;
    GC.KeepAlive(this);
  }

  /// <summary>
  /// Starts or stops recording to the given file; the last argument passed is zero.
  /// </summary>
  private void OnTsRecordChanged(
    object sender,
    RemuxControls.TsRecorder.NewTsRecordEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    e.Accepted = (m_gTsOutSwMuxlItf.SetTsRecordControl(
      m_TsOutIdx,
      e.TsRecordFile,
      e.TsRecordOnOff,
      0) == 0);
    GC.KeepAlive(this);
  }

  // ModType
  private void OnDvbsModTypeChanged(
    object sender,
    RemuxControls.GenSelector.NewGenSelectorEventArgs e)
  {
    // For DVB-S2/S2X, the new mod type can force another code rate or frame size, so after a
    // successful set the UI is updated with all three cached values and the rate is recalculated.
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return ;
    }

    // Does not work unless there is an UI
    if (m_gTsOutUiControl == null)
      throw new RemuxException("There is no UI");

    // The new mod type is combined with the cached code rate and frame size; the copies can be
    // changed by MakeConsistent.
    ModType newModType = (ModType)e.NewSelection;
    ModCodeRate codeRate = m_CurCodeRate;
    DvbS2ModPars curFecFrameSize = m_CurDvbs2FecFrameSize;

    // For DVB-S2/S2X, do modcod consistency maintenance
    IoItfType mIoItf = m_IoItf;
    if (mIoItf == IoItfType.Dvbs2Out || mIoItf == IoItfType.Dvbs2XOut)
    {
      // The last argument selects the S2X rules, which allow more combinations than plain S2.
      RemuxConfigDataTypes.DvbS2xModCods.MakeConsistent(
                      ref newModType, ref codeRate, ref curFecFrameSize, mIoItf == IoItfType.Dvbs2XOut);
    }

    // Transmit new DVB-S(2)(X) parameters
    int result = DoSetDvbsPars(m_gTsOutSwMuxlItf, m_TsOutIdx, newModType, 
      codeRate, m_CurDvbs2Pilots, curFecFrameSize, m_CurDvbSorS2Rolloff);
    // DoSetDvbsPars caches the values it sent, so the m_Cur fields read below already hold the
    // possibly adjusted combination.
    e.Accepted = (result == 0);
    if(result == 0)
    {
      // Update UI, bitrate is dependent on mod type and code rate
      // Lock
      lock (m_Lock)
      {
        // Are we allowed to update symbol rate
        mIoItf = m_IoItf;
        // m_IoItf is read again under the lock because the worker thread can change it while the
        // set is in progress.
        if (mIoItf == IoItfType.Dvbs2Out || mIoItf == IoItfType.Dvbs2XOut)
        {
          // Set types
          m_gTsOutUiControl.SetDvbsModType(m_CurModType);
          // The UI is told about the code rate and frame size as well, because MakeConsistent may
          // have changed these other selections.
          m_gTsOutUiControl.SetDvbsCodeRate(m_CurCodeRate);
          m_gTsOutUiControl.SetDvbsFec(m_CurDvbs2FecFrameSize);
        }  

        // Recompute and update
        DvbsUpdateBitrateOrSymbolRate();
      }
    }
    GC.KeepAlive(this);
  }

  // CodeRate
  private void OnDvbsCodeRateChanged(
    object sender,
    RemuxControls.GenSelector.NewGenSelectorEventArgs e)
  {
    // Same flow as the mod type handler, with the new code rate as the fixed input to
    // MakeConsistent; it has no UI presence test and dereferences m_gTsOutUiControl for S2/S2X
    // ports.
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return ;
    }

    ModType curModType = m_CurModType;
    ModCodeRate codeRate = (ModCodeRate)e.NewSelection;
    DvbS2ModPars curFecFrameSize = m_CurDvbs2FecFrameSize;

    // For DVB-S2/S2X, do modcod consistency maintenance
    IoItfType mIoItf = m_IoItf;
    // The code rate choice can force a different mod type or frame size on S2/S2X ports.
    if (mIoItf == IoItfType.Dvbs2Out || mIoItf == IoItfType.Dvbs2XOut)
        DvbS2xModCods.MakeConsistent(
                      ref curModType, ref codeRate, ref curFecFrameSize, mIoItf == IoItfType.Dvbs2XOut);

    int result = DoSetDvbsPars(m_gTsOutSwMuxlItf, m_TsOutIdx, curModType,
      codeRate, m_CurDvbs2Pilots,curFecFrameSize, m_CurDvbSorS2Rolloff);
    e.Accepted = (result == 0);
    if(result == 0)
    {
      // Update UI
      // Lock
      lock (m_Lock)
      {
        // Are we allowed to update bitrate
        mIoItf = m_IoItf;
        if (mIoItf == IoItfType.Dvbs2Out || mIoItf == IoItfType.Dvbs2XOut)
        {
          // Set types
          m_gTsOutUiControl.SetDvbsModType(m_CurModType);
          m_gTsOutUiControl.SetDvbsCodeRate(m_CurCodeRate);
          m_gTsOutUiControl.SetDvbsFec(m_CurDvbs2FecFrameSize);
        }  

        // Recompute and update
        DvbsUpdateBitrateOrSymbolRate();
      }
    }
    GC.KeepAlive(this);
  }

  // DVB-S2(X) FEC frame size
  private void OnDvbsFecChanged(
          object sender,
          RemuxControls.GenSelector.NewGenSelectorEventArgs e)
  {
    // Same flow with the new FEC frame size as the fixed input, so MakeConsistent may adjust the
    // mod type or code rate instead.
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    ModType curModType = m_CurModType;
    ModCodeRate codeRate = m_CurCodeRate;
    DvbS2ModPars curFecFrameSize = (DvbS2ModPars)e.NewSelection;

    // For DVB-S2/S2X, do modcod consistency maintenance
    IoItfType mIoItf = m_IoItf;
    if (mIoItf == IoItfType.Dvbs2Out || mIoItf == IoItfType.Dvbs2XOut)
      DvbS2xModCods.MakeConsistent(
                    ref curModType, ref codeRate, ref curFecFrameSize, mIoItf == IoItfType.Dvbs2XOut);

    int result = DoSetDvbsPars(m_gTsOutSwMuxlItf, m_TsOutIdx, curModType,
      codeRate, m_CurDvbs2Pilots, curFecFrameSize, m_CurDvbSorS2Rolloff);
    e.Accepted = (result == 0);
    if(result == 0)
    {
      // Update UI
      // Lock
      lock (m_Lock)
      {
        // Are we allowed to update bitrate
        mIoItf = m_IoItf;
        if (mIoItf == IoItfType.Dvbs2Out || mIoItf == IoItfType.Dvbs2XOut)
        {
          // Set types
          m_gTsOutUiControl.SetDvbsModType(m_CurModType);
          m_gTsOutUiControl.SetDvbsCodeRate(m_CurCodeRate);
          m_gTsOutUiControl.SetDvbsFec(m_CurDvbs2FecFrameSize);
        }  

        // Recompute and update
        DvbsUpdateBitrateOrSymbolRate();
      }
    }
    GC.KeepAlive(this);
  }

  // DVB-S2(X) pilots
  private void OnDvbsPilotsChanged(
    object sender,
    RemuxControls.GenSelector.NewGenSelectorEventArgs e)
  {
    // Pilots need no consistency check; the other parameters are sent from the cache, and on
    // success the rate is recalculated because it depends on the pilots setting.
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    DvbS2ModPars pilots = (DvbS2ModPars)e.NewSelection;

    int result = DoSetDvbsPars(m_gTsOutSwMuxlItf, m_TsOutIdx, m_CurModType, 
      m_CurCodeRate, pilots, m_CurDvbs2FecFrameSize, m_CurDvbSorS2Rolloff);
    e.Accepted = (result == 0);
    if(result == 0)
    {
      // Update UI, bitrate is dependent on DVB-S2 pilots setting
      // Lock
      lock (m_Lock)
      {
        // Recompute and update
        DvbsUpdateBitrateOrSymbolRate();
      }
    }
    GC.KeepAlive(this);
  }

  // DVB-S2(X) Rolloff factor
  private void OnDvbSorS2RolloffChanged(
    object sender,
    RemuxControls.GenSelector.NewGenSelectorEventArgs e)
  {
    // Rolloff changes only the recalculated rate; the other parameters are sent unchanged from the
    // cache.
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    DvbS2Rolloff curDvbRoloff = (DvbS2Rolloff)e.NewSelection;

    int result = DoSetDvbsPars(m_gTsOutSwMuxlItf, m_TsOutIdx, m_CurModType, 
      m_CurCodeRate, m_CurDvbs2Pilots, m_CurDvbs2FecFrameSize, curDvbRoloff);
    e.Accepted = (result == 0);
    if(result == 0)
    {
      // Update UI, bitrate is dependent on DVB-S2 Rolloff factor
      // Lock
      lock (m_Lock)
      {
        // Recompute and update
        DvbsUpdateBitrateOrSymbolRate();
      }
    }
    GC.KeepAlive(this);
  }
  #endregion end DVB-S2 


  #region QAM   

  // QAM interleaving
  private void OnQambInterleavingChanged(
    object sender,
    RemuxControls.GenSelector.NewGenSelectorEventArgs e)
  {
    // Sets the QAM interleaving with the cached mod type and annex; on success the symbol rate is
    // recalculated from the unchanged bitrate and both rates are shown.
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    // Does not work unless there is an UI
    if (m_gTsOutUiControl == null)
      throw new RemuxException("There is no UI");

    QambInterleaving interleaving = (QambInterleaving)e.NewSelection;
    int result = DoSetQamPars(m_gTsOutSwMuxlItf, m_TsOutIdx, 
      m_CurModType, m_CurJ83Annex, interleaving);
    e.Accepted = (result == 0);

    if(result == 0)
    {
      // Update UI, symbol rate is dependent on QAM modulation parameters
      lock (m_Lock)
      {
        // m_CurQambInterleaving already holds the new value here, because DoSetQamPars stored it
        // before this lock.
        m_CurSymRate = QamSymRateFromTsRate(m_CurBitrate, m_CurModType, m_CurJ83Annex, m_CurQambInterleaving);
        m_gTsOutUiControl.SetRate(m_CurSymRate);
        m_gTsOutUiControl.UpdateBitrate(m_CurBitrate);
      }
    }
    GC.KeepAlive(this);
  }
  #endregion

  #region ATSC
  // ATSC constellation
  private void OnAtscConstelChanged(
    object sender,
    RemuxControls.GenSelector.NewGenSelectorEventArgs e)
  {
    // Sets the ATSC constellation; on success the UI gets the fixed symbol rate and the TS rate
    // computed from the constellation.
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    // Does not work unless there is an UI
    if (m_gTsOutUiControl == null)
      throw new RemuxException("There is no UI");

    AtscModPar constellation = (AtscModPar)e.NewSelection;
    int result = DoSetAtscPars(m_gTsOutSwMuxlItf, m_TsOutIdx, 
      ModType.Atsc, constellation);
    e.Accepted = (result == 0);
    if(result == 0)
    {
      // Update UI, symbol rate and bitrate are fixed for ATSC
      // Lock
      lock (m_Lock)
      {
        // Constant symbol rate, the same value that AtscComputeSymRate returns.
        m_CurSymRate = 10762238; // Fixed for ATSC
        // m_CurAtscConstel was just set by DoSetAtscPars, so the rate matches the accepted
        // constellation.
        m_CurBitrate = AtscComputeTsRate(m_CurAtscConstel);
        m_gTsOutUiControl.SetRate(m_CurSymRate);
        m_gTsOutUiControl.UpdateBitrate(m_CurBitrate);
      }
    }
    GC.KeepAlive(this);
  }
  #endregion end atsc

  #region vm ip
  /// <summary>
  /// Each IP handler replaces one setting with the event value and resends all the others from the
  /// m_Cur cache. Because DoSetIpPars updates the cache only on success, a rejected value leaves
  /// the previous set intact.
  /// </summary>
  private void IpAddrChanged(
    object sender,
    RemuxControls.IpAddress.NewIpAddrEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    // Does not work unless there is an UI
    if (m_gTsOutUiControl == null)
      throw new RemuxException("There is no UI");

    lock (m_Lock)
    {
      // The address bytes come from the event; the port, TTL, packet count, protocol and FEC
      // settings come from the cache.
      e.Accepted = DoSetIpPars(m_gTsOutSwMuxlItf, m_TsOutIdx,
        e.IpAddr0, e.IpAddr1, e.IpAddr2, e.IpAddr3,
        (uint)m_CurIpPortNr, m_CurIpTimeToLive,
        m_CurTpPerIp, m_CurIpProtocol, m_CurFecMode, m_CurFecNumRows, m_CurFecNumCols)
        == 0;
      GC.KeepAlive(this);
    }
  }

  private void IpPortChanged(
    object sender,
    RemuxControls.GenericNum.NewGenericNumEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    lock (m_Lock)
    {
      // The port is cast to uint for the interface; DoSetIpPars casts it back to int for the
      // cache.
      e.Accepted = DoSetIpPars(m_gTsOutSwMuxlItf, m_TsOutIdx,
        m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3,
        (uint)e.GenericNum, m_CurIpTimeToLive,
        m_CurTpPerIp, m_CurIpProtocol, m_CurFecMode, m_CurFecNumRows, m_CurFecNumCols)
        == 0;
      GC.KeepAlive(this);
    }
  }

  private void NumTpPerIpChanged(
    object sender,
    RemuxControls.GenericNum.NewGenericNumEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    lock (m_Lock)
    {
      // Transport packets per IP packet come from the event.
      e.Accepted = DoSetIpPars(m_gTsOutSwMuxlItf, m_TsOutIdx,
        m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3, 
        (uint)m_CurIpPortNr, m_CurIpTimeToLive,
        e.GenericNum, m_CurIpProtocol, m_CurFecMode, m_CurFecNumRows, m_CurFecNumCols)
        == 0;
      GC.KeepAlive(this);
    }
  }

  private void TimeToLiveChanged(
    object sender,
    RemuxControls.GenericNum.NewGenericNumEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    lock (m_Lock)
    {
      // Time-to-live comes from the event.
      e.Accepted = DoSetIpPars(m_gTsOutSwMuxlItf, m_TsOutIdx,
        m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3, 
        (uint)m_CurIpPortNr, e.GenericNum,
        m_CurTpPerIp, m_CurIpProtocol, m_CurFecMode, m_CurFecNumRows, m_CurFecNumCols)
        == 0;
      GC.KeepAlive(this);
    }
  }

  private void FecModeChanged(
    object sender,
    RemuxControls.FecMode.NewFecModeEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    // Selection only valid when FEC is supported
    if (!m_SupportsFec)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    lock (m_Lock)
    {
      // Mode, rows and columns all come from the event and are stored together on success.
      e.Accepted = DoSetIpPars(m_gTsOutSwMuxlItf, m_TsOutIdx,
        m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3,
        (uint)m_CurIpPortNr, m_CurIpTimeToLive,
        m_CurTpPerIp, m_CurIpProtocol, e.FecMode, e.NumRows, e.NumCols)
        == 0;
      GC.KeepAlive(this);
    }
  }

  private void IpProtocolChanged(
    object sender,
    RemuxControls.Protocol.NewProtocolEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    lock (m_Lock)
    {
      // The result decides acceptance; on failure nothing else changes.
      int result;
      // Only RTP keeps the FEC settings
      if (e.Protocol == IpProtocol.Rtp)
        result = DoSetIpPars(m_gTsOutSwMuxlItf, m_TsOutIdx,
          m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3,
          (uint)m_CurIpPortNr, m_CurIpTimeToLive,
          m_CurTpPerIp, e.Protocol, m_CurFecMode, m_CurFecNumRows, m_CurFecNumCols);
      else
        result = DoSetIpPars(m_gTsOutSwMuxlItf, m_TsOutIdx,
          m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3,
          (uint)m_CurIpPortNr, m_CurIpTimeToLive,
          m_CurTpPerIp, e.Protocol, IpFecMode.Disable, 0, 0);
      e.Accepted = (result == 0);
      if (result != 0)
      {
        // Unable to set requested protocol
        GC.KeepAlive(this);
        return;
      }

      // Check protocol
      if (m_CurIpProtocol == IpProtocol.Rtp)
      {
        // RTP allows full FEC mode selection
        m_gTsOutUiControl.AllowFullFecModeSelection(true);
        GC.KeepAlive(this);
      }
      else
      {
        // Only RTP supports FEC, no selection for other protocols
        m_gTsOutUiControl.AllowFullFecModeSelection(false);
        GC.KeepAlive(this);
      }
    }
  }
  #endregion

  #region ofdm specific
  /// <summary>
  /// Forwards to CellIdEnableChanged with the same sender and arguments.
  /// </summary>
  private void S48S49EnableChanged(
   object sender, System.EventArgs e)
  {
    CellIdEnableChanged(sender, e);
  }

  /// <summary>
  /// Rebuilds the OFDM service-indication flags from the current UI state and sends them with the
  /// cached OFDM parameters. In this flag set, S48 follows the s49Enabled box and S49 follows
  /// s50Enabled; here the new selection takes the place of s49Enabled.
  /// </summary>
  private void TimeSlicingChanged(
    object sender,
    RemuxControls.GenSelector.NewGenSelectorEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    // Does not work unless there is an UI
    if (m_gTsOutUiControl == null)
      throw new RemuxException("There is no UI");

    // Indication of service
    lock (m_Lock)
    {
      // Take
      bool indEnabled = false;
      int indVal = 0;
      bool s48Enabled = false;
      bool s49Enabled = false;
      bool s50Enabled = false;
      // The UI control is the source of truth for the indication state; the cached m_CurOfdmSvcInd
      // is not read.
      m_gTsOutUiControl.GetSvcIndication(ref indEnabled, ref indVal, ref s48Enabled, ref s49Enabled, ref s50Enabled);
      // Construct
      OfdmSvcIndication svcInd = 0;
      // When the indication is disabled, the cell id sent is -1 and Dis4849 is set.
      if (!indEnabled) 
      {
        indVal = -1;
        svcInd |= OfdmSvcIndication.Dis4849;
      }
      // Dis4849 is also set when the s48 box is off; the OR makes a double set harmless.
      if (!s48Enabled)
        svcInd |= OfdmSvcIndication.Dis4849;
      if ((bool)e.NewSelection) // Enabled
        svcInd |= OfdmSvcIndication.S48;
      if (s50Enabled)
        svcInd |= OfdmSvcIndication.S49;

      // Try to apply
      e.Accepted = DoSetOfdmPars(m_gTsOutSwMuxlItf, m_TsOutIdx, m_CurModType, 
        m_CurCodeRate, m_CurOfdmBandwidth, m_CurOfdmConstellation, m_CurOfdmGuardInterval, 
        m_CurOfdmInterleaving, m_CurOfdmTransMode, svcInd, indVal) == 0;
    }
    GC.KeepAlive(this);
  }

  /// <summary>
  /// Same construction as TimeSlicingChanged, except that the new selection stands in for
  /// s50Enabled and drives the S49 flag.
  /// </summary>
  private void MpeFecChanged(
    object sender,
    RemuxControls.GenSelector.NewGenSelectorEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    // Does not work unless there is an UI
    if (m_gTsOutUiControl == null)
      throw new RemuxException("There is no UI");

    // Indication of service
    lock (m_Lock)
    {
      // Take
      bool indEnabled = false;
      int indVal = 0;
      bool s48Enabled = false;
      bool s49Enabled = false;
      bool s50Enabled = false;
      m_gTsOutUiControl.GetSvcIndication(ref indEnabled, ref indVal, ref s48Enabled, ref s49Enabled, ref s50Enabled);
      // Construct
      OfdmSvcIndication svcInd = 0;
      if (!indEnabled) 
      {
        indVal = -1;
        svcInd |= OfdmSvcIndication.Dis4849;
      }
      if (!s48Enabled)
        svcInd |= OfdmSvcIndication.Dis4849;
      if (s49Enabled)
        svcInd |= OfdmSvcIndication.S48;
      if ((bool)e.NewSelection) // Enabled
        svcInd |= OfdmSvcIndication.S49;

      e.Accepted = DoSetOfdmPars(m_gTsOutSwMuxlItf, m_TsOutIdx, m_CurModType, 
        m_CurCodeRate, m_CurOfdmBandwidth, m_CurOfdmConstellation, m_CurOfdmGuardInterval, 
        m_CurOfdmInterleaving, m_CurOfdmTransMode, svcInd, indVal) == 0;
    }
    GC.KeepAlive(this);
  }
  
  /// <summary>
  /// Same construction, but the cell id comes from the event instead of the UI; it is still
  /// replaced by -1 when the indication is disabled.
  /// </summary>
  private void CellIdChanged(
  object sender,
  RemuxControls.GenericNum.NewGenericNumEventArgs e)
  {
    if (m_bStop == true)
    {
      e.Accepted = false;
      GC.KeepAlive(this);
      return;
    }

    // Does not work unless there is an UI
    if (m_gTsOutUiControl == null)
      throw new RemuxException("There is no UI");

    // Indication of service
    lock (m_Lock)
    {
      // Take
      bool indEnabled = false; 
      int indVal = 0; 
      bool s48Enabled = false;
      bool s49Enabled = false;
      bool s50Enabled = false;
      m_gTsOutUiControl.GetSvcIndication(ref indEnabled, ref indVal, ref s48Enabled, ref s49Enabled, ref s50Enabled);
      // Overrides the value read from the UI before the flag logic below runs.
      indVal = e.GenericNum;
      // Construct
      OfdmSvcIndication svcInd = 0;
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

      // On success DoSetOfdmPars caches the flags and the cell id that were actually sent.
      e.Accepted = DoSetOfdmPars(m_gTsOutSwMuxlItf, m_TsOutIdx, m_CurModType, 
        m_CurCodeRate, m_CurOfdmBandwidth, m_CurOfdmConstellation, m_CurOfdmGuardInterval, 
        m_CurOfdmInterleaving, m_CurOfdmTransMode, svcInd, indVal) == 0;
    }
    GC.KeepAlive(this);
  }

  #endregion

  #region DVB-T2/C2 Settings update

  /// <summary>
  /// Applies the DVB-C2 or DVB-T2 dialog settings. A nonzero validity mask stops the update
  /// silently, and the UI bitrate is updated only when the interface accepts the parameters. Ports
  /// of any other interface type do nothing here.
  /// </summary>
  private void OnSettingOkClicked(
    object @object,
    EventArgs e)
  {
    if (m_bStop == true)
    {
      // Handler is stopped, so leave
      GC.KeepAlive(this);
      return;
    }

    if(m_IoItf == IoItfType.Dvbc2Out)
    {
      // Collect settings from dialog
      Dvbc2Settings.Dvbc2ParsType dvbc2Settings = new Dvbc2Settings.Dvbc2ParsType();
      // The dialog fills the settings structure through the ref parameter.
      m_gTsOutUiControl.GetDvbc2ModControl(ref dvbc2Settings);
    
      // Check validity
      uint validityMask = dvbc2Settings.CheckValidity();
      if(validityMask != 0)
      {
        // Error happened, do not propagate further
        GC.KeepAlive(this);
        return;
      }

      // Re-construct structures
      Dvbc2GeneralType gen = new Dvbc2GeneralType(
        dvbc2Settings.General.Bandwidth,
        dvbc2Settings.General.C2Bandwidth,
        dvbc2Settings.General.StartFrequency,
        dvbc2Settings.General.GuardInterval,
        dvbc2Settings.General.ReservedTone,
        dvbc2Settings.General.L1TiMode,
        dvbc2Settings.General.NetworkId,
        dvbc2Settings.General.C2SystemId);
      // Only data slice 0 with PLP 0 is taken from the dialog.
      Dvbc2PlpParsType plpPars = new Dvbc2PlpParsType(
        dvbc2Settings.DSlice0.Plp0.Modulation,
        dvbc2Settings.DSlice0.Plp0.CodeRate,
        dvbc2Settings.DSlice0.Plp0.Fec,
        dvbc2Settings.DSlice0.Plp0.Issy,
        dvbc2Settings.DSlice0.Plp0.IssyBufs,
        dvbc2Settings.DSlice0.Plp0.Hem,
        dvbc2Settings.DSlice0.Plp0.Npd,
        dvbc2Settings.DSlice0.Plp0.HeaderCounter,
        dvbc2Settings.DSlice0.Plp0.TsRate);
      Dvbc2DSliceParsType dvbc2DSlice = new Dvbc2DSliceParsType(
        dvbc2Settings.DSlice0.Type,
        dvbc2Settings.DSlice0.TunePosition,
        dvbc2Settings.DSlice0.OffsetLeft,
        dvbc2Settings.DSlice0.OffsetRight,
        dvbc2Settings.DSlice0.FecHdr,
        dvbc2Settings.DSlice0.TiDepth,
        plpPars);
      // The RF part is a default-constructed value, not taken from the dialog.
      Dvbc2RfType ofdmRf = new Dvbc2RfType();
      Dvbc2OutParsType dvbc2Pars = new Dvbc2OutParsType(
        gen,
        dvbc2DSlice,
        ofdmRf);
    
      // Lock while updating/transmitting
      lock (m_Lock)
      {
        if (DoSetDvbc2Pars(m_gTsOutSwMuxlItf, m_TsOutIdx, dvbc2Pars) == 0)
        {
          // The displayed bitrate is derived from the accepted C2 parameters.
          m_gTsOutUiControl.UpdateBitrate(dvbc2Pars.C2Pars2TsRate());
        }
      }
    }
    else if(m_IoItf == IoItfType.Dvbt2Out)
    {
      // Collect settings from dialog
      Dvbt2Settings.Dvbt2ParsType dvbt2Settings = new Dvbt2Settings.Dvbt2ParsType();
      m_gTsOutUiControl.GetDvbt2ModControl(ref dvbt2Settings);

      // Check validity
      uint validityMask = dvbt2Settings.CheckValidity();
      if(validityMask != 0)
      {
        // Error happened, do not propagate further
        GC.KeepAlive(this);
        return;
      }

      // Re-construct structures
      Dvbt2T2GeneralType gen = new Dvbt2T2GeneralType(
        dvbt2Settings.General.Bandwidth,
        dvbt2Settings.General.ExtBandwidth,
        dvbt2Settings.General.FftMode,
        dvbt2Settings.General.GuardInterval,
        dvbt2Settings.General.L1Modulation,
        dvbt2Settings.General.PilotPattern,
        dvbt2Settings.General.Papr,
        dvbt2Settings.General.Miso,
        dvbt2Settings.General.NetworkId,
        dvbt2Settings.General.T2SystemId,
        dvbt2Settings.General.CellId,
        dvbt2Settings.General.Frequency);
      // Frame and FEF settings are copied field by field into the interface types.
      Dvbt2T2FrameType frame = new Dvbt2T2FrameType(
        dvbt2Settings.T2Frame.NumT2Frames,
        dvbt2Settings.T2Frame.NumDataSymbols);
      Dvbt2FefType fef = new Dvbt2FefType(
        dvbt2Settings.Fef.Enable,
        dvbt2Settings.Fef.FefType,
        dvbt2Settings.Fef.S1,
        dvbt2Settings.Fef.S2,
        dvbt2Settings.Fef.Signal,
        dvbt2Settings.Fef.Length,
        dvbt2Settings.Fef.Interval);
      Dvbt2PlpType plp0 = new Dvbt2PlpType(
        dvbt2Settings.Plp0.Modulation,
        dvbt2Settings.Plp0.CodeRate,
        dvbt2Settings.Plp0.Fec,
        dvbt2Settings.Plp0.IlType,
        dvbt2Settings.Plp0.IlLength,
        dvbt2Settings.Plp0.Issy,
        dvbt2Settings.Plp0.Hem,
        dvbt2Settings.Plp0.Rotation,
        dvbt2Settings.Plp0.NumBlocks);
      // As with C2, the RF part is left default-constructed.
      Dvbt2RfType dvbt2Rf = new Dvbt2RfType();
      Dvbt2OutParsType dvbt2Pars = new Dvbt2OutParsType(
        gen,
        frame,
        fef,
        plp0,
        dvbt2Rf);

      // Lock while updating/transmitting
      lock (m_Lock)
      {
        if (DoSetDvbt2Pars(m_gTsOutSwMuxlItf, m_TsOutIdx, dvbt2Pars) == 0)
        {
          // The displayed bitrate is derived from the accepted T2 parameters.
          m_gTsOutUiControl.UpdateBitrate(dvbt2Pars.T2Pars2TsRate());
        }
      }
    }
    GC.KeepAlive(this);
  }

  #endregion

  /// <summary>
  /// The DoSet helpers all follow one rule: call the interface first, then store the sent values in
  /// the m_Cur cache under m_Lock only on a zero result, and return the raw result for the caller
  /// to test.
  /// </summary>
  private int DoSetAtscPars(
    ITsOut00Wrapper.CIControlTsOut00Rcw tsOutControlItf,
    int tsOutIdx,
    ModType modType,
    AtscModPar constellation)
  {
    // The constellation goes in the first mod parameter slot; the remaining arguments are fixed.
    int sResult = tsOutControlItf.SetModControl(tsOutIdx, (ITsOut00.ModType)modType, (int)constellation, 32, 0);
    if (sResult == 0)
    {
      // Lock global data and update the fields there
      lock (m_Lock)
      {
        m_CurModType = modType;
        m_CurAtscConstel = constellation;
      }
    }
    return sResult;
  }

  /// <summary>
  /// Stores both the bitrate and the clock generation mode on success; RateChanged reads
  /// m_CurBitrate after this returns.
  /// </summary>
  private int DoSetBitrate(
    ITsOut00Wrapper.CIControlTsOut00Rcw tsOutControlItf,
    int tsOutIdx,
    ClockGenMode clockGenMode,
    int bitrate)
  {
    int sResult;

    // SetBitrate(int nTsOutIdx, ClockGenMode eMode, int nBitrate)
    sResult = tsOutControlItf.SetBitrate(
        tsOutIdx,
        (ITsOut00.ClockGenMode)clockGenMode,
        bitrate);
    if (sResult == 0)
    {
      // Lock global data and update the fields there
      lock (m_Lock)
      {
        m_CurBitrate = bitrate;
        m_CurClockGen = clockGenMode;
      }
    }
    return sResult;
  }

  private int DoSetTxMode(
   ITsOut00Wrapper.CIControlTsOut00Rcw tsOutControlItf,
   int tsOutIdx,
   TxMode txMode)
  {
    int sResult = tsOutControlItf.SetTxMode(tsOutIdx, (ITsOut00.TxMode)txMode);
    if(sResult == 0)
    {
      // Lock global data and update the fields there
      lock (m_Lock)
      {
        m_CurTxMode = txMode;
      }
    }
    return sResult;
  }

  private int DoSetDvbsPars(
    ITsOut00Wrapper.CIControlTsOut00Rcw tsOutControlItf,
    int tsOutIdx,
    ModType modType,
    ModCodeRate codeRate,
    DvbS2ModPars pilots,
    DvbS2ModPars fecFrameSize,
    DvbS2Rolloff rollOff)
  {
    // Pilots, frame size and rolloff share one parameter word through OR, so their enum values
    // must occupy separate bits; a code rate of 0 is passed as is.
    int sResult = tsOutControlItf.SetModControl(
      tsOutIdx,
      (ITsOut00.ModType)modType, 
      (int)codeRate, 
      (int)pilots | (int)fecFrameSize | (int)rollOff,
      0);
    
    if(sResult == 0)
    {
      // Lock global data and update the fields there
      lock (m_Lock)
      {
        m_CurModType = modType;
        m_CurCodeRate = codeRate;
        m_CurDvbs2Pilots = pilots;
        m_CurDvbs2FecFrameSize = fecFrameSize;
        m_CurDvbSorS2Rolloff = rollOff;
      }
    }
    return sResult;
  }
  /// <summary>
  /// DVB-S overload: pilots and frame size are zero, and the DVB-S rolloff is cast to the S2
  /// rolloff type.
  /// </summary>
  private int DoSetDvbsPars(
    ITsOut00Wrapper.CIControlTsOut00Rcw tsOutControlItf,
    int tsOutIdx,
    ModType modType,
    ModCodeRate codeRate,
    DvbsRolloff rolloff)
  {
    return DoSetDvbsPars(tsOutControlItf, tsOutIdx, modType, codeRate, 
      0, 0, (DvbS2Rolloff)rolloff);
  }

 private int DoSetQamPars(
    ITsOut00Wrapper.CIControlTsOut00Rcw tsOutControlItf,
    int tsOutIdx,
    ModType modType,
    J83Annex annex,          // Zero except for J.83 annexes A,B,C
    QambInterleaving interleaving)  // Zero except for QAM-B
 {
   // The annex and interleaving fill the two mod parameter slots; the comments on the parameters
   // state when each is zero.
   int sResult = tsOutControlItf.SetModControl(
      tsOutIdx,
      (ITsOut00.ModType)modType, 
      (int)annex, 
      (int)interleaving,
      0);
   if(sResult == 0)
   {
     // Lock global data and update the fields there
     lock (m_Lock)
     {
       m_CurModType = modType;
       m_CurJ83Annex = annex;
       m_CurQambInterleaving = interleaving;
     }
   }
   return sResult;
 }

  private int DoSetOfdmPars(
    ITsOut00Wrapper.CIControlTsOut00Rcw tsOutControlItf,
    int tsOutIdx,
    ModType modType,
    ModCodeRate codeRate,
    OfdmBandwidth bandwidth,
    OfdmConstellation constellation,
    OfdmGuardInterval guardInterval,
    OfdmInterleaving interleaving,
    OfdmTransmissionMode transmissionMode,
    OfdmSvcIndication svcIndication,
    int cellIdentifier)
  {
    // The OFDM settings are ORed into one word, and the cell identifier goes in the last slot; -1
    // is passed when the indication is disabled.
    int sResult = tsOutControlItf.SetModControl(
        tsOutIdx,
        (ITsOut00.ModType)modType,
        (int)codeRate,
        (int)bandwidth | (int)constellation | (int)guardInterval | (int)interleaving 
        | (int)transmissionMode | (int)svcIndication,
        cellIdentifier);
    if (sResult == 0)
    {
      // Lock global data and update the fields there
      lock (m_Lock)
      {
        m_CurModType = modType;
        m_CurCodeRate = codeRate;
        m_CurOfdmBandwidth = bandwidth;
        m_CurOfdmConstellation = constellation;
        m_CurOfdmGuardInterval = guardInterval;
        m_CurOfdmInterleaving = interleaving;
        m_CurOfdmTransMode = transmissionMode;
        m_CurOfdmSvcInd = svcIndication;
        m_CurOfdmCellId = cellIdentifier;
      }
    }
    return sResult;
  }

  private int DoSetRfFrequency(
    ITsOut00Wrapper.CIControlTsOut00Rcw tsOutControlItf,
    int tsOutIdx,
    RfFrequencyType rfFrequency)
  {
    // When RF frequency is not supported, no call is made, the result stays 0 and the value is
    // still cached, so the UI change is accepted.
    int sResult = 0;

    if (m_SupportsRfFreq == true)
    {
      // Set output RF frequency
      // This call will adjust to the closest frequency the modulator supports
      sResult = tsOutControlItf.SetRfControl(tsOutIdx, rfFrequency.m_RfFrequency);
      if (sResult != 0)
      {
        return sResult;
      }
    }
    
    // Lock global data and update the fields there
    lock (m_Lock)
    {
      m_CurRfRate = rfFrequency.m_RfFrequency;
    }
    return sResult;
  }

  private int DoSetRfLevel(
    ITsOut00Wrapper.CIControlTsOut00Rcw tsOutControlItf,
    int tsOutIdx,
    RfLevelType dBmLevel)
  {
    int sResult = 0;

    // The level is rounded to the nearest 0.5 dB and scaled to tenths: for 25.3, 25.3*2+0.5 =
    // 51.1, floor 51, times 5 gives 255, meaning 25.5 dBm.
    int outputLevel = (int)(Math.Floor(dBmLevel.m_RfLevel*2.0 + 0.5))*5;

    // As with the frequency, an unsupported level skips the call but still caches the rounded
    // value and returns 0.
    if (m_SupportsRfLevel == true)
    {
      // Set output level (in units of 0.1 dBm, rounded to 0.5 dB steps)
      sResult = tsOutControlItf.SetOutputLevel(tsOutIdx, outputLevel);
      if (sResult != 0)
      {
        return sResult;
      }
    }

    // Lock global data and update the fields there
    lock (m_Lock)
    {
      m_CurRfLevel = outputLevel;
    }
    return sResult;
  }

  private int DoSetIpPars(
    ITsOut00Wrapper.CIControlTsOut00Rcw tsOutControlItf,
    int tsOutIdx,
    byte ip0, byte ip1, byte ip2, byte ip3,
    uint port,
    int timeToLive,
    int numTpPerIp,
    IpProtocol protocol,
    IpFecMode fecMode,
    int fecNumRows,
    int fecNumCols)
  {
    // SetIpPars(int nTsOutIdx, byte Ip0, byte Ip1, byte Ip2, byte Ip3, uint uPort, int nTimeToLive,
    //           int nNumTpPerIp, IpProtocol eProtocol, int nDiffServ, IpFecMode eFecMode,
    //           int nFecNumRows, int nFecNumCols, int nFlags);
    int sResult = tsOutControlItf.SetIpPars(
      tsOutIdx,
      ip0, ip1, ip2, ip3,
      port,
      timeToLive,
      numTpPerIp,
      (ITsOut00.IpProtocol)protocol,
      0,
      (ITsOut00.IpFecMode)fecMode,
      fecNumRows,
      fecNumCols,
      0);
    if (sResult == 0)
    {
      // Lock global data and update the fields there
      lock (m_Lock)
      {
        m_CurIpAddr0 = ip0;
        m_CurIpAddr1 = ip1;
        m_CurIpAddr2 = ip2;
        m_CurIpAddr3 = ip3;
        // The port is cached as int; values above int.MaxValue would wrap, but the callers supply
        // it from int fields.
        m_CurIpPortNr = (int)port;
        m_CurIpProtocol = protocol;
        m_CurFecMode = fecMode;
        m_CurFecNumRows = fecNumRows;
        m_CurFecNumCols = fecNumCols;
        m_CurTpPerIp = numTpPerIp;
        m_CurIpTimeToLive = timeToLive;
      }
    }
    return sResult;
  }

  private int DoSetIsdbtModPars(
    ITsOut00Wrapper.CIControlTsOut00Rcw tsOutControlItf,
    int tsOutIdx,
    ITsOut00.IsdbtPars isdbtPars)
  {
    // The whole ISDB-T structure, including the PID-to-layer map, is sent in one call.
    int sResult = tsOutControlItf.SetModControlIsdbt(tsOutIdx, isdbtPars);
    if (sResult == 0)
    {
      // Lock global data and update the fields there
      lock (m_Lock)
        m_CurIsdbtPars = isdbtPars;
    }
    return sResult;
  }


  private int DoSetDtmbPars(
    ITsOut00Wrapper.CIControlTsOut00Rcw tsOutControlItf,
    int tsOutIdx,
    ModType modType,
    DtmbModPars codeRate,
    DtmbModPars bandwidth,
    DtmbModPars constellation,
    DtmbModPars guardItv,
    DtmbModPars ilMode,
    DtmbModPars frameNr,
    DtmbModPars pilots)
  {
    // All seven DTMB parts share the first parameter slot, so their enum values must not overlap
    // in bits; the other two slots are 0.
    int sResult = tsOutControlItf.SetModControl(
      tsOutIdx,
      (ITsOut00.ModType)modType, 
      (int)codeRate | (int)bandwidth | (int)constellation | (int)guardItv | (int)ilMode | (int)frameNr | (int)pilots,
      0,
      0);
    
    if(sResult == 0)
    {
      // Lock global data and update the fields there
      lock (m_Lock)
      {
        m_CurModType = modType;
        m_CurDtmbCodeRate = codeRate;
        m_CurDtmbBandwidth = bandwidth;
        m_CurDtmbConstel = constellation;
        m_CurDtmbFrameHdr = guardItv;
        m_CurDtmbIlMode = ilMode;
        m_CurDtmbFrameNrs = frameNr;
        m_CurDtmbPilots = pilots;
      }
    }
    return sResult;
  }

  private bool IsMulticastAddress(
    byte ipAddr0, byte ipAddr1, byte ipAddr2, byte ipAddr3)
  {
    // Tests only the first octet against the IPv4 multicast range 224 to 239; the other three
    // bytes do not affect the result.
    return (ipAddr0 >= 0xe0 && ipAddr0 <= 0xef);
  }  

  private int AtscComputeSymRate()
  {
    return 10762238;
  }

  /// <summary>
  /// Picks one of three fixed rates by the total number of segments in layers A, B and C: 1 gives
  /// the first, 3 the second, and any other total (for example 13) the third.
  /// </summary>
  private int IsdbtComputeTsRate(ITsOut00.IsdbtPars isdbtPars)
  {
    // Compute total nr of segments
    int numHier = 0;
    numHier += isdbtPars.m_LayerCPars.m_NumSegments;
    numHier += isdbtPars.m_LayerBPars.m_NumSegments;
    numHier += isdbtPars.m_LayerAPars.m_NumSegments;
    if (numHier == 1) return 1872393;
    return (numHier == 3) ? 7489573 : 29958294;
  }

  /// <summary>
  /// Cleanup runs whether or not disposing is true.
  /// </summary>
  protected virtual void Dispose(bool disposing)
  {
    Cleanup();
  }

  /// <summary>
  /// Cleanup has already run here, so finalization is suppressed to avoid a second pass.
  /// </summary>
  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
    GC.KeepAlive(this);
  }
}
