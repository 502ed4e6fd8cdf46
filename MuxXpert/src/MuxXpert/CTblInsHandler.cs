/*
 * Builds the PSI/SI of one output transport stream and keeps that output's table inserter fed.
 * Init creates one assembler per table type, subscribes to the inserter's cycling and dropping
 * status and clears the stop flag; InitWorker wraps a second interface for the worker. Each worker
 * round runs four passes in order: Work1 finds the output TS and marks tables pending, Work2
 * assembles this TS's own and custom tables, Work3 those about other TSs, and Work4 the time
 * tables once a second, then sends the keys and cycle properties of all current subtables.
 */
using System;
using DescriptorUtils;
using GarleRio.Mux.CommonTypes;
using GarleRio.RemuxCommon;
using Logger;
using MultiplexConfig;
using RemuxControls;
using TableAssembler;
using TableDefinitions;

namespace MuxXpert
{
  // -----------------------------------------------------------------------
  // CLASS: CTblInsHandler
  // DESCR: Overrides IHandler: assembles the tables of an output TS and
  //        hands the changed subtables to the table inserter
  // -----------------------------------------------------------------------
  public class CTblInsHandler : IHandler, IDisposable
  {
    // Data members
    private ITblIns00Wrapper.CIControlTblIns00Rcw m_gTblInsSwMuxItf;
    /// <summary>
    /// The second wrapper, used by the worker passes; m_gTblInsSwMuxItf serves the subscriptions in
    /// Init and the UI.
    /// </summary>
    private ITblIns00Wrapper.CIControlTblIns00Rcw m_gTblInsSwMuxItfWork;
    /// <summary>
    /// Receives the inserter's status events once Advice has registered it; DoSomethingUI reads the
    /// latest cycling and dropping status from it.
    /// </summary>
    private CMyEventTblIns00Net m_gITblInsEventHandler;
    /// <summary>
    /// Cookie returned by Advice and passed to both subscriptions.
    /// </summary>
    private int m_iTblInsEventCookie;
    private uint m_uiCyclingSubscrId;
    private uint m_uiDroppingSubscrId;
    /// <summary>
    /// Per table id it holds the pending updates, minimum version times and current subtables, plus
    /// the flag that tells Work4 to send a new cycle.
    /// </summary>
    private CTableUpdatesAdm m_gTableUpdatesAdm;

    private TsOutControl m_gTsOutUiControl;
    private int m_TblInsIdx;
    private CLogTsIdMapper m_gLogTsIdMapper;
    private bool m_bStop;
    private RemuxConfigData.CRemuxConfigData m_gConfigData;

    private CTsCollection m_gTssIn;
    private CTsCollection m_gTssOut;
    private CTsCollection m_gTssActualsOut;
    private CTs m_gTsOut;

    private CPatAssembler m_gPatAsmbler;
    private CCatAssembler m_gCatAsmbler;
    private CPmtAssembler m_gPmtAsmbler;
    private CNitAssembler m_gNitAsmbler;
    private CSdtAssembler m_gSdtAsmbler;
    private CBatAssembler m_gBatAsmbler;
    private CEitAssembler m_gEitAsmbler;
    private CTdtAssembler m_gTdtAsmbler;
    private CTotAssembler m_gTotAsmbler;
    private CCustomAssembler m_gCustomAsmbler;

    /// <summary>
    /// UTC time of the last TDT/TOT assembly; MinValue makes the first Work4 call assemble them.
    /// </summary>
    private DateTime m_LastTimeTables;
    private bool[] m_bCustomTables = new bool[256];   // Custom tables, and ones no longer custom until assembled once more

    private CLogging m_gLogging;

    // The tables assembled in the actual (first) and other (second) pass
    static readonly int[] m_gActualTableIds = { TableIdConst.Pat, TableIdConst.Cat, TableIdConst.Pmt, TableIdConst.Nit_Actual,
                                                TableIdConst.Sdt_Actual, TableIdConst.Bat, TableIdConst.Eit_Pf_Actual,
                                                TableIdConst.Eit_Sched_Actual_Min };
    /// <summary>
    /// In both lists the first EIT schedule id stands for the whole schedule range, because
    /// AssembleTable handles the schedule only under that id.
    /// </summary>
    static readonly int[] m_gOtherTableIds = { TableIdConst.Nit_Other, TableIdConst.Sdt_Other, TableIdConst.Eit_Pf_Other,
                                               TableIdConst.Eit_Sched_Other_Min };

    public void Init(IUnknownWrapper.CIUnknownRcw gIunkRcw,
                      TsOutControl gTsOutControl,
                      CTsCollection gTssIn,
                      CTsCollection gTssOut,
                      CTsCollection gTssActualsOut,
                      LogHandlerType gSendEventLog,
                      LogHandlerType gSendDebugLog,
                      int         iLogLevel,
                      CLogTsIdMapper gLogTsIdMapper,
                      RemuxConfigData.CRemuxConfigData gConfigData,
                      int iOutIdx)
    {
      try
      {
        m_gLogging        = new CLogging(gSendEventLog, gSendDebugLog, iLogLevel);

        m_gTsOutUiControl = gTsOutControl;
        m_TblInsIdx       = iOutIdx;
        m_gTssIn          = gTssIn;
        m_gTssOut         = gTssOut;
        m_gTssActualsOut  = gTssActualsOut;
        m_gLogTsIdMapper  = gLogTsIdMapper;
        m_gConfigData     = gConfigData;
        // The output TS is looked up again by DoSomethingWork1 on every round.
        m_gTsOut          = null;

        m_gPatAsmbler     = new CPatAssembler(gSendEventLog, gSendDebugLog, iLogLevel);
        m_gCatAsmbler     = new CCatAssembler(gSendEventLog, gSendDebugLog, iLogLevel);
        m_gPmtAsmbler     = new CPmtAssembler(gSendEventLog, gSendDebugLog, iLogLevel);
        m_gNitAsmbler     = new CNitAssembler(gSendEventLog, gSendDebugLog, iLogLevel);
        m_gSdtAsmbler     = new CSdtAssembler(gSendEventLog, gSendDebugLog, iLogLevel);
        m_gBatAsmbler     = new CBatAssembler(gSendEventLog, gSendDebugLog, iLogLevel);
        m_gEitAsmbler     = new CEitAssembler(gSendEventLog, gSendDebugLog, iLogLevel);
        m_gTdtAsmbler     = new CTdtAssembler(gSendEventLog, gSendDebugLog, iLogLevel);
        m_gTotAsmbler     = new CTotAssembler(gSendEventLog, gSendDebugLog, iLogLevel);
        m_gCustomAsmbler  = new CCustomAssembler(gSendEventLog, gSendDebugLog, iLogLevel);

        // The first ConfigChanged round marks every table id pending.
        m_gTableUpdatesAdm = new CTableUpdatesAdm();
        m_LastTimeTables  = DateTime.MinValue;

        // The PSI/SI status events of the table inserter
        m_gTblInsSwMuxItf = new ITblIns00Wrapper.CIControlTblIns00Rcw(gIunkRcw);
        m_gITblInsEventHandler = new CMyEventTblIns00Net();
        // Advice has to come first, because it returns the cookie that both subscriptions below
        // need.
        int iResult = m_gTblInsSwMuxItf.Advice(m_gITblInsEventHandler, ref m_iTblInsEventCookie);
        if (iResult != 0)
          throw new RemuxException("TblIns::Advice() Failure, ErrorCode : " + iResult.ToString("X"));
        iResult = m_gTblInsSwMuxItf.SubscribeTargetCyclingStatus(m_TblInsIdx, m_iTblInsEventCookie, ref m_uiCyclingSubscrId);
        // The dropping subscription is tried only after the cycling one succeeded; either failure
        // reaches the single check below with its own code.
        if (iResult == 0)
          iResult = m_gTblInsSwMuxItf.SubscribeSubTableDroppingStatus(m_TblInsIdx, m_iTblInsEventCookie, ref m_uiDroppingSubscrId);
        if (iResult != 0)
          throw new RemuxException("TblIns::Subscribe() Failure, ErrorCode : " + iResult.ToString("X"));

        // Reached only after Advice and both subscriptions succeeded.
        m_bStop           = false;
      }
      catch (Exception e)
      {
        m_gLogging.EventLog("Table Inserter Init failure\n\t" + e.Message.ToString());

        // Do debug logging
        if (m_gLogging != null && m_gLogging.IsInLevel(5))
          m_gLogging.DebugLog(5, "Table Inserter Init failure\n"
            + e.Message.ToString() + "\n" + e.StackTrace.ToString());

        throw new RemuxException(e.Message.ToString());
      }
    }

    /// <summary>
    /// Each of the ten assemblers keeps its own logger, so the new level is passed to all that
    /// exist.
    /// </summary>
    public override void SetLogLevel(int iNewLogLevel)
    {
      m_gLogging.SetLogLevel(iNewLogLevel);

      if (m_gPatAsmbler != null) m_gPatAsmbler.SetLogLevel(iNewLogLevel);
      if (m_gCatAsmbler != null) m_gCatAsmbler.SetLogLevel(iNewLogLevel);
      if (m_gPmtAsmbler != null) m_gPmtAsmbler.SetLogLevel(iNewLogLevel);
      if (m_gNitAsmbler != null) m_gNitAsmbler.SetLogLevel(iNewLogLevel);
      if (m_gSdtAsmbler != null) m_gSdtAsmbler.SetLogLevel(iNewLogLevel);
      if (m_gBatAsmbler != null) m_gBatAsmbler.SetLogLevel(iNewLogLevel);
      if (m_gEitAsmbler != null) m_gEitAsmbler.SetLogLevel(iNewLogLevel);
      if (m_gTdtAsmbler != null) m_gTdtAsmbler.SetLogLevel(iNewLogLevel);
      if (m_gTotAsmbler != null) m_gTotAsmbler.SetLogLevel(iNewLogLevel);
      if (m_gCustomAsmbler != null) m_gCustomAsmbler.SetLogLevel(iNewLogLevel);
    }

    public void InitWorker(IUnknownWrapper.CIUnknownRcw gIunkRcw)
    {
      try
      {
        // A separate wrapper for the worker passes, made from the interface handed in here.
        m_gTblInsSwMuxItfWork = new ITblIns00Wrapper.CIControlTblIns00Rcw(gIunkRcw);

        // Nothing to insert yet
        int iResult = m_gTblInsSwMuxItfWork.Cycle(m_TblInsIdx, null, null, 0);
        if (iResult != 0)
          throw new RemuxException("TblIns::Cycle() Failure, ErrorCode : " + iResult.ToString("X"));
      }
      catch (Exception e)
      {
        m_gLogging.EventLog("Table Inserter Init Worker failure\n\t" + e.Message.ToString());

        // Do debug logging
        if (m_gLogging != null && m_gLogging.IsInLevel(5))
          m_gLogging.DebugLog(5, "Table Inserter Init Worker failure\n"
            + e.Message.ToString() + "\n" + e.StackTrace.ToString());

        throw new RemuxException(e.Message.ToString());
      }
    }

    // Shows the PSI/SI rate of the table inserter and its cycling and dropping status
    public override void DoSomethingUI()
    {
      if (m_bStop)
        return;
      try
      {
        ITblIns00.CycleBoundType CycleStatus = ITblIns00.CycleBoundType.None;
        ITblIns00.CycleBoundType DroppingStatus = ITblIns00.CycleBoundType.None;
        // Both statuses start as None, which is what shows if the event handler leaves them
        // unchanged.
        m_gITblInsEventHandler.GetTblInsCyclingStatus(ref CycleStatus);
        m_gITblInsEventHandler.GetTblInsDroppingStatus(ref DroppingStatus);
        int iPsiSiBitrate = 0;
        int iResult = m_gTblInsSwMuxItf.GetPsiSiBitrate(m_TblInsIdx, ref iPsiSiBitrate);
        if (iResult != 0)
          throw new RemuxException("TblIns::GetPsiSiBitrate() Failure, ErrorCode : " + iResult.ToString("X"));
        // The control is optional; without one the values are read but shown nowhere.
        m_gTsOutUiControl?.SetPsiSiOutStreamInfo(iPsiSiBitrate, CycleStatus, DroppingStatus);
      }
      catch (Exception e)
      {
        m_gLogging.EventLog("Table Inserter UI failure\n\t" + e.Message.ToString());

        // Do debug logging
        if (m_gLogging != null && m_gLogging.IsInLevel(5))
          m_gLogging.DebugLog(5, "Table Inserter UI failure\n"
            + e.Message.ToString() + "\n" + e.StackTrace.ToString());

        throw new RemuxException(e.Message.ToString());
      }
    }

    // First pass: find the output TS and mark the tables its changes concern
    public void DoSomethingWork1(ref RemuxChangeType RemuxChange)
    {
      if (m_bStop)
        return;

      // An undefined logical id leaves m_gTsOut null, and passes 2 to 4 then return at once.
      LogTsIdType logTsId = m_gLogTsIdMapper.TopoOutIdx2LogTsId(m_TblInsIdx);
      m_gTsOut = logTsId.IsUndefined ? null : m_gTssOut.GetTs(new LogTsSelType(logTsId));
      if (m_gTsOut == null)
        return;

      if ((RemuxChange & RemuxChangeType.ConfigChanged) != 0)
      {
        // A config change rereads the minimum version time of all 256 table ids and marks each one
        // pending for both assembly and generation.
        TimeSpan[] gMinimumVersionTimes = new TimeSpan[256];
        for (int iTableId = 0; iTableId < 256; iTableId++)
        {
          ValueType gCycleProps = m_gConfigData.GetTsTableCycleProperties(logTsId, new TableIdType(iTableId));
          // Defaults to 5 seconds; a configured value of 0 or more replaces it, so -1 gives 5 s
          // and 0 gives 0 s.
          int iSeconds = 5;
          if (gCycleProps != null && ((TableCyclePropertiesType)gCycleProps).m_MinimumVersionTime.m_NumSeconds >= 0)
            iSeconds = ((TableCyclePropertiesType)gCycleProps).m_MinimumVersionTime.m_NumSeconds;
          gMinimumVersionTimes[iTableId] = new TimeSpan(0, 0, iSeconds);
          m_gTableUpdatesAdm.SetPendingTableUpdate(iTableId, ForceNewAsmGenType.Assembly | ForceNewAsmGenType.Generation);
        }
        m_gTableUpdatesAdm.SetMinimumVersionTimes(gMinimumVersionTimes);

        // The maximum PSI/SI bitrate of the table assembly (none when not set)
        ValueType gTableParams = m_gConfigData.GetTsTableParams(logTsId);
        int iResult = m_gTblInsSwMuxItfWork.SetPsiSiMaxBitrate(m_TblInsIdx,
                        (gTableParams != null) ? ((TableParamsType)gTableParams).m_MaxTableBitrate.m_Bitrate : 0);
        if (iResult != 0)
          throw new RemuxException("TblIns::SetPsiSiMaxBitrate() Failure, ErrorCode : " + iResult.ToString("X"));
      }
      else if ((RemuxChange & (RemuxChangeType.CompositionChanged | RemuxChangeType.AllocationChange | RemuxChangeType.TsInfoChange
                               | RemuxChangeType.NitActualOutChanged)) != 0)
      {
        // Tables made from the composition are only made anew when forced; unchanged ones give no sections
        foreach (int iTableId in m_gActualTableIds)
          m_gTableUpdatesAdm.SetPendingTableUpdate(iTableId, ForceNewAsmGenType.Assembly);
        // Only Assembly is forced here, not Generation as after a config change; the time tables
        // and custom tables are not marked at all.
        foreach (int iTableId in m_gOtherTableIds)
          m_gTableUpdatesAdm.SetPendingTableUpdate(iTableId, ForceNewAsmGenType.Assembly);
      }
    }

    // Second pass: the tables of the output TS itself (PSI, actual SI)
    public void DoSomethingWork2(ref RemuxChangeType RemuxChange)
    {
      // m_gTsOut comes from Work1 of the same round, so Work1 must run first.
      if (m_bStop || m_gTsOut == null)
        return;
      try
      {
        // AssembleTable is true only when it sent a subtable with sections; for the NIT actual
        // that raises NitActualOutChanged, one of the flags that makes Work1 mark the tables
        // again.
        foreach (int iTableId in m_gActualTableIds)
          if (AssembleTable(iTableId) && iTableId == TableIdConst.Nit_Actual)
            RemuxChange |= RemuxChangeType.NitActualOutChanged;
        // A table that is no longer custom is assembled once more: without instructions it has no
        // subtables, so it leaves the cycle as a dropped standard table does
        for (int iTableId = 0; iTableId < 256; iTableId++)
        {
          // Asked for every id from 0 to 255, standard tables included.
          bool bCustom = m_gConfigData.IsCustomTable(m_gTsOut.LogTsId, new TableIdType(iTableId));
          if (bCustom || m_bCustomTables[iTableId])
            AssembleTable(iTableId);
          // A table stays flagged while it is custom or still has an update pending; one just made
          // non-custom whose assembly is held back by its minimum version time stays flagged until
          // it is assembled.
          m_bCustomTables[iTableId] = bCustom || m_gTableUpdatesAdm.IsUpdatePending(iTableId);
        }
      }
      catch (Exception e)
      {
        // Logs and rethrows, so the rest of this pass is skipped after the failing table.
        HandleWorkException(e);
      }
    }

    // Third pass: the tables that describe other TSs (they may use the actual tables of the other outputs)
    public void DoSomethingWork3(ref RemuxChangeType RemuxChange)
    {
      if (m_bStop || m_gTsOut == null)
        return;
      try
      {
        // Only the four other-TS ids are tried here.
        foreach (int iTableId in m_gOtherTableIds)
          AssembleTable(iTableId);
      }
      catch (Exception e)
      {
        HandleWorkException(e);
      }
    }

    // Fourth pass: the time tables (each second) and the cycle of the subtables now set
    public void DoSomethingWork4(ref RemuxChangeType RemuxChange)
    {
      if (m_bStop || m_gTsOut == null)
        return;
      try
      {
        DateTime now = DateTime.UtcNow;
        // A last run at 10.4 s and a check at 11.2 s gives 0.8 s, and nothing happens; at 11.4 s
        // both time tables are made.
        if ((now - m_LastTimeTables).TotalSeconds >= 1)
        {
          m_LastTimeTables = now;
          // The time tables are forced to a new generation only, not a new assembly.
          m_gTableUpdatesAdm.SetPendingTableUpdate(TableIdConst.Tdt, ForceNewAsmGenType.Generation);
          m_gTableUpdatesAdm.SetPendingTableUpdate(TableIdConst.Tot, ForceNewAsmGenType.Generation);
          AssembleTable(TableIdConst.Tdt);
          AssembleTable(TableIdConst.Tot);
        }

        // Cleared below only after Cycle succeeds, so while it stays set a failed call is retried
        // in the next round.
        if (m_gTableUpdatesAdm.HasUpdatedTables)
        {
          LogTsIdType logTsId = m_gTsOut.LogTsId;
          ITblIns00.SubTableKeyType[] gKeys = m_gTableUpdatesAdm.GetCurrentTableKeys();
          ITblIns00.CyclePropertiesType[] gCycleProps = new ITblIns00.CyclePropertiesType[256];
          int iNumCycleProps = 0;
          // One cycle property entry for each table id that has a current key, in table-id order;
          // ids with no key are skipped.
          for (int iTableId = 0; iTableId < 256; iTableId++)
          {
            if (Array.FindIndex(gKeys, k => k.iTableId == iTableId) < 0)
              continue;
            ITblIns00.CyclePropertiesType props = new ITblIns00.CyclePropertiesType();
            props.iTableId = iTableId;
            // TDT and TOT are marked for UTC time update, and every other table for none.
            props.TimeUpdate = (iTableId == TableIdConst.Tdt || iTableId == TableIdConst.Tot) ? ITblIns00.TimeUpdateType.UTC : ITblIns00.TimeUpdateType.None;
            // Every section but the TDT's carries a CRC_32; an externally supplied one only when asked for
            props.bCrc32Update = (iTableId != TableIdConst.Tdt);
            TableAsmAndGenType gInstr = m_gConfigData.GetTsTableAsmAndGeneration(logTsId, new TableIdType(iTableId));
            if (gInstr is TableExternallySuppliedType)
            {
              ExternalTablePropertiesType extProps = ((TableExternallySuppliedType)gInstr).m_ExternalTableProperties;
              // An externally supplied table gets a CRC update only when the configuration asks
              // for one and section_syntax_indicator is 1; m_bAddCrc true with indicator 0 gives
              // none.
              props.bCrc32Update = extProps.m_bAddCrc && extProps.m_SyntaxIndicator == new FlagType(1);
            }
            ValueType gProps = m_gConfigData.GetTsTableCycleProperties(logTsId, new TableIdType(iTableId));
            if (gProps != null)
            {
              TableCyclePropertiesType cycleProps = (TableCyclePropertiesType)gProps;
              // Rates become periods in milliseconds: a target rate of 10 gives 100 and a rate of
              // 4 gives 250; a rate of 0 or less leaves the field at its default.
              if (cycleProps.m_TargetCycleRate.m_CycleRate > 0)
                props.iTargetCycleTime = (int)(1000 / cycleProps.m_TargetCycleRate.m_CycleRate);
              // The minimum rate sets the longest period allowed: a minimum rate of 2 gives
              // iMaxCycleTime 500.
              if (cycleProps.m_MinimumCycleRate.m_CycleRate > 0)
                props.iMaxCycleTime = (int)(1000 / cycleProps.m_MinimumCycleRate.m_CycleRate);
              // A negative section distance is clamped to 0.
              props.iMinSectionDistance = Math.Max(0, cycleProps.m_MinimumSectionDistance.m_SectionDistance);
              props.iRanking = (int)cycleProps.m_Priority;
            }
            gCycleProps[iNumCycleProps++] = props;
          }
          // Trimmed to the entries filled, so the array holds exactly one entry for each table id
          // that has keys.
          Array.Resize(ref gCycleProps, iNumCycleProps);

          // The offset is sent as whole seconds with the fraction dropped toward zero: 1 h 30 min
          // gives 5400.
          int iResult = m_gTblInsSwMuxItfWork.Cycle(m_TblInsIdx, gKeys, gCycleProps,
                                                    (int)m_gConfigData.GetTsTimeOffset(logTsId).TotalSeconds);
          if (iResult != 0)
            throw new RemuxException("TblIns::Cycle() Failure, ErrorCode : " + iResult.ToString("X"));
          m_gTableUpdatesAdm.HasUpdatedTables = false;
        }
      }
      catch (Exception e)
      {
        HandleWorkException(e);
      }
    }

    // Assembles a pending table by the configuration's instructions when its minimum version time
    // allows, and hands its changed subtables to the table inserter; true if a subtable changed
    private bool AssembleTable(int iTableId)
    {
      // Nothing happens unless an update is pending and allowed; a held-back table keeps its
      // pending mark and is tried again in a later round.
      if (!m_gTableUpdatesAdm.IsUpdatePending(iTableId) || !m_gTableUpdatesAdm.IsUpdateAllowed(iTableId))
        return false;

      LogTsIdType logTsId = m_gTsOut.LogTsId;
      TableIdType tableId = new TableIdType(iTableId);
      ForceNewAsmGenType ForceNewAsm = m_gTableUpdatesAdm.GetPendingTableUpdate(iTableId);
      TableAsmAndGenType gInstr = m_gConfigData.GetTsTableAsmAndGeneration(logTsId, tableId);
      DescrSortOrderType[] gSorting = m_gConfigData.GetTsTableDescrSorting(logTsId, tableId);
      ValueType gCycleProps = m_gConfigData.GetTsTableCycleProperties(logTsId, tableId);
      // The version number is Undefined when no cycle properties are configured.
      VersionNrType versionNr = (gCycleProps != null) ? ((TableCyclePropertiesType)gCycleProps).m_VersionNr : VersionNrType.Undefined;
      TimeSpan UtcOffset = m_gConfigData.GetTsTimeOffset(logTsId);
      // The arrays stay empty if no branch matches, for example a standard id outside the lists
      // whose instructions are not externally supplied; the table is then recorded with no
      // subtables.
      SubTableHolderType[] gSubTables = new SubTableHolderType[0];
      SubTableKeyType[] gSubTableKeys = new SubTableKeyType[0];

      if (iTableId == TableIdConst.Pat)
        m_gPatAsmbler.AssemblePatTable(m_gTsOut, versionNr, ForceNewAsm, gInstr, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Cat)
        m_gCatAsmbler.AssembleCatTable(m_gTssOut, m_gTsOut, versionNr, ForceNewAsm, gInstr, gSorting, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Pmt)
        m_gPmtAsmbler.AssemblePmtTable(m_gTssOut, m_gTsOut, versionNr, ForceNewAsm, gInstr, gSorting, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Nit_Actual)
        m_gNitAsmbler.AssembleNitActualTable(m_gTssIn, m_gTssOut, m_gTsOut, versionNr, ForceNewAsm, gInstr, gSorting, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Nit_Other)
        m_gNitAsmbler.AssembleNitOtherTable(m_gTssIn, m_gTssOut, m_gTsOut, versionNr, ForceNewAsm, gInstr, gSorting, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Sdt_Actual)
        m_gSdtAsmbler.AssembleSdtActualTable(m_gTssIn, m_gTssOut, m_gTsOut, versionNr, ForceNewAsm, gInstr, gSorting, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Sdt_Other)
        m_gSdtAsmbler.AssembleSdtOtherTable(m_gTssIn, m_gTssOut, m_gTsOut, versionNr, ForceNewAsm, gInstr, gSorting, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Bat)
        m_gBatAsmbler.AssembleBatTable(m_gTssOut, m_gTsOut, versionNr, ForceNewAsm, gInstr, gSorting, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Eit_Pf_Actual)
        m_gEitAsmbler.AssembleEitPfActualTable(m_gTssIn, m_gTssOut, m_gTsOut, versionNr, ForceNewAsm, gInstr, gSorting, UtcOffset, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Eit_Sched_Actual_Min)
        m_gEitAsmbler.AssembleEitSchedActualTable(m_gTssIn, m_gTssOut, m_gTsOut, versionNr, ForceNewAsm, gInstr, gSorting, UtcOffset, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Eit_Pf_Other)
        m_gEitAsmbler.AssembleEitPfOtherTable(m_gTssIn, m_gTssActualsOut, m_gTssOut, m_gTsOut, versionNr, ForceNewAsm, gInstr, gSorting, UtcOffset, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Eit_Sched_Other_Min)
        m_gEitAsmbler.AssembleEitSchedOtherTable(m_gTssIn, m_gTssActualsOut, m_gTssOut, m_gTsOut, versionNr, ForceNewAsm, gInstr, gSorting, UtcOffset, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Tdt)
        m_gTdtAsmbler.AssembleTdtTable(ForceNewAsm, gInstr, DateTime.UtcNow, ref gSubTables, ref gSubTableKeys);
      else if (iTableId == TableIdConst.Tot)
        m_gTotAsmbler.AssembleTotTable(m_gTssIn, m_gTssOut, m_gTsOut, ForceNewAsm, gInstr, gSorting, DateTime.UtcNow, ref gSubTables, ref gSubTableKeys);
      else if (gInstr is TableExternallySuppliedType)
      {
        // Custom table: long-form sections are told apart by their table_id_extension
        ExternalTablePropertiesType extProps = ((TableExternallySuppliedType)gInstr).m_ExternalTableProperties;
        SubTableFieldType ValidFields = (extProps.m_SyntaxIndicator == new FlagType(1)) ? SubTableFieldType.TableIdExt : SubTableFieldType.None;
        m_gCustomAsmbler.AssembleCustomTable(m_gTssOut, m_gTsOut, ValidFields, extProps.m_Pid, ForceNewAsm, gInstr, ref gSubTables, ref gSubTableKeys);
      }

      // Cleared whatever the assembler produced, so a table is not tried again until something
      // marks it anew.
      m_gTableUpdatesAdm.ClearPendingTableUpdate(iTableId);

      // EIT schedule subtables carry table ids 0x50..0x5F (0x60..0x6F): keep them under their first id
      bool bChanged = false;
      for (int i = 0; i < gSubTables.Length; i++)
      {
        SectionHolderType[] gSections = gSubTables[i].m_gSectionHolders;
        // Subtables without sections are not sent, so bChanged stays false when every subtable is
        // empty.
        if (gSections == null || gSections.Length == 0)
          continue;
        ITblIns00.SectionHolderType[] gTblInsSections = new ITblIns00.SectionHolderType[gSections.Length];
        // Only the section bytes are carried into the inserter's holder type.
        for (int j = 0; j < gSections.Length; j++)
          gTblInsSections[j].gSectionData = gSections[j].m_gSectionData;
        // A failure throws before SetCurrentTableUpdates, so the administration keeps its earlier
        // record for this table.
        int iResult = m_gTblInsSwMuxItfWork.SetSubTable(m_TblInsIdx, CTypeConvertor.Convert2TblInsKey(gSubTableKeys[i]), gTblInsSections);
        if (iResult != 0)
          throw new RemuxException("TblIns::SetSubTable() Failure, ErrorCode : " + iResult.ToString("X"));
        bChanged = true;
      }
      // Even an empty result is recorded; this is how a dropped or no-longer-custom table leaves
      // the keys that Work4 sends.
      m_gTableUpdatesAdm.SetCurrentTableUpdates(iTableId, gSubTables, gSubTableKeys);
      return bChanged;
    }

    /// <summary>
    /// Shared by the worker passes: it logs the message as an event and the stack trace at debug
    /// level 5, then rethrows with the message only.
    /// </summary>
    private void HandleWorkException(Exception e)
    {
      m_gLogging.EventLog("Table Inserter Worker failure\n\t" + e.Message.ToString());

      // Do debug logging
      if (m_gLogging != null && m_gLogging.IsInLevel(5))
        m_gLogging.DebugLog(5, "Table Inserter Worker failure\n"
          + e.Message.ToString() + "\n" + e.StackTrace.ToString());

      throw new RemuxException(e.Message.ToString());
    }

    // IDisposable implementation

    protected virtual void Dispose(bool disposing)
    {
      // Raised first, so every pass and the UI return before they touch the released wrappers.
      m_bStop = true;
      if (m_gTblInsSwMuxItfWork != null)
        m_gTblInsSwMuxItfWork.Dispose();
      // Each reference is nulled after Dispose, so a repeated call skips it.
      m_gTblInsSwMuxItfWork = null;
      if (m_gTblInsSwMuxItf != null)
        m_gTblInsSwMuxItf.Dispose();
      m_gTblInsSwMuxItf = null;
      if (m_gITblInsEventHandler != null)
        m_gITblInsEventHandler.Dispose();
      m_gITblInsEventHandler = null;
    }

    public void Dispose()
    {
      Dispose(true);
      // Take this object off the Finalization queue to prevent finalization
      // code for this object from executing a second time.
      System.GC.SuppressFinalize(this);
    }
  }
}
