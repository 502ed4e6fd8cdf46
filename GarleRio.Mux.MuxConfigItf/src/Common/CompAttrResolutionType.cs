using GarleRio.Mux.CommonTypes;
using System;
using System.Linq;

namespace GarleRio.Mux.MuxConfigItf.Common
{
    /// <summary>This class specifies a byte-array that needs to be resolved from a component attribute</summary>
    [Serializable]
    public struct CompAttrResolutionType : AttrResolutionType
    {
        SvcSelType m_SvcSel;
        CompSelType m_CompSel;
        int m_ComponentTagBitOffset;
        int m_ComponentTagLength;
        int m_PidBitOffset;
        int m_PidLength;

        /// <summary>Service selection</summary>
        public SvcSelType SvcSel { get { return m_SvcSel; } private set { m_SvcSel = value; } }

        /// <summary>Component selection</summary>
        public CompSelType CompSel { get { return m_CompSel; } private set { m_CompSel = value; } }
        
        /// <summary>The bit offset in the loop descriptor where the component_tag needs to be inserted</summary>
        public int ComponentTagBitOffset { get { return m_ComponentTagBitOffset; } private set { m_ComponentTagBitOffset = value;} }

        /// <summary>The length of the component_tag field (8)</summary>
        public int ComponentTagLength { get { return m_ComponentTagLength; } private set { m_ComponentTagLength = value;} }

        /// <summary>The bit offset in the loop descriptor where the PID needs to be inserted</summary>
        public int PidBitOffset { get { return m_PidBitOffset; } private set { m_PidBitOffset = value;} }

        /// <summary>The length of the PID field (13)</summary>
        public int PidLength { get { return m_PidLength; } private set { m_PidLength = value;} }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="svcSel">Service selection</param>
        /// <param name="compSel">Component selection</param>
        /// <param name="componentTagBitOffset">Bit offset in loop descriptor of component_tag field</param>
        /// <param name="componentTagLength">Length in bits of component_tag field in loop descriptor</param>
        /// <param name="pidBitOffset">Bit offset in loop descriptor of PID field</param>
        /// <param name="pidLength">Length in bits of PID field in loop descriptor</param>
        public CompAttrResolutionType(SvcSelType svcSel, CompSelType compSel, int componentTagBitOffset, int componentTagLength, int pidBitOffset, int pidLength)
        {
            m_ComponentTagBitOffset = componentTagBitOffset;
            m_ComponentTagLength = componentTagLength;
            m_PidBitOffset = pidBitOffset;
            m_PidLength = pidLength;
            m_SvcSel = svcSel;
            m_CompSel = compSel;
        }
    }
}
