/*
 * Models a network entry: a network id plus two descriptor loops, layered on the original and
 * reassigned stream ids from COrgTs. It also has a GUID slot that this class stores and copies but
 * never reads. Its IItem implementation parallels CBouquet. HasRelations reports non-empty loops,
 * and DeepCopy builds an independent copy. IdsAreEqual matches on the original network id, stream
 * id and network id, and Compare orders by network id.
 */
#region Imports
using System;
using System.Runtime.InteropServices;
using GarleRio.Mux.CommonTypes;
#endregion

namespace MultiplexConfig
{
    /// <summary>
    /// Nw Rerefence Counted Smart Pointer.
    /// </summary>
    public partial class CNw : COrgTs, IItem
    {
        #region Data members
        /// <summary>
        /// This is Guid.Empty until NitUid is set; DeepCopy copies it unchanged.
        /// </summary>
        Guid m_NitUid;
        /// <summary>
        /// This is separate from the inherited OnwId, and it is fixed at construction because NwId
        /// has no setter.
        /// </summary>
        private NwIdType m_NwId;
        private CDescrCollection m_gNit1LoopDescrs;
        private CDescrCollection m_gNit2LoopDescrs;
        #endregion

        #region PUBLIC INTERFACE
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="OnwId">Original network id.</param>
        /// <param name="TsId">Original transport stream id.</param>
        /// <param name="LogTsId">Original logical transport stream id.</param>
        /// <param name="NwId">Network id.</param>
        public CNw(NwIdType OnwId, TsIdType TsId, LogTsIdType LogTsId,
                          NwIdType NwId)
            : base(OnwId, TsId, LogTsId)
        {
            m_NwId = NwId;
            this.m_gNit1LoopDescrs = new CDescrCollection();
            this.m_gNit2LoopDescrs = new CDescrCollection();
            m_NitUid = Guid.Empty;
        }

        public Guid NitUid
        {
            get { return m_NitUid; }
            set { this.m_NitUid = value; }
        }

            /// <summary>
            /// Network Id.
            /// </summary>
            public NwIdType NwId
        {
            get { return m_NwId; }
        }
        /// <summary>
        /// Nw 1st level descriptor loop.
        /// </summary>
        public CDescrCollection Nit1LoopDescrs
        {
            get { return this.m_gNit1LoopDescrs; }
        }
        /// <summary>
        /// Nw 2nd level descriptor loop.
        /// </summary>
        public CDescrCollection Nit2LoopDescrs
        {
            get { return this.m_gNit2LoopDescrs; }
        }
        #endregion

        #region IItem methods
        // Returns whether the item has complementary items.
        public bool HasRelations
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // This is true if either loop holds a descriptor.
                bool bRetVal = (this.m_gNit1LoopDescrs.NumDescrs > 0) ||
                               (this.m_gNit2LoopDescrs.NumDescrs > 0);
                System.GC.KeepAlive(this);
                return bRetVal;
            }
        }

        public virtual IItem DeepCopy()
        {
            // Create a new Nw.
            CNw Nw = new CNw(this.m_OnwId, this.m_TsId,
                                              this.m_LogTsId, this.m_NwId);

            // Copy the new assigned id's.
            Nw.m_NewOnwId = this.m_NewOnwId;
            // The reassigned network and stream ids are carried over. Both loops are then
            // deep-copied, so the copy shares no descriptors with this network.
            Nw.m_NewTsId = this.m_NewTsId;
            Nw.m_NewLogTsId = this.m_NewLogTsId;

            // Copy the Nit1LoopDescrs.
            Nw.m_gNit1LoopDescrs = this.m_gNit1LoopDescrs.DeepCopyDescrs();

            // Copy the Nit2LoopDescrs.
            Nw.m_gNit2LoopDescrs = this.m_gNit2LoopDescrs.DeepCopyDescrs();

            // Copy uninterpreted stuff.
            Nw.m_NitUid = m_NitUid;

            System.GC.KeepAlive(this);

            return Nw;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IdsAreEqual(IItem gItem)
        {
            if (gItem == null)
                return false;

            // The cast throws InvalidCastException when gItem is not a CNw.
            CNw Nw = (CNw)gItem;
            // The logical stream id, reassigned ids, GUID and descriptors play no part in this
            // match.
            bool bRetVal = (m_OnwId == Nw.m_OnwId
                && m_TsId == Nw.m_TsId
                && m_NwId == Nw.m_NwId);

            System.GC.KeepAlive(this);
            return bRetVal;
        }

        public virtual int Compare(IItem gItem)
        {
            // A null item counts as equal.
            if (gItem == null)
                return 0;

            CNw Nw = (CNw)gItem;
            // Returns the raw difference of the network ids: 10 and 4 give 6. Equal network ids
            // compare as 0 even when the streams differ.
            return m_NwId.m_NwId - Nw.m_NwId.m_NwId;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType[] gItemSels)
        {
            // A null array selects nothing; otherwise the first selector accepted ends the search.
            if (gItemSels == null)
                return false;

            // We iterate over all the given item selectors;
            // if we are selected by one we return true.
            bool fSelected = false;
            for (int ii = 0; ii < gItemSels.Length; ii++)
            {
                fSelected = this.IsSelected(eSelMethod, gItemSels[ii]);
                if (fSelected == true)
                    break;
            }
            return fSelected;
        }
        #endregion

        public void ClearNit1LoopDescrs()
        {
            // A new empty collection replaces the loop, so references obtained earlier from
            // Nit1LoopDescrs keep the old descriptors.
            m_gNit1LoopDescrs = new CDescrCollection();
        }

        public void ClearNit2LoopDescrs()
        {
            m_gNit2LoopDescrs = new CDescrCollection();
        }
    }
}
