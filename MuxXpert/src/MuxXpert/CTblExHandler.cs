using System;
using GarleRio.RemuxCommon;
using ITblEx00Wrapper;
using Logger;
using IUnknownWrapper;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Threading;
using MultiplexConfig;
using RemuxConfigData;
using TableProcessor00;
using RemuxControls;
using GarleRio.Mux.CommonTypes;
using TableDefinitions;

namespace MuxXpert
{
/// <summary>
/// <para>Table extractor handler</para>
/// </summary>
public partial class CTblExHandler : IHandler, IDisposable
{
#region private members

    // Pointer to service list
    IServiceList m_gTsInUiSvcList;

    /// <summary>Index of the table extractor</summary>
    int m_TbExIdx;

    // Stop flag; when set we should do nothing.
    bool m_bStop;

    // Update service list
    bool m_bUpdateSvcList;

    // Tss In from config
    CTsCollection m_gTssIn;

    // Remultiplexer Transport Stream
    CTs m_gTsIn;

    // Debug log handler
    LogHandlerType m_gDebugLogHandler;
    // Event log file handler
    LogHandlerType m_gEventLogHandler;
    // Current log level
    int m_iLogLevel;
    // Logging object shared between worker and UI thread
    CLogging m_gLogging;
    // Logical tsid mapper
    CLogTsIdMapper m_gLogTsIdMapper;

    // NIT-actual sectionholder (can be null)
    SubTableKeyType m_NitActualSubTableKey;
    SectionHolderType[] m_gNitActualSections;

    // TableProcessor objects for specific tables.
    CCatProcessor m_gCatProcessor;
    CPatProcessor m_gPatProcessor;
    CPmtProcessor m_gPmtProcessor;
    CNitProcessor m_gNitProcessor;
    CSdtProcessor m_gSdtProcessor;
    CEitProcessor m_gEitProcessor;
    CBatProcessor m_gBatProcessor;
    CTotProcessor m_gTotProcessor;
    CTdtProcessor m_gTdtProcessor;

    // RemuxConfigData
    CRemuxConfigData m_gConfigData;

    // Lock shared between worker and UI thread
    readonly object m_Lock;

#endregion

    private void Uninit()
    {
        Uninit_();
    }

#region private members

    /// <summary>
    /// Does alot of uninitialisation
    /// </summary>
    private void Uninit_()
    {
        m_bStop = true;
        // Uninitialize remote objects
        if (m_RoTsInfo != null)
        {
            CLogTsIdMapper tsIdMapper = m_gLogTsIdMapper;
            if (tsIdMapper != null)
            {
                LogTsIdType tsInLogIdx = tsIdMapper.TopoInIdx2LogTsId(m_TbExIdx);
                m_RoTsInfo.RemoveTs(tsInLogIdx);
            }
        }

        CIControlTblEx00Rcw swMuxItfWork = m_gTblExSwMuxItfWork;
        if (swMuxItfWork != null)
            ((IDisposable)swMuxItfWork).Dispose();
        m_gTblExSwMuxItfWork = null;
        // Cleanup managed stuff
        CMyEventTblEx00Net iTblExEventHandler = m_gITblExEventHandler;
        if (iTblExEventHandler != null)
            ((IDisposable)iTblExEventHandler).Dispose();
        m_gITblExEventHandler = null;
    }

#endregion

#region public members

    /// <summary>
    /// Initializes the main (UI) thread part of the handler
    /// </summary>
    /// <param name="gIunkRcw">Interface pointer to the Switch Multiplexer</param>
    /// <param name="gTsInSvcList">Transport Stream In service list from UI </param>
    /// <param name="gTssIn">Transport Streams In from config</param>
    /// <param name="gSendEventLog">Delegate for adding event log messages </param>
    /// <param name="gSendDebugLog">Delegate for adding debug log messages</param>
    /// <param name="iLogLevel">Debug log level</param>
    /// <param name="logTsIdMapper">TS - log mapper</param>  
    /// <param name="gConfigData">Config datainterpreter object</param>
    /// <param name="iInIdx">TsIn index</param>
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    public void Init(CIUnknownRcw gIunkRcw, IServiceList gTsInSvcList, CTsCollection gTssIn, LogHandlerType gSendEventLog,
                     LogHandlerType gSendDebugLog, int iLogLevel, CLogTsIdMapper logTsIdMapper,
                     CRemuxConfigData gConfigData, int iInIdx)
    {
        try
        {
            // Create logger
            m_gLogging = new CLogging(gSendEventLog, gSendDebugLog, iLogLevel);

            // Store log handlers, log level and stop flag
            m_gDebugLogHandler = gSendDebugLog;
            m_gEventLogHandler = gSendEventLog;
            m_iLogLevel = iLogLevel;

            // Create remote object
            m_RoTsInfo = RmxRemotingTsInfo.RoTsInfo.GetRoTsInfo();
            LogTsIdType tsInLogIdx = logTsIdMapper.TopoInIdx2LogTsId(iInIdx);
            m_RoTsInfo.AddTs(tsInLogIdx);

            // Save TsIn service list object and tables extractor index.
            // And take a copy of things that we need to restore the configuration
            m_gTsInUiSvcList = gTsInSvcList;
            m_TbExIdx = iInIdx;
            m_gTssIn = gTssIn;
            m_gLogTsIdMapper = logTsIdMapper;
            m_gConfigData = gConfigData;

            // Make RemuxControl Ts. We need an TS for the table extractor.
            // Add a new TS to the TsIn collection for RemuxControl.
            LogTsIdType logTsIdIdx = logTsIdMapper.TopoInIdx2LogTsId(iInIdx);
            CTs newTs = new CTs(NwIdType.Undefined, TsIdType.Undefined, logTsIdIdx);
            m_gTsIn = newTs;
            m_gTssIn.AddTs(newTs);

            // Unset stop flag
            m_bStop = false;
        }
        catch (Exception ex)
        {
            m_gLogging.EventLog("Table Extractor Init failure".Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t") + "\n\t" + ex.Message.ToString());
            if (m_gLogging != null && m_gLogging.IsInLevel(5))
                m_gLogging.DebugLog(5, "Table Extractor Init failure".Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t") + "\n" + ex.Message.ToString() + "\n" + ex.StackTrace.ToString());
            throw new RemuxException(ex.Message.ToString());
        }
    }

    /// <summary>Set a new log level</summary>
    /// <param name="iNewLogLevel">New log level</param>
    public override void SetLogLevel(int iNewLogLevel)
    {
        // Update logging object
        m_iLogLevel = iNewLogLevel;
        m_gLogging.SetLogLevel(iNewLogLevel);
        // Update table processors
        if (m_gCatProcessor != null) m_gCatProcessor.SetLogLevel(iNewLogLevel);
        if (m_gPatProcessor != null) m_gPatProcessor.SetLogLevel(iNewLogLevel);
        if (m_gPmtProcessor != null) m_gPmtProcessor.SetLogLevel(iNewLogLevel);
        if (m_gNitProcessor != null) m_gNitProcessor.SetLogLevel(iNewLogLevel);
        if (m_gSdtProcessor != null) m_gSdtProcessor.SetLogLevel(iNewLogLevel);
        if (m_gEitProcessor != null) m_gEitProcessor.SetLogLevel(iNewLogLevel);
        if (m_gBatProcessor != null) m_gBatProcessor.SetLogLevel(iNewLogLevel);
        if (m_gTotProcessor != null) m_gTotProcessor.SetLogLevel(iNewLogLevel);
        if (m_gTdtProcessor != null) m_gTdtProcessor.SetLogLevel(iNewLogLevel);
        // Update config data
        if (m_gConfigData != null) m_gConfigData.SetLogLevel(iNewLogLevel);
    }

    /// <summary>Handle a new character code table</summary>
    /// <param name="codeTable">New character coding table</param>
    public void SetCharCodeTable(DvbCharTable codeTable)
    {
        // Update service list if we have one
        if (m_gTsInUiSvcList != null)
            m_gTsInUiSvcList.SetCharCodeTable(codeTable);
        // Update UI using service list in main thread
        m_bUpdateSvcList = true;
    }

    /// <summary>
    /// All GUI interaction functions regarding the Remuliplexer In from the main thread
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification="Catching exception to be able to log them.")]
    public override void DoSomethingUI()
    {
        if (m_bStop)
            return;
        try
        {
            if (m_bUpdateSvcList)
            {
                // Lock so the worker thread wont acquire it while we're
                // changing stuff
                bool bAcquired = false;
                try
                {
                    Monitor.TryEnter(m_Lock, 10, ref bAcquired);
                    if (bAcquired)
                    {
                        m_bUpdateSvcList = false;
                        if (m_gTsInUiSvcList != null)
                            m_gTsInUiSvcList.InsertTsInfo(m_gTsIn);

                        m_RoTsInfo.SetTsContents(m_gTsIn);
                    }
                }
                finally
                {
                    if (bAcquired)
                        Monitor.Exit(m_Lock);
                }
            }
        }
        catch (Exception ex)
        {
            m_gLogging.EventLog("Table Extractor UI failure".Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t") + "\n\t" + ex.Message.ToString());
            if (m_gLogging != null && m_gLogging.IsInLevel(5))
                m_gLogging.DebugLog(5, "Table Extractor UI failure".Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t") + "\n" + ex.Message.ToString() + "\n" + ex.StackTrace.ToString());
            throw new RemuxException(ex.Message.ToString());
        }
    }

    // Switch Mux interface
    CIControlTblEx00Rcw m_gTblExSwMuxItfWork;
    CMyEventTblEx00Net m_gITblExEventHandler;
    int m_iTblExEventCookie;
    uint m_uiTablesChangedSubscrId;

    // The PID list we'll tell the switch we need
    ITblEx00.SubTableKeyWildType[] m_gSubTableKeys;

    // Number of default (non-dynamic) subtablekeys
    int m_iDefaultSubTableKeyLength;

    // List of flags we'd like the switch to extract.
    ITblEx00.TablePropertiesType[] m_gTableProperties;

    // Structs used for timestamp conversion
    TimeSpan m_UtcTsUtcDiff;
    TimeSpan m_UtcTsTdtDiff;
    TimeSpan m_UtcTimeOffset;
    bool m_TsTimeCorrByTdt;

    // Remote object
    private RmxRemotingTsInfo.RoTsInfo m_RoTsInfo;

    /// <summary>
    /// Initializes the switch part of the Tables Extractor
    /// </summary>
    /// <param name="gIunkRcw">Interface pointer to the Switch Multiplexer</param>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification="Catching exception to be able to log them.")]
    public void InitWorker(CIUnknownRcw gIunkRcw)
    {
        try
        {
            // Create the interface work object
            m_gTblExSwMuxItfWork = new CIControlTblEx00Rcw(gIunkRcw);

            // Create table processors
            m_gCatProcessor = new CCatProcessor(m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel);
            m_gPatProcessor = new CPatProcessor(m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel);
            m_gPmtProcessor = new CPmtProcessor(m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel);
            m_gNitProcessor = new CNitProcessor(m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel);
            m_gSdtProcessor = new CSdtProcessor(m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel);
            m_gEitProcessor = new CEitProcessor(m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel);
            m_gBatProcessor = new CBatProcessor(m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel);
            m_gTotProcessor = new CTotProcessor(m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel);
            m_gTdtProcessor = new CTdtProcessor(m_gEventLogHandler, m_gDebugLogHandler, m_iLogLevel);

            // Clear timestamp conversion offsets
            m_UtcTsUtcDiff = new TimeSpan(0);
            m_UtcTimeOffset = new TimeSpan(0);
            m_UtcTsTdtDiff = new TimeSpan(0);
            m_TsTimeCorrByTdt = false;

            // Initialize m_gSubTableKeys and m_gTableProperties with all PIDs & Tables for ALL TSs
            InitTblExKeys();
            InitTblExProperties();

            int iRes = m_gTblExSwMuxItfWork.SetTableExtractorDirect(m_TbExIdx, null, null);
            if (iRes != 0)
                throw new RemuxException("TblEx::SetTableExtractorDirect() Failure, ErrorCode : " + iRes.ToString("X"));

            // Create an Advise object and register it
            CMyEventTblEx00Net iTblExEventHandler = new CMyEventTblEx00Net();
            m_gITblExEventHandler = iTblExEventHandler;

            iRes = m_gTblExSwMuxItfWork.Advice(iTblExEventHandler, ref m_iTblExEventCookie);
            if (iRes != 0)
                throw new RemuxException("TblEx::Advice() Failure, ErrorCode : " + iRes.ToString("X"));

            iRes = m_gTblExSwMuxItfWork.SubscribeSubTableChanged(m_TbExIdx, m_iTblExEventCookie, ref m_uiTablesChangedSubscrId);
            if (iRes != 0)
                throw new RemuxException("TblEx::Subscribe() Failure, ErrorCode : " + iRes.ToString("X"));

            // Get the extraction going
            iRes = m_gTblExSwMuxItfWork.SetTableExtractorDirect(m_TbExIdx, m_gSubTableKeys, m_gTableProperties);
            if (iRes != 0)
                throw new RemuxException("TblEx::SetTableExtractorDirect() Failure, ErrorCode : " + iRes.ToString("X"));
        }
        catch (Exception ex)
        {
            m_gLogging.EventLog("Table Extractor Init Worker failure".Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t") + "\n\t" + ex.Message.ToString());
            if (m_gLogging != null && m_gLogging.IsInLevel(5))
                m_gLogging.DebugLog(5, "Table Extractor Init Worker failure".Replace("\\r", "\r").Replace("\\n", "\n").Replace("\\t", "\t") + "\n" + ex.Message.ToString() + "\n" + ex.StackTrace.ToString());
            throw new RemuxException(ex.Message.ToString());
        }
    }

    /// <summary>Releases the handler</summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
#endregion

#region private members

    // Restarts EIT extraction: first all EIT subtables are removed from the
    // extraction, then the full set of subtable keys is restored.
    private void ResetEitExtraction()
    {
        int iRetVal;
        // Create set without EIT subtables
        ITblEx00.SubTableKeyWildType[] gSubTableKeysNoOtherEitPf;
        ITblEx00.SubTableKeyWildType[] gSubTableKeyArray;
        gSubTableKeyArray = m_gSubTableKeys;
        gSubTableKeysNoOtherEitPf = new ITblEx00.SubTableKeyWildType[gSubTableKeyArray.Length];
        // Do actual copy
        int i2, i3;
        i2 = 0;
        i3 = 0;
        if (0 < gSubTableKeyArray.Length)
        {
            do
            {
                int tableId = gSubTableKeyArray[i2].SubTableKey.iTableId;
                switch (tableId)
                {
                case 0x4E: // EIT p/f actual
                case 0x4F: // EIT p/f other
                    // Ignore these 'tids'
                    break;
                default:
                    // Skip EIT schedule actual (0x50..0x5F) and other (0x60..0x6F)
                    if ((tableId < 0x50 || tableId > 0x5F) && (tableId < 0x60 || tableId > 0x6F))
                    {
                        gSubTableKeysNoOtherEitPf[i3] = gSubTableKeyArray[i2];
                        i3 = i3 + 1;
                    }
                    break;
                }
                i2 = i2 + 1;
                gSubTableKeyArray = m_gSubTableKeys;
            }
            while (i2 < gSubTableKeyArray.Length);
        }
        Array.Resize(ref gSubTableKeysNoOtherEitPf, i3);

        // Set extraction for PIDs without EIT
        iRetVal = m_gTblExSwMuxItfWork.SetTableExtractorDirect(m_TbExIdx, gSubTableKeysNoOtherEitPf, m_gTableProperties);
        if (iRetVal != 0)
            throw new RemuxException("TblEx::SetTableExtractorDirect() Failure, ErrorCode : " + iRetVal.ToString("X"));

        iRetVal = m_gTblExSwMuxItfWork.SetTableExtractorDirect(m_TbExIdx, m_gSubTableKeys, m_gTableProperties);
        if (iRetVal != 0)
            throw new RemuxException("TblEx::SetTableExtractorDirect() Failure, ErrorCode : " + iRetVal.ToString("X"));
    }

    private void ReInitTblExKeys()
    {
        // Store old values
        ITblEx00.SubTableKeyWildType[] oldSubTableKeys = (ITblEx00.SubTableKeyWildType[])m_gSubTableKeys.Clone();
        int iOldDefaultLength = m_iDefaultSubTableKeyLength;
        int i, iDynCount = 0;
        int iRetVal;
        bool bChanged;
        iDynCount = m_gSubTableKeys.Length - iOldDefaultLength;

        // Get current values from caller
        InitTblExKeys();
        // In case the subtablekeys changed, copy the dynamic subtablekeys from the
        // old array to the new one.
        if (iOldDefaultLength != m_iDefaultSubTableKeyLength)
            bChanged = true;
        else
            bChanged = false;

        for (i = 0; i < m_iDefaultSubTableKeyLength && !bChanged; i += 1)
            bChanged = !Equals(m_gSubTableKeys[i], oldSubTableKeys[i]);
        if (bChanged)
        {
            Array.Resize(ref m_gSubTableKeys, (m_iDefaultSubTableKeyLength + iDynCount));

            // Add dynamically generated pids.
            for (i = 0; i < iDynCount; i++)
            {
                m_gSubTableKeys[m_iDefaultSubTableKeyLength + i] = oldSubTableKeys[i + iOldDefaultLength];
            }

            InitTblExProperties();
            // Transfer new values to the switch
            iRetVal = m_gTblExSwMuxItfWork.SetTableExtractorDirect(m_TbExIdx, m_gSubTableKeys, m_gTableProperties);
            if (iRetVal != 0)
                throw new RemuxException("TblEx::SetTableExtractorDirect() Failure, ErrorCode : " + iRetVal.ToString("X"));
        }
        else
        {
            // Nothing changed; keep the old keys including the dynamic ones
            m_gSubTableKeys = oldSubTableKeys;
        }
    }
#endregion

    /// <summary>Releases the handler's resources</summary>
    /// <param name="bDisposing">True when called from Dispose()</param>
    protected virtual void Dispose(bool bDisposing)
    {
        Uninit_();
    }
}
}
