/*
 * Defines the data passed to and from the file-input control: playlist items to play, per-file
 * play information, per-PID bitrates, and the status, loop and player enumerations.
 */
using System;

namespace ITsFileIn00
{
	public struct BitrateInfoType
	{
		public int iPid;
		public int iBitrate;
	}

	public struct FilePlayInfoType
	{
		public string gFilename;
		public int iFileIid;
		public int iFileBitrate;
		public bool bVarTsRate;
		public long liFileStartPosition;
		public long liFileEndPosition;
		public int iFileNrLoops;
		/// <summary>
		/// Declared as ValueType, so a time is held boxed and the field may be null.
		/// </summary>
		public ValueType gRequestedUtcStartTime;
		public long liFilePlaySize;
		public long liCurFileOffset;
		public ValueType gActualUtcStartTime;
		public ValueType gActualUtcEndTime;
		public long liNumBytesSkipped;
		public FilePlayingStatusType FilePlayingStatus;
		public FileStatusType FileStatus;
	}

	public enum FilePlayingStatusType
	{
		Waiting = 0,
		Playing = 1,
		Finished = 2
	}

	public enum FileStatusType
	{
		Unknown = 0,
		NotFound = 1,
		TsInvalid = 2,
		TS188 = 3,
		TS204 = 4,
		TS192 = 5
	}

	public enum LoopModeType
	{
		None = 0,
		File = 1,
		List = 2
	}

	/// <summary>
	/// Its fields repeat the first eight of FilePlayInfoType, which adds play size, current offset,
	/// actual times, skipped bytes and statuses.
	/// </summary>
	public struct PlayListItemType
	{
		public string gFilename;
		public int iFileIid;
		public int iFileBitrate;
		public bool bVarTsRate;
		public long liFileStartPosition;
		public long liFileEndPosition;
		public int iFileNrLoops;
		public ValueType gUtcStartTime;
	}

	public enum PlayerStatusType
	{
		Idle = 0,
		Waiting = 1,
		Paused = 2,
		Playing = 3
	}
}
