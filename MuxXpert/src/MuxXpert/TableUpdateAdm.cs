/*
 * Two classes keep table update state. CMyEventTblIns00Net receives cycling and dropping status
 * callbacks and stores the latest value of each with an occurred flag, all under one reader/writer
 * lock. Its Get methods read and clear that flag in one step, and its Set methods write only when
 * no unread event value is waiting. CTableUpdatesAdm keeps per-table bookkeeping for ids 0 to 255:
 * the last stamped update time, the minimum spacing between updates, accumulated pending force
 * flags, and the current subtable keys. Its checks compare DateTime.UtcNow with last time plus
 * spacing, and GetCurrentTableKeys flattens every stored key into one converted array.
 */
using System;
using TableAssembler;
using TableDefinitions;
using Logger;

namespace MuxXpert
{
  /// <summary>
  /// Each status kind has a value plus an occurred flag; the flag marks a value delivered by an
  /// event callback that no Get call has read yet.
  /// </summary>
  class CMyEventTblIns00Net : ITblIns00Wrapper.CIEventTblIns00Net
  {
    public CMyEventTblIns00Net()
    {
      // Done stays false only if a step above throws, and then the finally block disposes the
      // partly built object before the exception propagates.
      bool Done = false;
      try
      {
        m_CycleStatus    = 0;
        m_DroppingStatus = 0;
        m_bCyclingEventOccurred = false;
        m_bDroppingEventOccurred = false;
        // Every method below takes the writer lock, even the reads, because the Get methods also
        // clear a flag.
        m_RwLock  = new System.Threading.ReaderWriterLock();
        Done = true;
      }
      finally
      {
        if (!Done)
          Dispose(true);
      }
    }

    /// <summary>
    /// Callback path: stores the status and marks it fresh so the next GetTblInsCyclingStatus
    /// returns true; the subscription id is not used, and -1 waits for the lock without timeout.
    /// </summary>
    public override int  EventTargetCyclingStatus(uint ulSubscriptionID,
                                                  ITblIns00.CycleBoundType CyclingStatus)
    {
      m_RwLock.AcquireWriterLock(-1);
      m_bCyclingEventOccurred = true;
      m_CycleStatus = CyclingStatus;
      m_RwLock.ReleaseWriterLock();
      return 0;    // Does not have any Result type
    }

    public override int  EventSubTableDroppingStatus(uint ulSubscriptionID,
                                                      ITblIns00.CycleBoundType DroppingStatus)
    {
      m_RwLock.AcquireWriterLock(-1);
      m_bDroppingEventOccurred = true;
      m_DroppingStatus = DroppingStatus;
      m_RwLock.ReleaseWriterLock();
      return 0;    // Does not have any Result type
    }

    /// <summary>
    /// Returns true only if a cycling event arrived since the previous call, clearing the flag in
    /// the same locked step so an event arriving between read and clear cannot be lost;
    /// rCycleStatus gets the stored value even when false is returned.
    /// </summary>
    public bool GetTblInsCyclingStatus(ref ITblIns00.CycleBoundType rCycleStatus)
    {
      m_RwLock.AcquireWriterLock(-1);
      bool m_bEventIsValid = m_bCyclingEventOccurred;
      m_bCyclingEventOccurred = false;
      rCycleStatus = m_CycleStatus;
      m_RwLock.ReleaseWriterLock();
      return m_bEventIsValid;
    }

    public bool GetTblInsDroppingStatus(ref ITblIns00.CycleBoundType rDroppingStatus)
    {
      m_RwLock.AcquireWriterLock(-1);
      bool m_bEventIsValid = m_bDroppingEventOccurred;
      m_bDroppingEventOccurred = false;
      rDroppingStatus = m_DroppingStatus;
      m_RwLock.ReleaseWriterLock();
      return m_bEventIsValid;
    }
    /// <summary>
    /// An unread event value wins over this call: if an event stored X and no Get has run, Set(Y)
    /// leaves X; after Get clears the flag, Set(Y) stores Y, and the next Get returns false with Y.
    /// </summary>
    public void SetTblInsCyclingStatus(ITblIns00.CycleBoundType CycleStatus)
    {
      m_RwLock.AcquireWriterLock(-1);
      if (!m_bCyclingEventOccurred) {
        m_CycleStatus = CycleStatus;
      }
      m_RwLock.ReleaseWriterLock();
    }

    /// <summary>
    /// Same rule as SetTblInsCyclingStatus, applied to the dropping status.
    /// </summary>
    public void SetTblInsDroppingStatus(ITblIns00.CycleBoundType DroppingStatus)
    {
      m_RwLock.AcquireWriterLock(-1);
      if (!m_bDroppingEventOccurred) {
        m_DroppingStatus = DroppingStatus;
      }
      m_RwLock.ReleaseWriterLock();
    }
    // Private member data
    private ITblIns00.CycleBoundType    m_CycleStatus;
    private ITblIns00.CycleBoundType    m_DroppingStatus;
    private bool              m_bDroppingEventOccurred;
    private bool              m_bCyclingEventOccurred ;

    private System.Threading.ReaderWriterLock m_RwLock;
  }

  /// <summary>
  /// All per-table methods index a 256-slot array directly, so table ids must be 0 to 255 or the
  /// access throws.
  /// </summary>
  class CTableUpdatesAdm
  {
    public CTableUpdatesAdm()
    {
      m_bHasUpdatedTables = false;

      // Create table
      m_gTableUpdatesAdm = new TableUpdateAdmType[256];

      int i = 0;
      do
      {
        m_gTableUpdatesAdm[i] = new TableUpdateAdmType();
        m_gTableUpdatesAdm[i].LastTableUpdateTime  = DateTime.MinValue;
        // Default spacing of five seconds; LastTableUpdateTime starts at DateTime.MinValue, so the
        // first update of each table is allowed at once.
        m_gTableUpdatesAdm[i].MinimumVersionTime        = new TimeSpan(0, 0, 5);
        m_gTableUpdatesAdm[i].gCurrentSubTableKeys = null;
        m_gTableUpdatesAdm[i].PendingForcedTableAsm = 0;
        m_gTableUpdatesAdm[i].bUpdatePending          = false;

        ++i;
      } while (i<256);

    }

    /// <summary>
    /// Exactly 256 intervals are required, one per table id, otherwise RemuxException is thrown
    /// before any slot changes.
    /// </summary>
    public void SetMinimumVersionTimes(TimeSpan[] gMinimumVersionTimes)
    {
      if (gMinimumVersionTimes.Length != 256)
        throw new RemuxException("InitPendingTableUpdates() Invalid number of values");

      int i=0;
      do
      {
        m_gTableUpdatesAdm[i].MinimumVersionTime = gMinimumVersionTimes[i];
        ++i;
      }while (i<256);
    }

    /// <summary>
    /// Allowed only once strictly more than MinimumVersionTime has passed: with a stamp at time T
    /// and 5 s spacing, the call returns false up to T+5s and true after it.
    /// </summary>
    public bool IsUpdateAllowed(int iTableId)
    {
      TableUpdateAdmType Table = m_gTableUpdatesAdm[iTableId];
      DateTime NextAllowed    = Table.LastTableUpdateTime + Table.MinimumVersionTime;
      bool UpdateAllowed = (DateTime.UtcNow>NextAllowed);
      return UpdateAllowed;
    }

    /// <summary>
    /// Returns true at the first table that has a pending update whose spacing has elapsed; false
    /// when nothing is pending or every pending table must still wait.
    /// </summary>
    public bool IsPendingUpdateNowAllowed()
    {
      int i = 0;
      TableUpdateAdmType Table;
      while (i<256)
      {
        Table = m_gTableUpdatesAdm[i];
        if (Table.bUpdatePending)
        {
          DateTime NextAllowed  = Table.LastTableUpdateTime + Table.MinimumVersionTime;
          bool     NowAllowed   = (DateTime.UtcNow>NextAllowed);
          if (NowAllowed)
            return true;
        }
        ++i;
      }
      return false;
    }

    public bool IsUpdatePending(int iTableId)
    {
      return m_gTableUpdatesAdm[iTableId].bUpdatePending;
    }

    /// <summary>
    /// Flags accumulate by OR, so requests A then B before a clear leave A|B until
    /// ClearPendingTableUpdate resets them to 0.
    /// </summary>
    public void SetPendingTableUpdate(int iTableId,
                                      TableAssembler.ForceNewAsmGenType ForcedTableAsmGen)
    {
      TableUpdateAdmType Table = m_gTableUpdatesAdm[iTableId];
      m_gTableUpdatesAdm[iTableId].PendingForcedTableAsm |= ForcedTableAsmGen;
      m_gTableUpdatesAdm[iTableId].bUpdatePending         = true;      
    }

    public TableAssembler.ForceNewAsmGenType GetPendingTableUpdate(int iTableId)
    {
      return m_gTableUpdatesAdm[iTableId].PendingForcedTableAsm;
    }

    public void ClearPendingTableUpdate(int iTableId)
    {
      m_gTableUpdatesAdm[iTableId].PendingForcedTableAsm = 0;
      m_gTableUpdatesAdm[iTableId].bUpdatePending        = false;
    }

    /// <summary>
    /// Stamps the table's update time, which starts the wait before its next update, and sets the
    /// HasUpdatedTables flag; then stores a copy of the keys. Both arrays must have equal length.
    /// </summary>
    public void SetCurrentTableUpdates(int iTableId,
                                       SubTableHolderType[] gSubTables,
                                       SubTableKeyType[] gSubTableKeys)
    {
      if (gSubTables.Length != gSubTableKeys.Length)
        throw new RemuxException("SetCurrentTableUpdates() Invalid Subtables");

      bool bSetNewTime = false;
      int iNumSubTables = gSubTables.Length;

      // Get current subtable kyes
      SubTableKeyType[] gCurrSubTableKeys = m_gTableUpdatesAdm[iTableId].gCurrentSubTableKeys;

      // A table never set, or one with a different number of subtables, counts as changed without
      // checking sections.
      bSetNewTime = (gCurrSubTableKeys == null)
                      || (gCurrSubTableKeys.Length != iNumSubTables);

      if (!bSetNewTime)
      {
        for (int iSubTable=0; iSubTable<iNumSubTables; ++iSubTable)
        {
          // A null section array counts as empty; the loop stops at the first subtable that holds
          // at least one section.
          SectionHolderType[] gSections = gSubTables[iSubTable].m_gSectionHolders;
          if (gSections != null)
            bSetNewTime |= (gSections.Length > 0);
          if (bSetNewTime)
            break;
        }
      }

      if (bSetNewTime)
      {
        // Update time indication so others have to wait before rebinding
        m_gTableUpdatesAdm[iTableId].LastTableUpdateTime = DateTime.UtcNow;
        m_bHasUpdatedTables     = true;
      }

      // Finally set the new subtable keys
      m_gTableUpdatesAdm[iTableId].gCurrentSubTableKeys
        = (SubTableKeyType[])gSubTableKeys.Clone();

    }

    /// <summary>
    /// First pass sums the key counts to size the result; the second converts each key with
    /// CTypeConvertor.Convert2TblInsKey in table-id order. For example, table 0 with 2 keys and
    /// table 5 with 1 key gives 3 entries, table 0's first.
    /// </summary>
    public ITblIns00.SubTableKeyType[] GetCurrentTableKeys()
    {
      // First count the total number of subtablekeys
      int i;
      uint uiTotNumSubTables = 0;
      int iTable = 0;
      TableUpdateAdmType[] gUpdateTables = m_gTableUpdatesAdm;
      do
      {
        SubTableKeyType[] gCurrKeys = gUpdateTables[iTable].gCurrentSubTableKeys;
        if (gCurrKeys != null)
          uiTotNumSubTables += (uint)gCurrKeys.Length;
        ++iTable;
      } while (iTable<256);

      // Add all subtablekeys to the result array
      uint uiTotSubTable = 0;
      ITblIns00.SubTableKeyType [] gRes = new ITblIns00.SubTableKeyType[uiTotNumSubTables];

      iTable = 0;
      do
      {
        SubTableKeyType[] gCurrKeys = gUpdateTables[iTable].gCurrentSubTableKeys;
        if (gCurrKeys != null)
        {
          i = 0;
          // This check keeps the do-while from indexing an empty key array.
          if (0 < gCurrKeys.Length)
          {
            do
            {
              gRes[uiTotSubTable]
                = CTypeConvertor.Convert2TblInsKey(gCurrKeys[i]);
              ++uiTotSubTable;
              ++i;
	            gUpdateTables = m_gTableUpdatesAdm;
              gCurrKeys = gUpdateTables[iTable].gCurrentSubTableKeys;
            } while (i<gCurrKeys.Length);
          }
        }
        ++iTable;
      } while (iTable<256);

      return gRes;
    }

    // Private data members
    private bool m_bHasUpdatedTables;

    private class TableUpdateAdmType
    {
      public DateTime LastTableUpdateTime;
      public TimeSpan MinimumVersionTime;
      public SubTableKeyType[] gCurrentSubTableKeys;
      public bool bUpdatePending;
      /// <summary>
      /// OR of all force flags requested since the last ClearPendingTableUpdate.
      /// </summary>
      public TableAssembler.ForceNewAsmGenType PendingForcedTableAsm;
    };
    private TableUpdateAdmType[] m_gTableUpdatesAdm;

    /// <summary>
    /// The setter lets callers reset the flag after they have handled the updated tables.
    /// </summary>
    public bool HasUpdatedTables
    {
      get{ return m_bHasUpdatedTables; }
      set{ m_bHasUpdatedTables = value; }
    }
  }
}
