using System;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.In;

namespace GarleRio.Mux.TsFilePlayerItf
{
    /// <summary>Command to a file player</summary>
    [Serializable]
    public enum PlayerCommand
    {
        Play,
        Pause
    }

    /// <summary>What a file player repeats</summary>
    [Serializable]
    public enum PlayerLoopMode
    {
        None,
        File,
        List
    }

    /// <summary>State of a file player</summary>
    [Serializable]
    public enum PlayerState
    {
        Idle,
        Waiting,
        Paused,
        Playing
    }

    /// <summary>State, loop mode, play rate and position of a file player</summary>
    [Serializable]
    public struct PlayerInfoType
    {
        public PlayerState State;
        public PlayerLoopMode LoopMode;
        public BitrateType TsPlayRate;
        public int FileIid;
        public long ByteOffset;
    }

    /// <summary>Arguments of the TsFilePlayerStateChanged event: the player whose state changed</summary>
    [Serializable]
    public class TsFilePlayerStateChangedEventArgs : EventArgs
    {
        private LogTsIdType m_LogTsId;

        /// <summary>Logical TS id of the player</summary>
        public LogTsIdType LogTsId
        {
            get { return m_LogTsId; }
            set { m_LogTsId = value; }
        }
    }

    public delegate void TsFilePlayerStateChangedHandler(object sender, TsFilePlayerStateChangedEventArgs e);

    /// <summary>The file players (TS file inputs) of the multiplexer</summary>
    public interface ITsFilePlayer
    {
        /// <summary>Raised when the state of a player changes</summary>
        event TsFilePlayerStateChangedHandler TsFilePlayerStateChanged;

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsAlive();

        /// <summary>Logical TS ids of all players</summary>
        LogTsIdType[] GetPlayers();

        /// <summary>State, loop mode, rate and position of a player</summary>
        /// <exception cref="TsFilePlayerException">Player not found</exception>
        PlayerInfoType GetPlayerInfo(LogTsIdType logTsId);

        /// <summary>Play list of a player</summary>
        PlayListItemType[] GetPlayList(LogTsIdType logTsId);

        /// <summary>Give a player a command</summary>
        void PlayerCommand(LogTsIdType logTsId, PlayerCommand command);

        /// <summary>Set what a player repeats</summary>
        void SetLoopMode(LogTsIdType logTsId, PlayerLoopMode loopMode);

        /// <summary>Set the play list of a player</summary>
        void SetPlayList(LogTsIdType logTsId, PlayListItemType[] playList);

        /// <summary>Set the rate at which a player plays</summary>
        void SetTsPlayRate(LogTsIdType logTsId, BitrateType tsRate);

        /// <summary>Set the position of a player in a file of its play list</summary>
        void SetTsFilePosition(LogTsIdType logTsId, int fileIid, Int64 byteOffset);
    }
}
