using GarleRio.Mux.CommonTypes;
using System;
using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>This class specifies a byte-array that needs to be resolved from a network attribute</summary>
    [Serializable]
    public struct NwAttrResolutionType : AttrResolutionType
    {
        NwSelType m_NwSel;
        int m_NwIdBitOffset;
        int m_NwIdLength;

        /// <summary>Network selection parameter</summary>
        public NwSelType NwSel { get { return m_NwSel; } private set { m_NwSel = value; } }

        /// <summary>The bit offset in the loop descriptor where the network id needs to be inserted</summary>
        public int NwIdBitOffset { get { return m_NwIdBitOffset; } private set { m_NwIdBitOffset = value; } }

        /// <summary>The length of the network id field</summary>
        public int NwIdLength { get { return m_NwIdLength; } private set { m_NwIdLength = value; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nwSel">Network selection</param>
        /// <param name="nwIdBitOffset">Bit offset where to insert the network id in loop descriptor</param>
        /// <param name="nwIdLength">Length in bits of the network id field in the loop descriptor</param>
        public NwAttrResolutionType(NwSelType nwSel, int nwIdBitOffset, int nwIdLength)
        {
            m_NwIdBitOffset = nwIdBitOffset;
            m_NwIdLength = nwIdLength;
            m_NwSel = nwSel;
        }
    }
}
