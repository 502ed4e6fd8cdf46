/*
 * Drives one numbered transport-stream input: a periodic UI poll reads status and bitrates from
 * the input interface and pushes them to the on-screen control and the shared ts-info object, and
 * a worker pass reloads the input's parameters when the configuration changes. The worker only
 * raises m_bNewConfig; the UI poll clears it and repaints the controls from the cached m_Cur*
 * values. Operator edits arrive as control events, each routed through a DoSet* helper that writes
 * to the hardware interface and updates the cache only when the call returns 0. m_Lock guards the
 * cache and the UI repaint, and m_bStop, set on release, makes every handler reject further
 * changes.
 */
using System;
using GarleRio.Mux.CommonTypes;
using System.Windows.Forms;
using GarleRio.Mux.TsInfoItf;
using msclr;
using Logger;
using RemuxControls;
using ITsIn00Wrapper ;
using TridWrapper ;
using IUnknownWrapper;
using GarleRio.RemuxCommon;
using RemuxConfigDataTypes ;
using RemuxConfigData ;
using RmxRemotingTsInfo ;

public partial class CTsInHandler : IHandler, IDisposable
{

	/// <summary>
	/// Interface used for status polling and for every DoSet* call made by the event handlers; it
	/// is disposed and set to null in ReleaseResources.
	/// </summary>
	private ITsIn00Wrapper.CIControlTsIn00Rcw m_gTsInSwMuxItf;
	/// <summary>
	/// Optional on-screen control; the poll and UpdateUiTsInPars skip UI work when it is null, but
	/// most change handlers throw instead.
	/// </summary>
	private TsInControl m_gTsInUiControl;
	/// <summary>
	/// Topology input index, passed to every interface call and mapped to the logical TS id through
	/// m_gLogTsIdMapper.
	/// </summary>
	private Int32 m_TsInIdx;
	/// <summary>
	/// Set by ReleaseResources; once true, the poll does nothing and change handlers return with
	/// Accepted false.
	/// </summary>
	private Boolean m_bStop;
	/// <summary>
	/// Shared by the cache-writing helpers, the change handlers and the UI repaint; Monitor locks
	/// are reentrant, so the nested locks taken inside DoSet* calls from a handler's locked block
	/// do not deadlock.
	/// </summary>
	private readonly object m_Lock;
    /// <summary>
    /// Handshake flag: DoSomethingWork sets it, and DoSomethingUI clears it only after it gets
    /// m_Lock.
    /// </summary>
    private Boolean m_bNewConfig;   // indicates that UI should be updated with configuration data

	private Logger.CLogging m_gLogging;

    /// <summary>
    /// Time of the last per-PID bitrate fetch, compared against a 10-second interval in
    /// DoSomethingUI.
    /// </summary>
    private DateTime m_LastTsBitrateUpdate;     // To see how long ago we update tsbitrate

	private CLogTsIdMapper m_gLogTsIdMapper;

	/// <summary>
	/// Decides which demodulator parameters the generic selector events change and which UI section
	/// UpdateUiTsInPars fills.
	/// </summary>
	private IoItfType m_IoItf;   // Ts-In interface type

	// RemuxConfig variables
	private CRemuxConfigData m_gConfigData;

	// Object to set parameter
	ITsIn00Wrapper.CIControlTsIn00Rcw m_gTsInControlItfWork;

	// Ts-info
	private RoTsInfo m_RoTsInfo;		// remoting object object

	// Current IP settings
	private Byte m_CurIpAddr0;
	/// <summary>
	/// Cached IP settings reflect only the last call the interface accepted; handlers change one
	/// field and pass the others from this cache.
	/// </summary>
	private Byte m_CurIpAddr1;
	private Byte m_CurIpAddr2;
	private Byte m_CurIpAddr3;
	private Int32 m_CurIpPortNr;

	/// <summary>
	/// An all-zero source filter address with port 0 is treated by UpdateUiTsInPars as "filter
	/// disabled".
	/// </summary>
	private Byte m_CurSrcFltIpAddr0;
	private Byte m_CurSrcFltIpAddr1;
	private Byte m_CurSrcFltIpAddr2;
	private Byte m_CurSrcFltIpAddr3;
	private Int32 m_CurSrcFltIpPortNr;

	private GarleRio.Mux.CommonTypes.IpProtocol m_CurIpProtocol;
	private IpFecMode m_CurFecMode;
	/// <summary>
	/// When false, OnFecModeChanged rejects every FEC mode change without calling the interface.
	/// </summary>
	private Boolean m_SupportsFec;

	// Current Variable Rate SPTS support
	Boolean m_CurVarRateSptsSupport;

	// Antenna power
	private Boolean m_SupportsAntPwr ;

	// LNB
	private Boolean m_SupportsLnb ;

	// Auto qam modulation
	private Boolean m_SupportsAutoQamModType ;

	// Tuner frequency
	private Int64 m_CurTunerFreqHz;		

	// DemodControl
	private Boolean m_CurAntPower;
	/// <summary>
	/// Cached demodulator state. The meaning of the three extra parameters depends on m_IoItf: for
	/// DVB-C2 and DVB-T2, ParXtra0 holds the bandwidth and ParXtra1 the PLP id; for DVB-T, ParXtra1
	/// holds the bandwidth in its low four bits.
	/// </summary>
	private Boolean m_CurLnbEnable;
	private Boolean m_CurLnbTone;
	private Polarisation m_CurLnbPolarisation;
	private ModType m_CurModType;
	private Int32 m_CurParXtra0;
	private Int32 m_CurParXtra1;
	private Int32 m_CurParXtra2;


	/// <summary>
	/// Applies the new level to the logger and, if configuration data exists, also stores it there.
	/// </summary>
	public override void SetLogLevel(Int32 iNewLogLevel)
	{
      // call the CLogging function to set the new log level
		m_gLogging.SetLogLevel(iNewLogLevel);

      // update the log level in the configuration data
      if (m_gConfigData != null) 
		m_gConfigData.SetLogLevel(iNewLogLevel);

		// Keeps this object reachable until the method ends, so it cannot be finalized while a
		// wrapped interface call is still running.
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Finalization path; it shares the release logic with Dispose.
	/// </summary>
	private void FinalRelease()
	{
		ReleaseResources();
	}

	private void ReleaseResources()
	{
        // Set first, so that polls and handlers that run during or after release bail out early.
        m_bStop = true;


		if (m_RoTsInfo != null)
		{
			if (m_gLogTsIdMapper != null)
			{
				// Removes this input's entry from the shared ts-info object, so it no longer lists
				// a released input.
				GarleRio.Mux.CommonTypes.LogTsIdType gLogTsId = m_gLogTsIdMapper.TopoInIdx2LogTsId(m_TsInIdx);
				m_RoTsInfo.RemoveTs(gLogTsId);
			}
		}

        if (m_gTsInSwMuxItf != null)
          m_gTsInSwMuxItf.Dispose();
        // Nulling the field means a second release skips Dispose on the interface.
        m_gTsInSwMuxItf = null;

        if (m_gTsInControlItfWork != null)
          m_gTsInControlItfWork.Dispose();
        m_gTsInControlItfWork = null;
	}
    

    /// <summary>
    /// Turns a nonzero interface result into a RemuxException whose text ends with the code in hex,
    /// for example hr 255 gives "ErrorCode : FF"; zero returns normally.
    /// </summary>
    public void CheckHrResult(Int32 hr, string msg)
    {
        if (hr != 0) // Failure
        {
              // Set error code to string
              string s1 = hr.ToString("X"); // convert integer to hex string    
              throw new RemuxException(msg + " ErrorCode : " + s1);
        }
		GC.KeepAlive(this);
    }

	/// <summary>
	/// Periodic poll: reads input status and nominal bitrate on every call, per-PID bitrates at
	/// most every 10 seconds, and repaints the configuration when m_bNewConfig is set. Any failure
	/// is logged and rethrown as RemuxException.
	/// </summary>
	public override void DoSomethingUI()
	{

        Int32 lNominalRate = 0;
        Int32 lTunerRate = 0;

		Int32 hr;

		// Also stops the poll from touching the interface after ReleaseResources has disposed and
		// nulled it.
		if (m_bStop)		// only do work when we are not stopping
			return;

		try
		{
			GarleRio.Mux.CommonTypes.LogTsIdType gLogTsId = m_gLogTsIdMapper.TopoInIdx2LogTsId(m_TsInIdx);
			GarleRio.Mux.CommonTypes.LogTsIdType gTsId = gLogTsId;
			{
				// Get input status
				ITsIn00.PacketSize lPacketSize = new ITsIn00.PacketSize();
				ITsIn00.InvalidBytes lInvalidBytes = new ITsIn00.InvalidBytes();
				ITsIn00.ClockDetect lClockDetect = new ITsIn00.ClockDetect();
				ITsIn00.ClockLock lClockLock = new ITsIn00.ClockLock();
				ITsIn00.RateStatus lRateStatus = new ITsIn00.RateStatus();
				ITsIn00.SignalInvert lSignalInvert = new ITsIn00.SignalInvert();
				// All six status values are filled by reference; CheckHrResult throws before the
				// UI or ts-info sees values from a failed call.
				hr = m_gTsInSwMuxItf.GetInputStatus(m_TsInIdx, ref lPacketSize, ref lInvalidBytes, ref lClockDetect, ref lClockLock, ref lRateStatus, ref lSignalInvert);
                CheckHrResult(hr, "TsIn::GetInputStatus() failure; ");
				
				// If supported get VR SPTS status
				ITsIn00.VrSptsStatus eVrSptsStatus = (ITsIn00.VrSptsStatus) (-1);
				{
					if (m_CurVarRateSptsSupport)
					{
						hr = m_gTsInSwMuxItf.GetVrSptsStatus(m_TsInIdx, ref eVrSptsStatus);
                        CheckHrResult(hr, "TsIn::GetVrSptsStatus() failure; ");
						
					}
				}
				// Update UI
				if (m_gTsInUiControl != null)
					m_gTsInUiControl.SetStreamStatus((PacketSize)lPacketSize, (InvalidBytes)lInvalidBytes, (ClockDetect)lClockDetect, (ClockLock)lClockLock, (RateStatus)lRateStatus, (SignalInvert)lSignalInvert, (VrSptsStatus)eVrSptsStatus);

				// Update ts-info
				{
					TsInStatusType gTsInStatus = new TsInStatusType((PacketSize)lPacketSize, (InvalidBytes)lInvalidBytes, (ClockDetect)lClockDetect, (ClockLock)lClockLock, (RateStatus)lRateStatus, (SignalInvert)lSignalInvert);
					m_RoTsInfo.SetTsStatus(gTsId, gTsInStatus);
				}
			}

			{
				// Get input bitrates
				Int32[] lPidInfoList = null;

				// Only the nominal rate is shown and published; the tuner rate is read but not
				// used further here.
				hr = m_gTsInSwMuxItf.GetInputBitrates(m_TsInIdx, ref lTunerRate, ref lNominalRate);
                CheckHrResult(hr, "TsIn::GetInputBitrates() failure; ");

				if (m_gTsInUiControl != null)
				{
					m_gTsInUiControl.SetBitrate(lNominalRate);
				}

                 // update the pid bitrates every 10 seconds
                Int32 MAXTIMEBETWEENTSBITRATEUPDATES = 10;

                TimeSpan doubletime;	
                doubletime = DateTime.UtcNow - m_LastTsBitrateUpdate;
                TimeSpan secondTime = doubletime;
                TimeSpan maxTime = new TimeSpan(0, 0, MAXTIMEBETWEENTSBITRATEUPDATES);

                // Example: if the last fetch was 12 s ago, 12 s is greater than 10 s, so rates are
                // fetched and the timestamp is reset; at exactly 10 s the fetch waits for the next
                // poll.
                if (doubletime > maxTime)
                {
                    DateTime actTime = DateTime.UtcNow;
                    m_LastTsBitrateUpdate = actTime;			// take note of the actual time

                    // Get TsBitrates
                    {
                        ITsIn00.BitrateInfoType[] lPidBitrateInfoList = null;
                        hr = m_gTsInSwMuxItf.GetAllPidBitrates(m_TsInIdx, ref lPidBitrateInfoList);
                        CheckHrResult(hr, "TsIn::GetAllPidBitrates() failure; ");

                        lPidInfoList = null;    // Pid-Bitrates from Demod
                        // Converts the interface's per-PID records into the flat Int32 array that
                        // both the UI and ts-info take.
                        CTypeConvertor.Convert2PidBitrates(lPidBitrateInfoList, ref lPidInfoList);

                        // Update UI
                        if (m_gTsInUiControl != null)
                            m_gTsInUiControl.UpdateTsBitrateInfo(lPidInfoList);

                        // Update ts info
                        m_RoTsInfo.SetTsRates(gTsId, lNominalRate, lPidInfoList);
                    }
                }

                 if (m_bNewConfig) //   IP, DVBT and DVBS config changed
                 {
                    // Waits at most 10 ms for the lock; if a handler holds it, m_bNewConfig stays
                    // true and the repaint is tried again on the next poll.
                    if (System.Threading.Monitor.TryEnter(m_Lock, 10))  // lock the TTI, give up after 10 ms
                    {
                        try
                        {
                            // Cleared before the repaint, so an exception during the repaint does
                            // not cause another attempt on later polls.
                            m_bNewConfig = false;   // every worker refreshes its UI according to the new configuration

                            // change the TsIn ts name
                            if (m_gTsInUiControl != null)
                            {
                                GarleRio.Mux.CommonTypes.LogTsIdType gLogTsId2 = m_gLogTsIdMapper.TopoInIdx2LogTsId(m_TsInIdx);

                                // Refreshes the port label, because the logical id and description
                                // may change with a new configuration.
                                m_gTsInUiControl.SetTsInControlPortInfo(gLogTsId2, m_gLogTsIdMapper.TopoInIdx2DescrName(m_TsInIdx));

                            }

                            UpdateUiTsInPars();
                        }
                        finally
                        {
                            System.Threading.Monitor.Exit(m_Lock);
                        }
                    }

                }
			}

		}
		catch (Exception exc)
		{
			m_gLogging.EventLog("TS-In UI failure\n\t" + exc.Message.ToString());
			if (m_gLogging != null)
			{
				if (m_gLogging.IsInLevel(5))
				{
					m_gLogging.DebugLog(5, "TS-In UI failure" + (char)10 + exc.Message.ToString() + "\n" + exc.StackTrace.ToString());
				}
			}

			// Rethrown as RemuxException carrying only the message; the stack trace reaches the
			// debug log only at level 5.
			throw new RemuxException(exc.Message.ToString());
		}
		GC.KeepAlive(this);

	}

	/// <summary>
	/// Applies a new receive address while keeping port, source filter, protocol and FEC from the
	/// cache; Accepted tells the control whether to keep the entry.
	/// </summary>
	private void OnIpAddrChanged(System.Object sender, RemuxControls.IpAddress.NewIpAddrEventArgs e)
	{
		Int32 hr;

		if (m_bStop)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

		// Unlike in the poll, a missing UI here is an error, because the handler must update the
		// UI after a change.
		if (m_gTsInUiControl == null)
		{
			throw new RemuxException("There is no UI");
		}

		hr = DoSetIpPars(m_gTsInSwMuxItf, m_TsInIdx, e.IpAddr0, e.IpAddr1, e.IpAddr2, e.IpAddr3, (UInt32) m_CurIpPortNr, m_CurSrcFltIpAddr0, m_CurSrcFltIpAddr1, m_CurSrcFltIpAddr2, m_CurSrcFltIpAddr3, (UInt32) m_CurSrcFltIpPortNr, m_CurIpProtocol, m_CurFecMode);
		e.Accepted = (hr == 0);

		if (hr == 0)
		{
            // Multicast IP range 224.0.0.0 to 239.255, 255.255

			if (!((e.IpAddr0 >= 224 && e.IpAddr0 <= 239) == false))
				m_gTsInUiControl.ShowSrcFlt(true);
			else
				m_gTsInUiControl.ShowSrcFlt(false);
		}
		GC.KeepAlive(this);

	}

	/// <summary>
	/// Changes only the receive port; every other IP setting comes from the cache.
	/// </summary>
	private void OnIportChanged(System.Object sender, RemuxControls.GenericNum.NewGenericNumEventArgs e)
	{
		Int32 hr;

		if (m_bStop)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

		if (m_gTsInUiControl == null)
		{
			throw new RemuxException("There is no UI");
		}

		{
			lock (m_Lock) // locks the TTI 
			{
				hr = DoSetIpPars(m_gTsInSwMuxItf, m_TsInIdx, m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3, (UInt32) e.GenericNum, m_CurSrcFltIpAddr0, m_CurSrcFltIpAddr1, m_CurSrcFltIpAddr2, m_CurSrcFltIpAddr3, (UInt32) m_CurSrcFltIpPortNr, m_CurIpProtocol, m_CurFecMode);
			}
			e.Accepted = (hr == 0);
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Changes only the FEC mode, and is rejected outright when the input does not support FEC.
	/// </summary>
	private void OnFecModeChanged(object sender, RemuxControls.FecMode.NewFecModeEventArgs e)
	{
		Int32 hr;

		if (m_bStop)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

		if (!m_SupportsFec)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

		if (m_gTsInUiControl == null)
		{
			throw new RemuxException("There is no UI");
		}

		{
            lock (m_Lock) // locks the TTI
            {
				hr = DoSetIpPars(m_gTsInSwMuxItf, m_TsInIdx, m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3, (UInt32) m_CurIpPortNr, m_CurSrcFltIpAddr0, m_CurSrcFltIpAddr1, m_CurSrcFltIpAddr2, m_CurSrcFltIpAddr3, (UInt32) m_CurSrcFltIpPortNr, m_CurIpProtocol, e.FecMode);
			}
			e.Accepted = (hr == 0);
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Sends the new protocol, then enables the full FEC selection only when the cached protocol is
	/// RTP.
	/// </summary>
	private void OnIpProtocolChanged(System.Object sender, Protocol.NewProtocolEventArgs e)
	{
		Int32 hr;

		if (m_bStop)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

		if (m_gTsInUiControl == null)
		{
			throw new RemuxException("There is no UI");
		}

		{
            lock (m_Lock) // locks the TTI
            {
				hr = DoSetIpPars(m_gTsInSwMuxItf, m_TsInIdx, m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3, (UInt32) m_CurIpPortNr, m_CurSrcFltIpAddr0, m_CurSrcFltIpAddr1, m_CurSrcFltIpAddr2, m_CurSrcFltIpAddr3, (UInt32) m_CurSrcFltIpPortNr, e.Protocol, m_CurFecMode);
				e.Accepted = (hr == 0);
				if (hr == 0)
				{
                    // Reentrant lock on the same thread; it adds no exclusion beyond the outer
                    // lock.
                    lock (m_Lock) // locks the TTI
                    {
						if (m_CurIpProtocol == GarleRio.Mux.CommonTypes.IpProtocol.Rtp)
						{
							m_gTsInUiControl.AllowFullFecModeSelection(true);
						}
						else
						{
							m_gTsInUiControl.AllowFullFecModeSelection(false);
						}
					}
				}
			}

		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Mirrors the source filter checkbox; turning it off sends an all-zero filter address and port
	/// to the interface.
	/// </summary>
	private void OnSrcFltEnableChanged(System.Object sender, System.EventArgs e)
	{
		if (m_bStop)
		{
			GC.KeepAlive(this);
			return;
		}

		if (m_gTsInUiControl == null)
		{
			throw new RemuxException("There is no UI");
		}

		Boolean on = false;
		{
            lock (m_Lock) // locks the TTI
            {
				m_gTsInUiControl.GetSrcFltChecked(ref on);
				m_gTsInUiControl.EnableSrcFlt(on);
				if (!on)
				{
					DoSetIpPars(m_gTsInSwMuxItf, m_TsInIdx, m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3, (UInt32) m_CurIpPortNr, 0, 0, 0, 0, 0, m_CurIpProtocol, m_CurFecMode);
					// Repaints the filter fields from the cache: zeros if the clear succeeded, the
					// previous values if it failed.
					m_gTsInUiControl.SetSrcFltIpAddress(m_CurSrcFltIpAddr0, m_CurSrcFltIpAddr1, m_CurSrcFltIpAddr2, m_CurSrcFltIpAddr3);
					m_gTsInUiControl.SetSrcFltIpPortNr(m_CurSrcFltIpPortNr);
				}
			}

		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Changes only the source filter address and keeps the filter port.
	/// </summary>
	private void OnSrcFltIpAddrChanged(System.Object sender, RemuxControls.IpAddress.NewIpAddrEventArgs e)
	{
		Int32 hr;

		if (m_bStop)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

		if (m_gTsInUiControl == null)
		{
			throw new RemuxException("There is no UI");
		}

		{
            lock (m_Lock) // locks the TTI
            {
				hr = DoSetIpPars(m_gTsInSwMuxItf, m_TsInIdx, m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3, (UInt32) m_CurIpPortNr, e.IpAddr0, e.IpAddr1, e.IpAddr2, e.IpAddr3, (UInt32) m_CurSrcFltIpPortNr, m_CurIpProtocol, m_CurFecMode);
			}
			e.Accepted = (hr == 0);
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Changes only the source filter port and keeps the filter address.
	/// </summary>
	private void OnSrcFltIpPortChanged(System.Object sender, RemuxControls.GenericNum.NewGenericNumEventArgs e)
	{
		Int32 hr;

		if (m_bStop)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

		if (m_gTsInUiControl == null)
		{
			throw new RemuxException("There is no UI");
		}

		{
            lock (m_Lock) // locks the TTI
            {
				hr = DoSetIpPars(m_gTsInSwMuxItf, m_TsInIdx, m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3, (UInt32) m_CurIpPortNr, m_CurSrcFltIpAddr0, m_CurSrcFltIpAddr1, m_CurSrcFltIpAddr2, m_CurSrcFltIpAddr3, (UInt32) e.GenericNum, m_CurIpProtocol, m_CurFecMode);
			}
			e.Accepted = (hr == 0);
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Switches the input between variable-rate and plain SPTS mode; the cached flag also decides
	/// whether the poll reads the VR SPTS status.
	/// </summary>
	private void OnVarRateSptsEnableChanged(System.Object sender, System.EventArgs e)
	{
		if (m_bStop)
		{
			GC.KeepAlive(this);
			return;
		}

		Boolean enable = false;

        lock (m_Lock) // locks the TTI
        {
			m_gTsInUiControl.GetVarRateSptsChecked( ref enable );
			DoSetVarRateSptsSupport(m_gTsInSwMuxItf, m_TsInIdx, enable);
		}
	}

	/// <summary>
	/// The control reports kHz, so 474000 becomes 474,000,000 Hz; an out-of-range value is rejected
	/// and the cache keeps its old value.
	/// </summary>
	private void OnTunerFreqChanged(System.Object sender, Rate.NewRateEventArgs e)
	{
		Int32 hr;

		if (m_bStop)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

		Int64 lNewFreqHz = e.NewRate * 1000L;
		{
			hr = DoSetTunerFrequency(m_gTsInSwMuxItf, m_TsInIdx, lNewFreqHz);
			e.Accepted = (hr == 0);
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// First generic demodulator selector: the modulation type for QAM A/B/C, the bandwidth for
	/// DVB-C2 and DVB-T2; any other interface throws.
	/// </summary>
	private void OnDemodPar1Changed(System.Object sender, GenSelector.NewGenSelectorEventArgs e)
	{
		switch (m_IoItf)
		{
			case IoItfType.DvbcIn:
			{
				OnQamModTypeChanged(sender, e);
				break;
			}

			case IoItfType.QambIn:
			{
				OnQamModTypeChanged(sender, e);
				break;
			}

			case IoItfType.QamcIn:
			{
				OnQamModTypeChanged(sender, e);
				break;
			}

			case IoItfType.Dvbc2In:
			{
				OnDvbC2BandwidthChanged(sender, e);
				break;
			}

			case IoItfType.Dvbt2In:
			{
				OnDvbT2BandwidthChanged(sender, e);
				break;
			}

			default:
			{
				throw new RemuxException("Unexpected Interface");
			}

		}
	}

	/// <summary>
	/// Second generic selector: the PLP id, only for DVB-C2 and DVB-T2.
	/// </summary>
	private void OnDemodPar2Changed(System.Object sender, GenSelector.NewGenSelectorEventArgs e)
	{
		switch (m_IoItf)
		{
			case IoItfType.Dvbc2In:
			{
				OnDvbC2T2PlpIdChanged(sender, e);
				break;
			}

			case IoItfType.Dvbt2In:
			{
				OnDvbC2T2PlpIdChanged(sender, e);
				break;
			}

			default:
			{
				throw new RemuxException("Unexpected Interface");
			}

		}
	}

	/// <summary>
	/// Replaces only the modulation type; the extra parameters are passed from the cache.
	/// </summary>
	private void OnQamModTypeChanged(System.Object sender, GenSelector.NewGenSelectorEventArgs e)
	{
		Int32 hr;

		if (m_bStop)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

		if (m_gTsInUiControl == null)
		{
			throw new RemuxException("There is no UI");
		}

		// The selector index is cast directly to ModType, so the control's item order must match
		// the enum values.
		ModType gNewModType = (ModType) e.NewSelection;

		{
            lock (m_Lock) // locks the TTI
            {
                hr = DoSetDemodControl(m_gTsInSwMuxItf, m_TsInIdx, gNewModType, m_CurParXtra0, m_CurParXtra1, m_CurParXtra2);
                e.Accepted = (hr == 0);
            }
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Writes the DVB-T bandwidth into ParXtra1.
	/// </summary>
	private void OnDvbtBandwidthChanged(System.Object sender, GenSelector.NewGenSelectorEventArgs e)
	{
		if (m_bStop)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

		OfdmBandwidth gOfdmBw = (OfdmBandwidth) e.NewSelection;

		if (m_gTsInUiControl == null)
		{
			throw new RemuxException("There is no UI");
		}

		Int32 hr;
		{
            lock (m_Lock) // locks the TTI
            {
				// OR with 0xFFFF0 leaves the low four bits free for the bandwidth, which
				// UpdateUiTsInPars reads back with & 0x0F; this works as long as the value is
				// below 16.
				hr = DoSetDemodControl(m_gTsInSwMuxItf, m_TsInIdx, m_CurModType, m_CurParXtra0, (Int32) gOfdmBw | 0xFFFF0, m_CurParXtra2);
				e.Accepted = (hr == 0);
			}
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// The PLP id goes into ParXtra1 for both DVB-C2 and DVB-T2, matching SetDvbC2PlpId and
	/// SetDvbT2PlpId in the repaint.
	/// </summary>
	private void OnDvbC2T2PlpIdChanged(System.Object sender, GenSelector.NewGenSelectorEventArgs e)
	{
		if (m_bStop)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

        Int32 plpId = (Int32)e.NewSelection;

        if (m_gTsInUiControl == null)
		{
			throw new RemuxException("There is no UI");
		}

		Int32 hr;
		{
            lock (m_Lock) // locks the TTI
            {
				hr = DoSetDemodControl(m_gTsInSwMuxItf, m_TsInIdx, m_CurModType, m_CurParXtra0, plpId, m_CurParXtra2);
				e.Accepted = (hr == 0);
			}
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Stores the DVB-C2 bandwidth in ParXtra0 and keeps the PLP id in ParXtra1.
	/// </summary>
	private void OnDvbC2BandwidthChanged(System.Object sender, GenSelector.NewGenSelectorEventArgs e)
	{
		if (m_bStop)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

		Dvbc2Bandwidth gDvbc2Bw = (Dvbc2Bandwidth) e.NewSelection;

		if (m_gTsInUiControl == null)
		{
			throw new RemuxException("There is no UI");
		}

		Int32 hr;
		{
            lock (m_Lock) // locks the TTI
            {
				hr = DoSetDemodControl(m_gTsInSwMuxItf, m_TsInIdx, m_CurModType, (Int32) gDvbc2Bw, m_CurParXtra1, m_CurParXtra2);
				e.Accepted = (hr == 0);
			}
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Same slot layout as DVB-C2: bandwidth in ParXtra0, PLP id kept in ParXtra1.
	/// </summary>
	private void OnDvbT2BandwidthChanged(System.Object sender, GenSelector.NewGenSelectorEventArgs e)
	{
		if (m_bStop)
		{
			e.Accepted = false;
			GC.KeepAlive(this);
			return;
		}

		Dvbt2Bandwidth gDvbt2Bw = (Dvbt2Bandwidth) e.NewSelection;

		if (m_gTsInUiControl == null)
		{
			throw new RemuxException("There is no UI");
		}

		Int32 hr;
		{
            lock (m_Lock) // locks the TTI
            {
				hr = DoSetDemodControl(m_gTsInSwMuxItf, m_TsInIdx, m_CurModType, (Int32) gDvbt2Bw, m_CurParXtra1, m_CurParXtra2);
				e.Accepted = (hr == 0);
			}
		}
		GC.KeepAlive(this);
	}

	private void OnAntPowerChanged(System.Object sender, System.EventArgs e)
	{
		if (m_bStop)
		{
			GC.KeepAlive(this);
			return;
		}

		// The sender must be a CheckBox; any other sender type makes the cast throw.
		Boolean antPower = ((CheckBox) sender).Checked;
		Int32 hr;
		{
            lock (m_Lock) // locks the TTI
            {
				hr = DoSetAntPower(m_gTsInSwMuxItf, m_TsInIdx, antPower);
			}
		}
	}

	/// <summary>
	/// Sends the new enable flag with the cached tone and polarisation; nothing is sent if the
	/// input has no LNB support.
	/// </summary>
	private void OnLnbEnableChanged(System.Object sender, System.EventArgs e)
	{
		if (m_bStop)
		{
			GC.KeepAlive(this);
			return;
		}

		Boolean lnbEnable = ((CheckBox) sender).Checked;
		Int32 hr ;

        lock (m_Lock) // locks the TTI
        {
			if (m_SupportsLnb)
				hr = DoSetLnbSettings(m_gTsInSwMuxItf, m_TsInIdx, lnbEnable, m_CurLnbTone, m_CurLnbPolarisation);
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Sends the new tone flag with the cached enable and polarisation.
	/// </summary>
	private void OnLnbToneChanged(System.Object sender, System.EventArgs e)
	{
		if (m_bStop)
		{
			GC.KeepAlive(this);
			return;
		}

		Boolean lnbTone = ((CheckBox) sender).Checked;
		Int32 hr ;

        lock (m_Lock) // locks the TTI
        {
			if (m_SupportsLnb)
				hr = DoSetLnbSettings(m_gTsInSwMuxItf, m_TsInIdx, m_CurLnbEnable, lnbTone, m_CurLnbPolarisation);
		}
		GC.KeepAlive(this);
	}

	private void OnLnbPolarisationChanged(System.Object sender, System.EventArgs e)
	{
		if (m_bStop)
		{
			GC.KeepAlive(this);
			return;
		}

		// The sender is the vertical radio button: checked means vertical, unchecked means
		// horizontal.
		Boolean vertical = ((RadioButton) sender).Checked;
		Int32 hr ;

		Polarisation lnbPol = Polarisation.Horz;
		if (vertical)
			lnbPol = Polarisation.Vert;
		else
			lnbPol = Polarisation.Horz;

        lock (m_Lock) // locks the TTI
        {
			if (m_SupportsLnb)
				hr = DoSetLnbSettings(m_gTsInSwMuxItf, m_TsInIdx, m_CurLnbEnable, m_CurLnbTone, lnbPol);
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Wraps the given COM object in a second control interface; any failure is logged and rethrown
	/// as RemuxException.
	/// </summary>
	public void InitWorker(IUnknownWrapper.CIUnknownRcw gIunkRcw)
	{
		try
		{
            m_gTsInControlItfWork = new ITsIn00Wrapper.CIControlTsIn00Rcw(gIunkRcw);
		}
		catch (Exception exc)
		{
			m_gLogging.EventLog("TS-In Init Worker failure\n\t" + exc.Message.ToString());
			if (m_gLogging != null)
			{
				if (m_gLogging.IsInLevel(5))
				{
					m_gLogging.DebugLog(5, "TS-In Init Worker failure" + (char)10 + exc.Message.ToString() + "\n" + exc.StackTrace.ToString());
				}
			}
			throw new RemuxException(exc.Message.ToString());
		}		

		GC.KeepAlive(this);
	}

	/// <summary>
	/// Worker pass: when the change flags include TsInIfPars, rereads the interface type and
	/// parameters and marks the UI for a repaint. A configuration error is logged and recorded as a
	/// current config error without rethrowing; any other error is rethrown.
	/// </summary>
	public void DoSomethingWork(ref RemuxChangeType RemuxChange)
	{
		try
		{
			// Stop all operations when m_bStop == true
			// nothing to do when there is no configuration change
			if (!m_bStop && RemuxChange != RemuxChangeType.NoChange)
			{
				// The interface type can only change when the TS-In interface parameters change
				if ((RemuxChange & RemuxChangeType.TsInIfPars) != 0)
				{
					// Read before SetTsInPars, so the new parameters are interpreted for the new
					// interface type.
					m_IoItf = m_gLogTsIdMapper.TopoInIdx2IoItfType(m_TsInIdx);

					{
						GarleRio.Mux.CommonTypes.LogTsIdType gLogTsId = m_gLogTsIdMapper.TopoInIdx2LogTsId(m_TsInIdx);
						GarleRio.Mux.CommonTypes.LogTsIdType gTsInId = gLogTsId;

						// Read TsIn interface parameters
						TsInParsType gTsInPars;
						gTsInPars = m_gConfigData.GetTsInPars(gTsInId);
						SetTsInPars(gTsInPars);
					}

	                // Picked up by the next DoSomethingUI, which repaints on the UI thread.
	                m_bNewConfig = true;   // update the UI after next DoSomethinUI operation
				}
			}
		}
        catch (ConfigDataException exc)
        { 
            m_gLogging.EventLog("Configuration Error\n\t" + exc.Message.ToString());
            if (m_gLogging != null)
            {
                if (m_gLogging.IsInLevel(5))
                {
                    m_gLogging.DebugLog(5, "Configuration Error" + (char)10 + exc.Message.ToString() + "\n" + exc.StackTrace.ToString());
                }
            }
            // Not rethrown, so one bad input's configuration does not stop the worker pass.
            RmxRemotingMuxConfig.RoMuxConfigs.GetRoMuxConfigs().AddCurrentConfigErrors("Configuration Error: " + exc.Message.ToString());
        }
		catch (Exception exc)
		{
			m_gLogging.EventLog("TS-In Worker failure\n\t" + exc.Message.ToString());
			if (m_gLogging != null)
			{
				if (m_gLogging.IsInLevel(5))
				{
					m_gLogging.DebugLog(5, "TS-In Worker failure" + (char)10 + exc.Message.ToString() + "\n" + exc.StackTrace.ToString());
				}
			}
			throw new RemuxException(exc.Message.ToString());
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Only the first octet decides: 224 through 239 count as multicast.
	/// </summary>
	Boolean IsMulticastAddress(Byte IpAddr0, Byte IpAddr1, Byte IpAddr2, Byte IpAddr3)
	{
        // Multicast IP range 224.0.0.0 to 239.255, 255.255
		return ((IpAddr0 >= 224 && IpAddr0 <= 239));
	}

	Boolean IsLocalHostAddress(Byte IpAddr0, Byte IpAddr1, Byte IpAddr2, Byte IpAddr3)
	{
		return ((IpAddr0 == 127 && IpAddr1 == 0 && IpAddr2 == 0 && IpAddr3 == 1));
	}

	/// <summary>
	/// Repaints the section for the current interface type from the cached values, all under
	/// m_Lock. ASI, SDI and SPI need nothing beyond the type; an unknown type throws.
	/// </summary>
	private void UpdateUiTsInPars()
	{
		if (m_gTsInUiControl != null)
		{

            lock (m_Lock) // locks the TTI
			{
                m_gTsInUiControl.SetTsInControlItfType(m_IoItf);

				// The manual modulation selector is enabled only when the input cannot detect the
				// QAM modulation type on its own.
				if (!m_SupportsAutoQamModType)
					m_gTsInUiControl.EnableQamModType(true);
				else
					m_gTsInUiControl.EnableQamModType(false);

				m_gTsInUiControl.EnableDvbtAntPower(m_SupportsAntPwr);

				switch (m_IoItf)
				{
					case IoItfType.AsiIn:
					{
						break;
					}

					case IoItfType.AtscIn:
					{
						// ATSC
						m_gTsInUiControl.SetAtscRfRatekHz((Int32) ((m_CurTunerFreqHz + 500) / 1000));
						break;
					}

					case IoItfType.DvbcIn:
					case IoItfType.QambIn:
					case IoItfType.QamcIn:
					{
						// DVB-C
						if (!m_SupportsAutoQamModType)
							m_gTsInUiControl.SetQamModType(m_CurModType);
						m_gTsInUiControl.SetQamRfRatekHz((Int32) ((m_CurTunerFreqHz + 500) / 1000));
						break;
					}

					case IoItfType.Dvbc2In:
					{
						m_gTsInUiControl.SetDvbC2RfRatekHz((Int32)((m_CurTunerFreqHz + 500) / 1000));
                        m_gTsInUiControl.SetDvbC2Bandwidth((Dvbc2Bandwidth)m_CurParXtra0);
                        m_gTsInUiControl.SetDvbC2PlpId(m_CurParXtra1);
                        break;
					}

					case IoItfType.DvbsIn:
					case IoItfType.Dvbs2In:
					{
						// Dvb-S / DVB-S2
						m_gTsInUiControl.SetDvbs2RfRatekHz((Int32)((m_CurTunerFreqHz + 500) / 1000));
						if (m_SupportsLnb)
						{
							m_gTsInUiControl.SetDvbs2LnbEnable(m_CurLnbEnable);
							m_gTsInUiControl.SetDvbs2LnbTone(m_CurLnbTone);
							m_gTsInUiControl.SetDvbs2LnbPolarisation(m_CurLnbPolarisation);
						}
						break;
					}

					case IoItfType.DvbtIn:
					{
						// DVB-T
						m_gTsInUiControl.SetDvbtBandwidth((OfdmBandwidth) (m_CurParXtra1 & 0x0F));
						m_gTsInUiControl.SetDvbtRfRatekHz((Int32) ((m_CurTunerFreqHz + 500) / 1000));
						if (m_SupportsAntPwr)
							m_gTsInUiControl.SetDvbtAntPower(m_CurAntPower);
						break;
					}

					case IoItfType.Dvbt2In:
					{
						// DVB-T2
						m_gTsInUiControl.SetDvbT2RfRatekHz((Int32) ((m_CurTunerFreqHz + 500) / 1000));
						m_gTsInUiControl.SetDvbT2Bandwidth((Dvbt2Bandwidth) m_CurParXtra0);
						m_gTsInUiControl.SetDvbT2PlpId(m_CurParXtra1);
						break;
					}

					case IoItfType.TsIpIn:
					{
						// IP
						m_gTsInUiControl.SetIpAddress(m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3);
						m_gTsInUiControl.SetIpPortNr(m_CurIpPortNr);
						m_gTsInUiControl.SetProtocol(m_CurIpProtocol);
						if (m_CurIpProtocol == GarleRio.Mux.CommonTypes.IpProtocol.Rtp)
						{
							m_gTsInUiControl.AllowFullFecModeSelection(true);
							m_gTsInUiControl.SetFecMode(m_CurFecMode);
						}
						else
						{
							m_gTsInUiControl.AllowFullFecModeSelection(false);
						}

						// Multicast IP range 224.0.0.0 to 239.255, 255.255

						if (IsMulticastAddress(m_CurIpAddr0, m_CurIpAddr1, m_CurIpAddr2, m_CurIpAddr3))
							m_gTsInUiControl.ShowSrcFlt(true);
						else
							m_gTsInUiControl.ShowSrcFlt(false);

						// An all-zero filter address with port 0 is read as "no filter" and leaves
						// the checkbox cleared.
						if (m_CurSrcFltIpAddr0 == 0 && m_CurSrcFltIpAddr1 == 0 && m_CurSrcFltIpAddr2 == 0 && m_CurSrcFltIpAddr3 == 0 && m_CurSrcFltIpPortNr == 0)
							m_gTsInUiControl.EnableSrcFlt(false);
						else
							m_gTsInUiControl.EnableSrcFlt(true);

						m_gTsInUiControl.SetSrcFltIpAddress(m_CurSrcFltIpAddr0, m_CurSrcFltIpAddr1, m_CurSrcFltIpAddr2, m_CurSrcFltIpAddr3);
						m_gTsInUiControl.SetSrcFltIpPortNr(m_CurSrcFltIpPortNr);
						m_gTsInUiControl.EnableVarRateSpts(m_CurVarRateSptsSupport);
						break;
					}

					case IoItfType.SpiIn:
					{
						break;
					}

					default:
					{
						throw new RemuxException("Invalid I/O Interface type");
					}
				}

            }
		}

		GC.KeepAlive(this);
	}

	private Int32 DoSetIpPars(ITsIn00Wrapper.CIControlTsIn00Rcw gTsInControlItf, Int32 idx, Byte ip0, Byte ip1, Byte ip2, Byte ip3, UInt32 port, Byte srcFltIp0, Byte srcFltIp1, Byte srcFltIp2, Byte srcFltIp3, UInt32 srcFltPort, GarleRio.Mux.CommonTypes.IpProtocol protocol, IpFecMode fecMode)
	{
		int hr;

		if (IsMulticastAddress(ip0, ip1, ip2, ip3))
		{
            // Set Interface multicast
            hr = gTsInControlItf.SetIpPars(idx, ip0, ip1, ip2, ip3, port, srcFltIp0, srcFltIp1, srcFltIp2, srcFltIp3, srcFltPort, 0, (ITsIn00.IpProtocol)protocol, (ITsIn00.IpFecMode)fecMode, 0);
        }
        else if (IsLocalHostAddress(ip0, ip1, ip2, ip3))
        {
            // Set interface to localhost
            hr = gTsInControlItf.SetIpPars(idx, 127, 0, 0, 1, port, 0, 0, 0, 0, 0, 0, (ITsIn00.IpProtocol)protocol, (ITsIn00.IpFecMode)fecMode, 0);
        }
        else
        {
            // Set Interface to any address
            hr = gTsInControlItf.SetIpPars(idx, 0, 0, 0, 0, port, 0, 0, 0, 0, 0, 0, (ITsIn00.IpProtocol)protocol, (ITsIn00.IpFecMode)fecMode, 0);
        }

		lock (m_Lock) // locks the TTI
		{
            if (hr == 0)	// success
			{
				m_CurIpAddr0 = ip0;
				m_CurIpAddr1 = ip1;
				m_CurIpAddr2 = ip2;
				m_CurIpAddr3 = ip3;
				m_CurIpPortNr = (Int32) port;
				m_CurSrcFltIpAddr0 = srcFltIp0;
				m_CurSrcFltIpAddr1 = srcFltIp1;
				m_CurSrcFltIpAddr2 = srcFltIp2;
				m_CurSrcFltIpAddr3 = srcFltIp3;
				m_CurSrcFltIpPortNr = (Int32) srcFltPort;
				m_CurIpProtocol = protocol;
				m_CurFecMode = fecMode;
			}
		}

		return hr;
	}

	/// <summary>
	/// Sends all four demodulator values together; the cache is updated as a whole only on success,
	/// so handlers can send one changed slot plus the cached rest.
	/// </summary>
	private Int32 DoSetDemodControl(ITsIn00Wrapper.CIControlTsIn00Rcw gTsInControlItf, Int32 idx, ModType modType, Int32 parXtra0, Int32 parXtra1, Int32 parXtra2)
	{
		int hr;

		// Set demodulator parameters
		hr = gTsInControlItf.SetDemodControl(idx, (ITsIn00.ModType)modType, parXtra0, parXtra1, parXtra2);

		lock (m_Lock) // locks the TTI
		{
            if (hr == 0)	// success
			{
				m_CurModType = modType;
				m_CurParXtra0 = parXtra0;
				m_CurParXtra1 = parXtra1;
				m_CurParXtra2 = parXtra2;
			}
		}

		return hr;
	}

	private Int32 DoSetTunerFrequency(ITsIn00Wrapper.CIControlTsIn00Rcw gTsInControlItf, Int32 idx, Int64 freqHz)
	{
		Int32 hr;
		Boolean inRange;

		// The check uses the current interface type, so m_IoItf must already reflect the
		// configuration.
		if (m_IoItf == IoItfType.DvbsIn || m_IoItf == IoItfType.Dvbs2In)
		{
            // DVB-S / DVB-S2 IF range is 950-2150 MHz
            inRange = !(freqHz < 950000000L || freqHz > 2150000000L);
		}
		else
		{
            // DVB-x RF range is 47-862 MHz
            inRange = !(freqHz < 47000000L || freqHz > 862000000L);
		}

		if (inRange)
			hr = gTsInControlItf.SetTunerFrequency(idx, freqHz);
		else
			hr = 1;

		lock (m_Lock) // locks the TTI
		{
            if (hr == 0)	// success
			{
				m_CurTunerFreqHz = freqHz;
			}
		}

		return hr;
	}

	private Int32 DoSetAntPower(ITsIn00Wrapper.CIControlTsIn00Rcw gTsInControlItf, Int32 idx, Boolean antPower)
	{
		Int32 hr = gTsInControlItf.SetAntPower(idx, antPower);

		lock (m_Lock) // locks the TTI
		{
			if (hr == 0)	// success
			{
				m_CurAntPower = antPower;
			}
		}

		return hr;
	}

	private Int32 DoSetLnbSettings(ITsIn00Wrapper.CIControlTsIn00Rcw gTsInControlItf, Int32 idx, Boolean lnbEnable, Boolean lnbTone, Polarisation lnbPolarisation)
	{
		ITsIn00.LnbVoltage vLnb = ITsIn00.LnbVoltage.LNB_18V;
		// Polarisation is sent as LNB voltage: vertical gives 18 V, horizontal gives 13 V.
		vLnb = lnbPolarisation == Polarisation.Vert ? ITsIn00.LnbVoltage.LNB_18V : ITsIn00.LnbVoltage.LNB_13V;
		Int32 hr = gTsInControlItf.SetLnbSetting(idx, lnbEnable, lnbTone, vLnb);

		lock (m_Lock) // locks the TTI
		{
			if (hr == 0)
			{
				m_CurLnbEnable = lnbEnable;
				m_CurLnbTone = lnbTone;
				m_CurLnbPolarisation = lnbPolarisation;
			}
		}

		return hr;
	}

	/// <summary>
	/// Enabled selects variable-rate SPTS mode, disabled selects plain SPTS; the cached flag
	/// changes only on success.
	/// </summary>
	private Int32 DoSetVarRateSptsSupport(ITsIn00Wrapper.CIControlTsIn00Rcw gTsInControlItf, Int32 idx, Boolean enable)
	{
		Int32 hr;

		if (enable)
		{
			hr = gTsInControlItf.SetTsMode(idx, ITsIn00.TsInpMode.VarRateSPTS);
		}
		else
		{
			hr = gTsInControlItf.SetTsMode(idx, ITsIn00.TsInpMode.Normal);
		}

		lock (m_Lock) // locks the TTI
		{
            if (hr == 0)	// success
			{
				m_CurVarRateSptsSupport = enable;
			}
		}

		return hr;
	}

	/// <summary>
	/// Both the dispose and finalize paths run the same release.
	/// </summary>
	protected virtual void Dispose(Boolean disposing)
	{
		if (disposing)
		{
			ReleaseResources();
		}
		else
		{
			ReleaseResources();
		}
	}
	public void Dispose()
	{
		Dispose(true);
		// Suppressing finalization stops FinalRelease from running a second release after an
		// explicit Dispose.
		GC.SuppressFinalize(this);
		GC.KeepAlive(this);
	}

}
