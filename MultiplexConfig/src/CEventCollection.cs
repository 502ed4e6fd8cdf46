/*
 * A typed wrapper that exposes the generic CItemCollection operations for CEvent items. Each
 * method forwards to the base class and then casts the result to CEvent or rewraps it as a
 * CEventCollection. Selection and filtering take an EventSubsetSelType, which is repacked into the
 * generic ItemSubsetSelType that the base expects.
 */
using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

namespace MultiplexConfig
{
    public class CEventCollection : CItemCollection
    {
        #region Public constructors

        /// <summary>
        /// Wraps a generic collection. The query and copy methods below use it to give their base
        /// results the event type.
        /// </summary>
        public CEventCollection(CItemCollection gEvents)
            : base(gEvents)
        {
        }

        public CEventCollection(CEventCollection gEvents)
            : base(gEvents)
        {
        }
        public CEventCollection()
            : base()
        {
        }

        #endregion Public constructors

        #region Public Events collection methods

        public Int32 NumEvents 
        {
            get { return base.NumItems; }
        }

        /// <summary>
        /// The cast assumes every stored item is a CEvent; any other item type makes it throw
        /// InvalidCastException.
        /// </summary>
        public CEvent this[Int32 iIdx]
        {
            get { return (CEvent) base.GetItemAt(iIdx); }
        }

        public void CleanEvents()
        {
            base.CleanItems();
        }

        public void SortEvents()
        {
            base.SortItems();
        }

        public void AddOrReplaceEvents(CEventCollection gEvents)
        {
            base.AddOrReplaceItems(gEvents);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddOrReplaceEvent(CEvent gEvent)
        {
            return base.AddOrReplaceItem(gEvent);
        }

        public void AddEvents(CEventCollection gEvents)
        {
            base.AddItems(gEvents);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddEvent(CEvent gEvent)
        {
            return base.AddItem(gEvent);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemoveEvent(CEvent gEvent)
        {
            return base.RemoveItem(gEvent);
        }

        public void RemoveEventAt(Int32 iIdx)
        {
            base.RemoveItemAt(iIdx);
        }

        /// <summary>
        /// The result is cast to CEvent, so a null from the base passes through as null.
        /// </summary>
        public CEvent GetEventSingle(EventSelType gEventSel)
        {
            return (CEvent)base.GetItemSingle(gEventSel);
        }
        
        public CEventCollection GetEventGroup(EventSelType gEventSel)
        {
            // The base group result is rewrapped so callers get typed access through the indexer.
            return new CEventCollection(base.GetItemGroup(gEventSel));
        }

        public CEventCollection GetEvents(EventSubsetSelType EventSubsetSel)
        {
            // Repacks the event-specific selector into the generic form, passing the same method
            // and selector array.
            ItemSubsetSelType ItemSubsetSel = new ItemSubsetSelType(EventSubsetSel.SelMethod, EventSubsetSel.EventSels);
            CEventCollection gRetVal = new CEventCollection(GetItems(ItemSubsetSel));
            GC.KeepAlive(this);
            return gRetVal;
        }

        /// <summary>
        /// Returns nothing, so any narrowing acts on this collection itself, unlike GetEvents,
        /// which builds a new one.
        /// </summary>
        public void FilterEvents(EventSubsetSelType EventSubsetSel)
        {
            ItemSubsetSelType ItemSubsetSel = new ItemSubsetSelType(EventSubsetSel.SelMethod, EventSubsetSel.EventSels);
            base.FilterItems(ItemSubsetSel);
        }

        /// <summary>
        /// Rewraps the base copy as a typed CEventCollection. CSvc.DeepCopy uses this for both of
        /// its event lists.
        /// </summary>
        public CEventCollection DeepCopyEvents()
        {
            return new CEventCollection(base.DeepCopy());
        }

        #endregion Public Events collection methods
    } //class
}
