/*
 * Connects one mux output to the UI and to shared TS status. CMyEventMux00Net receives overflow
 * and PID-deletion callbacks and keeps, for each, the latest value plus a pending flag, all under
 * one lock. CMuxHandler.Init creates the control interface, registers that sink, subscribes to
 * both events, seeds the sink with the values the subscriptions return, reports the first status
 * and registers the logical TS with RoTsInfo. DoSomethingUI then polls the sink, re-arms events
 * that fired, pushes bitrates and status, and about every 10 seconds pushes per-PID and per-layer
 * bitrates. DoSomethingWork runs on a second interface made by InitWorker and sends PID remove
 * levels when the allocation changes. Dispose undoes the registration and releases the interfaces.
 */
using System;
using System.Collections.Generic;
using Allocator;
using GarleRio.Mux.CommonTypes;
using GarleRio.RemuxCommon;
using RmxRemotingTsInfo;

namespace GarleRio.Mux.IHandlers
{
    /// <summary>
    /// Event sink shared between the mux callbacks and the polling handler. For each event, a
    /// callback marks it pending and stores its value. The Get method reports and clears that mark.
    /// The Set method writes a value only while nothing is pending, so a callback that lands before
    /// the handler seeds the sink is not overwritten by the older value.
    /// </summary>
    class CMyEventMux00Net : IMux00Wrapper.CIEventMux00Net
    {
        /// <summary>
        /// Last known overflow state, written by the callback or by SetMuxOverflow.
        /// </summary>
        private bool m_bMuxOverflow;
        /// <summary>
        /// Pending mark, set by EventMuxOverflow and cleared only by GetMuxOverflow.
        /// </summary>
        private bool m_bMuxOverflowEventOccurred;

        /// <summary>
        /// Last known PID deletion state, with its pending mark below; both are handled like the
        /// overflow pair.
        /// </summary>
        private bool m_bPidDeletionStatus;
        private bool m_bPidDeletionStatusEventOccurred;

        /// <summary>
        /// Guards all four fields. Only writer locks are taken, even in the getters, because each
        /// getter also clears a flag. The timeout -1 means wait without limit.
        /// </summary>
        private System.Threading.ReaderWriterLock m_RwLock;

        public CMyEventMux00Net()
        {
            // Stays false if anything in the try throws; the finally then calls base.Dispose(true)
            // before the exception leaves the constructor.
            bool bInialized = false;
            try
            {
                m_bMuxOverflow = false;
                m_bMuxOverflowEventOccurred = false;

                m_bPidDeletionStatus = false;
                m_bPidDeletionStatusEventOccurred = false;

                m_RwLock = new System.Threading.ReaderWriterLock();
                bInialized = true;
            }
            finally
            {
                if (!bInialized)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Callback from the mux. It ignores the subscription ID, records the value and marks the
        /// event pending. Returning 0 reports success to the caller.
        /// </summary>
        public override int EventMuxOverflow(uint ulSubscriptionID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bOverflow)
        {
            m_RwLock.AcquireWriterLock(-1);
            m_bMuxOverflowEventOccurred = true;
            m_bMuxOverflow = bOverflow;
            m_RwLock.ReleaseWriterLock();
            // Keeps this object reachable until the lock work is done.
            GC.KeepAlive(this);
            return 0;
        }
        /// <summary>
        /// Returns whether a callback arrived since the last call and hands back the stored value
        /// either way. Example: a callback with true, then two calls; the first returns true with
        /// rbMuxOverflow true, the second returns false with rbMuxOverflow still true.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool GetMuxOverflow(ref bool rbMuxOverflow)
        {
            m_RwLock.AcquireWriterLock(-1);
            bool bEventOccured = m_bMuxOverflowEventOccurred;
            m_bMuxOverflowEventOccurred = false;
            rbMuxOverflow = m_bMuxOverflow;
            m_RwLock.ReleaseWriterLock();
            GC.KeepAlive(this);
            return bEventOccured;
        }
        /// <summary>
        /// Seeds the value after a subscribe or re-arm. It is skipped while a callback is pending,
        /// because that callback's value is newer.
        /// </summary>
        public void SetMuxOverflow([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bMuxOverflow)
        {
            m_RwLock.AcquireWriterLock(-1);
            if (!m_bMuxOverflowEventOccurred)
                m_bMuxOverflow = bMuxOverflow;
            m_RwLock.ReleaseWriterLock();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Same scheme as EventMuxOverflow, for the PID deletion state.
        /// </summary>
        public override int EventMuxRemovablePidDeletionStatus(uint ulSubscriptionID, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bPidDeletionStatus)
        {
            m_RwLock.AcquireWriterLock(-1);
            m_bPidDeletionStatusEventOccurred = true;
            m_bPidDeletionStatus = bPidDeletionStatus;
            m_RwLock.ReleaseWriterLock();
            GC.KeepAlive(this);
            return 0;
        }
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool GetPidDeletionStatus(ref bool bPidDeletionStatus)
        {
            m_RwLock.AcquireWriterLock(-1);
            bool bEventOccured = m_bPidDeletionStatusEventOccurred;
            m_bPidDeletionStatusEventOccurred = false;
            bPidDeletionStatus = m_bPidDeletionStatus;
            m_RwLock.ReleaseWriterLock();
            GC.KeepAlive(this);
            return bEventOccured;
        }
        /// <summary>
        /// Seeds the PID deletion value unless a callback is pending.
        /// </summary>
        public void SetPidDeletionStatus([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bPidDeletionStatus)
        {
            m_RwLock.AcquireWriterLock(-1);
            if (!m_bPidDeletionStatusEventOccurred)
                m_bPidDeletionStatus = bPidDeletionStatus;
            m_RwLock.ReleaseWriterLock();
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Handles one mux output, chosen by m_MuxIdx. m_gMuxSwMuxItf serves Init and UI polling, and
    /// m_gMuxControlItfWorker serves the worker path. m_Lock keeps the UI thread away from the
    /// PID-to-layer map while the worker replaces it.
    /// </summary>
    public class CMuxHandler : IHandler, IDisposable
    {
        private IMux00Wrapper.CIControlMux00Rcw m_gMuxSwMuxItf;

        private CMyEventMux00Net m_gIMuxEventHandler;
        private RemuxControls.TsOutControl m_gTsOutUiControl;

        /// <summary>
        /// Cookie returned by Advice; passed to every subscribe and re-arm call.
        /// </summary>
        private int m_iMuxEventCookie;

        /// <summary>
        /// Subscription ID returned by SubscribeMuxOverflow; needed to re-arm that event.
        /// </summary>
        private uint m_uiMuxOverflowSubscrId;
        /// <summary>
        /// Subscription ID returned by SubscribeRemovablePidDeletionStatus; needed to re-arm that
        /// event.
        /// </summary>
        private uint m_uiPidDeletingSubscrId;

        /// <summary>
        /// Mux output index. The mapper also translates it to the logical TS ID.
        /// </summary>
        private int m_MuxIdx;
        private CLogTsIdMapper m_gLogTsIdMapper = null;

        private readonly object m_Lock;
        /// <summary>
        /// True until Init succeeds and again after DisposeRest. DoSomethingUI and DoSomethingWork
        /// do nothing while it is true.
        /// </summary>
        private bool m_bStop;

        private Logger.LogHandlerType m_gDebugLogHandler;
        private Logger.LogHandlerType m_gEventLogHandler;

        private int m_iLogLevel;
        private Logger.CLogging m_gLogging;

        private MultiplexConfig.CTsCollection m_gTssOut;

        /// <summary>
        /// Starts at DateTime.MinValue in Init, so the first UI poll fetches PID bitrates at once.
        /// </summary>
        private DateTime m_LastTsBitrateUpdate;

        /// <summary>
        /// Null until DoSomethingWork finds a TS. It is replaced under m_Lock, and the UI reads it
        /// under the same lock.
        /// </summary>
        private Dictionary<int, GarleRio.Mux.CommonTypes.IsdbtLayer> m_gPid2LayerMapping;

        private IMux00Wrapper.CIControlMux00Rcw m_gMuxControlItfWorker;

        /// <summary>
        /// Non-null once Init has reached the registration step; DisposeRest uses that to decide
        /// whether to remove the TS.
        /// </summary>
        private RoTsInfo m_RoTsInfo = null;

        /// <summary>
        /// Leaves the handler stopped; Init must run before the polling methods do anything.
        /// </summary>
        public CMuxHandler()
        {
            m_Lock = new object();
            m_bStop = true;
        }

        /// <summary>
        /// Needs m_gLogging, which Init creates, so it must be called after Init.
        /// </summary>
        public override void SetLogLevel(int iNewLogLevel)
        {
            m_gLogging.SetLogLevel(iNewLogLevel);

            GC.KeepAlive(this);
        }
        private void FinalizeRest()
        {
            DisposeRest();
        }
        /// <summary>
        /// Sets m_bStop first so later poll calls return at once. It then removes the TS from
        /// RoTsInfo when it was registered and a mapper exists. Each interface is read into a
        /// local, disposed if present and its field nulled.
        /// </summary>
        private void DisposeRest()
        {
            m_bStop = true;

            if (m_RoTsInfo != null)
            {
                CLogTsIdMapper xLogTsIdMapper = m_gLogTsIdMapper;
                if (xLogTsIdMapper != null)
                {
                    CommonTypes.LogTsIdType gLogTsId
                        = xLogTsIdMapper.TopoOutIdx2LogTsId(m_MuxIdx);
                    m_RoTsInfo.RemoveTs(gLogTsId);
                }
            }

            var lMuxItf = m_gMuxSwMuxItf;
            if (lMuxItf != null)
                lMuxItf.Dispose();
            m_gMuxSwMuxItf = null;
            var lMuxWorkerItf = m_gMuxControlItfWorker;
            if (lMuxWorkerItf != null)
                lMuxWorkerItf.Dispose();
            m_gMuxControlItfWorker = null;
            var lMuxEventHandler = m_gIMuxEventHandler;
            if (lMuxEventHandler != null)
                lMuxEventHandler.Dispose();
            m_gIMuxEventHandler = null;
        }

        /// <summary>
        /// Order matters: the sink must be registered (Advice) before subscribing, and each
        /// subscription's initial value is seeded before any status is reported. Any failure leaves
        /// m_bStop true and surfaces as RemuxException.
        /// </summary>
        public void Init(IUnknownWrapper.CIUnknownRcw gIunkRcw, 
            RemuxControls.TsOutControl gTsOutControl, 
            MultiplexConfig.CTsCollection gTssOut,
            Logger.LogHandlerType gSendEventLog, Logger.LogHandlerType gSendDebugLog, int iLogLevel, 
            CLogTsIdMapper gLogTsIdTranslator,
            int iMuxIdx)
        {
            int iErrorCode = 0;

            try
            {
                m_gLogging =  new Logger.CLogging(gSendEventLog, gSendDebugLog, iLogLevel);
                m_gDebugLogHandler = gSendDebugLog;
                m_gEventLogHandler = gSendEventLog;
                m_iLogLevel = iLogLevel;
                m_LastTsBitrateUpdate = DateTime.MinValue;
                
                // Control interface used by Init and DoSomethingUI.
                m_gMuxSwMuxItf = new IMux00Wrapper.CIControlMux00Rcw(gIunkRcw);

                m_gTsOutUiControl = gTsOutControl;

                m_MuxIdx = iMuxIdx;
                m_gTssOut = gTssOut;

                m_gLogTsIdMapper = gLogTsIdTranslator;

                m_gPid2LayerMapping = null;

                CMyEventMux00Net lMuxEventHandler 
                    = new CMyEventMux00Net();

                m_gIMuxEventHandler = lMuxEventHandler;

                // Registers the sink and returns the cookie; a nonzero code throws, with the code
                // shown in hex.
                iErrorCode = m_gMuxSwMuxItf.Advice(lMuxEventHandler, ref m_iMuxEventCookie);
                if (iErrorCode != 0)
                {
                    throw new RemuxException("Mux::Advice() Failure, ErrorCode : " + 
                        iErrorCode.ToString("X"));
                }

                bool bMuxOverflow = false;

                // Returns the subscription ID and the current overflow state. The state is then
                // stored through SetMuxOverflow, so a callback that already arrived wins.
                iErrorCode = m_gMuxSwMuxItf.SubscribeMuxOverflow(m_MuxIdx, m_iMuxEventCookie, 
                    ref m_uiMuxOverflowSubscrId, ref bMuxOverflow);
                if (iErrorCode != 0)
                {
                    throw new RemuxException("Mux::Subscribe() Failure, ErrorCode : " + 
                        iErrorCode.ToString("X"));
                }
                m_gIMuxEventHandler.SetMuxOverflow(bMuxOverflow);

                bool bPidDeletionStatus = false;

                // Same pattern for the PID deletion state, using its own subscription ID.
                iErrorCode = m_gMuxSwMuxItf.SubscribeRemovablePidDeletionStatus(m_MuxIdx,
                    m_iMuxEventCookie, ref m_uiPidDeletingSubscrId, ref bPidDeletionStatus);
                if (iErrorCode != 0)
                {
                    throw new RemuxException("Mux::Subscribe() Failure, ErrorCode : " +
                        iErrorCode.ToString("X"));
                }
                m_gIMuxEventHandler.SetPidDeletionStatus(bPidDeletionStatus);


                int iDiscardedBitrate = 0;
                int iOutputBitrate = 0;
                int iOutputNetsyncMpes = 0;

                // Fetches the first output bitrate. The UI status is the OR of overflow and PID
                // deletion, so either one shows as a problem.
                m_gMuxSwMuxItf.GetOutputBitrates(m_MuxIdx, ref iDiscardedBitrate,
                    ref iOutputBitrate, ref iOutputNetsyncMpes);
                m_gTsOutUiControl?.SetTsOutStreamInfo(iOutputBitrate, (bMuxOverflow || bPidDeletionStatus));

                // Registers the logical TS with the RoTsInfo instance from GetRoTsInfo and sets
                // its first status. m_RoTsInfo is assigned before AddTs, so DisposeRest will try
                // to remove it.
                CommonTypes.LogTsIdType gLogTsId
                    = m_gLogTsIdMapper.TopoOutIdx2LogTsId(m_MuxIdx);
                RoTsInfo gRoTsInfo = RoTsInfo.GetRoTsInfo();
                m_RoTsInfo = gRoTsInfo;

                gRoTsInfo.AddTs(gLogTsId);
                m_RoTsInfo.SetTsOutStatus(gLogTsId, (bMuxOverflow || bPidDeletionStatus));

                // Cleared only as the last step, so a failed Init leaves the handler stopped.
                m_bStop = false;
            }
            catch (Exception exc)
            {
                // Logs the message, adds the stack trace in the debug log at level 5, and rethrows
                // only the message as a RemuxException.
                m_gLogging.EventLog("Mux Init error\n\t" + exc.Message.ToString());
                var lLogging = m_gLogging;
                if (lLogging != null)
                    if (lLogging.IsInLevel(5))
                        m_gLogging.DebugLog(5, "Mux Init error\n" + exc.Message.ToString() + "\n" +
                                            exc.StackTrace.ToString());
                throw new RemuxException(exc.Message.ToString());

            }

            // Keeps this object reachable until Init has finished.
            GC.KeepAlive(this);
        }
        
        /// <summary>
        /// Poll step: no work while stopped. It re-arms fired events, updates status and output
        /// bitrate each call, and updates PID and layer bitrates once more than 10 seconds have
        /// passed.
        /// </summary>
        public override void DoSomethingUI()
        {
            bool bMuxOverflow = false, bPidDeletionStatus = false;
            int iDiscardedBitrate = 0, iOutputBitrate = 0, iOutputNSMPesBitrate = 0;

            int[] f2ulPidBitrates = null;
            try
            {
                if (!m_bStop)
                {
                    int iErrorCode;

                    // Only a fired event is re-armed. The re-arm returns the current state, which
                    // is stored back through SetMuxOverflow. When nothing fired, bMuxOverflow
                    // keeps the stored value read by GetMuxOverflow.
                    if (m_gIMuxEventHandler.GetMuxOverflow(ref bMuxOverflow))
                    {
                        // Re-arm event (if it occured)
                        iErrorCode = m_gMuxSwMuxItf.RearmMuxOverflow(m_iMuxEventCookie, m_uiMuxOverflowSubscrId, ref bMuxOverflow);
                        if (iErrorCode != 0)
                        {
                            throw new RemuxException("Mux::Rearm() Failure, ErrorCode : " +
                                                     iErrorCode.ToString("X"));
                        }
                        m_gIMuxEventHandler.SetMuxOverflow(bMuxOverflow);
                    }

                    // Same re-arm and store sequence for the PID deletion event.
                    if (m_gIMuxEventHandler.GetPidDeletionStatus(ref bPidDeletionStatus))
                    {
                        // Re-arm event (if it occured)
                        iErrorCode = m_gMuxSwMuxItf.RearmRemovablePidDeletionStatus(m_iMuxEventCookie,
                            m_uiPidDeletingSubscrId, ref bPidDeletionStatus);
                        if (iErrorCode != 0)
                        {
                            throw new RemuxException("Mux::Rearm() Failure, ErrorCode : " +
                                                     iErrorCode.ToString("X"));
                        }
                        m_gIMuxEventHandler.SetPidDeletionStatus(bPidDeletionStatus);
                    }

                    // Unlike Init, this path checks the error code and throws on failure.
                    iErrorCode = m_gMuxSwMuxItf.GetOutputBitrates(m_MuxIdx, ref iDiscardedBitrate, ref iOutputBitrate, ref iOutputNSMPesBitrate);
                    if (iErrorCode != 0)
                    {
                        throw new RemuxException("Mux::GetOutputBitrates() Failure, ErrorCode : " + 
                            iErrorCode.ToString("X"));
                    }

                    m_gTsOutUiControl?.SetTsOutStreamInfo(iOutputBitrate, (bMuxOverflow || bPidDeletionStatus));

                    // Maps the output index to the logical TS ID again on each poll and sends the
                    // combined status to RoTsInfo.
                    CommonTypes.LogTsIdType gLogTsId
                        = m_gLogTsIdMapper.TopoOutIdx2LogTsId(m_MuxIdx);
                    m_RoTsInfo.SetTsOutStatus(gLogTsId, (bMuxOverflow || bPidDeletionStatus));


                    // Determine whether it is time to update the TS bitrate info;
                    int iPollIntervalS = 10;
                    // The check is strictly greater. Example: last update at t and now exactly
                    // t+10s is skipped, while t+10.5s updates. The first call always qualifies,
                    // because the start value is DateTime.MinValue.
                    TimeSpan lSpan = DateTime.UtcNow - m_LastTsBitrateUpdate;
                    TimeSpan lSpan3 = new TimeSpan(0, 0, iPollIntervalS);
                    if (lSpan > lSpan3)
                    {
                        // The timestamp is stored before fetching, so a failed fetch also waits a
                        // full interval before the next try.
                        DateTime lUtcNow = DateTime.UtcNow;
                        m_LastTsBitrateUpdate = lUtcNow;

                        IMux00.BitrateInfoType[] f2xBitrateInfos = null;
                        iErrorCode = m_gMuxSwMuxItf.GetAllPidBitrates(m_MuxIdx, ref f2xBitrateInfos);
                        if (iErrorCode != 0)
                        {
                            throw new RemuxException("Mux::GetInputBitrates() Failure, ErrorCode : " +
                                                     iErrorCode.ToString("X"));
                        }
                        f2ulPidBitrates = null;
                        // Converts the mux records into an int array indexed by PID; the layer
                        // loop below indexes it with PID keys.
                        CTypeConvertor.Convert2PidBitrates(f2xBitrateInfos, ref f2ulPidBitrates);

                        m_gTsOutUiControl?.UpdateTsBitrateInfo(f2ulPidBitrates);

                        // Stores the discarded bitrate and the per-PID rates for this TS.
                        m_RoTsInfo.SetTsRates(gLogTsId, iDiscardedBitrate, f2ulPidBitrates);

                        // Waits at most 10 ms for the worker. If the lock is not taken, layer info
                        // is skipped until the next interval.
                        if (System.Threading.Monitor.TryEnter(m_Lock, 10)) // skip if busy...
                        {
                            try
                            {
                                // All three sums start at zero, so with no map the UI receives
                                // zeros.
                                int ulLayerABits = 0;
                                int ulLayerBBits = 0;
                                int ulLayerCBits = 0;
                                Dictionary<int, CommonTypes.IsdbtLayer> xPid2Layer
                                    = m_gPid2LayerMapping;
                                if (xPid2Layer != null)
                                {
                                    // Each layer flag is tested on its own, so a PID flagged in
                                    // two layers adds to both sums. Example: a PID at 500 flagged
                                    // A only adds 500 to the A sum.
                                    foreach (var it in xPid2Layer)
                                    {
                                        // Even though the layer of the pid is a bitmask -> Assume
                                        // a pid in only one layer (E.g. ~(0x01 | 0x02 | 0x04) == 0)
                                        if ((it.Value & CommonTypes.IsdbtLayer.A) > 0)
                                            ulLayerABits = f2ulPidBitrates[it.Key] + ulLayerABits;
                                        if ((it.Value & CommonTypes.IsdbtLayer.B) > 0)
                                            ulLayerBBits = f2ulPidBitrates[it.Key] + ulLayerBBits;
                                        if ((it.Value & CommonTypes.IsdbtLayer.C) > 0)
                                            ulLayerCBits = f2ulPidBitrates[it.Key] + ulLayerCBits;
                                    }
                                }

                                m_gTsOutUiControl?.SetTsOutLayerInfo(ulLayerABits,
                                    ulLayerBBits, ulLayerCBits);
                            }
                            finally
                            {
                                // Releases the lock even when an index or UI call throws.
                                System.Threading.Monitor.Exit(m_Lock);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                m_gLogging.EventLog("Mux UI error\n\t" + exc.Message.ToString());
                var lLogging = m_gLogging;
                if (lLogging != null)
                    if (lLogging.IsInLevel(5))
                        m_gLogging.DebugLog(5, "Mux UI error\n" + exc.Message.ToString() + "\n" +
                                            exc.StackTrace.ToString());
                throw new RemuxException(exc.Message.ToString());

            }

            // Keeps this object reachable until the poll has finished.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Creates the second control interface, used only by DoSomethingWork. Its error path logs
        /// through m_gLogging, so it is meant to run after Init.
        /// </summary>
        public void InitWorker(IUnknownWrapper.CIUnknownRcw gIunkRcw)
        {
            try
            {
                // Separate from m_gMuxSwMuxItf; it is released in DisposeRest.
                m_gMuxControlItfWorker 
                    = new IMux00Wrapper.CIControlMux00Rcw(gIunkRcw);
            }
            catch (Exception exc)
            {
                m_gLogging.EventLog("Mux Init Worker error\n\t" + exc.Message.ToString());
                var lLogging = m_gLogging;
                if (lLogging != null)
                    if (lLogging.IsInLevel(5))
                        m_gLogging.DebugLog(5, "Mux Init Worker error\n" + exc.Message.ToString() + "\n" + exc.StackTrace.ToString());
                throw new RemuxException(exc.Message.ToString());
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Acts only on allocation, TS info or remove-level changes. It reads RemuxChange but does
        /// not modify it.
        /// </summary>
        public void DoSomethingWork(ref RemuxChangeType RemuxChange)
        {
            int i;
            try
            {
                if (!m_bStop)
                {
                    // NoChange returns at once, and the KeepAlive at the end is skipped.
                    if (RemuxChange == RemuxChangeType.NoChange)
                        return;

                    // The flags are combined with a bitwise test, so any one of the three bits
                    // triggers the update.
                    if ((RemuxChange & (RemuxChangeType.AllocationChange |
                        RemuxChangeType.TsInfoChange |
                        RemuxChangeType.TsInfoRemoveLevelChange)) > 0)
                    {
                        MultiplexConfig.CTs gTs = null;
                        // An undefined logical ID leaves gTs null, so the lock below is taken but
                        // nothing is sent.
                        CommonTypes.LogTsIdType gLogTsId = m_gLogTsIdMapper.TopoOutIdx2LogTsId(m_MuxIdx);
                        if (!gLogTsId.IsUndefined)
                        {
                            CommonTypes.LogTsSelType gLogTsSel
                            = new CommonTypes.LogTsSelType(gLogTsId);
                            gTs = m_gTssOut.GetTs(gLogTsSel);
                        }

                        // Held while the map is replaced and while SetPidRemoveLevel runs, so the
                        // UI thread's TryEnter can miss this round.
                        lock (m_Lock)
                        {
                            if (gTs != null)
                            {
                                // Get the allocator of the Ts and read the removelevels and the 
                                //pid to layer mapping
                                CAllocator gAllocator
                                    = (CAllocator)gTs.Allocator;
                                PidRemoveLevelType[] f2xRemoveLevels
                                    = gAllocator.GetRemoveLevels(gTs);


                                // The map is replaced before the remove levels are sent, so it is
                                // updated even if the mux call fails.
                                m_gPid2LayerMapping = gAllocator.GetPid2Layer(gTs);
                                // Copies the remove levels into the interface structure array,
                                // element by element, keeping order and length.
                                IMux00.RemoveLevelType[] f2ulRemoveLevels = new IMux00.RemoveLevelType[f2xRemoveLevels.Length];
                                for (i = 0; i < f2ulRemoveLevels.Length; i++)
                                {
                                    f2ulRemoveLevels[i].iPid = f2xRemoveLevels[i].m_Pid.m_Pid;
                                    f2ulRemoveLevels[i].iRemoveLevel = f2xRemoveLevels[i].m_RemoveLevel.m_RemoveLevel;
                                }
                                // Call mux to configure removelevels
                                int iErrorcode = m_gMuxControlItfWorker.SetPidRemoveLevel(m_MuxIdx, f2ulRemoveLevels);
                                if (iErrorcode != 0)
                                {
                                    throw new RemuxException("Mux::SetPidRemoveLevel() Failure, ErrorCode : " + iErrorcode.ToString("X"));
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Logs the message, adds the stack trace at level 5, and rethrows the message as
                // RemuxException.
                m_gLogging.EventLog("Mux Worker error\n\t" + exc.Message.ToString());
                var lLogging1 = m_gLogging;
                if (lLogging1 != null)
                    if (lLogging1.IsInLevel(5))
                        m_gLogging.DebugLog(5, "Mux Init Worker error\n" + exc.Message.ToString() + "\n" + exc.StackTrace.ToString());
                throw new RemuxException(exc.Message.ToString());

            }
            // Keeps this object reachable until the worker step has finished.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Both the disposing and finalizing paths run the same release through DisposeRest.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            DisposeRest();
        }

        /// <summary>
        /// Releases everything and suppresses finalization for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// RemuxException subtype that carries only a message.
    /// </summary>
    public class SetParException : RemuxException
    {
        public SetParException(string message)
            : base(message)
        { }
    }
}
