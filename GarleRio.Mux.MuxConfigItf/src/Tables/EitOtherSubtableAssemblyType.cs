using System;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>Structure for holding EIT other subtable assemblies that
    /// are copied from an EIT actual subtable</summary>
    [Serializable]
    public struct EitOtherFromEitActualType : EitOtherSubtableAssemblyType
    {
        private CommonTypes.TsSelType m_EitActualTsSel;

        /// <summary>Get or set EIT actual subtable selector </summary>
        public CommonTypes.TsSelType EitActualTsSel
        {
            get { return m_EitActualTsSel; }
            set { m_EitActualTsSel = value; }
        }

        /// <summary>EitOtherFromEitActualType constructor</summary>
        public EitOtherFromEitActualType(CommonTypes.TsSelType tsSel)
        {
            m_EitActualTsSel = tsSel;
        }
    } // EitOtherFromEitActualType

    /// <summary>Structure for holding EIT other subtable assemblies that
    /// are copied from an EIT other subtable</summary>
    [Serializable]
    public struct EitOtherFromEitOtherType : EitOtherSubtableAssemblyType
    {
        private CommonTypes.TsSelType m_EitOtherTsSel;

        /// <summary>Get or set EIT other subtable selector </summary>
        public CommonTypes.TsSelType EitOtherTsSel
        {
            get { return m_EitOtherTsSel; }
            set { m_EitOtherTsSel = value; }
        }

        /// <summary>EitOtherFromEitOtherType constructor</summary>
        public EitOtherFromEitOtherType(CommonTypes.TsSelType tsSel)
        {
            m_EitOtherTsSel = tsSel;
        }
    } // EitOtherFromEitOtherType

    /// <summary>Structure for holding EIT other subtable assembly that
    /// is built from scratch</summary>
    [Serializable]
    public struct EitOtherFromScratchType : EitOtherSubtableAssemblyType
    {
        private CommonTypes.DvbSvcSelType m_DvbSvcId;

        /// <summary>Get or set the DvbSvcId</summary>
        public CommonTypes.DvbSvcSelType DvbSvcId
        {
            get { return m_DvbSvcId; }
            set { m_DvbSvcId = value; }
        }

        /// <summary>EitOtherFromScratchType constructor</summary>
        public EitOtherFromScratchType(CommonTypes.DvbSvcSelType svcId)
        {
            CommonTypes.DvbSvcSelType t = svcId;
            m_DvbSvcId = t;
        }
    } // EitOtherFromScratchType


    /// <summary>EIT other subtable assembly by copying from EIT actual section contents</summary>
    public class EitOtherFromEitActual : MarshalByRefObject, EitOtherSubtableAssembly
    {
        private CommonTypes.TsSelType m_EitActualTsSel;

        /// <summary>Get TS selector of the EIT actual subtable from which we are copying sections</summary>
        public CommonTypes.TsSelType EitActualTsSel
        {
            get { return m_EitActualTsSel; }
            private set { m_EitActualTsSel = value; }
        }

        /// <summary>EitOtherFromEitActual constructor</summary>
        internal EitOtherFromEitActual(CommonTypes.TsSelType tsSel)
        {
            EitActualTsSel = tsSel;
        }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is EitOtherFromEitActualType)
                return EitActualTsSel.Equals(((EitOtherFromEitActualType)item).EitActualTsSel);
            if (item is EitOtherFromEitActual)
                return EitActualTsSel.Equals(((EitOtherFromEitActual)item).EitActualTsSel);
            return false;
        }
    }

    /// <summary>EIT other subtable assembly by copying for EIT other section contents</summary>
    public class EitOtherFromEitOther : MarshalByRefObject, EitOtherSubtableAssembly
    {
        private CommonTypes.TsSelType m_EitOtherTsSel;
        private Common.TsFilter m_EitOtherSubtableFilter;

        /// <summary>Get TS selector of the EIT other subtable from which we are copying sections</summary>
        public CommonTypes.TsSelType EitOtherTsSel
        {
            get { return m_EitOtherTsSel; }
            private set { m_EitOtherTsSel = value; }
        }

        /// <summary>Get the EIT other subtable filter settings</summary>
        public Common.TsFilter EitOtherSubtableFilter
        {
            get { return m_EitOtherSubtableFilter; }
            private set { m_EitOtherSubtableFilter = value; }
        }

        internal EitOtherFromEitOther(CommonTypes.TsSelType tsSel)
        {
            EitOtherTsSel = tsSel;
            m_EitOtherSubtableFilter = new Common.TsFilter();
        }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is EitOtherFromEitOtherType)
                return EitOtherTsSel.Equals(((EitOtherFromEitOtherType)item).EitOtherTsSel);
            if (item is EitOtherFromEitOther)
                return EitOtherTsSel.Equals(((EitOtherFromEitOther)item).EitOtherTsSel);
            return false;
        }
    }

    /// <summary>EIT other subtable assembly from scratch</summary>
    public class EitOtherFromScratch : MarshalByRefObject, EitOtherSubtableAssembly
    {
        private CommonTypes.DvbSvcSelType m_DvbSvcId;
        private Common.EitEventCollection m_Events;
        
        /// <summary>Get the DVB service selector</summary>
        public CommonTypes.DvbSvcSelType DvbSvcId
        {
            get { return m_DvbSvcId; }
            private set { m_DvbSvcId = value; }
        }

        /// <summary>Return the list of pointers to events</summary>
        public Common.EitEventCollection Events
        {
            get { return m_Events; }
            private set { m_Events = value; }
        }

        internal EitOtherFromScratch(CommonTypes.DvbSvcSelType dvbSvcId)
        {
            DvbSvcId = dvbSvcId;
            Events = new Common.EitEventCollection();
        }

        /// <summary>True iff item is the key this assembly was made from, or an assembly made from the same key</summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item is EitOtherFromScratchType)
                return DvbSvcId.Equals(((EitOtherFromScratchType)item).DvbSvcId);
            if (item is EitOtherFromScratch)
                return DvbSvcId.Equals(((EitOtherFromScratch)item).DvbSvcId);
            return false;
        }
    }
}
