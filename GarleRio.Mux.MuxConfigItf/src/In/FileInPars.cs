using GarleRio.Mux.CommonTypes;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.In
{
    // Play-list item describes an element in the play-list that has to be played.
    // Each play-list item yields a section of the corresponding file as input
    // for the multiplexer. 
    [Serializable]
    public struct PlayListItemType
    {
        /// <summary>Name of file to play</summary>
        public string Filename { get; set; }

        /// <summary>[optional] ID of file in the store if repositories are used</summary>
        public int FileIid { get; set; }

        /// <summary>Bitrate for playback (in bits/sec)</summary>
        public BitrateType Bitrate { get; set; }

        // The following members are optional

        /// <summary>If false, TS input based on file will have fixed TS rate</summary>
        public bool VarTsRate { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

        /// <summary>[optional] Start byte position in file to start playback; default -1</summary>
        /// <remarks>If set to negative number or not set at all, file is played from the start</remarks>
        public long StartPosition { get; set; }

        /// <summary>[optional] End byte position in file to end playback; default -1</summary>
        /// <remarks>If set to negative number or not set at all, file is played until the end</remarks>
        public long EndPosition { get; set; }

        /// <summary>[optional] Number of loops for this file</summary>
        /// <remarks>Takes precedence over the SetLoop(True) command: use XML to loop only
        /// certain files in the list</remarks>
        public int NrLoops { get; set; }

        /// <summary>[optional] Specifies time that playout should start</summary>
        public DateTime LocalStartTime { get; set; }

        #region Constructors
        public PlayListItemType(string filename, int fileIid, BitrateType bitrate,
            [MarshalAs(UnmanagedType.U1)] bool varTsRate,
            long startPos, long endPos, int nrLoops)
        {
            Filename = filename;
            FileIid = fileIid;
            Bitrate = bitrate;
            VarTsRate = varTsRate;
            StartPosition = startPos;
            EndPosition = endPos;
            NrLoops = nrLoops;
            LocalStartTime = DateTime.MinValue;
        }

        public PlayListItemType(string filename, int fileIid, BitrateType bitrate,
            [MarshalAs(UnmanagedType.U1)] bool varTsRate,
            long startPos, long endPos, int nrLoops, DateTime startTime)
        {
            Filename = filename;
            FileIid = fileIid;
            Bitrate = bitrate;
            VarTsRate = varTsRate;
            StartPosition = startPos;
            EndPosition = endPos;
            NrLoops = nrLoops;
            LocalStartTime = startTime;
        }

        public PlayListItemType(string filename, int fileIid, BitrateType bitrate,
            [MarshalAs(UnmanagedType.U1)] bool varTsRate)
        {
            Filename = filename;
            FileIid = fileIid;
            Bitrate = bitrate;
            VarTsRate = varTsRate;
            StartPosition = 0;
            EndPosition = 0;
            NrLoops = 0;
            LocalStartTime = DateTime.MinValue;
        }

        public PlayListItemType(string filename, int fileIid, BitrateType bitrate)
        {
            Filename = filename;
            FileIid = fileIid;
            Bitrate = bitrate;
            VarTsRate = false;
            StartPosition = 0;
            EndPosition = 0;
            NrLoops = 0;
            LocalStartTime = DateTime.MinValue;
        }
        #endregion
    }

    // Play-list defines order of playback for various files.
    [Serializable]
    public struct PlayListType
    {
        private bool m_Defined;

        private bool m_Play;
        /// <summary>Enable playback; default FALSE</summary>
        public bool Play
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_Play; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_Play = value; m_Defined = true; }
        }

        private bool m_LoopFile;
        /// <summary>When true the playing a file starts from the beginning after the whole file is played, default FALSE.</summary>
        public bool LoopFile
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_LoopFile; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_LoopFile = value; m_Defined = true; }
        }


        private bool m_LoopList;
        /// <summary>[Optional] Start playing the play-list when the last file in the list is completely played, default FALSE.</summary>
        public bool LoopList
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_LoopList; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_LoopList = value; m_Defined = true; }
        }


        private PlayListItemType[] m_PlayListItems;
        /// <summary>[Optional] Play-list items that define the files that should be played</summary>
        /// <remarks>Note LoopList has no meaning if there is only one file in the play-list and LoopFile is false.</remarks>
        public PlayListItemType[] PlayListItems
        {
            get { return m_PlayListItems; }
            set { m_PlayListItems = value; m_Defined = true; }
        }

        /// <summary>If true the play-list is undefined</summary>
        public bool IsUndefined { [return: MarshalAs(UnmanagedType.U1)] get { return (!m_Defined); } }

        /// <summary>Undefined play-list</summary>
        public static PlayListType Undefined;

        #region Constructors

        public PlayListType([MarshalAs(UnmanagedType.U1)] bool play,
                           [MarshalAs(UnmanagedType.U1)] bool loopFile,
                           [MarshalAs(UnmanagedType.U1)] bool loopList,
                           PlayListItemType[] playListItems)
        {
            m_Play = play;
            m_LoopFile = loopFile;
            m_Defined = true;
            // Only enable loop-list if loop-file is disabled
            m_LoopList = (loopList && !loopFile);
            m_PlayListItems = playListItems;
            m_Defined = true;
        }

        public PlayListType([MarshalAs(UnmanagedType.U1)] bool play,
                           [MarshalAs(UnmanagedType.U1)] bool loopFile,
                           PlayListItemType[] playListItems)
        {
            m_Play = play;
            m_LoopFile = loopFile;
            m_LoopList = false;
            m_PlayListItems = playListItems;
            m_Defined = true;
        }

        private PlayListType([MarshalAs(UnmanagedType.U1)] bool defined)
        {
            m_Play = false;
            m_LoopFile = false;
            m_LoopList = false;
            m_PlayListItems = null;
            m_Defined = defined;
        }

        static PlayListType()
        {
            Undefined = new PlayListType(false);
        }
        #endregion
    }

    /// <summary>Input specific parameters for FILE</summary>
    [Serializable]
    public struct FileInParsType : TsInParsType
    {
        /// <summary>Gets/sets the playlist XML filename</summary>
        public string PlayListFile { get; set; }

        /// <summary>Gets/sets the playlist</summary>
        public PlayListType PlayList { get; set; }

        #region Constructors

        public FileInParsType(PlayListType playList)
        {
            PlayListFile = null;
            PlayList = playList;
        }

        public FileInParsType(string playListFile)
        {
            PlayListFile = playListFile;
            PlayList = PlayListType.Undefined;
        }
        #endregion
    }
}
