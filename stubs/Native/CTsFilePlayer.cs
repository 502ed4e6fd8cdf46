/*
 * Stand-in for the native engine's TS file player (one per file input): keeps the play list,
 * play/pause, loop mode and bitrate; while playing, the play position advances with time at the
 * bitrate through the real sizes of the listed files, and the bytes played go to the table
 * extractor of the same input. An item plays its number of loops and waits for its start time;
 * an edit of the play list that keeps the current item keeps it playing where it is.
 */
using System;
using System.IO;
using ITsFileIn00;

internal class CTsFilePlayer
{
	private PlayListItemType[] m_gPlayList = new PlayListItemType[0];
	private FilePlayInfoType[] m_gPlayInfo = new FilePlayInfoType[0];
	private int[] m_gPacketSizes = new int[0];
	private bool m_bPlay;
	private LoopModeType m_LoopMode;
	private int m_iBitrate;
	private int m_iCurItem = -1;
	private long m_liPosition;
	private double m_dPartialBytes;
	private int m_iNumLoops;
	private int m_iItemLoops;
	private PlayerStatusType m_Status = PlayerStatusType.Idle;

	internal bool SetPlayList(PlayListItemType[] gPlayListItems, CTableExtractor gExtractor)
	{
		int iCurFileIid = (m_iCurItem >= 0) ? m_gPlayList[m_iCurItem].iFileIid : 0;
		FilePlayInfoType curPlayInfo = (m_iCurItem >= 0) ? m_gPlayInfo[m_iCurItem] : new FilePlayInfoType();
		int iKeepItem = -1;
		m_gPlayList = gPlayListItems ?? new PlayListItemType[0];
		m_gPlayInfo = new FilePlayInfoType[m_gPlayList.Length];
		m_gPacketSizes = new int[m_gPlayList.Length];
		for (int i = 0; i < m_gPlayList.Length; i++)
		{
			PlayListItemType item = m_gPlayList[i];
			m_gPlayInfo[i].gFilename = item.gFilename;
			m_gPlayInfo[i].iFileIid = item.iFileIid;
			m_gPlayInfo[i].iFileBitrate = item.iFileBitrate;
			m_gPlayInfo[i].bVarTsRate = item.bVarTsRate;
			m_gPlayInfo[i].liFileStartPosition = item.liFileStartPosition;
			m_gPlayInfo[i].liFileEndPosition = item.liFileEndPosition;
			m_gPlayInfo[i].iFileNrLoops = item.iFileNrLoops;
			m_gPlayInfo[i].gRequestedUtcStartTime = item.gUtcStartTime;
			m_gPlayInfo[i].FilePlayingStatus = FilePlayingStatusType.Waiting;
			m_gPlayInfo[i].FileStatus = ProbeFile(item.gFilename, out m_gPacketSizes[i]);
			if (m_gPlayInfo[i].FileStatus != FileStatusType.NotFound)
				m_gPlayInfo[i].liFilePlaySize = new FileInfo(item.gFilename).Length;
			if (m_iCurItem >= 0 && item.iFileIid == iCurFileIid)
				iKeepItem = i;
		}
		if (iKeepItem >= 0)
		{
			m_iCurItem = iKeepItem;
			m_gPlayInfo[iKeepItem] = curPlayInfo;
			return UpdateStatus();
		}
		m_iNumLoops = 0;
		m_iCurItem = -1;
		if (m_gPlayList.Length > 0)
		{
			StartItem(0);
			if (gExtractor != null)
				gExtractor.Restart(true);
		}
		return UpdateStatus();
	}

	internal bool SetPlayPause(bool bPlay)
	{
		m_bPlay = bPlay;
		return UpdateStatus();
	}

	internal void SetLoopMode(LoopModeType LoopMode) { m_LoopMode = LoopMode; }
	internal void SetBitrate(int iBitrate) { m_iBitrate = iBitrate; }
	internal int GetBitrate() { return m_iBitrate; }

	internal bool SetPosition(int iFileIid, long liFileOffset, CTableExtractor gExtractor)
	{
		for (int i = 0; i < m_gPlayList.Length; i++)
		{
			if (m_gPlayList[i].iFileIid == iFileIid)
			{
				bool bOtherItem = (i != m_iCurItem);
				StartItem(i);
				m_liPosition = liFileOffset;
				m_gPlayInfo[i].liCurFileOffset = liFileOffset;
				if (gExtractor != null)
					gExtractor.Restart(bOtherItem);
				return UpdateStatus() | bOtherItem;
			}
		}
		return false;
	}

	internal void GetStatus(ref PlayerStatusType PlayerStatus, ref int iTsBitrate, ref bool bActivePosition, ref int iFileIid,
							ref long liFileSize, ref int iNumLoops, ref long liCurPosition, ref ValueType gPlayInfo)
	{
		PlayerStatus = m_Status;
		iTsBitrate = m_iBitrate;
		bActivePosition = (m_iCurItem >= 0);
		iNumLoops = m_iNumLoops;
		iFileIid = 0;
		liFileSize = 0;
		liCurPosition = 0;
		gPlayInfo = null;
		if (m_iCurItem >= 0)
		{
			iFileIid = m_gPlayList[m_iCurItem].iFileIid;
			liFileSize = m_gPlayInfo[m_iCurItem].liFilePlaySize;
			liCurPosition = m_liPosition;
			gPlayInfo = m_gPlayInfo[m_iCurItem];
		}
	}

	//
	// Moves the position on by the bytes that the bitrate plays in the elapsed time, reading
	// them from the file for the extractor; returns true when the player's status changed.
	//
	internal bool Advance(TimeSpan elapsed, DateTime now, CTableExtractor gExtractor)
	{
		bool bChanged = UpdateStatus();
		if (m_Status != PlayerStatusType.Playing)
			return bChanged;
		if (m_gPlayInfo[m_iCurItem].FilePlayingStatus == FilePlayingStatusType.Waiting)
		{
			m_gPlayInfo[m_iCurItem].FilePlayingStatus = FilePlayingStatusType.Playing;
			m_gPlayInfo[m_iCurItem].gActualUtcStartTime = now;
		}
		m_dPartialBytes += m_iBitrate / 8.0 * elapsed.TotalSeconds;
		long liBytes = (long)m_dPartialBytes;
		m_dPartialBytes -= liBytes;
		while (liBytes > 0 && m_iCurItem >= 0 && m_gPlayInfo[m_iCurItem].FilePlayingStatus == FilePlayingStatusType.Playing)
		{
			long liEnd = m_gPlayInfo[m_iCurItem].liFileEndPosition;
			if (liEnd <= 0 || liEnd > m_gPlayInfo[m_iCurItem].liFilePlaySize)
				liEnd = m_gPlayInfo[m_iCurItem].liFilePlaySize;
			long liCount = Math.Min(liBytes, liEnd - m_liPosition);
			if (liCount > 0)
			{
				byte[] gData = new byte[liCount];
				try
				{
					using (FileStream gFile = File.OpenRead(m_gPlayList[m_iCurItem].gFilename))
					{
						gFile.Seek(m_liPosition, SeekOrigin.Begin);
						liCount = gFile.Read(gData, 0, (int)liCount);
					}
				}
				catch (IOException)
				{
					// The file went away while playing: it ends here
					m_gPlayInfo[m_iCurItem].FileStatus = FileStatusType.NotFound;
					m_liPosition = liEnd;
					liCount = 0;
				}
				if (gExtractor != null)
					gExtractor.Feed(gData, (int)liCount, m_gPacketSizes[m_iCurItem]);
				m_liPosition += liCount;
				m_gPlayInfo[m_iCurItem].liCurFileOffset = m_liPosition;
				liBytes -= liCount;
			}
			if (m_liPosition >= liEnd)
			{
				m_gPlayInfo[m_iCurItem].FilePlayingStatus = FilePlayingStatusType.Finished;
				m_gPlayInfo[m_iCurItem].gActualUtcEndTime = now;
				int iItem = m_iCurItem;
				NextItem();
				if (gExtractor != null)
					gExtractor.Restart(m_iCurItem >= 0 && m_iCurItem != iItem);
				bChanged = true;
			}
			if (liCount <= 0)
				break;
		}
		return UpdateStatus() | bChanged;
	}

	private void NextItem()
	{
		if (m_LoopMode == LoopModeType.File)
		{
			m_iNumLoops++;
			StartItem(m_iCurItem);
		}
		else if (m_gPlayList[m_iCurItem].iFileNrLoops < 0 || ++m_iItemLoops < m_gPlayList[m_iCurItem].iFileNrLoops)
			StartItem(m_iCurItem);
		else if (m_iCurItem + 1 < m_gPlayList.Length)
			StartItem(m_iCurItem + 1);
		else if (m_LoopMode == LoopModeType.List)
		{
			m_iNumLoops++;
			StartItem(0);
		}
		else
			m_iCurItem = -1;
	}

	private void StartItem(int iItem)
	{
		// Another item plays at its own rate; a loop of the same item keeps the rate it plays at
		if (iItem != m_iCurItem)
		{
			m_iItemLoops = 0;
			if (m_gPlayList[iItem].iFileBitrate > 0)
				m_iBitrate = m_gPlayList[iItem].iFileBitrate;
		}
		m_iCurItem = iItem;
		m_liPosition = m_gPlayList[iItem].liFileStartPosition;
		// An item with a start time to come waits for it, without an actual start
		bool bWaits = WaitsForStart(iItem);
		m_gPlayInfo[iItem].FilePlayingStatus = bWaits ? FilePlayingStatusType.Waiting : FilePlayingStatusType.Playing;
		m_gPlayInfo[iItem].liCurFileOffset = m_liPosition;
		m_gPlayInfo[iItem].gActualUtcStartTime = bWaits ? null : (ValueType)DateTime.UtcNow;
		m_gPlayInfo[iItem].gActualUtcEndTime = null;
		if (m_gPlayInfo[iItem].FileStatus == FileStatusType.NotFound)
			m_liPosition = m_gPlayInfo[iItem].liFilePlaySize;
	}

	private bool UpdateStatus()
	{
		PlayerStatusType Status;
		if (m_iCurItem < 0)
			Status = PlayerStatusType.Idle;
		else if (!m_bPlay)
			Status = PlayerStatusType.Paused;
		else if (WaitsForStart(m_iCurItem))
			Status = PlayerStatusType.Waiting;
		else
			Status = PlayerStatusType.Playing;
		bool bChanged = (Status != m_Status);
		m_Status = Status;
		return bChanged;
	}

	private bool WaitsForStart(int iItem)
	{
		return m_gPlayList[iItem].gUtcStartTime != null && (DateTime)m_gPlayList[iItem].gUtcStartTime > DateTime.UtcNow;
	}

	//
	// The packet size is found where three sync bytes stand one packet apart.
	//
	private static FileStatusType ProbeFile(string gFilename, out int iPacketSize)
	{
		iPacketSize = 188;
		if (gFilename == null || !File.Exists(gFilename))
			return FileStatusType.NotFound;
		byte[] gData = new byte[3 * 204 + 204];
		int iLength;
		using (FileStream gFile = File.OpenRead(gFilename))
			iLength = gFile.Read(gData, 0, gData.Length);
		int[] gSizes = { 188, 204, 192 };
		FileStatusType[] gStatus = { FileStatusType.TS188, FileStatusType.TS204, FileStatusType.TS192 };
		for (int s = 0; s < gSizes.Length; s++)
		{
			for (int iOffset = 0; iOffset < gSizes[s]; iOffset++)
			{
				if (iOffset + 2 * gSizes[s] < iLength && gData[iOffset] == 0x47 && gData[iOffset + gSizes[s]] == 0x47 && gData[iOffset + 2 * gSizes[s]] == 0x47)
				{
					iPacketSize = gSizes[s];
					return gStatus[s];
				}
			}
		}
		return FileStatusType.TsInvalid;
	}
}
