/*
 * Stand-in for the native engine's TS input, table inserter and TS output components (one per
 * input or output index). A TS input keeps its parameters and has no signal. A table inserter
 * keeps the latest sections per subtable key and its cycle settings. A TS output keeps its
 * parameters, its link is up, and while recording is on it writes the subtables that its table
 * inserter cycles as TS packets to the record file, each once per target cycle time of its table,
 * with the UTC time (plus the time update offset) written into the TDT/TOT and the CRC_32 recomputed
 * where the cycle properties ask for it. The table inserter's PSI/SI rate is that of the packets of
 * its cycled subtables at their cycle times; above its maximum bitrate its target cycling is bitrate
 * bound.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ITblIns00;

internal class CTsInput
{
	private Dictionary<string, string> m_gParams = new Dictionary<string, string>();

	internal int SetParam(string gParName, string gParValue)
	{
		m_gParams[gParName] = gParValue;
		return 0;
	}
}

internal class CTableInserter
{
	internal Dictionary<SubTableKeyType, SectionHolderType[]> m_gSubTables = new Dictionary<SubTableKeyType, SectionHolderType[]>();
	internal SubTableKeyType[] m_gCycleKeys = new SubTableKeyType[0];
	internal CyclePropertiesType[] m_gCycleProperties = new CyclePropertiesType[0];
	internal int m_iTimeUpdateOffset;
	internal int m_iMaxBitrate;
	internal int m_iPsiSiBitrate;
	internal CycleBoundType m_CyclingStatus;
	private Dictionary<string, string> m_gParams = new Dictionary<string, string>();

	internal int Cycle(SubTableKeyType[] gSubTableKey, CyclePropertiesType[] gCycleProperties, int iTimeUpdateOffset)
	{
		m_gCycleKeys = gSubTableKey ?? new SubTableKeyType[0];
		m_gCycleProperties = gCycleProperties ?? new CyclePropertiesType[0];
		m_iTimeUpdateOffset = iTimeUpdateOffset;
		return 0;
	}

	internal int SetSubTable(SubTableKeyType gSubTableKey, SectionHolderType[] gSectionHolders)
	{
		m_gSubTables[gSubTableKey] = gSectionHolders;
		return 0;
	}

	internal int SetParam(string gParName, string gParValue)
	{
		m_gParams[gParName] = gParValue;
		return 0;
	}

	// The bitrate of a cycled subtable: its packets once per target cycle time of its table, at most
	// once per engine tick as the TS output writes them
	internal double SubTableBitrate(SubTableKeyType key)
	{
		SectionHolderType[] gSections;
		int iCycle = Array.FindIndex(m_gCycleProperties, p => p.iTableId == key.iTableId);
		if (!m_gSubTables.TryGetValue(key, out gSections) || gSections == null || iCycle < 0)
			return 0;
		long liBits = 0;
		foreach (SectionHolderType section in gSections)
			liBits += CTsOutput.NumPackets(section.gSectionData.Length) * 188 * 8;
		return liBits * 1000.0 / Math.Max(m_gCycleProperties[iCycle].iTargetCycleTime, CSwMuxEngine.TickMs);
	}

	// The PSI/SI rate is that of all cycled subtables; a maximum bitrate of 0 sets no bound. True when
	// the cycling status changed.
	internal bool UpdatePsiSiBitrate()
	{
		double dBitrate = 0;
		foreach (SubTableKeyType key in m_gCycleKeys)
			dBitrate += SubTableBitrate(key);
		m_iPsiSiBitrate = (int)dBitrate;
		CycleBoundType CyclingStatus = (m_iMaxBitrate > 0 && m_iPsiSiBitrate > m_iMaxBitrate) ? CycleBoundType.BitrateBound : CycleBoundType.None;
		bool bChanged = (CyclingStatus != m_CyclingStatus);
		m_CyclingStatus = CyclingStatus;
		return bChanged;
	}
}

internal class CTsOutput
{
	private Dictionary<string, string> m_gParams = new Dictionary<string, string>();
	internal int m_iBitrate;
	private FileStream m_gRecordFile;
	private long m_liMaxFileSize;
	private long m_liRecordSize;
	private ITsOut00.RecordStatus m_RecordStatus;
	private Dictionary<SubTableKeyType, DateTime> m_gLastWritten = new Dictionary<SubTableKeyType, DateTime>();
	private int[] m_gContinuity = new int[8192];

	internal int SetParam(string gParName, string gParValue)
	{
		m_gParams[gParName] = gParValue;
		string gValue = gParValue.Trim('{', '}');
		if (gParName == "Bitrate")
			m_iBitrate = int.Parse(gValue.Substring(gValue.LastIndexOf(',') + 1));
		else if (gParName == "TsRecordControl")
		{
			// {filename,on/off,max size}: the filename may itself hold commas
			int iSizeComma = gValue.LastIndexOf(',');
			int iOnOffComma = gValue.LastIndexOf(',', iSizeComma - 1);
			RecordControl(gValue.Substring(0, iOnOffComma), gValue.Substring(iOnOffComma + 1, iSizeComma - iOnOffComma - 1) == "1",
						  long.Parse(gValue.Substring(iSizeComma + 1)));
		}
		return 0;
	}

	private void RecordControl(string gFilename, bool bRecordOnOff, long liMaxFileSize)
	{
		if (m_gRecordFile != null)
			m_gRecordFile.Close();
		m_gRecordFile = null;
		if (!bRecordOnOff)
			return;
		m_liMaxFileSize = liMaxFileSize;
		m_liRecordSize = 0;
		m_gLastWritten.Clear();
		try
		{
			m_gRecordFile = new FileStream(gFilename, FileMode.Create, FileAccess.Write);
			m_RecordStatus = ITsOut00.RecordStatus.None;
		}
		catch (Exception)
		{
			m_RecordStatus = ITsOut00.RecordStatus.FileOpenError;
		}
	}

	internal void GetRecordStatus(ref ITsOut00.RecordStatus eRecordStatus, ref long liFileSize, ref bool bRecording)
	{
		eRecordStatus = m_RecordStatus;
		liFileSize = m_liRecordSize;
		bRecording = (m_gRecordFile != null);
	}

	internal void Record(CTableInserter gInserter, DateTime now)
	{
		if (m_gRecordFile == null)
			return;
		foreach (SubTableKeyType key in gInserter.m_gCycleKeys)
		{
			SectionHolderType[] gSections;
			if (!gInserter.m_gSubTables.TryGetValue(key, out gSections) || gSections == null)
				continue;
			foreach (CyclePropertiesType properties in gInserter.m_gCycleProperties)
			{
				DateTime last;
				if (properties.iTableId != key.iTableId
					|| (m_gLastWritten.TryGetValue(key, out last) && (now - last).TotalMilliseconds < properties.iTargetCycleTime))
					continue;
				m_gLastWritten[key] = now;
				foreach (SectionHolderType section in gSections)
					if (!Write(key.iPid, section.gSectionData, properties, now.AddSeconds(gInserter.m_iTimeUpdateOffset)))
						return;
				break;
			}
		}
	}

	private bool Write(int iPid, byte[] gSectionData, CyclePropertiesType properties, DateTime utcTime)
	{
		byte[] gSection = (byte[])gSectionData.Clone();
		if (properties.TimeUpdate == TimeUpdateType.UTC && gSection.Length >= 8)
		{
			// UTC_time: modified Julian date, then hours, minutes and seconds in BCD
			long lUtc = GarleRio.Mux.CommonTypes.TimeType.FromDateTime(utcTime).m_Time;
			for (int i = 0; i < 5; i++)
				gSection[3 + i] = (byte)(lUtc >> (8 * (4 - i)));
		}
		if (properties.bCrc32Update && gSection.Length > 4)
		{
			uint uiCrc = Crc32(gSection, gSection.Length - 4);
			for (int i = 0; i < 4; i++)
				gSection[gSection.Length - 4 + i] = (byte)(uiCrc >> (24 - 8 * i));
		}
		int iNumPackets = NumPackets(gSection.Length);
		byte[] gPackets = new byte[iNumPackets * 188];
		for (int i = 0; i < gPackets.Length; i++)
			gPackets[i] = 0xFF;
		int iDone = -1;
		for (int p = 0; p < iNumPackets; p++)
		{
			int iOffset = p * 188;
			gPackets[iOffset] = 0x47;
			gPackets[iOffset + 1] = (byte)((p == 0 ? 0x40 : 0) | (iPid >> 8));
			gPackets[iOffset + 2] = (byte)iPid;
			gPackets[iOffset + 3] = (byte)(0x10 | m_gContinuity[iPid]);
			m_gContinuity[iPid] = (m_gContinuity[iPid] + 1) & 0x0F;
			for (int i = 4; i < 188 && iDone < gSection.Length; i++, iDone++)
				gPackets[iOffset + i] = (iDone < 0) ? (byte)0 : gSection[iDone];
		}
		if (m_liMaxFileSize > 0 && m_liRecordSize + gPackets.Length > m_liMaxFileSize)
		{
			m_RecordStatus = ITsOut00.RecordStatus.Overflow;
			return false;
		}
		try
		{
			m_gRecordFile.Write(gPackets, 0, gPackets.Length);
			m_gRecordFile.Flush();
			m_liRecordSize += gPackets.Length;
			return true;
		}
		catch (IOException)
		{
			m_RecordStatus = ITsOut00.RecordStatus.FileWriteError;
			return false;
		}
	}

	// TS packets that carry a section, with its pointer field
	internal static int NumPackets(int iSectionLength)
	{
		return (iSectionLength + 1 + 183) / 184;
	}

	// CRC_32 of MPEG-2 sections: polynomial 0x04C11DB7, initial value 0xFFFFFFFF, no final XOR
	private static uint Crc32(byte[] gData, int iLength)
	{
		uint uiCrc = 0xFFFFFFFF;
		for (int i = 0; i < iLength; i++)
		{
			uiCrc ^= (uint)gData[i] << 24;
			for (int b = 0; b < 8; b++)
				uiCrc = ((uiCrc & 0x80000000) != 0) ? (uiCrc << 1) ^ 0x04C11DB7 : uiCrc << 1;
		}
		return uiCrc;
	}
}
