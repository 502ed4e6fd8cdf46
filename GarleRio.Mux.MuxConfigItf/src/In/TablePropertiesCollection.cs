using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using System;
using System.Runtime.InteropServices;

namespace GarleRio.Mux.MuxConfigItf.In
{
    /// <summary>Output TS table properties</summary>
    public class TableProperties : System.MarshalByRefObject, CollectionItemType
    {
        /// <summary>Table ID to identify the NIT Actual table</summary>
        public static TableIdType NitActualTableId = new TableIdType(0x40);
        /// <summary>Table ID to identify the NIT Other table</summary>
        public static TableIdType NitOtherTableId = new TableIdType(0x41);
        /// <summary>Table ID to identify the SDT Actual table</summary>
        public static TableIdType SdtActualTableId = new TableIdType(0x42);
        /// <summary>Table ID to identify the SDT Other table</summary>
        public static TableIdType SdtOtherTableId = new TableIdType(0x46);
        /// <summary>Table ID to identify the BAT table</summary>
        public static TableIdType BatTableId = new TableIdType(0x4A);
        /// <summary>Table ID to identify the EIT P/F Actual table</summary>
        public static TableIdType EitPfActualTableId = new TableIdType(0x4E);
        /// <summary>Table ID to identify the EIT P/F Other table</summary>
        public static TableIdType EitPfOtherTableId = new TableIdType(0x4F);
        /// <summary>Table ID to identify the EIT Schedule Actual table</summary>
        public static TableIdType EitSchedActualTableId = new TableIdType(0x50);
        /// <summary>Table ID to identify the EIT Schedule Other table</summary>
        public static TableIdType EitSchedOtherTableId = new TableIdType(0x60);
        /// <summary>Table ID to identify the TDT table</summary>
        public static TableIdType TdtTableId = new TableIdType(0x70);
        /// <summary>Table ID to identify the TOT table</summary>
        public static TableIdType TotTableId = new TableIdType(0x73);

        private TableIdType m_TableId;
        /// <summary>Table ID</summary>
        public TableIdType TableId { get { return m_TableId; } private set { m_TableId = value; } }

        #region CollectionType members

        /// <summary>Determine if the given object is equal to this object</summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AreEqual(object item)
        {
            if (item == null)
                return false;
            if (item.GetType() == typeof(TableProperties))
            {
                var tmp = (TableId == ((TableProperties)item).TableId); GC.KeepAlive(this); return tmp;
            }
            if (item.GetType() == typeof(TableIdType))
            {
                var tmp = (m_TableId == (TableIdType)item); GC.KeepAlive(this); return tmp;
            }
            return false;
        }
        #endregion

        private bool m_SkipExtraction;
        /// <summary>Skip additional extraction of this table</summary>
        public bool SkipExtraction { get { return m_SkipExtraction; } set { m_SkipExtraction = value; } }

        /// <summary>Constructor</summary>
        internal TableProperties(TableIdType tableId)
        {
            TableId = tableId;
            SkipExtraction = false;
        }
    }

    /// <summary>Collection class of TableProperties</summary>
    public class TablePropertiesCollection : MarshalByRefObject
	{
		private ItemCollection m_TableProperties;

		/// <summary>Constructor</summary>
		public TablePropertiesCollection()
		{
			m_TableProperties = new ItemCollection();
        }

		/// <summary>Get the number of TS tables in the collection</summary>
		public int Count
		{
			get { var tmp = m_TableProperties.NumItems; GC.KeepAlive(this); return tmp; }
        }

		/// <summary>Indexer</summary>
		public TableProperties this[int idx]
		{
			get { var tmp = (TableProperties)m_TableProperties.GetItemAt(idx); GC.KeepAlive(this); return tmp; }
        }

		/// <summary>Remove all items from the collection</summary>
		public void Clear() { m_TableProperties.ClearItems(); GC.KeepAlive(this); }

		/// <summary>Add/insert an item into the collection</summary>
		/// <param name="tableId">Table ID of item to insert into the collection</param>
		/// <returns>If successful a reference to the new item is returned, otherwise null</returns>
		public TableProperties Add(TableIdType tableId)
		{
			var hbd = new TableProperties(tableId);
            if (m_TableProperties.AddItem(hbd, false))
            {
                GC.KeepAlive(this); return hbd;
            }
			return null;
		}

		/// <summary>Add/insert an item into the collection or overwrite if the item already exists</summary>
		/// <param name="tableId">tableId of item to insert into the collection</param>
		/// <returns>If successful a reference to the new item is returned, otherwise null</returns>
		public TableProperties Set(TableIdType tableId)
		{
			var hbd = new TableProperties(tableId);
			m_TableProperties.AddItem(hbd, true);
            GC.KeepAlive(this);
            return hbd;
		}


		/// <summary>Remove the TS table with the given table ID from the collection</summary>
		/// <param name="tableId">TS table ID of item to remove</param>
        [return: MarshalAs(UnmanagedType.U1)]
		public bool Remove(TableIdType tableId)
		{
			var hbd = m_TableProperties.RemoveItem(tableId); GC.KeepAlive(this); return hbd;
        }

		/// <summary>Remove the TS table item at the given index from the collection</summary>
		/// <param name="idx">Index of item to remove</param>
		public void RemoveAt(int idx)
		{
			m_TableProperties.RemoveItemAt(idx);
        }

		/// <summary>Get the TS table with the given table ID from the collection</summary>
		/// <param name="tableId">TS table ID of item to retrive from the collection</param>
        /// <remarks>When no TS table with the given table ID is present, null is returned.</remarks>
		public TableProperties Get(TableIdType tableId)
		{
			var hbd = (TableProperties)m_TableProperties.GetItem(tableId); GC.KeepAlive(this); return hbd;
		}
	}
}
