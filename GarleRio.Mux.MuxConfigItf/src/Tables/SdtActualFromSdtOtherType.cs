using GarleRio.Mux.CommonTypes;
using System;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Assembly structure for a SDT-Actual table with predefined SDT-other table</summary>
    [Serializable]
    public struct SdtActualFromSdtOtherType : SdtActualSubtableAssemblyType
    {
        private TsSelType m_SdtOtherTsSel;
        private DvbTsSelType m_DvbTsSel;

        /// <summary><c>TsSel</c> predifined SDT-other table</summary>
        public TsSelType SdtOtherTsSel { get { return m_SdtOtherTsSel; } set { m_SdtOtherTsSel = value; } }
        
        /// <summary><c>DvbTsSel</c> predifined DVB transport stream selection predifined SDT-other table</summary>
        public DvbTsSelType DvbTsSel { get { return m_DvbTsSel; } set { m_DvbTsSel = value; } }

        /// <summary>Constructor</summary>
        /// <param name="sdtOtherTsSel"><c>TsSel</c> predifined SDT-other table</param>
        /// <param name="dvbTsSel"><c>DvbTsSelType</c> predifined DVB transport stream selection predifined SDT-other table</param>
        public SdtActualFromSdtOtherType(TsSelType sdtOtherTsSel, DvbTsSelType dvbTsSel) { m_SdtOtherTsSel = sdtOtherTsSel; DvbTsSelType dvb = dvbTsSel; m_DvbTsSel = dvb; }
    }
}
