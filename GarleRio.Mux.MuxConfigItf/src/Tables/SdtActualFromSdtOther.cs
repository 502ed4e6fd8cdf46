using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Assembly structure for a SDT-Actual-SDT-Other table</summary>
    public class SdtActualFromSdtOther : MarshalByRefObject, SdtActualSubtableAssembly
    {
        private TsSelType m_SdtOtherTsSel;
        private TsSelType m_DvbTsSel;

        /// <summary><c>TsSel</c> predifined SDT-other table</summary>
        public TsSelType SdtOtherTsSel { get { return m_SdtOtherTsSel; } private set { m_SdtOtherTsSel = value; } }

        /// <summary><c>DvbTsSel</c> predifined DVB transport stream selection predifined SDT-other table</summary>
        public TsSelType DvbTsSel { get { return m_DvbTsSel; } private set { m_DvbTsSel = value; } }

        /// <summary>Internal constructor</summary>
        internal SdtActualFromSdtOther(TsSelType sdtOtherTsSel, TsSelType dvbTsSel) { SdtOtherTsSel = sdtOtherTsSel; DvbTsSel = dvbTsSel; }

        /// <summary><c>True</c> if two descriptors are equal</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item) { return true; }
    }
}
