using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.TsInfoItf;
using MultiplexConfig;
using RmxRemotingMuxConfig;

namespace RmxRemotingTsInfo
{
    /// <summary>
    /// Remote implementation of TsInfoItf
    /// </summary>
    ///
    /// <remarks>
    /// Singleton pattern inspired by 
    /// http://msdn.microsoft.com/en-us/library/ff650849.aspx
    /// </remarks>
    public partial class RoTsInfo : MarshalByRefObject, ITsInfo
    {
        // Singleton instance.
        private static RoTsInfo m_RoTsInfo = null;
 

        // Event locking object.
        private static readonly object m_EvLock = new object();


        // Underlying event fields.  NOTE: These fields hold a list of delegates (the event subscribers).  
        // When the event is not being subscribed to, these fields are null.
        private static TsInfoChangedHandler m_TsContentsChanged;          
        private static TsInfoChangedHandler m_TsBitratesUpdated;          
        private static TsInfoChangedHandler m_TsStatusChanged;
          
        
        /// <summary>
        /// Delegate declaration for TsContentsChanged event
        /// </summary>
        private delegate void TsContentsChangedDelegate(object sender, LogTsIdType logTsId);


        /// <summary>
        /// Delegate declaration for TsBitratesUpdated event
        /// </summary>
        private delegate void TsBitratesUpdatedDelegate(object sender, LogTsIdType logTsId);


        /// <summary>
        /// Delegate declaration for TsStatusChanged event
        /// </summary>
        private delegate void TsStatusChangedDelegate(object sender, LogTsIdType logTsId);



        /// <summary>
        /// Event fired when the contents of a transport stream change
        /// </summary>
        public virtual event TsInfoChangedHandler TsContentsChanged
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "This is used for synchronisation")]
            add
            {
                lock (m_EvLock)
                {
                    m_TsContentsChanged = (TsInfoChangedHandler)Delegate.Combine(m_TsContentsChanged, value);
                }

                // Fixes the following error: 
                // 'RtpInput.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
                GC.KeepAlive(this);
            }
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "This is used for synchronisation")]
            remove
            {
                lock (m_EvLock)
                {
                    m_TsContentsChanged = (TsInfoChangedHandler)Delegate.Remove(m_TsContentsChanged, value);
                }

                // Fixes the following error: 
                // 'RtpInput.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
                GC.KeepAlive(this);
            }
        }


        /// <summary>
        /// Raise TsContentsChanged event
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "ts", Justification = "In DVB context 'ts' is a well-known term.")]
        public virtual void raise_TsContentsChanged(object sender, TsInfoChangedEventArgs e)
        {
            lock (m_EvLock)
            {
                if (m_TsContentsChanged != null)
                    m_TsContentsChanged(sender, e);
            }

            // Fixes the following error: 
            // 'RtpInput.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Event fired when the bitrate has updated
        /// </summary>
        public virtual event TsInfoChangedHandler TsBitratesUpdated
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "This is used for synchronisation")]
            add
            {
                lock (m_EvLock)
                {
                    m_TsBitratesUpdated = (TsInfoChangedHandler)Delegate.Combine(m_TsBitratesUpdated, value);
                }

                // Fixes the following error: 
                // 'RtpInput.myTsInfo_TsBitratesUpdated' will not be rooted and may be garbage collected.
                GC.KeepAlive(this);
            }
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "This is used for synchronisation")]
            remove
            {
                lock (m_EvLock)
                {
                    m_TsBitratesUpdated = (TsInfoChangedHandler)Delegate.Remove(m_TsBitratesUpdated, value);
                }

                // Fixes the following error: 
                // 'RtpInput.myTsInfo_TsBitratesUpdated' will not be rooted and may be garbage collected.
                GC.KeepAlive(this);
            }
        }




        /// <summary>
        /// Raise TsBitratesUpdated event
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "ts", Justification = "In DVB context 'ts' is a well-known term.")]
        public virtual void raise_TsBitratesUpdated(object sender, TsInfoChangedEventArgs e)
        {
            lock (m_EvLock)
            {
                if (m_TsBitratesUpdated != null)
                    m_TsBitratesUpdated(sender, e);
            }

            // Fixes the following error: 
            // 'RtpInput.myTsInfo_TsBitratesUpdated' will not be rooted and may be garbage collected.
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Event fired when the status of a transport stream changes
        /// </summary>
        public virtual event TsInfoChangedHandler TsStatusChanged
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "This is used for synchronisation")]
            add
            {
                lock (m_EvLock)
                {
                    m_TsStatusChanged = (TsInfoChangedHandler)Delegate.Combine(m_TsStatusChanged, value);
                }

                // Fixes the following error: 
                // 'RtpInput.myTsInfo_TsStatusChanged' will not be rooted and may be garbage collected.
                GC.KeepAlive(this);
            }
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations", Justification = "This is used for synchronisation")]
            remove
            {
                lock (m_EvLock)
                {
                    m_TsStatusChanged = (TsInfoChangedHandler)Delegate.Remove(m_TsStatusChanged, value);
                }

                // Fixes the following error: 
                // 'RtpInput.myTsInfo_TsStatusChanged' will not be rooted and may be garbage collected.
                GC.KeepAlive(this);
            }
        }


        /// <summary>
        /// Raise TsStatusChanged event
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "ts", Justification = "In DVB context 'ts' is a well-known term.")]
        public virtual void raise_TsStatusChanged(object sender, TsInfoChangedEventArgs e)
        {
            lock (m_EvLock)
            {
                if (m_TsStatusChanged != null)
                    m_TsStatusChanged(sender, e);
            }

            // Fixes the following error: 
            // 'RtpInput.myTsInfo_TsStatusChanged' will not be rooted and may be garbage collected.
            GC.KeepAlive(this);
        }



        // Locking object for locking on the reference counts and info
        readonly object m_Lock = new object();


        // Transport stream reference counts
        private Dictionary<LogTsIdType, int> m_TsRefCounts;


        // Remoting ITsInfo offers a read-only interface. Th IntSet-functionality is therefore kind of 
        // internal.
        private Dictionary<LogTsIdType, TsDescriptionType> m_TsContents;
        private Dictionary<LogTsIdType, TsRatesType> m_TsRates;
        private Dictionary<LogTsIdType, TsStatusType> m_TsStatuses;


        /// <summary>
        /// Singleton constructor
        /// </summary>
        RoTsInfo() : base()
        {
            if (m_RoTsInfo == null)
            {
                // Create dictionaries
                m_TsRefCounts = new Dictionary<LogTsIdType, int>(0);
                m_TsContents = new Dictionary<LogTsIdType, TsDescriptionType>(0);
                m_TsRates = new Dictionary<LogTsIdType, TsRatesType>(0);
                m_TsStatuses = new Dictionary<LogTsIdType, TsStatusType>(0);

                m_RoTsInfo = this;
            }
        }


        /// <summary>
        /// Asynchronous event raising for TsContentsChanged
        /// </summary>
        private void RaiseTsContentsChangedEvent(object sender, LogTsIdType logTsId)
        {
            // Copy to a temporary variable to be thread-safe.
            lock (m_EvLock)
            {
                if (m_TsContentsChanged != null)
                {
                    TsInfoChangedHandler evCopy = null;
                    foreach (Delegate del in m_TsContentsChanged.GetInvocationList())
                    {
                        try
                        {
                            evCopy = del as TsInfoChangedHandler;
                            TsInfoChangedEventArgs tsEv = new TsInfoChangedEventArgs();
                            tsEv.LogTsId = logTsId;
                            evCopy(this, tsEv);
                        }
                        catch (System.Exception)
                        {
                            m_TsContentsChanged = (TsInfoChangedHandler)Delegate.Remove(m_TsContentsChanged, evCopy);
                        }
                    }
                }

                // Fixes the following error: 
                // 'RtpInput.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
                GC.KeepAlive(this);
            }
        }


        /// <summary>
        /// Asynchronous event raising for TsBitratesUpdated
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification = "Known in this domain.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "ts", Justification = "In DVB context 'ts' is a well-known term.")]
        private void RaiseTsBitratesUpdatedEvent(object sender, LogTsIdType logTsId)
        {
            // Copy to a temporary variable to be thread-safe.
            lock (m_EvLock)
            {
                if (m_TsBitratesUpdated != null)
                {
                    TsInfoChangedHandler evCopy = null;
                    foreach (Delegate del in m_TsBitratesUpdated.GetInvocationList())
                    {
                        try
                        {
                            evCopy = del as TsInfoChangedHandler;
                            TsInfoChangedEventArgs tsEv = new TsInfoChangedEventArgs();
                            tsEv.LogTsId = logTsId;
                            evCopy(this, tsEv);
                        }
                        catch (System.Exception)
                        {
                            m_TsBitratesUpdated = (TsInfoChangedHandler)Delegate.Remove(m_TsBitratesUpdated, evCopy);
                        }
                    }
                }

                // Fixes the following error: 
                // 'RtpInput.myTsInfo_TsBitratesUpdated' will not be rooted and may be garbage collected.
                GC.KeepAlive(this);
            }
        }


        /// <summary>
        /// Asynchronous event raising for TsStatusChanged
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "ts", Justification = "In DVB context 'ts' is a well-known term.")]
        private void RaiseTsStatusChangedEvent(object sender, LogTsIdType logTsId)
        {
            // Copy to a temporary variable to be thread-safe.
            lock (m_EvLock)
            {
                if (m_TsStatusChanged != null)
                {
                    TsInfoChangedHandler evCopy = null;
                    foreach (Delegate del in m_TsStatusChanged.GetInvocationList())
                    {
                        try
                        {
                            evCopy = del as TsInfoChangedHandler;
                            TsInfoChangedEventArgs tsEv = new TsInfoChangedEventArgs();
                            tsEv.LogTsId = logTsId;
                            evCopy(this, tsEv);
                        }
                        catch (System.Exception)
                        {
                            m_TsStatusChanged = (TsInfoChangedHandler)Delegate.Remove(m_TsStatusChanged, evCopy);
                        }
                    }
                }

                // Fixes the following error: 
                // 'RtpInput.myTsInfo_TsStatusChanged' will not be rooted and may be garbage collected.
                GC.KeepAlive(this);
            }
        }


        /// <summary>
        /// Initialise lifetime service
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            // Returns 'null'-lease to prevent timeout.
            return null;
        }


        /// <summary>
        /// Get the remote TsInfo object.
        /// </summary>
        public static RoTsInfo GetRoTsInfo()
        {
            if (m_RoTsInfo == null)
                new RoTsInfo();
            return m_RoTsInfo;
        }


        /// <summary>
        /// Register ourself as a service 
        /// </summary>
        public void RegisterService()
        {
            RemotingConfiguration.RegisterWellKnownServiceType(new WellKnownServiceTypeEntry(typeof(RoTsInfo), "RoTsInfo", WellKnownObjectMode.Singleton));

            // Fixes the following error: 
            // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
            GC.KeepAlive(this);
        }



        /// <summary>
        /// Set contents of transport stream
        /// </summary>
        public void SetTsContents(CTs ts)
        {
            if (ts == null)
                return;

            // Take exclusive access
            lock (m_Lock)
            {
                // Get logical TS-ID
                LogTsIdType logTsId = ((COrgTs)ts).LogTsId;

                // Generate a description
                TsDescriptionType tsDescr = new TsDescriptionType();

                // Set the network identifier
                tsDescr.NwId = ts.NwId;

                tsDescr.OnwId = ((COrgTs)ts).AssignedOnwId;
                tsDescr.TsId = ((COrgTs)ts).AssignedTsId;

                // Find the 'NetworkName'
                if (ts.TsNws.NumNws != 1)
                {
                    // More than one network is used i.e. the multiplexer generates NIT#1 and #2s for every
                    // output TS. The NIT#1 will typically have to genertator stream name NULL. Getting the
                    // network name from every TS input transport stream is however too much so we just set
                    // to NULL when an output stream uses multiple networks.
                    tsDescr.NwName = new byte[0];
                }
                else
                {
                    // No network, or only one network i.e. multiplexer generates NIT#1s for every TS. The
                    // NIT#1 holds several loop descriptors but is typically intended for a single network.
                    // Hence, we just look for a network name in the first NIT1.
                    DescrTagType tagNetworkName = new DescrTagType((byte)0x40);
                    TagDescrSelType selNetworkName = new TagDescrSelType(tagNetworkName, DescrTagScope.Public, PrivDataSpecifierType.Undefined);
                    CDescr descr = ts.TsNws[0].Nit1LoopDescrs.GetDescrSingle(selNetworkName);

                    if (descr == null)
                    {
                        // Network name not found
                        tsDescr.NwName = new byte[0];
                    }
                    else
                    {
                        tsDescr.NwName = (byte[])descr.DescrData.Clone();
                    }
                }

                tsDescr.Svcs = new SvcDescriptionType[ts.TsSvcs.NumSvcs];
                for (int SvcIdx = 0; SvcIdx < tsDescr.Svcs.Length; SvcIdx++)
                {
                    CSvc svc = ts.TsSvcs[SvcIdx];

                    // Assigned Service ID
                    tsDescr.Svcs[SvcIdx].SvcId = svc.AssignedSvcId;
                    tsDescr.Svcs[SvcIdx].SvcType = svc.AssignedSvcType;
                    tsDescr.Svcs[SvcIdx].PmtPid = svc.AssignedPmtPid;

                    // PCR-Pid can be 0x1FFF if no PCR is assigned.
                    if (svc.AssignedPcr != null)
                    {
                        tsDescr.Svcs[SvcIdx].PcrPid = svc.AssignedPcr.AssignedPid;
                    }
                    else
                    {
                        tsDescr.Svcs[SvcIdx].PcrPid = new PidType(0x1fff);
                    }

                    // Get provider name and service name from SDT-loop cointainer
                    DescrTagType tagSvcDescr = new DescrTagType((byte)0x48);
                    TagDescrSelType selSvcDescr = new TagDescrSelType(tagSvcDescr, DescrTagScope.Public, PrivDataSpecifierType.Undefined);
                    CDescr sdtDescr = svc.AssignedSdtLoopDescrs.GetDescrSingle(selSvcDescr);
                    if (sdtDescr == null)
                    {
                        tsDescr.Svcs[SvcIdx].SvcProvider = new byte[0];
                        tsDescr.Svcs[SvcIdx].SvcName = new byte[0];
                    }
                    else
                    {
                        // Try to decode the descriptor. It may be that the description is badly 
                        // constructed, hence the try - catch
                        try
                        {
                            // Pointer into description and length of strings
                            int dPtr, l;

                            // Get length of provider name.
                            l = sdtDescr.DescrData[1];
                            tsDescr.Svcs[SvcIdx].SvcProvider = new byte[l];
                            Array.Copy(sdtDescr.DescrData, 2, tsDescr.Svcs[SvcIdx].SvcProvider, 0, l);

                            // Position of service name length
                            dPtr = l + 2;

                            l = sdtDescr.DescrData[dPtr];
                            tsDescr.Svcs[SvcIdx].SvcName = new byte[l];
                            Array.Copy(sdtDescr.DescrData, dPtr + 1, tsDescr.Svcs[SvcIdx].SvcName, 0, l);
                        }
                        catch (Exception)
                        {
                            tsDescr.Svcs[SvcIdx].SvcProvider = new byte[0];
                            tsDescr.Svcs[SvcIdx].SvcName = new byte[0];
                        }
                    }

                    tsDescr.Svcs[SvcIdx].SdtEitSchedFlag = svc.AssignedEitSchedFlag;
                    tsDescr.Svcs[SvcIdx].SdtEitPfFlag = svc.AssignedEitPfFlag;
                    tsDescr.Svcs[SvcIdx].SdtRunningStatus = svc.AssignedRunningStatus;
                    tsDescr.Svcs[SvcIdx].SdtFreeCaMode = svc.AssignedFreeCaMode;

                    tsDescr.Svcs[SvcIdx].Comps = new CompDescriptionType[svc.SvcComps.NumComps];
                    for (int idx = 0; idx < tsDescr.Svcs[SvcIdx].Comps.Length; idx++)
                    {
                        CComp comp = svc.SvcComps[idx];

                        // Component elem stream id
                        tsDescr.Svcs[SvcIdx].Comps[idx].Pid = comp.ElemStream.AssignedPid;

                        // Component- and DataBroadcast tag
                        tsDescr.Svcs[SvcIdx].Comps[idx].CompTag = comp.AssignedComponentTag;
                        tsDescr.Svcs[SvcIdx].Comps[idx].StreamType = comp.AssignedStreamType;
                        tsDescr.Svcs[SvcIdx].Comps[idx].DataBcId = comp.DataBroadCastId;

                        // Assigned language codes
                        tsDescr.Svcs[SvcIdx].Comps[idx].Languages = new LanguageCodeType[comp.LanguageCodes.Length];
                        for (int langIdx = 0; langIdx < comp.LanguageCodes.Length; langIdx++)
                            tsDescr.Svcs[SvcIdx].Comps[idx].Languages[langIdx] = comp.LanguageCodes[langIdx];

                        tsDescr.Svcs[SvcIdx].Comps[idx].SubtLanguages = new LanguageCodeType[comp.SubtLanguageCodes.Length];
                        for (int langIdx = 0; langIdx < comp.SubtLanguageCodes.Length; langIdx++)
                            tsDescr.Svcs[SvcIdx].Comps[idx].SubtLanguages[langIdx] = comp.SubtLanguageCodes[langIdx];

                        tsDescr.Svcs[SvcIdx].Comps[idx].TxtLanguages = new LanguageCodeType[comp.TxtLanguageCodes.Length];
                        for (int langIdx = 0; langIdx < comp.TxtLanguageCodes.Length; langIdx++)
                            tsDescr.Svcs[SvcIdx].Comps[idx].TxtLanguages[langIdx] = comp.TxtLanguageCodes[langIdx];

                        // Create array for ECMs belonging to this component
                        tsDescr.Svcs[SvcIdx].Comps[idx].Ecms = new CaCompDescriptionType[comp.CompEcms.NumCaComps];
                        for (int ecmIdx = 0; ecmIdx < comp.CompEcms.NumCaComps; ecmIdx++)
                        {
                            var ecm = comp.CompEcms[ecmIdx];
                            tsDescr.Svcs[SvcIdx].Comps[idx].Ecms[ecmIdx].Pid = ecm.ElemStream.AssignedPid;
                            tsDescr.Svcs[SvcIdx].Comps[idx].Ecms[ecmIdx].CasId = ecm.CasId;
                        }
                    }

                    // Create array for ECMs belonging to this service
                    tsDescr.Svcs[SvcIdx].Ecms = new CaCompDescriptionType[svc.SvcEcms.NumCaComps];
                    for (int ecmIdx = 0; ecmIdx < svc.SvcEcms.NumCaComps; ecmIdx++)
                    {
                        var ecm = svc.SvcEcms[ecmIdx];
                        tsDescr.Svcs[SvcIdx].Ecms[ecmIdx].Pid = ecm.ElemStream.AssignedPid;
                        tsDescr.Svcs[SvcIdx].Ecms[ecmIdx].CasId = ecm.CasId;
                    }
                }

                tsDescr.Emms = new CaCompDescriptionType[ts.TsEmms.NumCaComps];
                for (int emmIdx = 0; emmIdx < ts.TsEmms.NumCaComps; emmIdx++)
                {
                    var emm = ts.TsEmms[emmIdx];
                    tsDescr.Emms[emmIdx].Pid = emm.ElemStream.AssignedPid;
                    tsDescr.Emms[emmIdx].CasId = emm.CasId;
                }

                tsDescr.UnrefPids = new PidType[ts.TsUnrefElems.NumElems];
                for (int idx = 0; idx < ts.TsUnrefElems.NumElems; idx++)
                    tsDescr.UnrefPids[idx] = ts.TsUnrefElems[idx].AssignedPid;

                // Get current description - if it exists
                TsDescriptionType origTsDescr = new TsDescriptionType();
                bool descrFound = m_TsContents.TryGetValue(logTsId, out origTsDescr);

                if (descrFound && AreEqual(origTsDescr, tsDescr))
                {
                    // No updates, return
                    return;
                }

                // Update contents structure
                m_TsContents[logTsId] = tsDescr;

                // Fire event
                TsContentsChangedDelegate dlg = new TsContentsChangedDelegate(RaiseTsContentsChangedEvent);
                AsyncHelper.FireAndForget(dlg, new object[] { this, logTsId });
            }

            // Fixes the following error: 
            // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Increment reference count for transport stream.
        /// </summary>
        public void AddTs(LogTsIdType logTsId)
        {
            // Take access lock
            lock (m_Lock)
            {
                int refCount;
                if (m_TsRefCounts.TryGetValue(logTsId, out refCount))
                {
                    m_TsRefCounts[logTsId] = refCount + 1;
                }
                else
                {
                    m_TsRefCounts[logTsId] = 1;
                }
            }

            // Fixes the following error: 
            // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Decrement reference count for transport stream.
        /// N.B.: Also removes description etc. of last reference.
        /// </summary>
        public void RemoveTs(LogTsIdType logTsId)
        {
            // Take access lock
            lock (m_Lock)
            {
                int refCount;
                if (!m_TsRefCounts.TryGetValue(logTsId, out refCount))
                {
                    // No entry for this TS
                    return;
                }

                // Decrement
                refCount--;
                m_TsRefCounts[logTsId] = refCount;

                if (refCount != 0)
                {
                    // More instantiations, keep contents
                    return;
                }

                // No entries, remove
                m_TsRefCounts.Remove(logTsId);
                m_TsContents.Remove(logTsId);
                m_TsRates.Remove(logTsId);
                m_TsStatuses.Remove(logTsId);
            }

            // Fixes the following error: 
            // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Set (new) bitrates.
        /// N.B.: Assumes TS is registered
        /// </summary>
        ///
        /// <param name="pidRates">
        /// If the argument is <see langword="null"/> the function returns silently.
        /// </param>
        public void SetTsRates(LogTsIdType logTsId, int tsRate, int[] pidRates)
        {
            if (pidRates == null)
                return;

            // Take access lock
            lock (m_Lock)
            {   
                // First check whether it is a new set
                TsRatesType origTsRates = new TsRatesType();
                if (m_TsRates.TryGetValue(logTsId, out origTsRates))
                {
                    // Description found, check rates
                    if (tsRate == origTsRates.TsRate)
                    {
                        // Match on TS
                        bool equalrates = true;
                        for (int idx = 0; (idx < 8192) && equalrates; idx++)
                            equalrates = pidRates[idx] == origTsRates.PidRates[idx];
                        if (equalrates)
                        {
                            return;
                        }
                    }
                }

                // Create structure
                TsRatesType tsRates = new TsRatesType();

                tsRates.TsRate = tsRate;
                tsRates.PidRates = (int[])pidRates.Clone();

                // Update entries
                m_TsRates[logTsId] = tsRates;

                // Give notification
                TsBitratesUpdatedDelegate dlg = new TsBitratesUpdatedDelegate(RaiseTsBitratesUpdatedEvent);
                AsyncHelper.FireAndForget(dlg, new object[] { this, logTsId });
            }

            // Fixes the following error: 
            // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
            GC.KeepAlive(this);
        }


        /// <summary>
        /// Set last status
        /// </summary>
        ///
        /// <param name="tsStatus">
        /// If the argument is <see langword="null"/> the function returns silently.
        /// </param>
        public void SetTsStatus(LogTsIdType logTsId, TsStatusType tsStatus)
        {
            if (tsStatus == null)
                return;

            // Take access lock
            lock (m_Lock)
            {
                // First check whether status is new
                TsStatusType origTsStatus = null;
                if (m_TsStatuses.TryGetValue(logTsId, out origTsStatus))
                {
                    if (tsStatus.IsEqualTo(origTsStatus))
                    {
                        return;
                    }
                }

                // Update entry
                m_TsStatuses[logTsId] = tsStatus;

                // Give notification
                TsStatusChangedDelegate dlg = new TsStatusChangedDelegate(RaiseTsStatusChangedEvent);
                AsyncHelper.FireAndForget(dlg, new object[] { this, logTsId });
            }

            // Fixes the following error: 
            // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
            GC.KeepAlive(this);
        }



        /// <summary>
        /// Get all transport streams 
        /// </summary>
        private LogTsIdType[] IntGetTss()
        {
            // Take exclusive access
            lock (m_Lock)
            {
                LogTsIdType[] tss = new LogTsIdType[m_TsRefCounts.Keys.Count];
                int n = 0;
                foreach (LogTsIdType tsId in m_TsRefCounts.Keys)
                    tss[n++] = tsId;

                // Fixes the following error: 
                // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
                GC.KeepAlive(this);
                return tss;
            }
        }


        /// <summary>
        /// Get transport stream contents.
        /// </summary>
        ///
        /// <remarks>
        /// The function returns a deep copy of the internally maintained structure.
        /// </remarks>
        ///
        /// <exception cref="MuxGeneralException">Transport stream not found</exception>
        private ValueType IntGetTsContents(LogTsIdType logTsId)
        {
            // Take exclusive access
            lock (m_Lock)
            {
                // If description is found, return it. (Copy entry to thread-safe structure)
                TsDescriptionType tsDescr = new TsDescriptionType();
                if (m_TsContents.TryGetValue(logTsId, out tsDescr))
                {
                    GC.KeepAlive(this);
                    return tsDescr;
                }

                // Verify that TS exists
                int refCount;
                if (!m_TsRefCounts.TryGetValue(logTsId, out refCount))
                {
                    // Not found
                    throw new MuxGeneralException("Transport stream not found");
                }
                else
                {
                    // Fixes the following error: 
                    // 'RtpInput.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
                    GC.KeepAlive(this);

                    // Found but no description available, return null
                    return null;
                }
            }
        }


        /// <summary>
        /// Get service description
        /// </summary>
        ///
        /// <remarks>
        /// The function returns a deep copy of the internally maintained structure.
        /// </remarks>
        ///
        /// <exception cref="MuxGeneralException">Transport stream not found</exception>
        private ValueType IntGetSvcContents(LogTsIdType logTsId, SvcIdType svcId)
        {
            // Take exclusive access
            lock (m_Lock)
            {
                // If description is found, return the requested service. 
                TsDescriptionType tsDescr = new TsDescriptionType();
                if (m_TsContents.TryGetValue(logTsId, out tsDescr))
                {
                    for (int idx = 0; idx < tsDescr.Svcs.Length; idx++)
                    {
                        if (tsDescr.Svcs[idx].SvcId == svcId)
                            return tsDescr.Svcs[idx];
                    }
                    return null;
                }

                // Verify that TS exists
                int refCount;
                if (!m_TsRefCounts.TryGetValue(logTsId, out refCount))
                {
                    // Not found
                    throw new MuxGeneralException("Transport stream not found");
                }
                else
                {
                    // Fixes the following error: 
                    // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
                    GC.KeepAlive(this);

                    // Found but no description available, return null
                    return null;
                }
            }
        }


        /// <summary>
        /// Get transport stream rates.
        /// </summary>
        ///
        /// <remarks>
        /// The function returns a deep copy of the internally maintained structure.
        /// </remarks>
        ///
        /// <exception cref="MuxGeneralException">Transport stream not found</exception>
        private ValueType IntGetTsRates(LogTsIdType logTsId)
        {
            // Take exclusive access
            lock (m_Lock)
            {
                // If description is found, return it. 
                TsRatesType tsRates = new TsRatesType();
                if (m_TsRates.TryGetValue(logTsId, out tsRates))
                {
                    GC.KeepAlive(this);
                    return tsRates;
                }

                // Verify that TS exists
                int refCount;
                if (!m_TsRefCounts.TryGetValue(logTsId, out refCount))
                {
                    // Not found
                    throw new MuxGeneralException("Transport stream not found");
                }
                else
                {
                    // Fixes the following error: 
                    // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
                    GC.KeepAlive(this);

                    // Found but no description available, return null
                    return null;
                }
            }
        }


        /// <summary>
        /// Get transport stream status
        /// </summary>
        ///
        /// <remarks>
        /// The function returns a reference to the internally maintained structure.
        /// 
        /// The remoting framework dumps on any attempt to marshal and clone
        /// vanilla results hence it seems impossible to have the function return a value type.
        /// </remarks>
        ///
        /// <exception cref="MuxGeneralException">Transport stream not found</exception>
        private TsStatusType IntGetTsStatus(LogTsIdType logTsId)
        {
            // Take exclusive access
            lock (m_Lock)
            {
                // If description is found, return it.
                TsStatusType tsStatus = null;
                if (m_TsStatuses.TryGetValue(logTsId, out tsStatus))
                {
                    GC.KeepAlive(this);
                    return tsStatus;
                }

                // Verify that TS exists
                int refCount;
                if (!m_TsRefCounts.TryGetValue(logTsId, out refCount))
                {
                    // Not found
                    throw new MuxGeneralException("Transport stream not found");
                }
                else
                {
                    // Fixes the following error: 
                    // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
                    GC.KeepAlive(this);

                    // Found but no description available, return null
                    return null;
                }
            }
        }



        #region Subset of ITsInfo implemented through this class

        /// <summary>
        /// Check whether the object is alive
        /// </summary> 
        public virtual bool IsAlive()
        {
            return true;
        }


        /// <summary>
        /// Get all transport streams
        /// </summary>
        ///
        /// <remarks>
        /// The function returns a deep copy of the internally maintained structure.
        /// </remarks>
        public virtual LogTsIdType[] GetTss()
        {
            LogTsIdType[] retVal = m_RoTsInfo.IntGetTss();

            // Fixes the following error: 
            // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
            GC.KeepAlive(this);
            return retVal;
        }


        /// <summary>
        /// Get service description
        /// </summary>
        ///
        /// <exception cref="MuxGeneralException">Transport stream or service not found</exception>
        ///
        /// <remarks>
        /// The function returns a deep copy of the internally maintained structure.
        /// </remarks>
        public virtual SvcDescriptionType GetSvcContents(LogTsIdType logTsId, SvcIdType svcId)
        {
            ValueType tmpSvc = m_RoTsInfo.IntGetSvcContents(logTsId, svcId);

            if (tmpSvc == null)
            {
                throw new MuxGeneralException("Service not found");
            }

            // Fixes the following error: 
            // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
            GC.KeepAlive(this);

            return (SvcDescriptionType)tmpSvc;
        }


        /// <summary>
        /// Get transport stream status
        /// </summary>
        ///
        /// <exception cref="MuxGeneralException">Transport stream not found</exception>
        ///
        /// <remarks>
        /// The remoting framework dumps on any attempt to marshal and clone
        /// vanilla results hence it seems impossible to have the function return a value type.
        /// 
        /// The function known returns a reference to the internally maintained structure.
        /// </remarks>
        public virtual TsStatusType GetTsStatus(LogTsIdType logTsId)
        {
            TsStatusType tsStatus = m_RoTsInfo.IntGetTsStatus(logTsId);

            // Fixes the following error: 
            // 'RoTsInfo.myTsInfo_TsContentsChanged' will not be rooted and may be garbage collected.
            GC.KeepAlive(this);
            return tsStatus;
        }

        #endregion // Subset of ITsInfo implemented through this class
    }
}
