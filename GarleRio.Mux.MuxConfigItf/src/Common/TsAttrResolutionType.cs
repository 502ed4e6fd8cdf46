using GarleRio.Mux.CommonTypes;
using System;
using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>This class specifies a byte-array that needs to be resolved from a transport stream attribute</summary>
    [Serializable]
    public struct TsAttrResolutionType : AttrResolutionType
    {
        TsSelType m_TsSel;
        int m_OnwIdBitOffset;
        int m_OnwIdLength;
        int m_TsIdBitOffset;
        int m_TsIdLength;

        /// <summary>Ts selection method</summary>
        public TsSelType TsSel { get { return m_TsSel; } private set { m_TsSel = value; } }

        /// <summary>The bit offset in the loop descriptor where the ONW_ID needs to be inserted</summary>
        public int OnwIdBitOffset { get { return m_OnwIdBitOffset; } private set { m_OnwIdBitOffset = value; } }

        /// <summary>The length of the ONW_ID field (10 for network_PID and original_network_id, and 16 for elementary_PID in/and running status descriptor</summary>
        public int OnwIdLength { get { return m_OnwIdLength; } private set { m_OnwIdLength = value; } }

        /// <summary>The bit offset in the loop descriptor where the TS_ID needs to be inserted</summary>
        public int TsIdBitOffset { get { return m_TsIdBitOffset; } private set { m_TsIdBitOffset = value; } }

        /// <summary>The length of the TS_ID field (10 for network_PID and original_network_id, and 16 for elementary_PID in/and running status descriptor</summary>
        public int TsIdLength { get { return m_TsIdLength; } private set { m_TsIdLength = value; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="tsSel">TS selection</param>
        /// <param name="onwIdBitOffset">Bit offset where to insert the ONW_ID</param>
        /// <param name="onwIdLength">Length of the ONW_ID field</param>
        /// <param name="tsIdBitOffset">Bit offset where to insert the TS_ID</param>
        /// <param name="tsIdLength">Length of the TS_ID field</param>
        public TsAttrResolutionType(TsSelType tsSel, int onwIdBitOffset, int onwIdLength, int tsIdBitOffset, int tsIdLength)
        {
            m_OnwIdBitOffset = onwIdBitOffset;
            m_OnwIdLength = onwIdLength;
            m_TsIdBitOffset = tsIdBitOffset;
            m_TsIdLength = tsIdLength;
            m_TsSel = tsSel;
        }
    }
}
