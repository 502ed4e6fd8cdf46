using GarleRio.Mux.CommonTypes;
using System;
using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>This class specifies a byte-array that needs to be resolved from an elementary-stream attribute</summary>
    [Serializable]
    public struct EsAttrResolutionType : AttrResolutionType
    {
        PidSelType m_ElemSel;
        int m_PidBitOffset;
        int m_PidLength;

        /// <summary>Elementary-stream selection method</summary>
        public PidSelType EsSel { get { return m_ElemSel; } private set { m_ElemSel = value; } }

        /// <summary>The bit offset in the loop descriptor where the PID needs to be inserted</summary>
        public int PidBitOffset { get { return m_PidBitOffset; } private set { m_PidBitOffset = value; } }

        /// <summary>The length of the PID field (13)</summary>
        public int PidLength { get { return m_PidLength; } private set { m_PidLength = value; } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="esSel">The elementary stream attribute from which the descriptor-value needs to be resolved</param>
        /// <param name="pidBitOffset">Bit offset in loop descriptor of PID field</param>
        /// <param name="pidLength">Length in bits of PID field in loop descriptor</param>
        public EsAttrResolutionType(PidSelType esSel, int pidBitOffset, int pidLength)
        {
            m_PidBitOffset = pidBitOffset;
            m_PidLength = pidLength;
            m_ElemSel = esSel;
        }
    }
}
