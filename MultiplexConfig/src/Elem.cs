/*
 * Models one elementary stream of a transport stream and the remapping requested for it. The
 * stream is identified by the network, transport-stream and logical-TS ids held in COrgTs, plus
 * its packet ID. It carries a free new PID, a mandatory PID that can be fixed only once, and a
 * preferred PID, and AssignedPid resolves which PID is in effect. The IItem members let
 * CItemCollection copy, match, order and select streams. CElemCollection wraps that base
 * collection with typed calls that cast each stored item back to CElem.
 */
using System;
using GarleRio.Mux.CommonTypes;

namespace MultiplexConfig
{
    public partial class CElem : COrgTs, IItem
    {
        /// <summary>
        /// Original PID, read-only after construction, and the key that IdsAreEqual and Compare
        /// use.
        /// </summary>
        protected PidType m_Pid;
        protected RemoveLevelType m_RemoveLevel;
        protected IsdbtLayer m_PidLayer;
        /// <summary>
        /// Remapping target; when defined it takes precedence over m_Pid in AssignedPid.
        /// </summary>
        protected PidType m_NewPid;
        protected PidType m_NewMandatoryPid;
        protected PidType m_NewPreferredPid;

        /// <summary>
        /// Every remapping and layer field starts Undefined, so AssignedPid returns Pid until
        /// NewPid is set.
        /// </summary>
        public CElem(NwIdType OnwId, TsIdType TsId, LogTsIdType LogTsId, PidType Pid)
            : base(OnwId, TsId, LogTsId)
        {
            m_Pid = Pid;
            m_RemoveLevel = RemoveLevelType.Undefined;
            m_PidLayer = IsdbtLayer.Undefined;
            m_NewPid = PidType.Undefined;
            m_NewMandatoryPid = PidType.Undefined;
            m_NewPreferredPid = PidType.Undefined;
        }

        public PidType Pid
        {
            get { return m_Pid; }
        }

        public RemoveLevelType RemoveLevel
        {
            get { return m_RemoveLevel; }
            set { m_RemoveLevel = value; }
        }

        public IsdbtLayer PidLayer
        {
            get { return m_PidLayer; }
            set { m_PidLayer = value; }
        }

        public PidType NewPid
        {
            get { return m_NewPid; }
            set { m_NewPid = value; }
        }

        public PidType NewMandatoryPid
        {
            get { return m_NewMandatoryPid; }
            set
            {
                // Is mandatory value already set
                if (m_NewMandatoryPid.IsUndefined == false)
                {
                    // Once a mandatory PID is defined it may be set again only to an equal value;
                    // e.g. with 0x100 stored, setting 0x100 passes while 0x200 throws
                    // MuxGeneralException.
                    if ((m_NewMandatoryPid == value) == false)
                    {
                        throw new MuxGeneralException("Mandatory Pid value already set" + "Pid: " + value.m_Pid);
                    }
                }
                // Set Pid
                m_NewMandatoryPid = value;
            }
        }

        public PidType NewPreferredPid
        {
            get { return m_NewPreferredPid; }
            set { m_NewPreferredPid = value; }
        }

        public PidType AssignedPid
        {
            get
            {
                // Example: Pid 0x100 with NewPid Undefined gives 0x100; after NewPid = 0x200 it
                // gives 0x200.
                if (m_NewPid.IsUndefined == false)
                {
                    return m_NewPid;
                }
                return m_Pid;
            }
        }

        // IItem
        public bool HasRelations
        {
            get { return false; }
        }

        // IItem
        public virtual IItem DeepCopy()
        {
            // The new object starts with every new value Undefined, so setting NewMandatoryPid
            // through its property cannot hit the already-set check.
            CElem Result = new CElem(m_OnwId, m_TsId, m_LogTsId, m_Pid);
            Result.m_RemoveLevel = m_RemoveLevel;
            Result.m_PidLayer = m_PidLayer;
            Result.m_NewPid = m_NewPid;
            Result.NewMandatoryPid = m_NewMandatoryPid;
            Result.m_NewPreferredPid = m_NewPreferredPid;
            // m_NewOnwId and m_NewTsId belong to the COrgTs part and are carried over so the copy
            // keeps pending id remaps.
            Result.m_NewOnwId = m_NewOnwId;
            Result.m_NewTsId = m_NewTsId;
            return Result;
        }

        // IItem
        public virtual bool IdsAreEqual(IItem gItem)
        {
            // All four ids must match; gItem must be a CElem or the cast throws
            // InvalidCastException.
            if (gItem == null) return false;
            CElem T = (CElem)gItem;
            bool bResult = (this.m_OnwId == T.m_OnwId && this.m_TsId == T.m_TsId
                && this.m_LogTsId == T.m_LogTsId && this.m_Pid == T.m_Pid);
            GC.KeepAlive(this);
            return bResult;
        }

        // IItem
        public virtual int Compare(IItem gItem)
        {
            if (gItem == null) return 0;
            CElem T = (CElem)gItem;
            // Orders by raw PID difference and ignores the other ids; e.g. 256 against 32 gives
            // 224, so this stream sorts after. A null argument counts as equal.
            int Result = this.m_Pid.m_Pid - T.m_Pid.m_Pid;
            GC.KeepAlive(this);
            return Result;
        }

        // IItem
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType[] gItemSels)
        {
            // Tries each selector through the single-selector overload and stops at the first
            // match; a null or empty array gives false.
            if (gItemSels == null) return false;
            bool Result = false;
            for (int Idx = 0; Idx < gItemSels.Length; Idx++)
            {
                Result = IsSelected(eSelMethod, gItemSels[Idx]);
                if (Result == true) break;
            }
            return Result;
        }

    }

    /// <summary>
    /// Collection of elem objects.
    /// </summary>
    public class CElemCollection : CItemCollection
    {
        public CElemCollection(CItemCollection gElems)
            : base(gElems)
        {
        }

        public CElemCollection(CElemCollection gElems)
            : base(gElems)
        {
        }

        public CElemCollection()
            : base()
        {
        }

        public int NumElems
        {
            get { return base.NumItems; }
        }

        public CElem this[int iIdx]
        {
            // The cast requires every stored item to be a CElem, including items taken over from a
            // plain CItemCollection.
            get { return (CElem)base.GetItemAt(iIdx); }
        }

        public void CleanElems()
        {
            base.CleanItems();
        }

        public void AddElems(CElemCollection gElems)
        {
            base.AddItems(gElems);
        }

        public bool AddElem(CElem gElem)
        {
            return base.AddItem(gElem);
        }

        public bool RemoveElem(CElem gElem)
        {
            return base.RemoveItem(gElem);
        }

        public void RemoveElemAt(int iIdx)
        {
            base.RemoveItemAt(iIdx);
        }

        public CElem GetElemSingle(PidSelType gElemSel)
        {
            return (CElem)base.GetItemSingle(gElemSel);
        }

        public CElemCollection GetElemGroup(PidSelType gElemSel)
        {
            return new CElemCollection(base.GetItemGroup(gElemSel));
        }

        public CElemCollection GetElems(ElemSubsetSelType ElemSubsetSel)
        {
            // Converts the stream-specific subset selector into the generic form the base
            // collection takes, then wraps the base result in a new CElemCollection.
            ItemSubsetSelType ItemSubsetSel
                = new ItemSubsetSelType(ElemSubsetSel.SelMethod, ElemSubsetSel.ElemSels);
            CElemCollection Result = new CElemCollection(base.GetItems(ItemSubsetSel));
            GC.KeepAlive(this);
            return Result;
        }

        public void FilterElems(ElemSubsetSelType ElemSubsetSel)
        {
            ItemSubsetSelType ItemSubsetSel
                = new ItemSubsetSelType(ElemSubsetSel.SelMethod, ElemSubsetSel.ElemSels);
            // Same conversion, but the base filter is applied to this collection instead of
            // building a new one.
            base.FilterItems(ItemSubsetSel);
        }

        public CElemCollection DeepCopyElems()
        {
            return new CElemCollection(base.DeepCopy());
        }

    }
}
