/*
 * Defines the commands a file-player control can issue and the contract a control implements to
 * receive transport-stream file playback state. Callers register handlers through the
 * Set...EventHandler methods and push bitrate, position, loop count, playlist and player status
 * through the other setters.
 */
using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

namespace RemuxControls
{
    public enum FilePlayControlType
    {
        Play,
        Stop,
        Pause,
        LoopOff,
        LoopFile,
        LoopList
    }

    public interface ITsFileInControl : IServiceList
    {
        void SetTsFileInControlPortInfo(LogTsIdType LogTsId, string gDescrName);
        /// <summary>
        /// Each flag is marshalled as a one-byte value through UnmanagedType.U1 rather than the
        /// default four-byte Win32 BOOL, so the native side must use that width.
        /// </summary>
        void SetFilePlayValues([MarshalAs(UnmanagedType.U1)] bool bStart,
                               [MarshalAs(UnmanagedType.U1)] bool bPause,
                               [MarshalAs(UnmanagedType.U1)] bool bStop,
                               [MarshalAs(UnmanagedType.U1)] bool bLoopFile,
                               [MarshalAs(UnmanagedType.U1)] bool bLoopList);
        void SetFilePlayControlEventHandler(FilePlay.FilePlayControlEventHandler gEventHandler);
        void UpdateBitrate(int iRate);
        void SetBitrate(int iBitrate);
        void SetStreamStatus([MarshalAs(UnmanagedType.U1)] bool underFlow);
        void SetBitrateChangedEventHandler(Rate.NewRateEventHandler gEventHandler);
        void SetDefaultBitrateEventHandler(EventHandler gEventHandler);
        void SetFilePositionEventHandler(FilePosition.NewFilePositionEventHandler gEventHandler);
        /// <summary>
        /// Current and maximum positions are 64-bit, so offsets beyond the int range pass without
        /// truncation.
        /// </summary>
        void SetFilePosition(long liCurPosition, long liMaxPosition);
        void SetLoopCount(int iLoopCount);
        void SetFilePlayListEventHandler(PlayList.NewPlayListEventHandler gEventHandler);
        void SetMaxPlayListSize(int iMaxPlayListSize);
        void SetPlayListInfo(ITsFileIn00.FilePlayInfoType[] gFilePlayInfo);
        void SetPlayerState(ITsFileIn00.PlayerStatusType Status, string filename, long offset);
    }
}
