/*
 * Stand-in for the native engine's table extractor (one per input): reads the TS packets of what
 * its input plays, reassembles the PSI/SI sections on the PIDs and table ids of the keys it was
 * given and collects each subtable whose sections are all in; a subtable that is new or differs
 * from the last one handed on becomes a changed subtable. When its input moves to another file,
 * each subtable handed on becomes a changed subtable without sections (removed).
 */
using System;
using System.Collections.Generic;
using ITblEx00;

internal class CTableExtractor
{
	private class CSubTable
	{
		public byte[][] m_gSections;
		public byte[][] m_gReported;
	}

	private SubTableKeyWildType[] m_gKeys = new SubTableKeyWildType[0];
	private byte[] m_gRemainder = new byte[0];
	private Dictionary<int, List<byte>> m_gAssembly = new Dictionary<int, List<byte>>();
	private Dictionary<SubTableKeyType, CSubTable> m_gSubTables = new Dictionary<SubTableKeyType, CSubTable>();
	private List<SubTableChangedType> m_gChanged = new List<SubTableChangedType>();

	internal void SetKeys(SubTableKeyWildType[] gSubTableKeys)
	{
		m_gKeys = gSubTableKeys ?? new SubTableKeyWildType[0];
		foreach (SubTableKeyType key in new List<SubTableKeyType>(m_gSubTables.Keys))
			if (!IsKeyed(key.iPid, key.iTableId))
				m_gSubTables.Remove(key);
		m_gAssembly.Clear();
	}

	internal void Restart(bool bOtherFile)
	{
		m_gRemainder = new byte[0];
		m_gAssembly.Clear();
		if (!bOtherFile)
			return;
		// The highest PID first: the PMTs and EITs are gone before the SDT and the PAT
		List<SubTableKeyType> gRemoved = new List<SubTableKeyType>();
		foreach (KeyValuePair<SubTableKeyType, CSubTable> subTable in m_gSubTables)
			if (subTable.Value.m_gReported != null)
				gRemoved.Add(subTable.Key);
		gRemoved.Sort((key1, key2) => key2.iPid.CompareTo(key1.iPid));
		foreach (SubTableKeyType key in gRemoved)
		{
			SubTableChangedType removed = new SubTableChangedType();
			removed.SubTableKey = key;
			removed.gSections = new SectionHolderType[0];
			m_gChanged.Add(removed);
		}
		m_gSubTables.Clear();
	}

	internal SubTableChangedType[] TakeChanged()
	{
		if (m_gChanged.Count == 0)
			return null;
		SubTableChangedType[] gChanged = m_gChanged.ToArray();
		m_gChanged.Clear();
		return gChanged;
	}

	private bool IsKeyed(int iPid, int iTableId)
	{
		foreach (SubTableKeyWildType key in m_gKeys)
			if (key.SubTableKey.iPid == iPid && (iTableId < 0 || key.SubTableKey.iTableId == iTableId))
				return true;
		return false;
	}

	internal void Feed(byte[] gData, int iLength, int iPacketSize)
	{
		byte[] gBuffer = new byte[m_gRemainder.Length + iLength];
		Array.Copy(m_gRemainder, gBuffer, m_gRemainder.Length);
		Array.Copy(gData, 0, gBuffer, m_gRemainder.Length, iLength);
		int i = 0;
		while (gBuffer.Length - i >= 188)
		{
			if (gBuffer[i] != 0x47)
			{
				i++;
				continue;
			}
			Packet(gBuffer, i);
			i += Math.Min(iPacketSize, gBuffer.Length - i);
		}
		m_gRemainder = new byte[gBuffer.Length - i];
		Array.Copy(gBuffer, i, m_gRemainder, 0, m_gRemainder.Length);
	}

	private void Packet(byte[] gBuffer, int iOffset)
	{
		int iPid = ((gBuffer[iOffset + 1] & 0x1F) << 8) | gBuffer[iOffset + 2];
		if (!IsKeyed(iPid, -1))
			return;
		bool bUnitStart = (gBuffer[iOffset + 1] & 0x40) != 0;
		int iAdaptation = (gBuffer[iOffset + 3] >> 4) & 3;
		int iStart = iOffset + 4;
		int iEnd = iOffset + 188;
		if ((iAdaptation & 1) == 0)
			return;
		if (iAdaptation == 3)
			iStart += 1 + gBuffer[iStart];
		if (iStart >= iEnd)
			return;
		List<byte> gAssembly;
		m_gAssembly.TryGetValue(iPid, out gAssembly);
		if (bUnitStart)
		{
			int iPointer = gBuffer[iStart++];
			if (gAssembly != null)
			{
				for (int i = iStart; i < iStart + iPointer && i < iEnd; i++)
					gAssembly.Add(gBuffer[i]);
				Sections(iPid, gAssembly);
			}
			gAssembly = new List<byte>();
			m_gAssembly[iPid] = gAssembly;
			iStart += iPointer;
		}
		if (gAssembly == null)
			return;
		for (int i = iStart; i < iEnd; i++)
			gAssembly.Add(gBuffer[i]);
		Sections(iPid, gAssembly);
	}

	private void Sections(int iPid, List<byte> gAssembly)
	{
		while (gAssembly.Count >= 3 && gAssembly[0] != 0xFF)
		{
			int iLength = 3 + (((gAssembly[1] & 0x0F) << 8) | gAssembly[2]);
			if (gAssembly.Count < iLength)
				return;
			byte[] gSection = gAssembly.GetRange(0, iLength).ToArray();
			gAssembly.RemoveRange(0, iLength);
			Section(iPid, gSection);
		}
		if (gAssembly.Count > 0 && gAssembly[0] == 0xFF)
			gAssembly.Clear();
	}

	private void Section(int iPid, byte[] gSection)
	{
		SubTableKeyType key = new SubTableKeyType();
		key.iPid = iPid;
		key.iTableId = gSection[0];
		key.iCurrentNextIndicator = 1;
		if (!IsKeyed(iPid, key.iTableId))
			return;
		int iSectionNr = 0, iLastSectionNr = 0;
		if ((gSection[1] & 0x80) != 0 && gSection.Length >= 12)
		{
			key.iTableIdExtension = (gSection[3] << 8) | gSection[4];
			key.iCurrentNextIndicator = gSection[5] & 1;
			iSectionNr = gSection[6];
			iLastSectionNr = gSection[7];
			// SDT: original_network_id; EIT: transport_stream_id and original_network_id
			if (key.iTableId == 0x42 || key.iTableId == 0x46 || (key.iTableId >= 0x4E && key.iTableId <= 0x6F))
				key.iSubTableId1 = (gSection[8] << 8) | gSection[9];
			if (key.iTableId >= 0x4E && key.iTableId <= 0x6F && gSection.Length >= 14)
				key.iSubTableId2 = (gSection[10] << 8) | gSection[11];
		}
		CSubTable gSubTable;
		if (!m_gSubTables.TryGetValue(key, out gSubTable))
		{
			gSubTable = new CSubTable();
			m_gSubTables[key] = gSubTable;
		}
		if (gSubTable.m_gSections == null || gSubTable.m_gSections.Length != iLastSectionNr + 1)
			gSubTable.m_gSections = new byte[iLastSectionNr + 1][];
		if (iSectionNr > iLastSectionNr)
			return;
		gSubTable.m_gSections[iSectionNr] = gSection;
		foreach (byte[] gPart in gSubTable.m_gSections)
			if (gPart == null)
				return;
		if (!Same(gSubTable.m_gSections, gSubTable.m_gReported))
		{
			gSubTable.m_gReported = gSubTable.m_gSections;
			SubTableChangedType changed = new SubTableChangedType();
			changed.SubTableKey = key;
			changed.gSections = new SectionHolderType[gSubTable.m_gSections.Length];
			for (int i = 0; i < changed.gSections.Length; i++)
				changed.gSections[i].gSectionData = gSubTable.m_gSections[i];
			m_gChanged.Add(changed);
		}
		gSubTable.m_gSections = null;
	}

	private static bool Same(byte[][] gSections1, byte[][] gSections2)
	{
		if (gSections2 == null || gSections1.Length != gSections2.Length)
			return false;
		for (int i = 0; i < gSections1.Length; i++)
		{
			if (gSections1[i].Length != gSections2[i].Length)
				return false;
			for (int j = 0; j < gSections1[i].Length; j++)
				if (gSections1[i][j] != gSections2[i][j])
					return false;
		}
		return true;
	}
}
