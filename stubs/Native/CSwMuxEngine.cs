/*
 * Stand-in for the native multiplexing engine (the COM server behind IUnknownWrapper.CIUnknownRcw):
 * one in-process object that serves every component interface by component index: the system
 * application, TS inputs, file players, table extractors, table inserters, multiplexers, PID
 * mappers and TS outputs. It keeps the event sinks by cookie and their subscriptions, and a timer
 * advances the file players, hands the packets played to the table extractor of the same input
 * and lets each recording TS output write its table inserter's sections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

internal class CSwMuxEngine
{
	private struct SubscriptionType
	{
		public uint uiSubscriptionID;
		public int iCookie;
		public string gEvent;
		public int iIdx;
	}

	internal const int TickMs = 50;

	private static CSwMuxEngine m_gEngine;
	private static readonly object m_gCreateLock = new object();

	internal readonly object m_Lock = new object();
	private Timer m_gTimer;
	private DateTime m_LastTick;
	private int m_iNextCookie;
	private uint m_uiNextSubscriptionID;
	private Dictionary<int, WeakReference> m_gSinks = new Dictionary<int, WeakReference>();
	private List<SubscriptionType> m_gSubscriptions = new List<SubscriptionType>();

	internal ISwe00.OperationalState m_OperationalState = ISwe00.OperationalState.OperationalStateNotReady;
	private Dictionary<int, CTsInput> m_gTsIns = new Dictionary<int, CTsInput>();
	private Dictionary<int, CTsFilePlayer> m_gPlayers = new Dictionary<int, CTsFilePlayer>();
	private Dictionary<int, CTableExtractor> m_gExtractors = new Dictionary<int, CTableExtractor>();
	private Dictionary<int, CTableInserter> m_gInserters = new Dictionary<int, CTableInserter>();
	private Dictionary<int, CTsOutput> m_gTsOuts = new Dictionary<int, CTsOutput>();
	private Dictionary<int, IMux00.RemoveLevelType[]> m_gRemoveLevels = new Dictionary<int, IMux00.RemoveLevelType[]>();
	private Dictionary<int, IPidMap00.PidMapType[]> m_gPidMaps = new Dictionary<int, IPidMap00.PidMapType[]>();
	private Dictionary<string, double[]> m_gPidShares = new Dictionary<string, double[]>();

	internal static CSwMuxEngine GetEngine()
	{
		lock (m_gCreateLock)
		{
			if (m_gEngine == null)
				m_gEngine = new CSwMuxEngine();
			return m_gEngine;
		}
	}

	private CSwMuxEngine()
	{
		m_LastTick = DateTime.UtcNow;
		m_gTimer = new Timer(OnTick, null, TickMs, TickMs);
	}

	private static T Get<T>(Dictionary<int, T> gComponents, int iIdx) where T : new()
	{
		T gComponent;
		if (!gComponents.TryGetValue(iIdx, out gComponent))
		{
			gComponent = new T();
			gComponents[iIdx] = gComponent;
		}
		return gComponent;
	}

	internal CTsInput TsIn(int iIdx) { return Get(m_gTsIns, iIdx); }
	internal CTsFilePlayer Player(int iIdx) { return Get(m_gPlayers, iIdx); }
	internal CTableExtractor Extractor(int iIdx) { return Get(m_gExtractors, iIdx); }
	internal CTableInserter Inserter(int iIdx) { return Get(m_gInserters, iIdx); }
	internal CTsOutput TsOut(int iIdx) { return Get(m_gTsOuts, iIdx); }

	internal void SetRemoveLevels(int iIdx, IMux00.RemoveLevelType[] gRemoveLevels) { m_gRemoveLevels[iIdx] = gRemoveLevels; }
	internal void SetPidMapping(int iIdx, IPidMap00.PidMapType[] gPidMapping) { m_gPidMaps[iIdx] = gPidMapping; }
	internal int NumPidMaps() { return m_gPidMaps.Count; }

	//
	// The multiplexer's bitrate of each output PID: an input PID that the PID mapper of the same
	// index maps to it plays at its rate in its player (PlayerPidRates); the table inserter of the
	// same index plays each cycled subtable's packets once per target cycle time (once per tick
	// where it has none), as the TS output records them.
	//
	internal IMux00.BitrateInfoType[] PidBitrates(int iMuxIdx)
	{
		double[] gRates = new double[8192];
		IPidMap00.PidMapType[] gPidMap;
		m_gPidMaps.TryGetValue(iMuxIdx, out gPidMap);
		Dictionary<int, double[]> gPlayerRates = new Dictionary<int, double[]>();
		foreach (IPidMap00.PidMapType map in gPidMap ?? new IPidMap00.PidMapType[0])
		{
			double[] gInRates;
			if (!gPlayerRates.TryGetValue(map.iInTsIdx, out gInRates))
				gPlayerRates[map.iInTsIdx] = gInRates = PlayerPidRates(map.iInTsIdx);
			gRates[map.iOutPid] += gInRates[map.iInPid];
		}
		CTableInserter gInserter;
		if (m_gInserters.TryGetValue(iMuxIdx, out gInserter))
		{
			foreach (ITblIns00.SubTableKeyType key in gInserter.m_gCycleKeys)
				gRates[key.iPid] += gInserter.SubTableBitrate(key);
		}
		return BitrateInfos(gRates, (iPid, iBitrate) => new IMux00.BitrateInfoType { iPid = iPid, iBitrate = iBitrate });
	}

	// The PIDs that play, each with its bitrate rounded to bps, as an interface's record
	internal static T[] BitrateInfos<T>(double[] gRates, Func<int, int, T> fInfo)
	{
		List<T> gBitrates = new List<T>();
		for (int iPid = 0; iPid < gRates.Length; iPid++)
			if (gRates[iPid] > 0)
				gBitrates.Add(fInfo(iPid, (int)Math.Round(gRates[iPid])));
		return gBitrates.ToArray();
	}

	//
	// The bitrate of each PID that a file player plays: its share of the packets in the part of
	// the file played, times the player's rate; 0 while the player does not play.
	//
	internal double[] PlayerPidRates(int iInTsIdx)
	{
		double[] gRates = new double[8192];
		CTsFilePlayer gPlayer;
		if (!m_gPlayers.TryGetValue(iInTsIdx, out gPlayer))
			return gRates;
		ITsFileIn00.PlayerStatusType Status = ITsFileIn00.PlayerStatusType.Idle;
		int iBitrate = 0, iFileIid = 0, iNumLoops = 0;
		bool bActivePosition = false;
		long liFileSize = 0, liCurPosition = 0;
		ValueType gPlayInfo = null;
		gPlayer.GetStatus(ref Status, ref iBitrate, ref bActivePosition, ref iFileIid, ref liFileSize, ref iNumLoops, ref liCurPosition, ref gPlayInfo);
		if (Status == ITsFileIn00.PlayerStatusType.Playing)
		{
			double[] gShares = PidShares((ITsFileIn00.FilePlayInfoType)gPlayInfo);
			for (int iPid = 0; iPid < gRates.Length; iPid++)
				gRates[iPid] = gShares[iPid] * iBitrate;
		}
		return gRates;
	}

	//
	// Each PID's share of the packets in the part of a file that a player plays, counted once per
	// file and part.
	//
	private double[] PidShares(ITsFileIn00.FilePlayInfoType info)
	{
		long liEnd = info.liFileEndPosition;
		if (liEnd <= 0 || liEnd > info.liFilePlaySize)
			liEnd = info.liFilePlaySize;
		string gKey = info.gFilename + "|" + info.liFileStartPosition + "|" + liEnd;
		double[] gShares;
		if (m_gPidShares.TryGetValue(gKey, out gShares))
			return gShares;
		gShares = new double[8192];
		int iPacketSize = (info.FileStatus == ITsFileIn00.FileStatusType.TS204) ? 204 : (info.FileStatus == ITsFileIn00.FileStatusType.TS192) ? 192 : 188;
		int iNumPackets = 0;
		try
		{
			using (FileStream gFile = File.OpenRead(info.gFilename))
			{
				gFile.Seek(info.liFileStartPosition, SeekOrigin.Begin);
				byte[] gData = new byte[1 << 20];
				long liLeft = liEnd - info.liFileStartPosition;
				int iHeld = 0, iRead;
				while (liLeft > 0 && (iRead = gFile.Read(gData, iHeld, (int)Math.Min(gData.Length - iHeld, liLeft))) > 0)
				{
					liLeft -= iRead;
					iHeld += iRead;
					// A sync byte starts a packet; elsewhere the next byte is tried
					int i = 0;
					for (; iHeld - i >= iPacketSize; i += (gData[i] == 0x47) ? iPacketSize : 1)
					{
						if (gData[i] == 0x47)
						{
							gShares[((gData[i + 1] & 0x1F) << 8) | gData[i + 2]]++;
							iNumPackets++;
						}
					}
					Array.Copy(gData, i, gData, 0, iHeld - i);
					iHeld -= i;
				}
			}
		}
		catch (IOException)
		{
			// The file went away: it plays no packets
		}
		for (int iPid = 0; iNumPackets > 0 && iPid < gShares.Length; iPid++)
			gShares[iPid] /= iNumPackets;
		m_gPidShares[gKey] = gShares;
		return gShares;
	}

	//
	// Event sinks and subscriptions
	//
	internal int Advice(object gSink, ref int riCookie)
	{
		riCookie = ++m_iNextCookie;
		m_gSinks[riCookie] = new WeakReference(gSink);
		return 0;
	}

	internal int Subscribe(int iCookie, string gEvent, int iIdx, ref uint ruiSubscriptionID)
	{
		if (!m_gSinks.ContainsKey(iCookie))
			return unchecked((int)0x80070057);
		SubscriptionType subscription = new SubscriptionType();
		subscription.uiSubscriptionID = ++m_uiNextSubscriptionID;
		subscription.iCookie = iCookie;
		subscription.gEvent = gEvent;
		subscription.iIdx = iIdx;
		m_gSubscriptions.Add(subscription);
		ruiSubscriptionID = subscription.uiSubscriptionID;
		return 0;
	}

	internal void Unadvise(object gSink)
	{
		List<int> cookies = new List<int>();
		foreach (KeyValuePair<int, WeakReference> sink in m_gSinks)
			if (sink.Value.Target == gSink)
				cookies.Add(sink.Key);
		foreach (int iCookie in cookies)
			m_gSinks.Remove(iCookie);
		m_gSubscriptions.RemoveAll(s => cookies.Contains(s.iCookie));
	}

	internal void Raise<TSink>(string gEvent, int iIdx, Action<TSink, uint> fire) where TSink : class
	{
		foreach (SubscriptionType subscription in m_gSubscriptions.ToArray())
		{
			WeakReference sink;
			if (subscription.gEvent != gEvent || subscription.iIdx != iIdx || !m_gSinks.TryGetValue(subscription.iCookie, out sink))
				continue;
			TSink target = sink.Target as TSink;
			if (target != null)
				fire(target, subscription.uiSubscriptionID);
		}
	}

	//
	// System application
	//
	internal void SetOperationalState(ISwe00.OperationalState eOperationalState)
	{
		m_OperationalState = eOperationalState;
		foreach (SubscriptionType subscription in m_gSubscriptions.ToArray())
		{
			WeakReference sink;
			if (subscription.gEvent != "OperationalStateChanged" || !m_gSinks.TryGetValue(subscription.iCookie, out sink))
				continue;
			ISwe00Wrapper.CIEventSwe00Net target = sink.Target as ISwe00Wrapper.CIEventSwe00Net;
			if (target != null)
				target.EventOperationalStateChanged(subscription.iCookie, subscription.uiSubscriptionID, eOperationalState);
		}
	}

	//
	// The engine's clock: players advance, extractors read what was played, outputs record.
	//
	private void OnTick(object state)
	{
		lock (m_Lock)
		{
			DateTime now = DateTime.UtcNow;
			TimeSpan elapsed = now - m_LastTick;
			m_LastTick = now;
			foreach (KeyValuePair<int, CTsFilePlayer> player in m_gPlayers)
			{
				int iIdx = player.Key;
				CTableExtractor gExtractor;
				m_gExtractors.TryGetValue(iIdx, out gExtractor);
				if (player.Value.Advance(elapsed, now, gExtractor))
					Raise<ITsFileIn00Wrapper.CIEventTsFileIn00Net>("FilePlayingStatusChanged", iIdx, (s, id) => s.EventFilePlayingStatusChanged(id));
				ITblEx00.SubTableChangedType[] gChanged = (gExtractor != null) ? gExtractor.TakeChanged() : null;
				if (gChanged != null)
					Raise<ITblEx00Wrapper.CIEventTblEx00Net>("SubTableChanged", iIdx, (s, id) => s.EventSubTableChanged(id, gChanged));
			}
			foreach (KeyValuePair<int, CTsOutput> output in m_gTsOuts)
				output.Value.Record(Inserter(output.Key), now);
		}
	}
}
