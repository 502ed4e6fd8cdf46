using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>SDT with svcId descriptor list</summary>
    public class SdtSvcLoop : MarshalByRefObject, CollectionItemType
    {
        private SvcIdType m_SvcId;
        private FlagType m_EitSchedFlag;
        private FlagType m_EitPfFlag;
        private RunningStatusType m_RunningStatus;
        private FlagType m_FreeCaMode;
        private DescrCollection m_Descrs;

        /// <summary>Service ID identifying this collection item</summary>
        public SvcIdType SvcId { get { return m_SvcId; } private set { m_SvcId = value; } }

        /// <summary><c>True</c> if this item is equal to the parameter</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item == null) return false;
            if (item.GetType() == typeof(SdtSvcLoop)) { bool val = SvcId == ((SdtSvcLoop)item).SvcId; GC.KeepAlive(this); return val; }
            if (item.GetType() == typeof(SvcIdType)) { bool val = (SvcIdType)item == SvcId; GC.KeepAlive(this); return val; }
            GC.KeepAlive(this);
            return false;
        }
        
        /// <summary>Gets the <c>EIT_schedule_flag</c></summary>
        public FlagType EitSchedFlag { get { return m_EitSchedFlag; } set { m_EitSchedFlag = value; } }

        /// <summary>Gets the <c>EIT_present_following_flag</c></summary>
        public FlagType EitPfFlag { get { return m_EitPfFlag; } set { m_EitPfFlag = value; } }

        /// <summary>Gets the <c>running_status</c></summary>
        public RunningStatusType RunningStatus { get { return m_RunningStatus; } set { m_RunningStatus = value; } }

        /// <summary>Gets the <c>free_CA_mode</c></summary>
        public FlagType FreeCaMode { get { return m_FreeCaMode; } set { m_FreeCaMode = value; } }

        /// <summary>Descriptor collection</summary>
        public DescrCollection Descrs { get { return m_Descrs; } private set { m_Descrs = value; } }

        /// <summary>Constructor</summary>
        /// <param name="svcId"><c>SvcId</c> service ID</param>
        /// <param name="eitSchedFlag"><c>EitSchedFlag</c> EIT schedule flag</param>
        /// <param name="eitPfFlag"><c>EitPfFlag</c> EIT PF flag</param>
        /// <param name="runningStatus"><c>RunningStatus</c> running status</param>
        /// <param name="freeCaMode"><c>FreeCaMode</c> CA mode</param>
        internal SdtSvcLoop(SvcIdType svcId, FlagType eitSchedFlag, FlagType eitPfFlag, RunningStatusType runningStatus, FlagType freeCaMode)
        {
            SvcId = svcId;
            EitSchedFlag = eitSchedFlag;
            EitPfFlag = eitPfFlag;
            RunningStatus = runningStatus;
            FreeCaMode = freeCaMode;
            Descrs = new DescrCollection();
        }
    }
}
