using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.CommonTypes
{
    // Logical TsId (16 bit) type: names an input or output TS of the multiplexer
    [StructLayoutAttribute(LayoutKind.Sequential)]
    [Serializable]
    public struct LogTsIdType
    {
        public static LogTsIdType Undefined = new LogTsIdType(-1);

        public int m_LogTsId;

        public LogTsIdType(int logTsId)
        {
            if (logTsId != -1) {
                if (logTsId < 0 || logTsId > 65535)
                    throw new MuxOutOfRangeException("LogTsId value out of range");
            }
            m_LogTsId = logTsId;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(LogTsIdType logTsId1, LogTsIdType logTsId2)
        {
            return (logTsId1.m_LogTsId == logTsId2.m_LogTsId);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(LogTsIdType logTsId1, LogTsIdType logTsId2)
        {
            return !(logTsId1.m_LogTsId == logTsId2.m_LogTsId);
        }

        public bool IsUndefined
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return (m_LogTsId == -1);
            }
        }

        public override string ToString()
        {
            int iVal = m_LogTsId;
            if (iVal == -1)
                return "Undefined";
            else
                return iVal.ToString();
        }
    }

    // Mapping of a PID of an input TS to a PID of the output TS
    [Serializable]
    public struct PidMappingType
    {
        public LogTsIdType m_SrcLogTsId;
        public PidType m_SrcPid;
        public PidType m_DstPid;
    }

    // Remove level of a PID of the output TS
    [Serializable]
    public struct PidRemoveLevelType
    {
        public PidType m_Pid;
        public RemoveLevelType m_RemoveLevel;
    }
}
