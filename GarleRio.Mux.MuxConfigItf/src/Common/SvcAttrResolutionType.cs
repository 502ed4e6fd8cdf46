using GarleRio.Mux.CommonTypes;
using System;
using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>This class specifies a byte-array that needs to be resolved from a service attribute</summary>
    [Serializable]
    public struct SvcAttrResolutionType : AttrResolutionType
    {
        SvcSelType m_SvcSel;
        int m_OnwIdBitOffset;
        int m_OnwIdLength;
        int m_TsIdBitOffset;
        int m_TsIdLength;
        int m_SvcIdBitOffset;
        int m_SvcIdLength;

        /// <summary>Service selection parameter</summary>
        public SvcSelType SvcSel { get { return m_SvcSel; } private set { m_SvcSel = value; } }

        /// <summary>The bit offset in the loop descriptor where the ONW_ID needs to be inserted</summary>
        public int OnwIdBitOffset { get { return m_OnwIdBitOffset; } private set { m_OnwIdBitOffset = value; } }

        /// <summary>The length of the ONW_ID field (10 for network_PID and original_network_id, and 16 for elementary_PID in/and running status descriptor</summary>
        public int OnwIdLength { get { return m_OnwIdLength; } private set { m_OnwIdLength = value; } }

        /// <summary>The bit offset in the loop descriptor where the TS_ID needs to be inserted</summary>
        public int TsIdBitOffset { get { return m_TsIdBitOffset; } private set { m_TsIdBitOffset = value; } }

        /// <summary>The length of the TS_ID field (10 for network_PID and original_network_id, and 16 for elementary_PID in/and running status descriptor</summary>
        public int TsIdLength { get { return m_TsIdLength; } private set { m_TsIdLength = value; } }

        /// <summary>The bit offset in the loop descriptor where the SVC_ID needs to be inserted</summary>
        public int SvcIdBitOffset { get { return m_SvcIdBitOffset; } private set { m_SvcIdBitOffset = value; } }

        /// <summary>The length of the SVC_ID field (10 for network_PID and original_network_id, and 16 for elementary_PID in/and running status descriptor</summary>
        public int SvcIdLength { get { return m_SvcIdLength; } private set { m_SvcIdLength = value; } }
       
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="svcSel">Service selection</param>
        /// <param name="onwIdBitOffset">Bit offset where to insert the ONW_ID</param>
        /// <param name="onwIdLength">Length of the ONW_ID field</param>
        /// <param name="tsIdBitOffset">Bit offset where to insert the TS_ID</param>
        /// <param name="tsIdLength">Length of the TS_ID field</param>
        /// <param name="svcIdBitOffset">Bit offset where to insert the SVC_ID</param>
        /// <param name="svcIdLength">Length of the SVC_ID field</param>
        public SvcAttrResolutionType(SvcSelType svcSel, int onwIdBitOffset, int onwIdLength, int tsIdBitOffset, int tsIdLength, int svcIdBitOffset, int svcIdLength)
        {
            m_OnwIdBitOffset = onwIdBitOffset;
            m_OnwIdLength = onwIdLength;
            m_TsIdBitOffset = tsIdBitOffset;
            m_TsIdLength = tsIdLength;
            m_SvcIdBitOffset = svcIdBitOffset;
            m_SvcIdLength = svcIdLength;
            m_SvcSel = svcSel;
        }
    }
}
