using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.Tables
{
    /// <summary>SDT <c>SDT/service_loop</c> collection</summary>
    public class SdtSvcLoopCollection : MarshalByRefObject
    {
        private ItemCollection m_SdtSvcLoops = new ItemCollection();

        /// <summary>Gets the number of collection items</summary>
        public int Count { get { int val = m_SdtSvcLoops.NumItems; GC.KeepAlive(this); return val; } }
        
        /// <summary><c>SdtSvcLoops</c> by index</summary>
        public SdtSvcLoop this[int idx] { get { SdtSvcLoop val = (SdtSvcLoop)m_SdtSvcLoops.GetItemAt(idx); GC.KeepAlive(this); return val; } }
        
        /// <summary>Clears collection</summary>
        public void Clear() { m_SdtSvcLoops.ClearItems(); GC.KeepAlive(this); }

        /// <summary>Adds a <c>SdtSvcLoop</c> item; if item already exists an error is returned</summary>
        /// <param name="svcId"><c>SvcId</c> service ID</param>
        /// <param name="eitSchedFlag"><c>EitSchedFlag</c> EIT schedule flag</param>
        /// <param name="eitPfFlag"><c>EitPfFlag</c> EIT PF flag</param>
        /// <param name="runningStatus"><c>RunningStatus</c> running status</param>
        /// <param name="freeCaMode"><c>FreeCaMode</c> CA mode</param>
        public SdtSvcLoop Add(SvcIdType svcId, FlagType eitSchedFlag, FlagType eitPfFlag, RunningStatusType runningStatus, FlagType freeCaMode)
        {
            SdtSvcLoop serviceLoop = new SdtSvcLoop(svcId, eitSchedFlag, eitPfFlag, runningStatus, freeCaMode);
            if (m_SdtSvcLoops.AddItem(serviceLoop)) { GC.KeepAlive(this); return serviceLoop; }
            return null;
        }

        /// <summary>Adds or sets a <c>SdtSvcLoop</c> item; if item already exists the values are updated</summary>
        /// <param name="svcId"><c>SvcId</c> service ID</param>
        /// <param name="eitSchedFlag"><c>EitSchedFlag</c> EIT schedule flag</param>
        /// <param name="eitPfFlag"><c>EitPfFlag</c> EIT PF flag</param>
        /// <param name="runningStatus"><c>RunningStatus</c> running status</param>
        /// <param name="freeCaMode"><c>FreeCaMode</c> CA mode</param>
        public SdtSvcLoop Set(SvcIdType svcId, FlagType eitSchedFlag, FlagType eitPfFlag, RunningStatusType runningStatus, FlagType freeCaMode)
        {
            SdtSvcLoop serviceLoop = new SdtSvcLoop(svcId, eitSchedFlag, eitPfFlag, runningStatus, freeCaMode);
            m_SdtSvcLoops.AddItem(serviceLoop, true);
            GC.KeepAlive(this); return serviceLoop;
        }

        /// <summary>Removes a <c>SdtSvcLoop</c> item; if item does not exist return false</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(SvcIdType svcId) { bool val = m_SdtSvcLoops.RemoveItem(svcId); GC.KeepAlive(this); return val; }

        /// <summary>Removes a <c>SdtSvcLoop</c> item at a specified index</summary>
        public void RemoveAt(int idx) { m_SdtSvcLoops.RemoveItemAt(idx); }

        /// <summary>Gets a <c>SdtSvcLoop</c> item at a specified <c>SvcId</c>; if item does not exist return null</summary>
        public SdtSvcLoop Get(SvcIdType svcId) { SdtSvcLoop val = (SdtSvcLoop)m_SdtSvcLoops.GetItem(svcId); GC.KeepAlive(this); return val; }
    }
}
