/*
 * Assigns output PIDs, PMT PIDs, service ids and component tags for a multiplex compose, then
 * derives per-PID remove levels and ISDB-T layer maps from the streams' assigned values.
 * PidAllocation walks the CTs tree in a fixed order of passes: mandatory values, then incoming
 * PIDs, then the previous run's output PIDs, then preferred values, then any free PID, so earlier
 * passes claim PIDs before later ones can. Each stream is keyed by logical TS id and source PID,
 * so two streams with the same pair share one output PID. The reserved-PID table and the fixed
 * layer map persist between calls until replaced. The allocation tables are cleared at the start
 * of every run, and the last PID and PMT mappings are kept to steer the next one.
 */
using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using Logger;
using System.Runtime.InteropServices;

namespace Allocator
{
    /// <summary>
    /// Represents the compose allocator which is capable of conflict resolution between pids used in the
    /// multiplex compose.Pid and component tag allocation step of this algorithm does it conflict resolution.
    /// </summary>
    public class CAllocator
    {
        /// <summary><c>CLogging</c> object for logging</summary>
        private CLogging m_gLogging;

        /// <summary>Component tag</summary>
        private bool[] m_gComponentTagAllocation;

        /// <summary>Service Identifier</summary>
        private bool[] m_gSvcIdAllocation;

        /// <summary>Reserved Pids</summary>
        private bool[] m_gReservedPids;

        /// <summary>
        /// Elementary stream PID and PCR PID that are already allocated, except PMT PIDs and null packet
        /// PID
        /// </summary>
        private bool[] m_gAllocatedPids;

        /// <summary>PID mapping</summary>
        private Dictionary<int, int> m_gPidMapping;

        /// <summary>Current PidMappings</summary>
        private PidMappingType[] m_gCurrentPidMappings;

        /// <summary>Current Pmt PidMappings</summary>
        private Dictionary<int, int> m_gCurrentPmtPidMappings;

        /// <summary><c>IsdbtLayer</c> for default in next algorithm</summary>
        private IsdbtLayer m_DefaultIsdbtLayer;

        /// <summary>Fixed pid to layer mappings</summary>
        private Dictionary<int, IsdbtLayer> m_gFixedPid2LayerMappings;

        /// <summary>Unreferenced stream's code</summary>
        private const int cUnrefdStreamLevel = 4;
        /// <summary>Timed stream's code</summary>
        private const int cTimedStreamLevel = 0;
        /// <summary>UnTimed stream's code</summary>
        private const int cUnTimedStreamLevel = 4;
        /// <summary>PSI stream's code</summary>
        private const int cPsiStreamLevel = 2;
        /// <summary>SI stream's code</summary>
        private const int cSiStreamLevel = 1;
        /// <summary>EMM stream's code</summary>
        private const int cEmmStreamLevel = 2;
        /// <summary>ECM stream's code</summary>
        private const int cEcmStreamLevel = 3;

        /// <summary>Highest PID value</summary>
        private const int cMaxPid = 8191;
        /// <summary>PID of the null packets</summary>
        private const int cNullPid = 8191;

        /// <summary>Log level for errors</summary>
        private const int cLogError = 0;
        /// <summary>Log level for warnings</summary>
        private const int cLogWarning = 1;
        /// <summary>Log level for information</summary>
        private const int cLogInfo = 3;
        /// <summary>Log level for function tracing</summary>
        private const int cLogFunction = 4;

        /// <summary>
        /// Represents an <c>Allocator</c> class instance with static logging(log level, logger)
        /// </summary>
        /// <param name="gEventLogHandler">an Event logging handler</param>
        /// <param name="gDebugLogHandler">a Debug logging handler</param> 
        /// <param name="iLogLevel">level of logging</param>
        public CAllocator(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler,
            int iLogLevel)
        {
            
            // Both constructors go through AllocatorInit, so every table is sized and the
            // reserved-PID baseline is in place before any public method can run.
            AllocatorInit(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>
        /// Represents an <c>Allocator</c> class instance with static logging(log level, logger)
        /// </summary>
        public CAllocator()
        {
            // Passes no handlers and a log level of -1 to CLogging; whether anything is logged is
            // then decided inside CLogging, not here.
            AllocatorInit(null, null, -1); 
            
        }

        /// <summary>
        /// Initializes log level and logger
        /// </summary>
        /// <param name="gEventLogHandler">an Event logging handler</param>
        /// <param name="gDebugLogHandler">a Debug Logging handler</param> 
        /// <param name="iLogLevel">level of logging</param>  
        private void AllocatorInit(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, 
            int iLogLevel)
        {
          
            // The logger is created before the tables because the allocation methods test
            // m_gLogging.IsInLevel on their error and info paths and must never find it null.
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            // One flag per 8-bit component tag value. AllocateCompTag indexes this table directly,
            // so tags must be 0..255.
            m_gComponentTagAllocation = new bool[256];
            // One flag per 16-bit service id. AllocateSvcId reduces requested ids modulo 65536
            // before indexing, so any non-negative id fits.
            m_gSvcIdAllocation = new bool[65536];
            // 8192 entries, one per PID 0..8191 (cMaxPid + 1). The table must exist before the
            // SetReservedPids call below fills it.
            m_gReservedPids = new bool[8192];
            // Created before SetFixedPid2LayerMapping is called, because that method clears this
            // dictionary and would fail on a null field.
            m_gFixedPid2LayerMappings = new Dictionary<int, IsdbtLayer>();
            // Loads only the built-in reserved PIDs; user-reserved PIDs are added later through
            // SetReservedPids or AddReservedPid.
            SetReservedPids(null);
            // GetPid2Layer applies this layer to the PSI/SI PIDs it seeds and to any stream
            // without its own layer, until SetDefaultIsdbtLayer replaces it.
            m_DefaultIsdbtLayer = IsdbtLayer.None;
            SetFixedPid2LayerMapping(null);
            // Source-to-destination map keyed by logical TS id times 0x10000 plus source PID.
            // PidAllocation empties it at the start of every run.
            m_gPidMapping = new Dictionary<int, int>();
            m_gPidMapping.Clear();
            GC.KeepAlive(this);
            // Per-run occupancy of output PIDs, sized like the reserved table so that the same PID
            // indexes both.
            m_gAllocatedPids = new bool[8192];
            ClearPidAllocation();
            // Null means there was no earlier run, so the first PidAllocation skips the alignment
            // step that reuses previous output PIDs.
            m_gCurrentPidMappings = null;
            // Maps service id plus logical TS id times 0x10000 to the PMT PID chosen in the
            // current run; it starts empty, so no PMT PID is shared on the first run.
            m_gCurrentPmtPidMappings = new Dictionary<int, int>();
        }

        /// <summary>Sets the log level</summary>
        /// <param name="iLogLevel">log level</param>
        public void SetLogLevel(int iLogLevel)
        {
            // Changes only the logging threshold. Allocation tables, reserved PIDs and layer
            // mappings are untouched.
            m_gLogging.SetLogLevel(iLogLevel);
            GC.KeepAlive(this);
        }

        /// <summary>Sets reserved pids</summary>
        /// <param name="gPids">List of Non-usable Pids</param>
        public void SetReservedPids(PidType[] gPids)
        {
            // Each call rebuilds the whole table from the baseline, so PIDs added earlier through
            // AddReservedPid or a previous call are dropped unless gPids lists them again.
            int PidIndex;
            // PIDs 0 to 31 are reserved in every baseline.
            for (int i = 0; 32 > i; i++)
            {
                m_gReservedPids[i] = true;
            }

            // The general range 32..8187 starts free.
            for (int i = 32; 8188 > i; i++)
            {
                m_gReservedPids[i] = false;
            }
            // Of the top four PIDs, 8188, 8189 and the null PID are reserved and 8190 stays
            // usable. With this baseline, 8157 of the 8192 PIDs can be found by a free search.
            m_gReservedPids[8188]                                              = true;
            m_gReservedPids[8189]                                              = true;
            m_gReservedPids[8190]                                              = false;
            m_gReservedPids[cNullPid]                                          = true;
            
            // A null or empty list leaves only the baseline. Each entry's m_Pid indexes the table
            // directly and must be 0..8191. A duplicate entry sets the same flag twice and has no
            // further effect.
            if(gPids != null)
            {
                int Length = gPids.Length;
                if (Length > 0)
                {
                    for (PidIndex = 0; PidIndex < Length; PidIndex++)
                    {
                        // Reserved PIDs are skipped by every search in AllocateFreePid and refused
                        // to non-overrule fixed requests. Mandatory requests use overrule and may
                        // still take them.
                        m_gReservedPids[gPids[PidIndex].m_Pid] = true;
                    }
                }
            }
        }

        /// <summary>Clears reserved Pids</summary>
        public void ClearReservedPids()
        {
            // Restores the built-in baseline only; every user-reserved PID is released.
            SetReservedPids(null);
        }

        /// <summary>Add a new reserved Pid</summary>
        /// <param name="pid">New Pid to be reserved</param>
        public void AddReservedPid(PidType pid)
        {
            // Adds to the current set without a reset. The flag stays until the next
            // SetReservedPids or ClearReservedPids call, and m_Pid must be 0..8191.
            m_gReservedPids[pid.m_Pid] = true;
        }

        /// <summary>Set Pid 2 Layer mappings</summary>
        /// <param name="gPid2Layer">Tables of fixed pid to layer mappings</param>
        public void SetFixedPid2LayerMapping(Dictionary<int, IsdbtLayer> gPid2Layer)
        {
            // The old mapping is cleared first, so passing null removes every fixed PID-to-layer
            // entry.
            m_gFixedPid2LayerMappings.Clear();
            if (gPid2Layer != null)
            {
                   // Entries are copied into the allocator's own dictionary, so later changes to
                   // the caller's dictionary have no effect. Keys must be 0..8191 because
                   // GetPid2Layer uses them as array indexes.
                   foreach (KeyValuePair<int, IsdbtLayer> item in gPid2Layer)
                   {
                       m_gFixedPid2LayerMappings[item.Key] = item.Value;
                   }
            }
            GC.KeepAlive(this);
        }

        /// <summary>Set default Isdb-t layer in the algorithm</summary>
        /// <param name="layer">Default Isdb-t layer for the next algorithm</param>
        public void SetDefaultIsdbtLayer(IsdbtLayer layer)
        {
            // Read only by GetPid2Layer. It has no effect on PID, tag or service id allocation.
            m_DefaultIsdbtLayer = layer;
        }

        /// <summary>TS compose and PID mappings if any</summary>
        /// <param name="gTsCompose">A <c>TsCompose</c> object</param>
        public void PidAllocation(CTs gTsCompose)
        {
            // Overload that does not try to keep incoming PIDs. Unassigned streams search upward
            // from PID 0 unless a mandatory, previous or preferred PID applies.
            PidAllocation(gTsCompose, false);
        }

        /// <summary>Pid allocation</summary>
        /// <param name="gTsCompose">TS compose</param>
        /// <param name="keepOrigPid">flag indicating origin pid</param>
        public void PidAllocation(CTs gTsCompose, [MarshalAs(UnmanagedType.U1)] bool keepOrigPid)
        {
            // Make sure all allocated PID's are cleared
            ClearPidAllocation();

            // Make sure PID mapping has been cleared
            m_gPidMapping.Clear();
            GC.KeepAlive(this);

            // Clear any old alloacted PID's in the STD (not strictly required but done to ease debugging)
            ClearNewPids(gTsCompose);

            // Keep the previous mappings to align with them, and start new ones
            PidMappingType[] gPreviousPidMappings = m_gCurrentPidMappings;
            // The snapshot of the previous run is captured before the field is nulled. It is
            // rebuilt only at the very end, so if a run throws part-way the field stays null and
            // the next run has nothing to align with.
            m_gCurrentPidMappings = null;
            Dictionary<int, int> gPreviousPmtPidMappings = m_gCurrentPmtPidMappings;
            // A new PMT map is started for this run. The old map is used only as the lookup source
            // for the PMT alignment step.
            m_gCurrentPmtPidMappings = new Dictionary<int, int>();

            // With a null compose no pass runs, but the final snapshot is still taken from the
            // just-cleared map, leaving an empty mapping for the next call.
            if (gTsCompose != null)
            {
                // Unreferenced must be allocated first the stay in fixed ISDB-T segment
                foreach (CElem gElem in gTsCompose.TsUnrefElems)
                {
                    // Mandatory PIDs are requested fixed and with overrule. Only that exact PID is
                    // accepted, reserved PIDs are allowed, and a PID already held by another
                    // stream gives a different result, which aborts the whole allocation.
                    if (!gElem.NewMandatoryPid.IsUndefined)
                    {
                        // If this stream's key is already mapped in this run, AllocatePidMapping
                        // returns that mapping. The equality check below therefore also fails when
                        // the same source was earlier given a different mandatory PID.
                        PidType OutPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, gElem.NewMandatoryPid, true, true);
                        if (OutPid != gElem.NewMandatoryPid)
                        {
                            if (m_gLogging.IsInLevel(cLogError))
                            {
                                m_gLogging.DebugLog(cLogError, "Mandatory Elementary  PidAllocation Failed");
                            }
                            throw new AllocationException("Mandatory Elementary  PidAllocation Failed" + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewMandatoryPid: " + gElem.NewMandatoryPid);
                        }
                        gElem.NewPid = OutPid;
                        if (m_gLogging.IsInLevel(cLogInfo))
                        {
                            m_gLogging.DebugLog(cLogInfo, "Mandatory unreferrenced PID allocation step-1 " + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + OutPid);
                        }
                    }
                }

                // EMMs next then continue with all timed streams make sure that
                // allocation stay within the correct ISDB-T layers
                foreach (CCaComp gEmm in gTsCompose.TsEmms)
                {
                    // The EMM, component, ECM and PCR mandatory passes repeat the same
                    // fixed-with-overrule pattern. Running all of them before any non-mandatory
                    // step means no free search can occupy a mandatory PID first.
                    CElem gElem = gEmm.ElemStream;
                    if (!gElem.NewMandatoryPid.IsUndefined)
                    {
                        PidType OutPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, gElem.NewMandatoryPid, true, true);
                        if (OutPid != gElem.NewMandatoryPid)
                        {
                            if (m_gLogging.IsInLevel(cLogError))
                            {
                                m_gLogging.DebugLog(cLogError, "Mandatory EMM  PidAllocation Failed");
                            }
                            throw new AllocationException("Mandatory EMM PidAllocation Failed" + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewMandatoryPid: " + gElem.NewMandatoryPid);
                        }
                        gElem.NewPid = OutPid;
                        if (m_gLogging.IsInLevel(cLogInfo))
                        {
                            m_gLogging.DebugLog(cLogInfo, "Mandatory EMM PID allocation step-1 " + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + OutPid);
                        }
                    }
                }

                foreach (CSvc gSvc in gTsCompose.TsSvcs)
                {
                    foreach (CComp gComp in gSvc.SvcComps)
                    {
                        // A component and a PCR with the same LogTsId and Pid share one key, so
                        // the second mandatory request succeeds only if it names the same PID as
                        // the first.
                        CElem gElem = gComp.ElemStream;
                        if (!gElem.NewMandatoryPid.IsUndefined)
                        {
                            PidType OutPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, gElem.NewMandatoryPid, true, true);
                            if (OutPid != gElem.NewMandatoryPid)
                            {
                                if (m_gLogging.IsInLevel(cLogError))
                                {
                                    m_gLogging.DebugLog(cLogError, "Mandatory Component  PidAllocation Failed");
                                }
                                throw new AllocationException("Mandatory Component PidAllocation Failed" + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewMandatoryPid: " + gElem.NewMandatoryPid);
                            }
                            gElem.NewPid = OutPid;
                            if (m_gLogging.IsInLevel(cLogInfo))
                            {
                                m_gLogging.DebugLog(cLogInfo, 
                                    "Mandatory Component PID allocation step-1 " + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + OutPid);
                            }
                        }
                    }
                }

                // Service-level and component-level ECM streams are gathered into one collection
                // so that the mandatory, keep-original, alignment and preferred passes treat them
                // uniformly. The final ECM pass still walks SvcEcms and CompEcms directly.
                CElemCollection gEcms = new CElemCollection();
                foreach (CSvc gSvc in gTsCompose.TsSvcs)
                {
                    CCaCompCollection gTmpEcms = null;
                    // A negative selection with no criteria is passed to GetCaComps; which ECMs
                    // come back is decided by the collection's own selection logic.
                    CaCompSubsetSelType gSelect = new CaCompSubsetSelType(
                        SelectionMethod.Negative, null);
                    gTmpEcms = gSvc.SvcEcms.GetCaComps(gSelect);
                    foreach (CCaComp gEcm in gTmpEcms)
                    {
                        gEcms.AddElem(gEcm.ElemStream);
                    }

                    foreach (CComp gComp in gSvc.SvcComps)
                    {
                        CaCompSubsetSelType gSel = new CaCompSubsetSelType(
                            SelectionMethod.Negative, null);
                        gTmpEcms = gComp.CompEcms.GetCaComps(gSel);
                        foreach (CCaComp gEcm in gTmpEcms)
                        {
                            gEcms.AddElem(gEcm.ElemStream);
                        }
                    }
                }

                // Step 1  check and reserve any allocated PIDs and initialize list of used PIDs
                foreach (CElem gEcm in gEcms)
                {
                    // Mandatory ECM PIDs follow the same rule as the other mandatory passes: the
                    // exact PID or an AllocationException.
                    if (!gEcm.NewMandatoryPid.IsUndefined)
                    {
                        PidType OutPid = AllocatePidMapping(gEcm.LogTsId, gEcm.Pid, gEcm.NewMandatoryPid, true, true);
                        if (OutPid != gEcm.NewMandatoryPid)
                        {
                            if (m_gLogging.IsInLevel(cLogError))
                            {
                                m_gLogging.DebugLog(cLogError, "Mandatory ECM  PidAllocation Failed");
                            }
                            throw new AllocationException("Mandatory ECM PidAllocation Failed" + " LogTsId: " + gEcm.LogTsId + " Pid: " + gEcm.Pid + " NewMandatoryPid: " + gEcm.NewMandatoryPid);
                        }
                        gEcm.NewPid = OutPid;
                        if (m_gLogging.IsInLevel(cLogInfo))
                        {
                            m_gLogging.DebugLog(cLogInfo, "Mandatory ECM PID allocation step-1 " + " LogTsId: " + gEcm.LogTsId + " Pid: " + gEcm.Pid + " NewPid: " + OutPid);
                        }
                    }
                }

                 // Step 0
                foreach (CSvc gSvc in gTsCompose.TsSvcs)
                {
                    // Mandatory PMT PIDs go through AllocatePmtPid, which records no source
                    // mapping but stores the result under the service key. A fixed PMT PID that
                    // another service's PMT already uses is accepted there, so services can share
                    // a mandatory PMT PID.
                    if (!gSvc.NewMandatoryPmtPid.IsUndefined)
                    {
                        PidType OutPid = AllocatePmtPid(gSvc.LogTsId, gSvc.SvcId, gSvc.NewMandatoryPmtPid, true, true);
                        if (OutPid != gSvc.NewMandatoryPmtPid)
                        {
                            if (m_gLogging.IsInLevel(cLogError))
                            {
                                m_gLogging.DebugLog(cLogError, "Mandatory PMT  PidAllocation Failed");
                            }
                            throw new AllocationException("Mandatory PMT PidAllocation Failed" + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " NewMandatoryPid: " + gSvc.NewMandatoryPmtPid);
                        }
                        gSvc.NewPmtPid = OutPid;
                        if (m_gLogging.IsInLevel(cLogInfo))
                        {
                            m_gLogging.DebugLog(cLogInfo, "Mandatory PMT PID allocation step-1 "+ " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " NewPmtPid: " + OutPid);
                        }
                    }
                }

                foreach (CSvc gSvc in gTsCompose.TsSvcs)
                {
                    // AssignedPcr may be null. Services without a PCR are skipped here and
                    // reported in the last PCR pass.
                    CElem gNewPcr = gSvc.AssignedPcr;
                    if (gNewPcr != null)
                    {
                        if (!gNewPcr.NewMandatoryPid.IsUndefined)
                        {
                            PidType OutPid = AllocatePidMapping(gNewPcr.LogTsId, gNewPcr.Pid, gNewPcr.NewMandatoryPid, true, true);
                            if (OutPid != gNewPcr.NewMandatoryPid)
                            {
                                if (m_gLogging.IsInLevel(cLogError))
                                {
                                    m_gLogging.DebugLog(cLogError, "Mandatory PCR PidAllocation Failed");
                                }
                                throw new AllocationException("Mandatory PCR PidAllocation Failed" + " LogTsId: " + gNewPcr.LogTsId + " Pid: " + gNewPcr.Pid + " NewMandatoryPid: " + gNewPcr.NewMandatoryPid);
                            }
                            gNewPcr.NewPid = OutPid;
                            if (m_gLogging.IsInLevel(cLogInfo))
                            {
                                m_gLogging.DebugLog(cLogInfo, "Mandatory PCR PID allocation step-1 "+ " LogTsId: " + gNewPcr.LogTsId + " Pid: " + gNewPcr.Pid + " NewPid: " + OutPid);
                            }
                        }
                    }
                }

                // Step 2, allocate any IDs that have been preallocated (not using pidmappings, because these are overrulings)
                foreach (CElem gElem in gTsCompose.TsUnrefElems)
                {
                    // Unreferenced streams without a mandatory PID must keep their own PID. The
                    // request is fixed with overrule, so a reserved PID is still granted but one
                    // already taken yields Undefined. No later pass in PidAllocation iterates
                    // TsUnrefElems, so such a stream keeps an Undefined NewPid and only a log
                    // entry.
                    if (gElem.NewPid.IsUndefined)
                    {
                        PidType OutPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, gElem.Pid, true, true);
                        if (OutPid != gElem.Pid)
                        {
                            if (m_gLogging.IsInLevel(cLogWarning))
                            {
                                m_gLogging.DebugLog(cLogWarning, "Unreferrenced PID couldn\'t be mapped to it\'s original PID");
                            }
                            m_gLogging.EventLog("Unreferrenced PID couldn\'t be mapped to it\'s original PID"
                                + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid);
                        }
                        gElem.NewPid = OutPid;
                        if (m_gLogging.IsInLevel(cLogInfo))
                        {
                            m_gLogging.DebugLog(cLogInfo, "Unreferrenced Elementary Streams PID Allocation step-1" 
                                + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid+" NewPid: "+OutPid);
                        }
                    }
                }

                // step 3, allocate services
                if (keepOrigPid)
                {
                    // Step 3.1, keep original EMM PID if possible
                    foreach (CCaComp gEmm in gTsCompose.TsEmms)
                    {
                        // Incoming PIDs are requested fixed without overrule, so a PID is kept
                        // only if it is free and not reserved. Otherwise NewPid is set to
                        // Undefined and a later pass assigns it.
                        CElem gElem = gEmm.ElemStream;
                        if (gElem != null)
                        {
                            if (gElem.NewPid.IsUndefined)
                            {
                                // The incoming Pid must be defined here, because a fixed request
                                // for an Undefined PID throws in AllocatePidMapping.
                                PidType gResultPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, gElem.Pid, true, false);
                                gElem.NewPid = gResultPid;
                                if (gResultPid != gElem.Pid)
                                {
                                    m_gLogging.EventLog("EMM PID couldn\'t be mapped to it\'s incoming PID"
                                        + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid);
                                }
                                else if (m_gLogging.IsInLevel(cLogInfo))
                                {
                                    m_gLogging.DebugLog(cLogInfo, "EMM PID Allocation Step-4 "
                                        + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + gResultPid);
                                }
                            }                    
                        }
                    }

                    // Step 3.2, keep input component PIDs if possible.
                    foreach (CSvc gSvc in gTsCompose.TsSvcs)
                    {
                        foreach (CComp gComp in gSvc.SvcComps)
                        {
                            CElem gElem = gComp.ElemStream;
                            // Components come after EMMs, so an EMM that holds the same incoming
                            // PID wins and the component is left for a later pass.
                            if (gElem.NewPid.IsUndefined)
                            {
                                PidType gResultPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, gElem.Pid, true, false);
                                gElem.NewPid = gResultPid;
                                if (gResultPid != gElem.Pid)
                                {
                                    m_gLogging.EventLog("Service Component PID couldn\'t be mapped to it\'s incoming PID" + 
                                        " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid);
                                }
                                else if (m_gLogging.IsInLevel(cLogInfo))
                                {
                                    m_gLogging.DebugLog(cLogInfo, "Service Component PID Allocation Step-4 " 
                                        + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + gResultPid);
                                }
                            }                    
                        }
                    }

                    // Step 3.3, keep input ECM PIDs if possible.
                    foreach (CElem gEcm in gEcms)
                    {
                        // ECMs are tried after EMMs and components, so an ECM whose incoming PID
                        // collides with one of those loses it here.
                        if (gEcm.NewPid.IsUndefined)
                        {
                            PidType gResultPid = AllocatePidMapping(gEcm.LogTsId, gEcm.Pid, gEcm.Pid, true, false);
                            gEcm.NewPid = gResultPid;
                            if (gResultPid != gEcm.Pid)
                            {
                                m_gLogging.EventLog("ECM PID couldn\'t be mapped to it\'s incoming PID" 
                                + " LogTsId: " + gEcm.LogTsId + " Pid: " + gEcm.Pid);
                            }
                            else if (m_gLogging.IsInLevel(cLogInfo))
                            {
                                m_gLogging.DebugLog(cLogInfo, "ECM PID Allocation Step-4 "
                                    + " LogTsId: " + gEcm.LogTsId + " Pid: " + gEcm.Pid + " NewPid: " + gResultPid);
                            }
                        }
                    }

                    // Step 3.4, keep PMT PIDs if possible.
                    foreach (CSvc gSvc in gTsCompose.TsSvcs)
                    {
                        if (gSvc.NewPmtPid.IsUndefined)
                        {
                            // Services without an incoming PMT PID are skipped, so the fixed
                            // request never sees an Undefined PID. They are covered by the
                            // preferred or remaining PMT passes.
                            if (!gSvc.PmtPid.IsUndefined)
                            {
                                // A free PMT PID is granted. A PID already used by another
                                // service's PMT in this run is also granted, because it appears
                                // among the current PMT mappings. A PID held by a stream, or
                                // reserved, returns Undefined.
                                PidType gResultPid = AllocatePmtPid(gSvc.LogTsId, gSvc.SvcId, gSvc.PmtPid, true, false);
                                gSvc.NewPmtPid = gResultPid;
                                if (gSvc.PmtPid != gResultPid)
                                {
                                    m_gLogging.EventLog("PMT PID couldn\'t be mapped to it\'s incoming PID" 
                                        + " LogTsId: " + gSvc.LogTsId + " Pid: " + gSvc.NewPmtPid);
                                }
                                else if (m_gLogging.IsInLevel(cLogInfo))
                                {
                                    m_gLogging.DebugLog(cLogInfo, "PMT PID Allocation Step-4 " 
                                        + " LogTsId: " + gSvc.LogTsId + " Pid: " + gSvc.NewPmtPid + " NewPid: " + gResultPid);
                                }        
                            }
                        }
                    }

                    // Step 3.5, keep PCR PIDs if possible.
                    foreach (CSvc gSvc in gTsCompose.TsSvcs)
                    {
                        CElem gNewPcr = gSvc.AssignedPcr;
                        if (gNewPcr != null)
                        {
                            // A PCR stream that is also a component with the same key was already
                            // mapped above. AllocatePidMapping then returns that mapping, so PCR
                            // and component keep one PID.
                            if (gNewPcr.NewPid.IsUndefined)
                            {
                                PidType gResultPid = AllocatePidMapping(gNewPcr.LogTsId, gNewPcr.Pid, gNewPcr.Pid, true, false);
                                gNewPcr.NewPid = gResultPid;
                                if (gNewPcr.Pid != gResultPid)
                                {
                                    m_gLogging.EventLog(("PCR PID couldn\'t be mapped to it\'s incoming PID" 
                                    + " LogTsId: " + gNewPcr.LogTsId + " Pid: " + gNewPcr.Pid));
                                }
                                else if (m_gLogging.IsInLevel(cLogInfo))
                                {
                                    m_gLogging.DebugLog(cLogInfo, "PCR PID Allocation Step-4 "
                                        + " LogTsId: " + gNewPcr.LogTsId + " Pid: " + gNewPcr.Pid + " NewPid: " + gResultPid);
                                }        
                            }
                        }
                    }
                }

                /* Step 3.5 by default keep output pids if possible.  This step is
                 * required to ensure we keep as much as the original PID allocation
                 * and thus PMT and PAT PID values */
                if (gPreviousPidMappings != null)
                {
                    // Rebuilds the previous run's snapshot as a dictionary with the same key
                    // layout as m_gPidMapping. The snapshot came from a dictionary, so its keys
                    // are unique.
                    Dictionary<int, int> gPidMap = new Dictionary<int, int>();
                    for (int k = 0; k < gPreviousPidMappings.Length; k++)
                    {
                        // Example: a stream with LogTsId 2 and source PID 0x100 gets key 0x100 + 2
                        // * 0x10000 = 131328, mapped to the output PID it had last time.
                        int index = (gPreviousPidMappings[k].m_SrcPid.m_Pid & 0xffff) +
                            (gPreviousPidMappings[k].m_SrcLogTsId.m_LogTsId * 0x10000);

                        gPidMap[index] = gPreviousPidMappings[k].m_DstPid.m_Pid;
                    }

                    // Step 3.5a, align EMM PIDs
                    foreach (CCaComp gEmm in gTsCompose.TsEmms)
                    {
                        CElem gElem = gEmm.ElemStream;
                        // Only streams still unassigned after the earlier passes are aligned. The
                        // previous output PID is requested fixed without overrule; if it is now
                        // taken or reserved, NewPid stays Undefined and the preferred or remaining
                        // passes handle the stream.
                        if (gElem.NewPid.IsUndefined)
                        {
                            int index = (gElem.Pid.m_Pid & 0xffff) + (gElem.LogTsId.m_LogTsId * 0x10000);
                            int iPid;
                            if (gPidMap.TryGetValue(index, out iPid))
                            {
                                PidType pid = new PidType(iPid);
                                PidType gResultPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, pid, true, false);
                                gElem.NewPid = gResultPid;
                                if (m_gLogging.IsInLevel(cLogInfo))
                                {
                                    m_gLogging.DebugLog(cLogInfo, "EMM PID Allocation Step-2 "
                                        + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + gResultPid);
                                }        
                            }
                        }
                    }

                    // Step 3.5b, align component PIDs
                    foreach (CSvc gSvc in gTsCompose.TsSvcs)
                    {
                        foreach (CComp gComp in gSvc.SvcComps)
                        {
                            CElem gElem = gComp.ElemStream;
                            // Components absent from the previous run have no key in gPidMap and
                            // are left for the preferred and remaining passes.
                            if (gElem.NewPid.IsUndefined)
                            {
                                int index = (gElem.Pid.m_Pid & 0xffff) + (gElem.LogTsId.m_LogTsId * 0x10000);
                                int iPid;
                                if (gPidMap.TryGetValue(index, out iPid))
                                {
                                    PidType pid = new PidType(iPid);
                                    PidType gResultPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, pid, true, false);
                                    
                                    gElem.NewPid = gResultPid;
                                    if (m_gLogging.IsInLevel(cLogInfo))
                                    {
                                        m_gLogging.DebugLog(cLogInfo, "Component PID Allocation Step-2 "
                                            + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + gResultPid);
                                    }        
                                }
                            }
                        }
                    }

                    // Step 3.5c, align ECM PIDs
                    foreach (CElem gEcm in gEcms)
                    {
                        // ECM alignment runs after component alignment, so a component that
                        // reclaims its previous PID blocks an ECM that previously used the same
                        // output PID only if the old keys differed.
                        if (gEcm.NewPid.IsUndefined)
                        {
                            int index = (gEcm.Pid.m_Pid & 0xffff) + (gEcm.LogTsId.m_LogTsId * 0x10000);
                            int iPid;
                            if (gPidMap.TryGetValue(index, out iPid))
                            {
                                PidType pid = new PidType(iPid);
                                PidType gResultPid = AllocatePidMapping(gEcm.LogTsId, gEcm.Pid, pid, true, false);
                                gEcm.NewPid = gResultPid;
                                if (m_gLogging.IsInLevel(cLogInfo))
                                {
                                    m_gLogging.DebugLog(cLogInfo, "ECM PID Allocation Step-2 "
                                        + " LogTsId: " + gEcm.LogTsId + " Pid: " + gEcm.Pid + " NewPid: " + gResultPid);
                                }        
                            }
                        }
                    }

                    // Step 3.5d, align PMT PIDs
                    foreach (CSvc gSvc in gTsCompose.TsSvcs)
                    {
                        if (gSvc.NewPmtPid.IsUndefined)
                        {
                            // PMT PIDs are looked up by service id in the saved PMT map, not by
                            // source PID, because AllocatePmtPid never adds PMTs to the source PID
                            // map.
                            int index = (gSvc.SvcId.m_SvcId & 0xffff) + (gSvc.LogTsId.m_LogTsId * 0x10000);
                            int iPid;
                            if (gPreviousPmtPidMappings.TryGetValue(index, out iPid))
                            {
                                // Reserved PIDs are screened out first because the request below
                                // uses overrule, which would otherwise grant a PID that was
                                // reserved after the previous run.
                                if (!m_gReservedPids[iPid])
                                {
                                    PidType pid = new PidType(iPid);
                                    // Fixed with overrule: the previous PMT PID is granted when
                                    // free, or when another service in this run already uses it as
                                    // its PMT PID. Services that shared a PMT PID last time can
                                    // therefore keep sharing it.
                                    PidType gResultPid = AllocatePmtPid(gSvc.LogTsId, gSvc.SvcId, pid, true, true);
                                    gSvc.NewPmtPid = gResultPid;
                                    if (m_gLogging.IsInLevel(cLogInfo))
                                    {
                                        m_gLogging.DebugLog(cLogInfo, "PMT PID Allocation Step-2 "
                                            + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " NewPmtPid: " + gResultPid);
                                    }        
                                }
                            }
                        }
                    }

                    // Step 3.5e, align PCR PIDs
                    foreach (CSvc gSvc in gTsCompose.TsSvcs)
                    {
                        CElem gNewPcr = gSvc.AssignedPcr;
                        if (gNewPcr != null)
                        {
                            // PCR alignment uses the same source-PID snapshot as the streams, so a
                            // PCR whose key matches a component already aligned receives that
                            // component's PID through the mapping lookup.
                            if (gNewPcr.NewPid.IsUndefined)
                            {
                                int index = (gNewPcr.Pid.m_Pid & 0xffff) + (gNewPcr.LogTsId.m_LogTsId * 0x10000);
                                int iPid;
                                if (gPidMap.TryGetValue(index, out iPid))
                                {
                                    if (!m_gReservedPids[iPid])
                                    {
                                        PidType pid = new PidType(iPid);
                                        PidType gResultPid = AllocatePidMapping(gNewPcr.LogTsId, gNewPcr.Pid, pid, true, false);
                                    
                                        gNewPcr.NewPid = gResultPid;
                                        if (m_gLogging.IsInLevel(cLogInfo))
                                        {
                                            m_gLogging.DebugLog(cLogInfo, "PCR PID Allocation Step-2 "
                                                + " LogTsId: " + gNewPcr.LogTsId + " Pid: " + gNewPcr.Pid + " NewPid: " + gResultPid);
                                        }        
                                    }
                                }
                            }
                        }
                    }
                }

                /* Step 3.6 allocate all unallocated PIDs to the first available PID. */
                foreach (CCaComp gEmm in gTsCompose.TsEmms)
                {
                    CElem gElem = gEmm.ElemStream;
                    if (gElem != null)
                    {
                        if (gElem.NewPid.IsUndefined)
                        {
                            // Preferred PIDs are requested non-fixed, so the result is always
                            // defined. It is the preferred PID if free and not reserved, otherwise
                            // the next free non-reserved PID above it, wrapping past 8191 to 0.
                            // Example: preferred 0x200 taken and 0x201 free gives 0x201.
                            if (!gElem.NewPreferredPid.IsUndefined)
                            {  
                                PidType gResultPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, gElem.NewPreferredPid, false, false);
                                gElem.NewPid = gResultPid;
                                if (m_gLogging.IsInLevel(cLogInfo))
                                {
                                    m_gLogging.DebugLog(cLogInfo, "Preferred EMM PID Allocation Step-3 "
                                        + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + gResultPid);
                                }        
                            }
                        }
                    }
                }

                foreach (CSvc gSvc in gTsCompose.TsSvcs)
                {
                    foreach (CComp gComp in gSvc.SvcComps)
                    {
                        CElem gElem = gComp.ElemStream;
                        // The preferred PID is only a starting point, so two components preferring
                        // the same PID end up on neighbouring free PIDs in collection order.
                        if (gElem.NewPid.IsUndefined)
                        {
                            if (!gElem.NewPreferredPid.IsUndefined)
                            {
                                PidType gResultPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, gElem.NewPreferredPid, false, false);
                                gElem.NewPid = gResultPid;
                                if (m_gLogging.IsInLevel(cLogInfo))
                                {
                                    m_gLogging.DebugLog(cLogInfo, "Preferred Component PID allocation step-3 " 
                                        + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + gResultPid);
                                }        
                            }
                        }
                    }
                }

                foreach (CElem gEcm in gEcms)
                {
                    // ECM preferences are applied after EMM and component preferences, so those
                    // streams claim contested PIDs first.
                    if (gEcm.NewPid.IsUndefined)
                    {
                        if (!gEcm.NewPreferredPid.IsUndefined)
                        {
                            PidType gResultPid = AllocatePidMapping(gEcm.LogTsId, gEcm.Pid, gEcm.NewPreferredPid, false, false);
                            gEcm.NewPid = gResultPid;
                            if (m_gLogging.IsInLevel(cLogInfo))
                            {
                                m_gLogging.DebugLog(cLogInfo, "Preferred ECM PID Allocation Step-3 "
                                    + " LogTsId: " + gEcm.LogTsId + " Pid: " + gEcm.Pid + " NewPid: " + gResultPid);
                            }        
                        }
                    }
                }

                foreach (CSvc gSvc in gTsCompose.TsSvcs)
                {
                    if (gSvc.NewPmtPid.IsUndefined)
                    {
                        // Non-fixed, so the result comes from the search in AllocateFreePid and
                        // the sharing branch in AllocatePmtPid never applies. The PMT PID is
                        // therefore one not otherwise allocated in this run (a null-PID preference
                        // is passed through unchanged).
                        if (!gSvc.NewPreferredPmtPid.IsUndefined)
                        {
                            PidType gResultPid = AllocatePmtPid(gSvc.LogTsId, gSvc.SvcId, gSvc.NewPreferredPmtPid, false, false);
                            gSvc.NewPmtPid = gResultPid;
                            if (m_gLogging.IsInLevel(cLogInfo))
                            {
                                m_gLogging.DebugLog(cLogInfo, "Preferred PMT PID allocation step-3 "
                                    + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " NewPmtPid: " + gResultPid);
                            }        
                        }
                    }
                }

                foreach (CSvc gSvc in gTsCompose.TsSvcs)
                {
                    // PCR preferences come last among the preferred passes, after PMTs, so a
                    // preferred PCR PID already used by a PMT moves to the next free PID.
                    if (gSvc.AssignedPcr != null)
                    {
                        if (gSvc.AssignedPcr.NewPid.IsUndefined)
                        {
                            if (!gSvc.AssignedPcr.NewPreferredPid.IsUndefined)
                            {
                                PidType gResultPid = AllocatePidMapping(gSvc.AssignedPcr.LogTsId, gSvc.AssignedPcr.Pid,
                                    gSvc.AssignedPcr.NewPreferredPid, false, false);
                                gSvc.AssignedPcr.NewPid = gResultPid;
                                if (m_gLogging.IsInLevel(cLogInfo))
                                {
                                    m_gLogging.DebugLog(cLogInfo, "Preferred PCR PID Allocation Step-3 "
                                        + " LogTsId: " + gSvc.AssignedPcr.LogTsId + " Pid: " + gSvc.AssignedPcr.Pid + " NewPid: " + gResultPid);
                                }        
                            }
                        }
                    }
                }

                // Step 4, allocate other free PIDs
                foreach (CCaComp gEmm in gTsCompose.TsEmms)
                {
                    CElem gElem = gEmm.ElemStream;
                    if (gElem.NewPid.IsUndefined)
                    {
                        // Remaining streams start from their incoming PID only when keepOrigPid is
                        // set and that PID is defined; otherwise they start from PID 0. With the
                        // default reservation PID 0 is refused, the search runs 1, 2, ..., and the
                        // first candidate is 32 if nothing holds it.
                        PidType gNewPid = gElem.Pid;
                        if ((keepOrigPid == false) || (gNewPid.IsUndefined == true))
                        {
                            PidType gPid0 = new PidType(0);
                            gNewPid = gPid0;
                        }
                        PidType gResultPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, gNewPid, false, false);
                        gElem.NewPid = gResultPid;
                        if (m_gLogging.IsInLevel(cLogInfo))
                        {
                            m_gLogging.DebugLog(cLogInfo, "Remaining EMM PID Allocation Step-5 "
                                + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + gResultPid);
                        }        
                    }
                }

                foreach (CSvc gSvc in gTsCompose.TsSvcs)
                {

                    foreach (CComp gComp in gSvc.SvcComps)
                    {
                        CElem gElem = gComp.ElemStream;
                        if (gElem.NewPid.IsUndefined)
                        {
                            // With keepOrigPid set, an incoming PID that is already taken makes
                            // the search continue from the PID just above it rather than from the
                            // bottom.
                            PidType gNewPid = gElem.Pid;
                            if ((keepOrigPid == false) || (gNewPid.IsUndefined == true))
                            {
                                PidType gPid0 = new PidType(0);
                                gNewPid = gPid0;
                            }
                            PidType gResultPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, gNewPid, false, false);
                            gElem.NewPid = gResultPid;
                            if (m_gLogging.IsInLevel(cLogInfo))
                            {
                                m_gLogging.DebugLog(cLogInfo, "Remaining Component PID allocation step-5 "
                                    + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + gResultPid);
                            }        
                        }
                    }
                }

                foreach (CElem gEcm in gEcms)
                {
                    if (gEcm.NewPid.IsUndefined)
                    {
                        PidType gNewPid = gEcm.Pid;
                        if ((keepOrigPid == false) || (gNewPid.IsUndefined == true))
                        {
                            PidType gPid0 = new PidType(0);
                            gNewPid = gPid0;
                        }
                        PidType gResultPid = AllocatePidMapping(gEcm.LogTsId, gEcm.Pid, gNewPid, false, false);
                        gEcm.NewPid = gResultPid;
                        if (m_gLogging.IsInLevel(cLogInfo))
                        {
                            m_gLogging.DebugLog(cLogInfo, "Remaining ECM PID allocation step-5 " + " LogTsId: " + gEcm.LogTsId + " Pid: " + gEcm.Pid + " NewPid: " + gResultPid);
                        }        
                    }
                }

                foreach (CSvc gSvc in gTsCompose.TsSvcs)
                {
                    if (gSvc.NewPmtPid.IsUndefined)
                    {
                        // The same start rule applies to PMT PIDs; services without a defined
                        // incoming PMT PID also start from 0.
                        PidType gNewPid = gSvc.PmtPid;
                        if ((keepOrigPid == false) || (gNewPid.IsUndefined == true))
                        {
                            PidType gPid0 = new PidType(0);
                            gNewPid = gPid0;
                        }
                        PidType gResultPid = AllocatePmtPid(gSvc.LogTsId, gSvc.SvcId, gNewPid, false, false);
                        gSvc.NewPmtPid = gResultPid;
                        if (m_gLogging.IsInLevel(cLogInfo))
                        {
                            m_gLogging.DebugLog(cLogInfo, "Remaining PMT PID allocation step-5 " 
                                + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " NewPmtPid: " + gResultPid);
                        }        
                    }
                }

                foreach (CSvc gSvc in gTsCompose.TsSvcs)
                {
                    CElem gNewPcr = gSvc.AssignedPcr;
                    // A service without an assigned PCR is logged as a warning and to the event
                    // log, but allocation continues.
                    if (gNewPcr == null)
                    {
                        if (m_gLogging.IsInLevel(cLogWarning))
                        {
                            m_gLogging.DebugLog(cLogWarning, "PCR is absent in the service");
                        }
                        m_gLogging.EventLog("PCR is absent in the service" + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId);
                    }
                    else
                    {
                        // If the PCR stream has the same LogTsId and Pid as a stream already
                        // mapped, AllocatePidMapping returns that existing output PID instead of
                        // allocating a new one.
                        if (gNewPcr.NewPid.IsUndefined)
                        {
                            PidType gNewPid = gNewPcr.Pid;
                            if ((keepOrigPid == false) || (gNewPid.IsUndefined == true))
                            {
                                PidType gPid0 = new PidType(0);
                                gNewPid = gPid0;
                            }
                            PidType gResultPid = AllocatePidMapping(gNewPcr.LogTsId, gNewPcr.Pid, gNewPid, false, false);
                            gNewPcr.NewPid = gResultPid;
                            if (m_gLogging.IsInLevel(cLogInfo))
                            {
                                m_gLogging.DebugLog(cLogInfo, "PCR PID allocation step-6 "
                                    + " LogTsId: " + gNewPcr.LogTsId + " SvcId: " + gSvc.SvcId + " PcrPid: " + gNewPcr.Pid + " NewPcrPid: " + gResultPid);
                            }        
                        }
                    }
                }

                // Step 5, allocate ECMs in the services and ECMs which belongs to the Components. ECMs which belongs 
                //to the services was allocated in step 4. But it need to assign other PIDs to ECMs because of difficulties in finding conflict
                //between ECM's PID and other allocated PIDs in step 4. Thus it need to assign PIDs or correct conflicts here.
                foreach (CSvc gSvc in gTsCompose.TsSvcs)
                {
                    // This pass walks SvcEcms and CompEcms directly instead of gEcms. Any ECM
                    // stream still without a PID, including one the earlier selection did not
                    // return, receives one here with the same start rule as the remaining-stream
                    // passes.
                    foreach (CCaComp gEcm in gSvc.SvcEcms)
                    {
                        CElem gElem = gEcm.ElemStream;
                        if (gElem.NewPid.IsUndefined)
                        {
                            PidType gNewPid = gElem.Pid;
                            if ((keepOrigPid == false) || (gNewPid.IsUndefined == true))
                            {
                                PidType gPid0 = new PidType(0);
                                gNewPid = gPid0;
                            }
                            PidType gResultPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, gNewPid, false, false);
                            gElem.NewPid = gResultPid;
                            if (m_gLogging.IsInLevel(cLogInfo))
                            {
                                m_gLogging.DebugLog(cLogInfo, "ECM PID allocation step-7 "
                                    + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + gResultPid);
                            }        
                        }
                    }

                    foreach (CComp gComp in gSvc.SvcComps)
                    {
                        // Component-level ECMs are handled per component after the service's own
                        // ECMs, in the order of SvcComps.
                        foreach (CCaComp gEcm in gComp.CompEcms)
                        {
                            CElem gElem = gEcm.ElemStream;
                            if (gElem.NewPid.IsUndefined)
                            {
                                PidType gNewPid = gElem.Pid;
                                if ((keepOrigPid == false) || (gNewPid.IsUndefined == true))
                                {
                                    PidType gPid0 = new PidType(0);
                                    gNewPid = gPid0;
                                }
                                PidType gResultPid = AllocatePidMapping(gElem.LogTsId, gElem.Pid, gNewPid, false, false);
                                gElem.NewPid = gResultPid;
                                if (m_gLogging.IsInLevel(cLogInfo))
                                {
                                    m_gLogging.DebugLog(cLogInfo, "ECM PID allocation step-7 "
                                        + " LogTsId: " + gElem.LogTsId + " Pid: " + gElem.Pid + " NewPid: " + gResultPid);
                                }        
                            }
                        }
                    }
                }
            }

            // The run's source-to-destination map becomes the snapshot returned by GetPidMappings
            // and used for alignment on the next call. PMT PIDs are not in it because they are
            // allocated without a source PID.
            GetPidMappings(ref m_gCurrentPidMappings);
        }

        /// <summary>Clears pid allocation</summary>
        private void ClearPidAllocation()
        {
            // Marks all 8192 output PIDs as free. Reserved flags live in a separate table and are
            // not affected.
            for (int i = 0; i < m_gAllocatedPids.Length; i++)
            {
                m_gAllocatedPids[i] = false;
            }
        }

        /// <summary>Checks whether Pid is free</summary>
        /// <param name="OutPid">given pid</param>
        private bool IsPidFree(PidType OutPid)
        {
            return (!m_gAllocatedPids[OutPid.m_Pid]);
        }

        /// <summary>
        /// Allcate Pid
        /// </summary>
        /// <param name="OutPid">PidType Object</param>
        private void AllocatePid(PidType OutPid)
        {
            m_gAllocatedPids[OutPid.m_Pid] = true;
        }

        /// <summary>Allocate first free pid</summary>
        /// <param name="StartPid">starting pid</param>
        /// <param name="bFixed">flag indicating fixed or not</param>
        /// <param name="bOverRule">flag indicating overruled or not</param>
        /// <returns>Allocated Pid</returns>
        private PidType AllocateFreePid(PidType StartPid,
            [MarshalAs(UnmanagedType.U1)] bool bFixed, [MarshalAs(UnmanagedType.U1)] bool bOverRule)
        {
            // There are three outcomes: the requested PID, Undefined when bFixed forbids
            // searching, or the next free PID from a wrapping search. The method throws only when
            // the whole range is exhausted, and any PID it returns is marked allocated before it
            // returns.
            int iPid;
            int NewPidValue = StartPid.m_Pid;

            /* First check if given startpid is NOT allocated */
            if (!StartPid.IsUndefined)
            {
                // A defined start PID must be 0..8191 because it indexes the tables directly.
                // Overrule bypasses only the reserved check; an already allocated PID is never
                // handed out twice.
                if ((!m_gAllocatedPids[NewPidValue]))
                {
                    if (bOverRule || (!m_gReservedPids[NewPidValue]))
                    {
                        m_gAllocatedPids[NewPidValue] = true;
                        return StartPid;
                    }
                }
            }

            /* If we are not allowed to search then give up (Undefined = not found) */
            if (bFixed)
            {
                // Fixed requests stop here, so a fixed caller always gets either exactly the PID
                // it asked for or Undefined.
                return PidType.Undefined;
            }

            /* Otherwise attempt a search for an unallocated pid */
            NewPidValue = (!StartPid.IsUndefined) ? NewPidValue : 0;
            // Example: a start of 8191 gives iPid = 8192 % 8192 = 0, so the search wraps to the
            // bottom of the range and runs up to 8190.
            iPid = (NewPidValue + 1) % (cMaxPid + 1);
              
            while (iPid != NewPidValue)
            {           
                // The search ignores bOverRule: reserved PIDs are skipped even when the caller
                // allowed overrule.
                if((!m_gAllocatedPids[iPid]) && (!m_gReservedPids[iPid]))
                {
                    m_gAllocatedPids[iPid] = true;
                    PidType gNewPid = new PidType(iPid);
                    GC.KeepAlive(this);
                    return gNewPid;           
                }
                iPid = (iPid + 1) % (cMaxPid + 1);
            }
            
            if (m_gLogging.IsInLevel(cLogError))
            {
                m_gLogging.DebugLog(cLogError, "Out of free PIDs");
            }
            // Reached after all 8191 other candidates were checked. With the default reservation
            // this happens once all 8157 usable PIDs (32..8187 and 8190) are allocated.
            throw new AllocationException("Out of free PIDs");
        }
        
        /* ---------------------------------------------- */

        /// <summary>Allcate new Pmt Pid</summary>
        /// <param name="SrcLogTsId">Logical Source Id</param>
        /// <param name="SvcId">Service Id</param>
        /// <param name="PmtPid">Pmt Pid</param>
        /// <param name="bFixed">flag indicating fixed or not</param>
        /// <param name="bOverRule">flag indicating overruled or not</param>
        /// <returns>Allocated Pmt Pid</returns>
        private PidType AllocatePmtPid(LogTsIdType SrcLogTsId, SvcIdType SvcId, PidType PmtPid,
            [MarshalAs(UnmanagedType.U1)] bool bFixed, [MarshalAs(UnmanagedType.U1)] bool bOverRule)
        {
            // PMT PIDs are allocated with an Undefined source and logical TS id, so
            // AllocatePidMapping neither looks up nor records a source mapping; only the occupancy
            // flag is set.
            PidType gNewPid = AllocatePidMapping(LogTsIdType.Undefined, PidType.Undefined, PmtPid, bFixed, bOverRule);
            if (!gNewPid.IsUndefined)
            {
                // The key is service id plus logical TS id times 0x10000. Example: service 0x0401
                // on logical TS 1 gives 0x10401 = 66561.
                int index = (SvcId.m_SvcId & 0xffff) + (SrcLogTsId.m_LogTsId * 0x10000);
                m_gCurrentPmtPidMappings[index] = gNewPid.m_Pid;
            }
            else if (bFixed)
            {
                int index = (SvcId.m_SvcId & 0xffff) + (SrcLogTsId.m_LogTsId * 0x10000);
                int iPid = PmtPid.m_Pid;
                // For a fixed request that failed, the PID is still granted if some service's PMT
                // already uses it in this run, so several services can share one PMT PID. A PID
                // held by an elementary stream, or only reserved, is refused and Undefined is
                // returned.
                if (m_gCurrentPmtPidMappings.ContainsValue(iPid))
                {
                    /* Force the pid */
                    m_gCurrentPmtPidMappings[index] = iPid;
                    gNewPid = PmtPid;
                }          
            }
            GC.KeepAlive(this);

            return gNewPid;
        }
        
        /* ---------------------------------------------- */
        /// <summary>
        /// Retrieves The pid mapping and stores it in the hash-table for
        /// future look-up, if Destination Pid is not found, return the presently 
        /// associated Pid.
        /// </summary>
        /// <param name="SrcLogTsId">Logical Source Id</param>
        /// <param name="SrcPid">Pid at source</param>
        /// <param name="DstPid">Pid at destination</param>
        /// <param name="bFixed">Fixed flag</param>
        /// <param name="bOverRule">overrule flag</param>
        /// <returns>Pid after allocating pid mapping</returns>
        private PidType AllocatePidMapping(LogTsIdType SrcLogTsId, PidType SrcPid, PidType DstPid,
             [MarshalAs(UnmanagedType.U1)] bool bFixed, [MarshalAs(UnmanagedType.U1)] bool bOverRule)
        {
            /* Don't handle null packets */
            PidType gTemp = new PidType(cNullPid);

            // Source null packets map to the null PID unchanged; nothing is marked allocated or
            // recorded.
            if (SrcPid == gTemp) {
                PidType value = new PidType(cNullPid);
                GC.KeepAlive(this);
                return value;
                
            }

            gTemp = new PidType(cNullPid);

            // A requested null PID is also returned as is without occupying anything, so callers
            // comparing the result with their request see success.
            if (DstPid == gTemp)
            {
                PidType value = new PidType(cNullPid);
                GC.KeepAlive(this);
                return value;
            }
            else
            {
                PidType gNewPid = PidType.Undefined;

                /* Catch bad fixed allocations early */
                if(DstPid.IsUndefined && bFixed)
                {
                    if (m_gLogging.IsInLevel(cLogError))
                    {
                        m_gLogging.DebugLog(cLogError, "Undefined Fixed PID Allocation");
                    }
                    throw new AllocationException("Undefined Fixed PID Allocation" 
                        + " LogTsId: " + SrcLogTsId + " Pid: " + SrcPid);
                }

                PidType gHashedPid = PidType.Undefined;
                
                // PMT requests arrive with an Undefined source and skip the lookup, so they always
                // go to AllocateFreePid.
                if (!SrcPid.IsUndefined)
                {
                    gHashedPid = GetPidMapping(SrcLogTsId, SrcPid);
                }

                // A stream already mapped in this run keeps that mapping. A non-fixed request, or
                // a fixed request for the same PID, returns it without allocating again. A fixed
                // request for a different PID returns Undefined and leaves the existing mapping in
                // place.
                if (!gHashedPid.IsUndefined)
                {
                    /* Verify fixed alloctions */
                    if (!bFixed || DstPid == gHashedPid)
                    {
                        gNewPid = gHashedPid;
                    }
                }
                else
                {
                    // Only the first request for a key reaches AllocateFreePid. The mapping is
                    // recorded only when a PID was found and a source exists, so a failed fixed
                    // attempt leaves the key open for later passes.
                    gNewPid = AllocateFreePid(DstPid, bFixed, bOverRule);
                    if (!gNewPid.IsUndefined && !SrcPid.IsUndefined)
                    {
                        AddPidMapping(SrcLogTsId, SrcPid, gNewPid);
                    }
                }

                return gNewPid;
            }
        }

        /// <summary>Clear New Pids</summary>
        /// <param name="gTsCompose">A <c>TsCompose</c> object</param>
        private void ClearNewPids(CTs gTsCompose)
        {
            // Resets NewPid on every stream the allocation passes inspect, so their
            // NewPid.IsUndefined checks start from an unassigned state. A null compose is ignored.
            if (gTsCompose != null)
            {
                foreach (CElem gElem in gTsCompose.TsUnrefElems)
                {
                    gElem.NewPid = PidType.Undefined;
                }

                foreach (CCaComp gEmm in gTsCompose.TsEmms)
                {
                    gEmm.ElemStream.NewPid = PidType.Undefined;
                }

                foreach (CSvc gSvc in gTsCompose.TsSvcs)
                {
                    // Pcr is null-checked because a service may have none.
                    if (gSvc.Pcr != null)
                    {
                        gSvc.Pcr.NewPid = PidType.Undefined;
                    }

                    foreach (CCaComp gEcm in gSvc.SvcEcms)
                    {
                        gEcm.ElemStream.NewPid = PidType.Undefined;
                    }

                    foreach (CComp gComp in gSvc.SvcComps)
                    {
                        gComp.ElemStream.NewPid = PidType.Undefined;
                        foreach (CCaComp gEcm in gComp.CompEcms)
                        {
                            gEcm.ElemStream.NewPid = PidType.Undefined;
                        }
                    }
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>Clear Pid mapping</summary>
        private void ClearPidMapping()
        {
            m_gPidMapping.Clear();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Initializes the pid mapping function, it assigns <c>SrcLogTsId</c> to <c>SrcPid</c> or
        /// removal function is initiated. If the DstPid value is 0x1FFF, than this proceedure
        /// will initiate a removal if no hashvalue is found than no assignment is done (no error!).
        /// This allows to add several times to remove removal statements.
        /// </summary>
        /// <param name="SrcLogTsId">Logical Source Id</param>
        /// <param name="SrcPid">Pid at source</param>
        /// <param name="DstPid">Pid at destination</param>
        private void AddPidMapping(LogTsIdType SrcLogTsId, PidType SrcPid, PidType DstPid)
        {
            // Records one source-to-destination pair. A null-PID destination is accepted and
            // ignored, and an Undefined one throws. Re-adding the same pair does nothing, while a
            // different destination for an existing key throws. AllocatePidMapping calls it only
            // after its lookup found no mapping for the key.
            PidType gTemp;
            int PidHashValue;
            int DstPidValue;

            /* Initialize remove statement if DstPid is the null packet PID */
            gTemp = new PidType(cNullPid);
            if (DstPid == gTemp)
            {
                GC.KeepAlive(this);
            }             
            else if (DstPid.IsUndefined)
            {
                if (m_gLogging.IsInLevel(cLogError))
                {
                    m_gLogging.DebugLog(cLogError, "AddPidMapping() Undefined mapping"
                        + " SrcLogTsId: " + SrcLogTsId + " SrcPid: " + SrcPid + " DstPid: " + DstPid);
                }
                throw new AllocationException("AddPidMapping() Undefined mapping" 
                    + " SrcLogTsId: " + SrcLogTsId + " SrcPid: " + SrcPid + " DstPid: " + DstPid);
            }
            else
            {
                // Same key layout as GetPidMapping and the alignment snapshot. Example: LogTsId 1
                // and SrcPid 0x30 give 0x10030 = 65584.
                PidHashValue = (SrcPid.m_Pid & 0xffff) + (SrcLogTsId.m_LogTsId * 0x10000);
                // An existing entry with the same destination is accepted silently, so repeated
                // registrations of one stream are harmless.
                if (m_gPidMapping.TryGetValue(PidHashValue, out DstPidValue))
                {
                    if (DstPid.m_Pid == DstPidValue)
                    {
                        GC.KeepAlive(this);
                    }
                    else
                    {
                        if (m_gLogging.IsInLevel(cLogError))
                        {
                            m_gLogging.DebugLog(cLogError, "A PID is already assigned to this stream");
                        }
                        throw new AllocationException("A PID is already assigned to this stream" 
                            + " LogTsId: " + SrcLogTsId + " Pid: " + SrcPid + " DstPid: " + DstPid);
                    }
                }
                else
                {
                    m_gPidMapping[PidHashValue] = DstPid.m_Pid;
                    // The map is limited to cMaxPid + 1 = 8192 entries, the number of distinct PID
                    // values; more entries throw AllocationException.
                    if (m_gPidMapping.Count > cMaxPid + 1)
                    {
                        if (m_gLogging.IsInLevel(cLogError))
                        {
                            m_gLogging.DebugLog(cLogError, "Maximum number of allocations exceeded");
                        }

                        throw new AllocationException("Maximum number of allocations exceeded");
                    }
                    GC.KeepAlive(this);
                }
            }
        }

        /// <summary>Returns the pid mapping</summary>
        /// <param name="SrcLogTsId">Logical Source Id</param>
        /// <param name="SrcPid">Pid at Source</param>
        /// <returns>Pid at Destination</returns>
        private PidType GetPidMapping(LogTsIdType SrcLogTsId, PidType SrcPid)
        {
            // Uses the same key layout as AddPidMapping. It returns Undefined instead of throwing
            // when the stream has no mapping in this run.
            PidType gPid;
            int PidHashValue = (SrcPid.m_Pid & 0xffff) + (SrcLogTsId.m_LogTsId * 0x10000);
            int DstPidValue;
            if (m_gPidMapping.TryGetValue(PidHashValue, out DstPidValue))
            {
                gPid = new PidType(DstPidValue);
                GC.KeepAlive(this);
                return gPid;
            }
            GC.KeepAlive(this);
            return PidType.Undefined;
        }
        
        /// <summary>Returns the current PID mappings</summary>
        /// <returns>all Pid mappings</returns>
        public PidMappingType[] GetPidMappings()
        {
            // Returns a copy of the snapshot taken at the end of the last PidAllocation. It
            // returns null before the first completed run, or after a run that threw.
            PidMappingType[] gPidMappings;
            gPidMappings = m_gCurrentPidMappings;
            if (gPidMappings != null)
            {
                // Clone produces a new array, so the caller cannot replace entries of the stored
                // snapshot used for the next alignment.
                PidMappingType[] gCurrentPidMappings = (PidMappingType[])gPidMappings.Clone();
                GC.KeepAlive(this);
                return gCurrentPidMappings;
            }
            return null;
        }

        /// <summary>Returns all pid mappings</summary>
        /// <param name="rgPidMappings">array of pid mappings</param>
        private void GetPidMappings(ref PidMappingType[] rgPidMappings)
        {
            // Decodes each key back into its parts. Key 0x20100 gives LogTsId (0x20100 >> 16) &
            // 0xffff = 2 and source PID 0x20100 & 0xffff = 0x100. Entries follow the dictionary's
            // enumeration order, not PID order.
            int Index = 0;
            // The array is sized to the current map count, so it holds exactly one entry per
            // recorded stream.
            rgPidMappings = new PidMappingType[m_gPidMapping.Count];
            foreach (KeyValuePair<int, int> p in m_gPidMapping)
            {
                LogTsIdType gLogTsId = new LogTsIdType((p.Key >> 16) & 0xffff);
                rgPidMappings[Index].m_SrcLogTsId = gLogTsId;
                PidType gSrcPid = new PidType(p.Key & 0xffff);
                rgPidMappings[Index].m_SrcPid = gSrcPid;
                PidType gDstPid = new PidType(p.Value);
                rgPidMappings[Index].m_DstPid = gDstPid;
                Index++;
            }
            GC.KeepAlive(this);
        }

        /// <summary>Component tag allocation</summary>
        /// <param name="gTsCompose">A <c>TsCompose</c> object</param>
        public void ComponentTagAllocation(CTs gTsCompose)
        {
            // Clear any old component tags
            ClearNewCompTags(gTsCompose);

            // Allocate component tags for each service
            foreach (CSvc gSvc in gTsCompose.TsSvcs)
            {
                // Tags are cleared per service, so uniqueness holds only among one service's
                // components; two services may use the same tag.
                ClearCompTagAllocation();
                
                // step 0 check and reserve mandatory component tags
                foreach (CComp gComp in gSvc.SvcComps)
                {
                    // Mandatory tags are fixed: AllocateCompTag returns the exact tag or
                    // Undefined, and Undefined aborts the whole run. This includes a second
                    // component in the same service asking for a mandatory tag already in use.
                    if (!gComp.NewMandatoryComponentTag.IsUndefined)
                    {
                        ComponentTagType gResultComponentTag = AllocateCompTag(gComp.NewMandatoryComponentTag, true);
                        if (gResultComponentTag.IsUndefined)
                        {
                            if (m_gLogging.IsInLevel(cLogError))
                            {
                                m_gLogging.DebugLog(cLogError, "Mandatory ComponentTag Allocation Failed");
                            }
                            throw new AllocationException("Mandatory ComponentTag Allocation Failed" + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " Pid: " + gComp.ElemStream.Pid + " NewMandatoryComponentTag: " + gComp.NewMandatoryComponentTag);
                        }
                        gComp.NewComponentTag = gResultComponentTag;
                        if (m_gLogging.IsInLevel(cLogInfo))
                        {
                            m_gLogging.DebugLog(cLogInfo, "Mandatory ComponentTag Allocation Step-1"
                                + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " Pid: " + gComp.ElemStream.Pid + " NewCompTag: " + gResultComponentTag);
                        }        
                    }
                }

                // Step 2 allocate preferred component tags
                foreach (CComp gComp in gSvc.SvcComps)
                {
                    // Preferred tags are tried fixed before any component's own tag, so a
                    // preferred tag wins over another component's original tag. A taken preferred
                    // tag leaves the component for later steps.
                    if (gComp.NewComponentTag.IsUndefined)
                    {
                        if (!gComp.NewPreferredComponentTag.IsUndefined)
                        {
                            ComponentTagType gResultComponentTag = AllocateCompTag(gComp.NewPreferredComponentTag, true);
                            gComp.NewComponentTag = gResultComponentTag;
                            if (m_gLogging.IsInLevel(cLogInfo))
                            {
                                m_gLogging.DebugLog(cLogInfo, "Preferred ComponentTag Allocation Step-2"
                                    + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " Pid: " + gComp.ElemStream.Pid+" NewCompTag: "+gResultComponentTag);
                            }        
                        }
                    }
                }

                // Step 3 reserve all not yet allocated component tags
                foreach (CComp gComp in gSvc.SvcComps)
                {
                    // Original tags are tried fixed next; a collision leaves the component
                    // unassigned for the searching steps.
                    if (gComp.NewComponentTag.IsUndefined)
                    {
                        if (!gComp.ComponentTag.IsUndefined)
                        {
                            ComponentTagType gResultComponentTag = AllocateCompTag(gComp.ComponentTag, true);
                            gComp.NewComponentTag = gResultComponentTag;
                            if (m_gLogging.IsInLevel(cLogInfo))
                            {
                                m_gLogging.DebugLog(cLogInfo, "Unchanged ComponentTag Allocation Step-3"
                                    + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " Pid: " + gComp.ElemStream.Pid+" NewCompTag: "+gResultComponentTag);
                            }        
                        }
                    }
                }

                // Step 4 allocate any free tags
                foreach (CComp gComp in gSvc.SvcComps)
                {
                    // Non-fixed calls never return Undefined. They take the requested tag or the
                    // next free one above it, wrapping at 256, or throw when all 256 are used.
                    // Example: preferred 0x10 taken and 0x11 free gives 0x11.
                    if (gComp.NewComponentTag.IsUndefined)
                    {
                        if (!gComp.NewPreferredComponentTag.IsUndefined)
                        {
                            ComponentTagType gResultComponentTag = AllocateCompTag(gComp.NewPreferredComponentTag, false);
                            gComp.NewComponentTag = gResultComponentTag;
                            if (m_gLogging.IsInLevel(cLogInfo))
                            {
                                m_gLogging.DebugLog(cLogInfo, "Preferred next free ComponentTag Allocation Step-4"
                                    + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " Pid: " + gComp.ElemStream.Pid + " NewCompTag: " + gResultComponentTag);
                            }        
                        }
                    }
                }

                // Step 5 allocate any tags that have been preallocated (not using component
                //        tag mappings, because these are overruleing
                foreach (CComp gComp in gSvc.SvcComps)
                {
                    // Components reaching this step with a defined original tag always get a tag
                    // here, searching upward from that tag if needed.
                    if (gComp.NewComponentTag.IsUndefined)
                    {
                        if (!gComp.ComponentTag.IsUndefined)
                        {
                            ComponentTagType gResultComponentTag = AllocateCompTag(gComp.ComponentTag, false);
                            gComp.NewComponentTag = gResultComponentTag;
                            if (m_gLogging.IsInLevel(cLogInfo))
                            {
                                m_gLogging.DebugLog(cLogInfo, "Unchanged next free ComponentTag Allocation Step-5"
                                    + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " Pid: " + gComp.ElemStream.Pid + " NewCompTag: " + gResultComponentTag);
                            }        
                        }
                    }
                }

                // Step 6 allocate not yet allocated tags
                foreach (CComp gComp in gSvc.SvcComps)
                {
                    // Only components with neither a preferred nor an original tag can still be
                    // unassigned here, since the two previous steps always succeed or throw. Their
                    // Undefined tag makes AllocateCompTag start at 0.
                    if (gComp.NewComponentTag.IsUndefined)
                    {
                        ComponentTagType gResultComponentTag = AllocateCompTag(gComp.ComponentTag, false);
                        gComp.NewComponentTag = gResultComponentTag;
                        if (m_gLogging.IsInLevel(cLogInfo))
                        {
                            m_gLogging.DebugLog(cLogInfo, "Remaining ComponentTag Allocation Step-6"
                                + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " Pid: " + gComp.ElemStream.Pid + " NewCompTag: " + gResultComponentTag);
                        }        
                    }
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>clear component tag allocation</summary>
        private void ClearCompTagAllocation()
        {
            // Frees all 256 tags before each service, which is what scopes tag uniqueness to a
            // single service.
            for (int i = 0; i < m_gComponentTagAllocation.Length; i++)
            {
                m_gComponentTagAllocation[i] = false;
            }
        }

        /// <summary>Clears component tags allocation</summary>
        /// <param name="gTsCompose">A <c>TsCompose</c> object</param>
        private void ClearNewCompTags(CTs gTsCompose)
        {
            // Resets the result tag of every component, so the per-service passes can use
            // NewComponentTag.IsUndefined as their still-to-assign test.
            foreach (CSvc gSvc in gTsCompose.TsSvcs)
            {
                foreach (CComp gComp in gSvc.SvcComps)
                {
                    gComp.NewComponentTag = ComponentTagType.Undefined;
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>Allocate component tags</summary>
        /// <param name="CompTag">given Component tag</param>
        /// <param name="bFixed">flag indicating fixed or not</param>
        /// <returns>Allocated Component Tag</returns>
        private ComponentTagType AllocateCompTag(ComponentTagType CompTag, [MarshalAs(UnmanagedType.U1)] bool bFixed)
        {
            // Fixed requests return the requested tag or Undefined; non-fixed requests return a
            // tag or throw. The tag value indexes the 256-entry table, so m_ComponentTag must be
            // 0..255.
            int iCompTag;
            ComponentTagType Result = ComponentTagType.Undefined;
            if (CompTag.IsUndefined)
            {
                if (bFixed)
                {
                    if (m_gLogging.IsInLevel(cLogError))
                    {
                        m_gLogging.DebugLog(cLogError, "Undefined Fixed ComponentTag Allocation");
                    }
                    throw new AllocationException("Undefined Fixed ComponentTag Allocation");
                }
                // An Undefined tag is allowed only for a non-fixed search, which starts at 0 and
                // may return 0 itself.
                iCompTag = 0;
            }
            else
            {
                iCompTag = CompTag.m_ComponentTag;
            }

            // A free requested tag is taken in both modes. A taken one in fixed mode falls through
            // with Result still Undefined.
            if (!m_gComponentTagAllocation[iCompTag])
            {
                m_gComponentTagAllocation[iCompTag] = true;
                ComponentTagType gComponentTag = new ComponentTagType(iCompTag);
                Result = gComponentTag;
            }
            else if (!bFixed)
            {
                /* Search the next free component tag */
                int i = (iCompTag + 1) % 256;
                // The loop stops at the first free tag or when it wraps back to the start. The
                // start was already found taken, so reaching it again means all 256 tags are in
                // use.
                while ((i != iCompTag) && m_gComponentTagAllocation[i])
                {
                    i = (i + 1) % 256;
                }

                if (i == iCompTag)
                {
                    if (m_gLogging.IsInLevel(cLogError))
                    {
                        m_gLogging.DebugLog(cLogError, "Out of free ComponentTags");
                    }

                    throw new AllocationException("Out of free ComponentTags");
                }

                m_gComponentTagAllocation[i] = true;
                ComponentTagType gComponentTag = new ComponentTagType(i);
                Result = gComponentTag;
            }

            GC.KeepAlive(this);
            return Result;
        }

        /// <summary>Services with best known services ids</summary>
        /// <param name="gTsCompose">A <c>TsCompose</c> object</param>
        public void SvcIdAllocation(CTs gTsCompose)
        {
            // Make sure allocation is cleared
            ClearSvcIdAllocation();

            // First clear ServiceID allocation
            ClearNewSvcIds(gTsCompose);

            // Step 0 check and Reserve any mandatory service ids
            foreach (CSvc gSvc in gTsCompose.TsSvcs)
            {
                // Service ids are cleared once for the whole compose, unlike component tags, so
                // they are unique across all services. A mandatory id that another service already
                // claimed makes the run throw.
                if (!gSvc.NewMandatorySvcId.IsUndefined)
                {
                    SvcIdType gResultSvcId = AllocateSvcId(gSvc.NewMandatorySvcId, true);
                    if (gResultSvcId.IsUndefined)
                    {
                        if (m_gLogging.IsInLevel(cLogError))
                        {
                            m_gLogging.DebugLog(cLogError, "Mandatory SvcId Allocation Failed");
                        }
                        throw new AllocationException("Mandatory SvcId Allocation Failed" 
                            + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId
                            + " NewMandatorySvcId: " + gSvc.NewMandatorySvcId);
                    }
                    gSvc.NewSvcId = gResultSvcId;
                    if (m_gLogging.IsInLevel(cLogInfo))
                    {
                        m_gLogging.DebugLog(cLogInfo, "Mandatory SvcId allocation Step-1" 
                            + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " NewSvcId: " + gResultSvcId);
                    }        
                }
            }
            // Then allocate preferred serviceIds

            foreach (CSvc gSvc in gTsCompose.TsSvcs)
            {
                // Preferred ids are tried fixed before any original id, so one service's preferred
                // id takes precedence over another service keeping its own id.
                if (gSvc.NewSvcId.IsUndefined)
                {
                    if (!gSvc.NewPreferredSvcId.IsUndefined)
                    {
                        SvcIdType gResultSvcId = AllocateSvcId(gSvc.NewPreferredSvcId, true);
                        gSvc.NewSvcId = gResultSvcId;
                        if (m_gLogging.IsInLevel(cLogInfo))
                        {
                            m_gLogging.DebugLog(cLogInfo, "Preferred SvcId allocation Step-2" 
                                + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " NewSvcId: " + gResultSvcId);
                        }        
                    }
                }
            }

            // Then reserve any non-allocated service ids
            foreach (CSvc gSvc in gTsCompose.TsSvcs)
            {
                // Original ids are kept where still free; collisions fall through to the final
                // search.
                if (gSvc.NewSvcId.IsUndefined)
                {
                    if (!gSvc.SvcId.IsUndefined)
                    {
                        SvcIdType gResultSvcId = AllocateSvcId(gSvc.SvcId, true);
                        gSvc.NewSvcId = gResultSvcId;
                        if (m_gLogging.IsInLevel(cLogInfo))
                        {
                            m_gLogging.DebugLog(cLogInfo, "Unchanged SvcId allocation Step-3" 
                                + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " NewSvcId: " + gResultSvcId);
                        }        
                    }
                }
            }
            // Finally allocated any non reserved SvcId (free) services
            foreach (CSvc gSvc in gTsCompose.TsSvcs)
            {
                // AllocateSvcId with bFixed false always returns a defined id or throws. A service
                // reaching this point has either an Undefined original id or one already taken, so
                // the search starts at that id or at 0.
                if (gSvc.NewSvcId.IsUndefined)
                {
                    SvcIdType gResultSvcId = AllocateSvcId(gSvc.SvcId, false);
                    gSvc.NewSvcId = gResultSvcId;
                    if (m_gLogging.IsInLevel(cLogInfo))
                    {
                        m_gLogging.DebugLog(cLogInfo, "Remaining SvcId allocation Step-4" 
                            + " LogTsId: " + gSvc.LogTsId + " SvcId: " + gSvc.SvcId + " NewSvcId: " + gResultSvcId);
                    }        
                }
            }
            GC.KeepAlive(this);
        }

        /// <summary>Clear New Service Ids</summary>
        /// <param name="gTsCompose">A <c>TsCompose</c> object</param>
        private void ClearNewSvcIds(CTs gTsCompose)
        {
            // Walks services by index up to NumSvcs and marks every NewSvcId as not yet assigned,
            // which the later steps test.
            for (int SvcIndex = 0; SvcIndex < gTsCompose.TsSvcs.NumSvcs; SvcIndex++)
            {
                gTsCompose.TsSvcs[SvcIndex].NewSvcId = SvcIdType.Undefined;
            }
            GC.KeepAlive(this);
        }

        /// <summary>Clear service identifier allocation</summary>
        private void ClearSvcIdAllocation()
        {
            // Frees all 65536 ids at the start of each SvcIdAllocation.
            for (int i = 0; i < m_gSvcIdAllocation.Length; i++)
            {
                m_gSvcIdAllocation[i] = false;
            }
        }

        /// <summary>Allocates service id</summary>
        /// <param name="SvcId">given service id</param>
        /// <param name="bFixed">flag indicating fixed or not</param>
        /// <returns>Allocated service id</returns>
        private SvcIdType AllocateSvcId(SvcIdType SvcId, [MarshalAs(UnmanagedType.U1)] bool bFixed)
        {
            // Fixed requests return exactly the requested id (after reduction modulo 65536) or
            // Undefined, and may return id 0; non-fixed requests return an id or throw.
            int iSvcId;
            SvcIdType Result = SvcIdType.Undefined;

            // If Undefined then start searching from the watershed id
            if (SvcId.IsUndefined)
            {
                if (bFixed)
                {
                    if (m_gLogging.IsInLevel(cLogError))
                    {
                        m_gLogging.DebugLog(cLogError, "Undefined Fixed SvcId Allocation");
                    }
                    throw new AllocationException("Undefined Fixed SvcId Allocation");
                }
                else
                {
                    // An Undefined id with no fixed requirement starts at 0. The direct take below
                    // refuses 0, so the search begins with 1.
                    iSvcId = 0;
                }
            }
            else
            {
                /* Modulo mapping */
                iSvcId = SvcId.m_SvcId % 65536;

                /* Attempt to allocate the id as asked for; if we are not allowed to
                 * search then give up (Undefined ..=> not found) */
                if (bFixed)
                {
                    // Example of the reduction above: a requested id of 65537 becomes 1 and is
                    // granted only if 1 is free.
                    if (!m_gSvcIdAllocation[iSvcId])
                    {
                        m_gSvcIdAllocation[iSvcId] = true;
                        SvcIdType gSvcId = new SvcIdType(iSvcId);
                        Result = gSvcId;
                    }
                    GC.KeepAlive(this);
                    return Result;
                }
            }

            /* If preferred then try to allocate a not used ones */
            if (!m_gSvcIdAllocation[iSvcId] && (iSvcId != 0))
            {
                // On this non-fixed direct path only 0 is refused; the search below additionally
                // skips 0xFFFF.
                m_gSvcIdAllocation[iSvcId] = true;
                SvcIdType gSvcId = new SvcIdType(iSvcId);
                Result = gSvcId;
            }
            else
            {
                /* Attempt a search for an unallocated Service, the watershed ids 0 and 0xFFFF are never mapped to */
                int i = (iSvcId + 1) % 65536;
                // Searches upward from the id after the start, wrapping at 65536 and skipping
                // taken ids, 0 and 0xFFFF. Example: start 100 taken and 101 free gives 101; start
                // 0xFFFE taken, with 0xFFFF and 0 skipped, continues at 1.
                while ((i != iSvcId) && (m_gSvcIdAllocation[i] || (i == 0) || (i == 0xFFFF)))
                {
                    i = (i + 1) % 65536;
                }

                // Getting back to the start means every candidate was taken or excluded.
                if (i == iSvcId)
                {
                    // At this point there is no free sevice identifier
                    if (m_gLogging.IsInLevel(cLogError))
                    {
                        m_gLogging.DebugLog(cLogError, "Out of free SvcIds");
                    }

                    throw new AllocationException("Out of free SvcIds");
                }

                m_gSvcIdAllocation[i] = true;
                SvcIdType gSvcId = new SvcIdType(i);
                Result = gSvcId;
            }

            GC.KeepAlive(this);
            return Result;
        }

        /// <summary>Returns remove levels</summary>
        /// <param name="gTsCompose">A <c>TsCompose</c> object</param>
        /// <returns>Remove levels</returns>
        public PidRemoveLevelType[] GetRemoveLevels(CTs gTsCompose)
        {
            // Builds a table of remove levels indexed by output PID, then returns only the PIDs
            // with a level other than -1 (unset) and 0. In both CheckAndSet helpers a 0 on a PID
            // is final, otherwise the highest level seen wins, so for non-negative levels the
            // result does not depend on call order.
            int[] rgRemoveLevels;
            int Pid, Size;
            PidRemoveLevelType[] rgPidRemoveLevels = null;
            
            // Initialize remove levels
            rgRemoveLevels = new int[cMaxPid + 1];

            // -1 marks a PID that no seed or stream has touched yet; every real level is compared
            // against it as lower.
            for (int Index = 0; Index < rgRemoveLevels.Length; Index++)
            {
                rgRemoveLevels[Index] = -1;
            }

            // The fixed PSI/SI PIDs are seeded before any stream is visited, with level 1 or 2. A
            // stream on one of them can only raise that level or force it to 0.
            rgRemoveLevels[17] = cSiStreamLevel;
            rgRemoveLevels[18] = cSiStreamLevel;
            rgRemoveLevels[18] = cSiStreamLevel;
            rgRemoveLevels[18] = cSiStreamLevel;
            rgRemoveLevels[18] = cSiStreamLevel;
            rgRemoveLevels[16] = cSiStreamLevel;
            rgRemoveLevels[16] = cSiStreamLevel;
            rgRemoveLevels[16] = cSiStreamLevel;
            rgRemoveLevels[17] = cSiStreamLevel;
            rgRemoveLevels[17] = cSiStreamLevel;
            rgRemoveLevels[20] = cSiStreamLevel;
            rgRemoveLevels[20] = cSiStreamLevel;
            rgRemoveLevels[1] = cPsiStreamLevel;
            rgRemoveLevels[0] = cPsiStreamLevel;

            foreach (CSvc gSvc in gTsCompose.TsSvcs)
            {
                // Every service's PMT PID gets the PSI level by default; AssignedPmtPid values
                // outside 0..8191 are ignored by the range check.
                CheckAndSetDefaultRemoveLevel(rgRemoveLevels, gSvc.AssignedPmtPid, cPsiStreamLevel);
            }

            foreach (CElem gUnrefElem in gTsCompose.TsUnrefElems)
            {
                // Streams' own RemoveLevel values are applied first. An element whose RemoveLevel
                // is Undefined contributes nothing here and gets only the category default below.
                CheckAndSetRemoveLevel(rgRemoveLevels, gUnrefElem);
            }

            foreach (CCaComp gEmm in gTsCompose.TsEmms)
            {
                CheckAndSetRemoveLevel(rgRemoveLevels, gEmm.ElemStream);
            }

            foreach (CSvc gSvc in gTsCompose.TsSvcs)
            {
                foreach (CCaComp gEcm in gSvc.SvcEcms)
                {
                    CheckAndSetRemoveLevel(rgRemoveLevels, gEcm.ElemStream);
                }
                foreach (CComp gComponent in gSvc.SvcComps)
                {
                    CheckAndSetRemoveLevel(rgRemoveLevels, gComponent.ElemStream);
                    foreach (CCaComp gEcm in gComponent.CompEcms)
                    {
                        CheckAndSetRemoveLevel(rgRemoveLevels, gEcm.ElemStream);
                    }
                }
            }

            foreach (CElem gUnrefElem in gTsCompose.TsUnrefElems)
            {
                // Category defaults are unreferenced 4, EMM 2, ECM 3 and PCR 0. Because the
                // highest level wins, an explicit level above the default stays, while a default
                // above an explicit level replaces it.
                CheckAndSetDefaultRemoveLevel(rgRemoveLevels, gUnrefElem.AssignedPid, cUnrefdStreamLevel);
            }

            foreach (CCaComp gEmm in gTsCompose.TsEmms)
            {
                CheckAndSetDefaultRemoveLevel(rgRemoveLevels, gEmm.ElemStream.AssignedPid, cEmmStreamLevel);
            }

            foreach (CSvc gSvc in gTsCompose.TsSvcs)
            {
                foreach (CCaComp gEcm in gSvc.SvcEcms)
                {
                    CheckAndSetDefaultRemoveLevel(rgRemoveLevels, gEcm.ElemStream.AssignedPid, cEcmStreamLevel);
                }

                if (gSvc.AssignedPcr != null)
                {
                    // The PCR gets level 0, which is final, so a PID carrying a PCR is left out of
                    // the returned table whatever else shares it.
                    CheckAndSetDefaultRemoveLevel(rgRemoveLevels, gSvc.AssignedPcr.AssignedPid, cTimedStreamLevel);
                }

                foreach (CComp gComp in gSvc.SvcComps)
                {
                    // Components whose assigned stream type is one of the listed values, or is 6
                    // with a public descriptor of tag 86 or 106 in AssignedPmt2LoopDescrs, take
                    // the else branch and level 0. All other components take the unreferenced
                    // level 4.
                    if ((gComp.AssignedStreamType != new StreamTypeType(1))
                        && (gComp.AssignedStreamType != new StreamTypeType(2))
                        && (gComp.AssignedStreamType != new StreamTypeType(3))
                        && (gComp.AssignedStreamType != new StreamTypeType(4))
                        && (gComp.AssignedStreamType != new StreamTypeType(15))
                        && (gComp.AssignedStreamType != new StreamTypeType(16))
                        && (gComp.AssignedStreamType != new StreamTypeType(17))
                        && (gComp.AssignedStreamType != new StreamTypeType(27))
                        && (gComp.AssignedStreamType != new StreamTypeType(129))
                        && (gComp.AssignedStreamType != new StreamTypeType(131))
                        && (gComp.AssignedStreamType != new StreamTypeType(132))
                        && (gComp.AssignedStreamType != new StreamTypeType(133))
                        && (gComp.AssignedStreamType != new StreamTypeType(144))
                        && (gComp.AssignedStreamType != new StreamTypeType(234))
                        && ((gComp.AssignedStreamType != new StreamTypeType(6)) ||
                           (null == gComp.AssignedPmt2LoopDescrs.GetDescrSingle(
                               new TagDescrSelType(new DescrTagType(86),
                               DescrTagScope.Public,
                               PrivDataSpecifierType.Undefined)) &&
                           null == gComp.AssignedPmt2LoopDescrs.GetDescrSingle(
                               new TagDescrSelType(new DescrTagType(106),
                               DescrTagScope.Public,
                               PrivDataSpecifierType.Undefined))))
                    )
                    {
                        CheckAndSetDefaultRemoveLevel(rgRemoveLevels, gComp.ElemStream.AssignedPid, cUnrefdStreamLevel);
                    }
                    else
                    {
                        CheckAndSetDefaultRemoveLevel(rgRemoveLevels, gComp.ElemStream.AssignedPid, cTimedStreamLevel);
                    }

                    foreach (CCaComp gEcm in gComp.CompEcms)
                    {
                        // Component-level ECMs get the same ECM default as service-level ECMs.
                        CheckAndSetDefaultRemoveLevel(rgRemoveLevels, gEcm.ElemStream.AssignedPid, cEcmStreamLevel);
                    }
                }
            }

            /* Finally create the pidremove table */
            rgPidRemoveLevels = new PidRemoveLevelType[(cMaxPid + 1)];
            Size = 0;
            for (Pid = 0; Pid < rgRemoveLevels.Length; Pid++)
            {
                int Level = rgRemoveLevels[Pid];
                // Level -1 means nothing touched the PID, and level 0 marks timed streams; both
                // are left out. Entries are written in ascending PID order.
                if ((Level != -1) && (Level != 0))
                {
                    RemoveLevelType gRemLevel = new RemoveLevelType(Level);
                    PidType gPid = new PidType(Pid);
                    PidRemoveLevelType gPidRemoveLevel;
                    gPidRemoveLevel.m_Pid = gPid;
                    gPidRemoveLevel.m_RemoveLevel = gRemLevel;
                    rgPidRemoveLevels[Size] = gPidRemoveLevel;
                    Size++;
                }
            }
            // Shrinks the 8192-slot scratch array to the entries actually filled. When no PID
            // qualifies the result is an empty array, not null.
            Array.Resize(ref rgPidRemoveLevels, Size);

            GC.KeepAlive(this);
            return rgPidRemoveLevels;
        }

        /// <summary>Checks and sets Remove Levels</summary>
        /// <param name="rgRemoveLevels">Remove Levels</param>
        /// <param name="gElem">A <c>CElem</c> object</param>
        private void CheckAndSetRemoveLevel(int[] rgRemoveLevels, CElem gElem)
        {
            // Applies the element's own RemoveLevel, if defined, to its AssignedPid. Example:
            // current 2 with element 3 gives 3; current 3 with element 2 stays 3; element 0 gives
            // 0 regardless, and a 0 already present is never overwritten by a non-zero level.
            RemoveLevelType gRemLevel = gElem.RemoveLevel;
            if (!gRemLevel.IsUndefined)
            {
                gRemLevel = gElem.RemoveLevel;
                int RemoveLevel = gRemLevel.m_RemoveLevel;
                PidType gPid = gElem.AssignedPid;
                int Pid = gPid.m_Pid;
                // PIDs outside 0..8191 are ignored rather than indexing out of range.
                if ((Pid >= 0) && (Pid <= cMaxPid))
                {
                    bool bSet = true;
                    if (RemoveLevel != 0)
                    {
                        int currentRemoveLevel = rgRemoveLevels[Pid];
                        if ((currentRemoveLevel == 0) || (currentRemoveLevel >= RemoveLevel))
                        {
                            bSet = false;
                        }
                    }
                    if (bSet)
                    {
                        rgRemoveLevels[Pid] = RemoveLevel;
                    }
                }
            }

            GC.KeepAlive(this);
        }

        /// <summary>Checks and Sets remove Levels</summary>
        /// <param name="rgRemoveLevels">Remove levels</param>
        /// <param name="Pid">Pid Value</param>
        /// <param name="iLevel">Level Value</param>
        private void CheckAndSetDefaultRemoveLevel(int[] rgRemoveLevels, PidType Pid, int iLevel)
        {
            // Same merge rule as CheckAndSetRemoveLevel, but the level comes from the caller
            // instead of the element. PIDs outside 0..8191 are ignored.
            int conPid = Pid.m_Pid;
            if ((conPid >= 0) && (conPid <= cMaxPid))
            {
                if (iLevel != 0)
                {
                    int currentRemoveLevel = rgRemoveLevels[conPid];
                    if ((currentRemoveLevel == 0) || (currentRemoveLevel >= iLevel))
                    {
                        return;
                    }
                }
                rgRemoveLevels[conPid] = iLevel;
            }
        }

        /// <summary>Returns layers of mapped PIDs</summary>
        /// <param name="gTsCompose">A <c>TsCompose</c> object</param>
        /// <returns>Layers of mapped PIDs</returns>
        public Dictionary<int, IsdbtLayer> GetPid2Layer(CTs gTsCompose)
        {
            // Builds a layer per output PID. It seeds the PSI/SI PIDs with the default layer,
            // overlays the user's fixed mappings, then adds each stream's layer, combining
            // differing layers with a bitwise OR. Only PIDs whose layer ends up other than
            // Undefined are returned.
            IsdbtLayer[] rgLayers;
            IsdbtLayer DefaultLayer = m_DefaultIsdbtLayer;
            rgLayers = new IsdbtLayer[cMaxPid + 1];
            // Undefined marks PIDs that nothing has set, so the merge step below can tell first
            // writes from conflicts.
            for (int Index = 0; Index < rgLayers.Length; Index++)
            {
                rgLayers[Index] = IsdbtLayer.Undefined;
            }

            // Init default PSI/SI PID mapping
            rgLayers[1] = DefaultLayer;
            rgLayers[0] = DefaultLayer;
            rgLayers[17] = DefaultLayer;
            rgLayers[18] = DefaultLayer;
            rgLayers[18] = DefaultLayer;
            rgLayers[18] = DefaultLayer;
            rgLayers[18] = DefaultLayer;
            rgLayers[16] = DefaultLayer;
            rgLayers[16] = DefaultLayer;
            rgLayers[16] = DefaultLayer;
            rgLayers[17] = DefaultLayer;
            rgLayers[17] = DefaultLayer;
            rgLayers[20] = DefaultLayer;
            rgLayers[20] = DefaultLayer;

            // Initialise user fixed Pid mapping
            foreach (KeyValuePair<int, IsdbtLayer> item in m_gFixedPid2LayerMappings)
            {
                // Fixed mappings overwrite the seeds outright, including the seeded PSI/SI PIDs.
                // Keys must be 0..8191 since they index the array.
                rgLayers[item.Key] = item.Value;
            }

            // Find all PIDMappings
            foreach (CElem gUnrefElem in gTsCompose.TsUnrefElems)
            {
                // Streams go through CheckAndSetLayer, which merges instead of overwriting, so a
                // stream on a fixed PID with a different layer ends up with the OR of both layers.
                CheckAndSetLayer(rgLayers, gUnrefElem, DefaultLayer);
            }

            foreach (CCaComp gEmm in gTsCompose.TsEmms)
            {
                CheckAndSetLayer(rgLayers, gEmm.ElemStream, DefaultLayer);
            }

            foreach (CSvc gSvc in gTsCompose.TsSvcs)
            {
                PidType gPid = gSvc.AssignedPmtPid;
                // The PMT PID uses the service's PmtPidLayer, falling back to the default when
                // that is Undefined. AssignedPcr may be null, which the CElem overload skips.
                CheckAndSetLayer(rgLayers, gPid, gSvc.PmtPidLayer, DefaultLayer);
                CheckAndSetLayer(rgLayers, gSvc.AssignedPcr, DefaultLayer);

                foreach (CCaComp gEcm in gSvc.SvcEcms)
                {
                    CheckAndSetLayer(rgLayers, gEcm.ElemStream, DefaultLayer);
                }
                foreach (CComp gComponent in gSvc.SvcComps)
                {
                    CheckAndSetLayer(rgLayers, gComponent.ElemStream, DefaultLayer);
                    foreach (CCaComp gEcm in gComponent.CompEcms)
                    {
                        CheckAndSetLayer(rgLayers, gEcm.ElemStream, DefaultLayer);
                    }
                }
            }

            /* Finally create the pid 2 layer table */
            Dictionary<int, IsdbtLayer> gPid2LayerMap = new Dictionary<int, IsdbtLayer>();
            for (int Pid = 0; Pid < rgLayers.Length; Pid++)
            {
                IsdbtLayer Layer = rgLayers[Pid];
                // The null PID can only appear here through a fixed mapping, because
                // CheckAndSetLayer stops below cNullPid.
                if (Layer != IsdbtLayer.Undefined)
                {
                    gPid2LayerMap[Pid] = Layer;
                    if (m_gLogging.IsInLevel(cLogFunction))
                    {
                        m_gLogging.DebugLog(cLogFunction, "PID: " + Pid + " Mapped in Layer: " + rgLayers[Pid]);
                    }
                }
            }
            GC.KeepAlive(this);
            return gPid2LayerMap;
        }

        /// <summary>Checks and sets Isdb-t layers</summary>
        /// <param name="gLayers">Isdb-t Layers</param>
        /// <param name="gElem">A <c>CElem</c> object</param>
        /// <param name="DefaultLayer">default Isdb-t layer value</param>
        private void CheckAndSetLayer(IsdbtLayer[] gLayers, CElem gElem, IsdbtLayer DefaultLayer)
        {
            // Null elements are skipped. The layer is the element's PidLayer, or DefaultLayer when
            // PidLayer is Undefined.
            if (gElem != null)
            {
                IsdbtLayer Layer = gElem.PidLayer;
                Layer = (Layer != IsdbtLayer.Undefined) ? Layer : DefaultLayer;
                int Pid;
                IsdbtLayer CurrentLayer;
                Pid = gElem.AssignedPid.m_Pid;
                // Only PIDs 0..8190 are updated; the null PID and out-of-range values are ignored.
                if ((Pid >= 0) && (Pid < cNullPid))
                {
                    CurrentLayer = gLayers[Pid]; /* Check if already mapped */
                    // The first writer sets the layer, and a later different layer is ORed in and
                    // logged as a warning. Example: current A and new B gives A | B; a later
                    // stream with A | B changes nothing.
                    if (CurrentLayer == IsdbtLayer.Undefined)
                    {
                        gLayers[Pid] = Layer;
                    }
                    else if (CurrentLayer != Layer)
                    {
                        gLayers[Pid] |= Layer;
                        if (m_gLogging.IsInLevel(cLogWarning))
                        {
                            m_gLogging.DebugLog(cLogWarning, "Elem Stream in multiple ISDBT layers" + 
                                " PID: "+ Pid + " Layer: " + Layer);
                        }
                    }
                }
                GC.KeepAlive(this);
            }
        }

        /// <summary>Checks and sets Isdb-t layers</summary>
        /// <param name="gLayers">Isdb-t Layers</param>
        /// <param name="Pid">Pid Value</param>
        /// <param name="Layer">Layer Value</param>
        /// <param name="DefaultLayer">default Isdb-t layer value</param>
        private void CheckAndSetLayer(IsdbtLayer[] gLayers,
            PidType Pid, IsdbtLayer Layer, IsdbtLayer DefaultLayer)
        {
            // Overload for a bare PID with an explicit layer, used for PMT PIDs. It applies the
            // same default fallback, the 0..8190 range and the same merge rule as the CElem
            // overload.
            Layer = (Layer != IsdbtLayer.Undefined) ? Layer : DefaultLayer;

            int iPid = Pid.m_Pid;
            if ((iPid >= 0) && (iPid < cNullPid))
            {
                IsdbtLayer CurrentLayer = gLayers[iPid]; /* Check if already mapped */
                if (CurrentLayer == IsdbtLayer.Undefined)
                {
                    gLayers[iPid] = Layer;
                }
                else if (CurrentLayer != Layer)
                {
                    gLayers[iPid] |= Layer;
                    if (m_gLogging.IsInLevel(cLogWarning))
                    {
                        m_gLogging.DebugLog(cLogWarning, "Elem Stream in multiple ISDBT layers" + 
                            " PID: " + iPid + " Layer: " + Layer);
                    }
                }
            }
            GC.KeepAlive(this);
        }
    }
}
