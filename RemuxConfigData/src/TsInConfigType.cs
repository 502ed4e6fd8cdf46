using RemuxConfigDataTypes;
using System;
using System.Dynamic;

namespace RemuxConfigData {
    // Input stream configuration
    public struct TsInConfigType {
        public TsInParsType      m_TsInParams;       // Stream input parameters
        public TimeSpan          m_TsTimeOffset;     // Timestamp offset
        public TsTimeCorrectionType m_TsTimeCorrection;

        public ValueType[] m_TableProps;
    }
}
