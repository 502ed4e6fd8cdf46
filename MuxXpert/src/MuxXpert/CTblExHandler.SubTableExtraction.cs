/*
 * Drives one input's table extractor and passes what it finds to the table processors. The
 * constructor leaves the handler stopped. InitTblExKeys builds the default subtable keys, which
 * are a fixed list of table ids and PIDs plus the EIT schedule range, minus those the
 * configuration skips. SetPmtKeys appends one PMT key per service of the input TS and sends the
 * full key list to the extractor. On each work call DoSomethingWork rereads the time offset and
 * keys after a config change, fetches the changed subtables and, under m_Lock, hands them to
 * ProcessSubTable, the PAT ones first, then rebuilds the PMT keys if a PAT asked for it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using RemuxConfigDataTypes;
using TableDefinitions;

namespace MuxXpert
{
public partial class CTblExHandler
{
    // The PSI/SI an input's extractor is asked for: table id and PID
    static readonly int[,] m_gDefaultTables =
    {
        { TableIdConst.Pat, PidConst.Pat },
        { TableIdConst.Cat, PidConst.Cat },
        { TableIdConst.Nit_Actual, PidConst.Nit_Actual },
        { TableIdConst.Nit_Other, PidConst.Nit_Other },
        { TableIdConst.Sdt_Actual, PidConst.Sdt_Actual },
        { TableIdConst.Sdt_Other, PidConst.Sdt_Other },
        { TableIdConst.Bat, PidConst.Bat },
        { TableIdConst.Eit_Pf_Actual, PidConst.Eit_Pf_Actual },
        { TableIdConst.Eit_Pf_Other, PidConst.Eit_Pf_Other },
        { TableIdConst.Tdt, PidConst.Tdt },
        { TableIdConst.Tot, PidConst.Tot }
    };

    /// <summary>
    /// Starts stopped, so DoSomethingWork returns at once until m_bStop is cleared.
    /// </summary>
    public CTblExHandler()
    {
        // The lock DoSomethingWork holds while it processes changed subtables and rebuilds the PMT
        // keys.
        m_Lock = new object();
        m_bStop = true;
    }

    /// <summary>
    /// Sets m_gSubTableKeys to the default tables of this input (PSI/SI and EIT schedule), leaving
    /// out those whose table properties in the configuration skip extraction.
    /// </summary>
    private void InitTblExKeys()
    {
        // The extractor index is an input topology index; the configuration is keyed by the
        // logical TS id it maps to.
        LogTsIdType logTsId = m_gLogTsIdMapper.TopoInIdx2LogTsId(m_TbExIdx);
        List<ITblEx00.SubTableKeyWildType> gKeys = new List<ITblEx00.SubTableKeyWildType>();
        // Keys come out in table-id order, and only ids up to TableIdConst.Tot are considered at
        // all.
        for (int iTableId = 0; iTableId <= TableIdConst.Tot; iTableId++)
        {
            int iPid = -1;
            // Linear search of the default list; an id missing from it keeps -1 and is skipped,
            // unless it lies in the EIT schedule range.
            for (int i = 0; i < m_gDefaultTables.GetLength(0); i++)
                if (m_gDefaultTables[i, 0] == iTableId)
                    iPid = m_gDefaultTables[i, 1];
            // Every EIT schedule id, actual and other, is asked for on PidConst.Eit_Sched_Actual.
            if (iTableId >= TableIdConst.Eit_Sched_Actual_Min && iTableId <= TableIdConst.Eit_Sched_Other_Max)
                iPid = PidConst.Eit_Sched_Actual;
            if (iPid < 0)
                continue;
            // A null result means no table properties are configured, and the table is then
            // extracted.
            ValueType gProps = m_gConfigData.GetTsTableExProperties(logTsId, new TableIdType(iTableId));
            if (gProps != null && ((TablePropertiesType)gProps).SkipExtraction)
                continue;
            // Only current subtables (current_next_indicator 1) are asked for; the key's other
            // fields keep their default values.
            ITblEx00.SubTableKeyWildType key = new ITblEx00.SubTableKeyWildType();
            key.SubTableKey.iTableId = iTableId;
            key.SubTableKey.iPid = iPid;
            key.SubTableKey.iCurrentNextIndicator = 1;
            gKeys.Add(key);
        }
        m_gSubTableKeys = gKeys.ToArray();
        // Records how many keys are defaults, so SetPmtKeys can keep that prefix and drop the PMT
        // keys of an older PAT.
        m_iDefaultSubTableKeyLength = m_gSubTableKeys.Length;
    }

    /// <summary>Sets m_gTableProperties, one for each subtable key</summary>
    private void InitTblExProperties()
    {
        // The entries keep default values; SetPmtKeys calls this after each key rebuild, so the
        // properties array always matches the key array in length when both go to the extractor.
        m_gTableProperties = new ITblEx00.TablePropertiesType[m_gSubTableKeys.Length];
    }

    // Sets the dynamic subtable keys (the PMTs of the PAT) after the default ones
    private void SetPmtKeys()
    {
        // Starts again from the default keys only, which drops every PMT key added for an earlier
        // PAT.
        List<ITblEx00.SubTableKeyWildType> gKeys = new List<ITblEx00.SubTableKeyWildType>();
        for (int i = 0; i < m_iDefaultSubTableKeyLength; i++)
            gKeys.Add(m_gSubTableKeys[i]);
        // The PMT PIDs come from the services of m_gTsIn.
        foreach (CSvc gSvc in m_gTsIn.TsSvcs)
        {
            ITblEx00.SubTableKeyWildType key = new ITblEx00.SubTableKeyWildType();
            key.SubTableKey.iTableId = TableIdConst.Pmt;
            key.SubTableKey.iPid = gSvc.PmtPid.m_Pid;
            key.SubTableKey.iCurrentNextIndicator = 1;
            // Contains compares the key structs field by field, so services that share a PMT PID
            // add one key; services on PIDs 0x100, 0x100 and 0x101 add two.
            if (!gKeys.Contains(key))
                gKeys.Add(key);
        }
        m_gSubTableKeys = gKeys.ToArray();
        InitTblExProperties();
        // Sends keys and properties through the worker interface; a nonzero result throws, and
        // DoSomethingWork logs it and rethrows it as RemuxException.
        int iRes = m_gTblExSwMuxItfWork.SetTableExtractorDirect(m_TbExIdx, m_gSubTableKeys, m_gTableProperties);
        if (iRes != 0)
            throw new RemuxException("TblEx::SetTableExtractorDirect() Failure, ErrorCode : " + iRes.ToString("X"));
    }

    /// <summary>
    /// Hands the subtables the table extractor found changed to the table processors (the PAT
    /// first) and marks the input's TS info as changed.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification="Catching exception to be able to log them.")]
    public void DoSomethingWork(ref RemuxChangeType RemuxChange)
    {
        if (m_bStop)
            return;
        try
        {
            // After a config change the time offset used for EIT is reread and the keys rebuilt
            // before any changes are fetched.
            if ((RemuxChange & RemuxChangeType.ConfigChanged) != 0)
            {
                m_UtcTimeOffset = m_gConfigData.GetTsTimeOffset(m_gLogTsIdMapper.TopoInIdx2LogTsId(m_TbExIdx));
                ReInitTblExKeys();
            }

            ITblEx00.SubTableChangedType[] gChanged = null;
            DateTime timeStamp = DateTime.MinValue;
            // A false result means there are no changed subtables, and the round ends without
            // touching RemuxChange or the service list.
            if (!m_gITblExEventHandler.GetChangedSubTables(ref gChanged, ref timeStamp))
                return;

            // Any other code that takes m_Lock sees this round's processor updates and key rebuild
            // either all done or not yet begun.
            lock (m_Lock)
            {
                LogTsIdType logTsId = m_gLogTsIdMapper.TopoInIdx2LogTsId(m_TbExIdx);
                bool bPatChanged = false;
                // PAT subtables go first; bPatChanged collects whether any of them asks for the
                // PMT keys to be rebuilt.
                foreach (ITblEx00.SubTableChangedType gSubTable in gChanged)
                    if (gSubTable.SubTableKey.iTableId == TableIdConst.Pat)
                        bPatChanged |= ProcessSubTable(logTsId, gSubTable);
                // The second loop handles all other tables; PAT subtables are skipped here but
                // still raise TsInfoChange.
                foreach (ITblEx00.SubTableChangedType gSubTable in gChanged)
                {
                    if (gSubTable.SubTableKey.iTableId != TableIdConst.Pat)
                        ProcessSubTable(logTsId, gSubTable);
                    // The time tables change each second; the output makes its own
                    if (gSubTable.SubTableKey.iTableId != TableIdConst.Tdt && gSubTable.SubTableKey.iTableId != TableIdConst.Tot)
                        RemuxChange |= RemuxChangeType.TsInfoChange;
                }
                // The keys are rebuilt only after all processing, so PMTs changed in this round
                // were fetched under the old keys.
                if (bPatChanged)
                    SetPmtKeys();
                // Set whenever changed subtables were processed, even if only the TDT or TOT
                // changed.
                m_bUpdateSvcList = true;
            }
        }
        catch (Exception ex)
        {
            m_gLogging.EventLog("Table Extractor Worker failure\n\t" + ex.Message.ToString());
            if (m_gLogging != null && m_gLogging.IsInLevel(5))
                m_gLogging.DebugLog(5, "Table Extractor Worker failure\n" + ex.Message.ToString() + "\n" + ex.StackTrace.ToString());
            // Rethrown with only the message; the stack trace went to the debug log at level 5.
            throw new RemuxException(ex.Message.ToString());
        }
    }

    // Hands one changed subtable to the processor of its table id; a subtable without sections is removed
    private bool ProcessSubTable(LogTsIdType logTsId, ITblEx00.SubTableChangedType gSubTable)
    {
        ITblEx00.SubTableKeyType k = gSubTable.SubTableKey;
        // The extractor key is copied field by field into the processors' own key type.
        SubTableKeyType key = new SubTableKeyType(k.iTableId, k.iTableIdExtension, k.iSubTableId1, k.iSubTableId2, k.iCurrentNextIndicator, k.iPid);
        SectionHolderType[] gSections = CTypeConvertor.TblExSections2Sections(gSubTable.gSections);
        // An empty section list after conversion selects the processor's Remove call instead of
        // its Process call.
        bool bRemove = (gSections.Length == 0);
        // The SDT, EIT, TDT and TOT processors fill these; this method returns only the PAT
        // result.
        bool bOnwIdChanged = false, bTsIdChanged = false, bDescrChanged = false;
        DateTime tdtUtcTime = DateTime.MinValue;
        int iTableId = k.iTableId;

        // A PAT with sections returns ProcessPat's answer, while a removed PAT falls through to
        // the last line and returns true.
        if (iTableId == TableIdConst.Pat)
        {
            if (bRemove) m_gPatProcessor.RemovePat(m_gTssIn, logTsId, key);
            else return m_gPatProcessor.ProcessPat(m_gTssIn, logTsId, key, gSections);
        }
        else if (iTableId == TableIdConst.Cat)
        {
            if (bRemove) m_gCatProcessor.RemoveCat(m_gTssIn, logTsId, key);
            else m_gCatProcessor.ProcessCat(m_gTssIn, logTsId, key, gSections);
        }
        else if (iTableId == TableIdConst.Pmt)
        {
            if (bRemove) m_gPmtProcessor.RemovePmt(m_gTssIn, logTsId, key);
            else m_gPmtProcessor.ProcessPmt(m_gTssIn, logTsId, key, gSections);
        }
        else if (iTableId == TableIdConst.Nit_Actual || iTableId == TableIdConst.Nit_Other)
        {
            if (bRemove) m_gNitProcessor.RemoveNit(m_gTssIn, logTsId, key);
            else m_gNitProcessor.ProcessNit(m_gTssIn, logTsId, key, gSections);
        }
        else if (iTableId == TableIdConst.Sdt_Actual)
        {
            if (bRemove) m_gSdtProcessor.RemoveSdtActual(m_gTssIn, logTsId, key);
            else m_gSdtProcessor.ProcessSdtActual(m_gTssIn, logTsId, key, gSections, ref bOnwIdChanged, ref bTsIdChanged);
        }
        else if (iTableId == TableIdConst.Sdt_Other)
        {
            if (bRemove) m_gSdtProcessor.RemoveSdtOther(m_gTssIn, logTsId, key);
            else m_gSdtProcessor.ProcessSdtOther(m_gTssIn, logTsId, key, gSections);
        }
        else if (iTableId == TableIdConst.Bat)
        {
            if (bRemove) m_gBatProcessor.RemoveBat(m_gTssIn, logTsId, key);
            else m_gBatProcessor.ProcessBat(m_gTssIn, logTsId, key, gSections);
        }
        else if (iTableId == TableIdConst.Eit_Pf_Actual || (iTableId >= TableIdConst.Eit_Sched_Actual_Min && iTableId <= TableIdConst.Eit_Sched_Actual_Max))
        {
            // EIT actual covers the present/following id and the schedule ids from
            // Eit_Sched_Actual_Min to Eit_Sched_Actual_Max, with m_UtcTimeOffset passed on to the
            // processor.
            if (bRemove) m_gEitProcessor.RemoveEitActual(m_gTssIn, logTsId, key);
            else m_gEitProcessor.ProcessEitActual(m_gTssIn, logTsId, key, gSections, m_UtcTimeOffset, ref bOnwIdChanged, ref bTsIdChanged);
        }
        else if (iTableId == TableIdConst.Eit_Pf_Other || (iTableId >= TableIdConst.Eit_Sched_Other_Min && iTableId <= TableIdConst.Eit_Sched_Other_Max))
        {
            if (bRemove) m_gEitProcessor.RemoveEitOther(m_gTssIn, logTsId, key);
            else m_gEitProcessor.ProcessEitOther(m_gTssIn, logTsId, key, gSections, m_UtcTimeOffset);
        }
        else if (iTableId == TableIdConst.Tdt)
        {
            if (bRemove) m_gTdtProcessor.RemoveTdt(m_gTssIn, logTsId, key);
            else m_gTdtProcessor.ProcessTdt(m_gTssIn, logTsId, key, gSections, ref tdtUtcTime);
        }
        else if (iTableId == TableIdConst.Tot)
        {
            if (bRemove) m_gTotProcessor.RemoveTot(m_gTssIn, logTsId, key);
            else m_gTotProcessor.ProcessTot(m_gTssIn, logTsId, key, gSections, ref bDescrChanged);
        }
        // Every table other than the PAT returns false: a removed CAT gives false, a removed PAT
        // gives true.
        return bRemove && iTableId == TableIdConst.Pat;
    }
}
}
