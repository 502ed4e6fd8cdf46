/*
 * Sets up one transport-stream input handler and pushes its configured input parameters to the
 * hardware. The constructor leaves the handler stopped. Init wires the UI interface, derives the
 * port's capabilities from its interface type, hooks the control's change events and registers the
 * logical TS in the shared ts-info object, and only then clears m_bStop. SetTsInPars runs in the
 * worker pass through the separate worker interface that InitWorker creates, so InitWorker must
 * run first. It picks a branch by the runtime parameter type and turns any nonzero result into a
 * RemuxException.
 */
using System;
using GarleRio.Mux.CommonTypes;
using GarleRio.RemuxCommon;
using IUnknownWrapper;
using Logger;
using RemuxConfigData;
using RemuxConfigDataTypes;
using RemuxControls;
using RmxRemotingTsInfo;

public partial class CTsInHandler
{
	public CTsInHandler()
	{
		m_Lock = new object();
		// Starts stopped, so the poll and the change handlers do nothing until Init has finished.
		m_bStop = true;
	}

	/// <summary>
	/// Runs on the UI thread: takes the input's interface, hands the control's edits to the On...
	/// handlers and lists the input's TS in the shared ts-info object. Any failure is logged and
	/// rethrown as RemuxException.
	/// </summary>
	public void Init(CIUnknownRcw gIunkRcw, TsInControl gTsInControl, LogHandlerType gSendEventLog, LogHandlerType gSendDebugLog, Int32 iLogLevel, CLogTsIdMapper gLogTsIdMapper, CRemuxConfigData gConfigData, Int32 iTsInIdx)
	{
		try
		{
			m_gLogging = new CLogging(gSendEventLog, gSendDebugLog, iLogLevel);
			m_gTsInSwMuxItf = new ITsIn00Wrapper.CIControlTsIn00Rcw(gIunkRcw);
			m_gTsInUiControl = gTsInControl;
			m_gLogTsIdMapper = gLogTsIdMapper;
			m_gConfigData = gConfigData;
			m_TsInIdx = iTsInIdx;
			// The interface type fixes the capability flags below and decides how the generic
			// selector events are routed.
			m_IoItf = gLogTsIdMapper.TopoInIdx2IoItfType(iTsInIdx);
			// MinValue makes the first poll's elapsed time far exceed 10 seconds, so per-PID
			// bitrates are fetched at once.
			m_LastTsBitrateUpdate = DateTime.MinValue;
			m_bNewConfig = false;

			// Capabilities of the input port
			m_SupportsFec = (m_IoItf == IoItfType.TsIpIn);
			m_SupportsAntPwr = (m_IoItf == IoItfType.DvbtIn || m_IoItf == IoItfType.Dvbt2In);
			m_SupportsLnb = (m_IoItf == IoItfType.DvbsIn || m_IoItf == IoItfType.Dvbs2In);
			// Always false here, so UpdateUiTsInPars enables the manual QAM modulation selector.
			m_SupportsAutoQamModType = false;

			if (m_gTsInUiControl != null)
			{
				m_gTsInUiControl.SetTsInControlItfType(m_IoItf);
				m_gTsInUiControl.SetTsInControlPortInfo(gLogTsIdMapper.TopoInIdx2LogTsId(iTsInIdx), gLogTsIdMapper.TopoInIdx2DescrName(iTsInIdx));
				m_gTsInUiControl.EnableFec(m_SupportsFec);
				m_gTsInUiControl.SetIpAddressChangedEventHandler(OnIpAddrChanged);
				m_gTsInUiControl.SetIpPortNrChangedEventHandler(OnIportChanged);
				m_gTsInUiControl.SetSrcFltIpAddressChangedEventHandler(OnSrcFltIpAddrChanged);
				m_gTsInUiControl.SetSrcFltIpPortNrChangedEventHandler(OnSrcFltIpPortChanged);
				m_gTsInUiControl.SetSrcFltChangedEventHandler(OnSrcFltEnableChanged);
				m_gTsInUiControl.SetVarRateSptsChangedEventHandler(OnVarRateSptsEnableChanged);
				m_gTsInUiControl.SetProtocolChangedEventHandler(OnIpProtocolChanged);
				m_gTsInUiControl.SetFecModeChangedEventHandler(OnFecModeChanged);
				// All four RF rate events share one handler, which converts the control's kHz to
				// Hz and range-checks the value.
				m_gTsInUiControl.SetAtscRfRateChangedEventHandler(OnTunerFreqChanged);
				m_gTsInUiControl.SetDvbs2RfRateChangedEventHandler(OnTunerFreqChanged);
				m_gTsInUiControl.SetQamRfRateChangedEventHandler(OnTunerFreqChanged);
				m_gTsInUiControl.SetDvbtRfRateChangedEventHandler(OnTunerFreqChanged);
				m_gTsInUiControl.SetDvbs2LnbEnableChangedEventHandler(OnLnbEnableChanged);
				m_gTsInUiControl.SetDvbs2LnbToneChangedEventHandler(OnLnbToneChanged);
				m_gTsInUiControl.SetDvbs2LnbPolarisationChangedEventHandler(OnLnbPolarisationChanged);
				m_gTsInUiControl.SetDemodPar1ChangedEventHandler(OnDemodPar1Changed);
				m_gTsInUiControl.SetDemodPar2ChangedEventHandler(OnDemodPar2Changed);
				m_gTsInUiControl.SetDvbtBandwidthChangedEventHandler(OnDvbtBandwidthChanged);
				m_gTsInUiControl.SetDvbtAntPowerChangedEventHandler(OnAntPowerChanged);
			}

			// Ts-info
			m_RoTsInfo = RoTsInfo.GetRoTsInfo();
			// Paired with RemoveTs in ReleaseResources.
			m_RoTsInfo.AddTs(gLogTsIdMapper.TopoInIdx2LogTsId(iTsInIdx));

			// Cleared last, so a failure anywhere above leaves the handler stopped.
			m_bStop = false;
		}
		catch (Exception exc)
		{
			m_gLogging.EventLog("TS-In Init failure\n\t" + exc.Message.ToString());
			if (m_gLogging.IsInLevel(5))
			{
				m_gLogging.DebugLog(5, "TS-In Init failure" + (char)10 + exc.Message.ToString() + "\n" + exc.StackTrace.ToString());
			}
			throw new RemuxException(exc.Message.ToString());
		}
		GC.KeepAlive(this);
	}

	/// <summary>
	/// Worker pass: sends the configured input parameters of the current interface type through
	/// the worker's interface; a refused value throws.
	/// </summary>
	private void SetTsInPars(TsInParsType gTsInPars)
	{
		Int32 hr = 0;
		// This is the worker interface from InitWorker, not the UI one, and it must exist before
		// this runs.
		ITsIn00Wrapper.CIControlTsIn00Rcw gItf = m_gTsInControlItfWork;
		RfFrequencyType gRfFrequency = RfFrequencyType.Undefined;

		// The DoSet* helpers lock m_Lock again; the lock is reentrant, so this only keeps a
		// repaint from seeing a half-applied set of values.
		lock (m_Lock) // locks the TTI
		{
			if (gTsInPars is IpInParsType)
			{
				IpInParsType gIp = (IpInParsType) gTsInPars;
				hr = DoSetIpPars(gItf, m_TsInIdx, gIp.IpAddress.IpAddr0, gIp.IpAddress.IpAddr1, gIp.IpAddress.IpAddr2, gIp.IpAddress.IpAddr3, (UInt32) gIp.IpPortNr,
								 gIp.SrcFltIpAddress.IpAddr0, gIp.SrcFltIpAddress.IpAddr1, gIp.SrcFltIpAddress.IpAddr2, gIp.SrcFltIpAddress.IpAddr3, (UInt32) gIp.SrcFltIpPortNr,
								 gIp.Protocol, gIp.FecMode);
				// The SPTS mode is sent only if the IP settings were accepted.
				if (hr == 0)
					hr = DoSetVarRateSptsSupport(gItf, m_TsInIdx, gIp.VarRateSptsSupport);
			}
			else if (gTsInPars is AtscInParsType)
			{
				AtscInParsType gAtsc = (AtscInParsType) gTsInPars;
				// ATSC puts the constellation into ParXtra0; the other two slots come from the
				// cache.
				hr = DoSetDemodControl(gItf, m_TsInIdx, ModType.Atsc, (Int32) gAtsc.Constellation, m_CurParXtra1, m_CurParXtra2);
				gRfFrequency = gAtsc.RfFrequency;
			}
			else if (gTsInPars is J83InParsType)
			{
				J83InParsType gQam = (J83InParsType) gTsInPars;
				hr = DoSetDemodControl(gItf, m_TsInIdx, gQam.ModulationType, m_CurParXtra0, m_CurParXtra1, m_CurParXtra2);
				gRfFrequency = gQam.RfFrequency;
			}
			else if (gTsInPars is Dvbc2InParsType)
			{
				Dvbc2InParsType gC2 = (Dvbc2InParsType) gTsInPars;
				// The bandwidth goes into ParXtra0 and the PLP id into ParXtra1, the layout that
				// the repaint reads back.
				hr = DoSetDemodControl(gItf, m_TsInIdx, ModType.Dvbc2, (Int32) gC2.Bandwidth, gC2.PlpId, m_CurParXtra2);
				gRfFrequency = gC2.RfFrequency;
			}
			else if (gTsInPars is Dvbt2InParsType)
			{
				Dvbt2InParsType gT2 = (Dvbt2InParsType) gTsInPars;
				hr = DoSetDemodControl(gItf, m_TsInIdx, ModType.Dvbt2, (Int32) gT2.Bandwidth, gT2.PlpId, m_CurParXtra2);
				gRfFrequency = gT2.RfFrequency;
			}
			else if (gTsInPars is DvbtInParsType)
			{
				DvbtInParsType gT = (DvbtInParsType) gTsInPars;
				// Uses the same encoding as OnDvbtBandwidthChanged, with the bandwidth in the low
				// four bits; for example, value 2 gives 0xFFFF2, which & 0x0F reads back as 2.
				hr = DoSetDemodControl(gItf, m_TsInIdx, ModType.Dvbt, m_CurParXtra0, (Int32) gT.Bandwidth | 0xFFFF0, m_CurParXtra2);
				if (hr == 0 && m_SupportsAntPwr)
					hr = DoSetAntPower(gItf, m_TsInIdx, gT.AntPower);
				gRfFrequency = gT.RfFrequency;
			}
			else if (gTsInPars is DvbsInParsType)
			{
				DvbsInParsType gS = (DvbsInParsType) gTsInPars;
				// DVB-S sends no demodulator call; without LNB support hr stays 0 and only the
				// frequency is set.
				if (m_SupportsLnb)
					hr = DoSetLnbSettings(gItf, m_TsInIdx, gS.LnbEnable, gS.LnbTone, gS.LnbPolarisation);
				gRfFrequency = gS.RfFrequency;
			}
			else if (gTsInPars is Dvbs2InParsType)
			{
				Dvbs2InParsType gS2 = (Dvbs2InParsType) gTsInPars;
				if (m_SupportsLnb)
					hr = DoSetLnbSettings(gItf, m_TsInIdx, gS2.LnbEnable, gS2.LnbTone, gS2.LnbPolarisation);
				gRfFrequency = gS2.RfFrequency;
			}

			// Types with no RF frequency, such as IP, keep Undefined and skip the tuner; an
			// out-of-range frequency yields hr 1.
			if (hr == 0 && !gRfFrequency.IsUndefined)
				hr = DoSetTunerFrequency(gItf, m_TsInIdx, gRfFrequency.m_RfFrequency);
		}
		// Checked after the lock is released; a type that matches no branch leaves hr at 0 and
		// sends nothing.
		CheckHrResult(hr, "TsIn::SetTsInPars() failure; ");
	}
}
