/*
 * Holds one service of a transport stream. Each setting appears twice, as an original value and a
 * newly assigned one, and Undefined or null means there is no new value. The Assigned* properties
 * resolve a setting by taking the new value when present and otherwise the original. The mandatory
 * service id and PMT PID accept one defined value and reject a different later one, while
 * preferred values can be overwritten freely. DeepCopy clones the whole state, nested collections
 * included, and IdsAreEqual and Compare let generic collections match services by their full id
 * and order them by service id.
 */
using GarleRio.Mux.CommonTypes;
using System;
using System.Runtime.InteropServices;

namespace MultiplexConfig
{
    public partial class CSvc : COrgTs, IItem
    {
        #region Private fields

        /// <summary>
        /// The original service id. It has no setter and is part of the identity used by
        /// IdsAreEqual and Compare.
        /// </summary>
        private SvcIdType                                   m_SvcId;
        private SvcTypeType                                 m_SvcType;                  // SvcType
        private PidType                                     m_PmtPid;                   // PmtPid
        /// <summary>
        /// Stored and copied with the PMT PID but has no New* counterpart or Assigned* resolution.
        /// </summary>
        private IsdbtLayer                                  m_PmtPidLayer;              // PmtPidLayer
        /// <summary>
        /// Null means no PCR element; AssignedPcr then falls back through null as well.
        /// </summary>
        private CElem                                       m_gPcr;                     // Pcr
        private CCompCollection                             m_gSvcComps;                // SvcComps
        private CCaCompCollection                           m_gSvcEcms;                 // SvcEcms
        private CDescrCollection                            m_gPmt1LoopDescrs;          // Pmt1LoopDescrs
        private CDescrCollection                            m_gSdtLoopDescrs;           // SdtLoopDescrs
        private CEventCollection                            m_gEitPfEvents;             // EitPfEvents
        private CEventCollection                            m_gEitSchedEvents;          // EitSchedEvents
        /// <summary>
        /// Value-typed flags start Undefined, which lets the Assigned* properties tell "never set"
        /// apart from a real value.
        /// </summary>
        private FlagType                                    m_EitPfFlag;                // EitPfFlag
        private FlagType                                    m_EitSchedFlag;             // EitSchedFlag
        private RunningStatusType                           m_RunningStatus;            // RunningStatus
        private FlagType                                    m_FreeCaMode;               // FreeCaMode

        /// <summary>
        /// Each New* field overrides its original counterpart once it is defined. Undefined value
        /// types and null references mean the original value still applies.
        /// </summary>
        private SvcIdType                                   m_NewSvcId;                 // NewSvcId
        /// <summary>
        /// Once defined, this can only be assigned the same value again; the NewMandatorySvcId
        /// setter enforces that.
        /// </summary>
        private SvcIdType                                   m_NewMandatorySvcId;        // Mandatory
        /// <summary>
        /// Preferred values have no write-once check and are not consulted by any Assigned*
        /// property.
        /// </summary>
        private SvcIdType                                   m_NewPreferredSvcId;        // Preferred
        private SvcTypeType                                 m_NewSvcType;               // NewSvcType
        private PidType                                     m_NewPmtPid;                // NewPmtPid
        private CElem                                       m_gNewPcr;                  // NewPcr
        private PidType                                     m_NewMandatoryPmtPid;       // Mandatory
        private PidType                                     m_NewPreferredPmtPid;       // Preferred
        private FlagType                                    m_NewEitPfFlag;             // NewEitPfFlag
        private FlagType                                    m_NewEitSchedFlag;          // NewEitSchedFlag
        private RunningStatusType                           m_NewRunningStatus;         // NewRunningStatus
        private FlagType                                    m_NewFreeCaMode;            // NewFreeCaMode
        /// <summary>
        /// Null, not empty, means there is no new descriptor list; an empty collection here would
        /// replace the original list with nothing.
        /// </summary>
        private CDescrCollection                            m_gNewPmt1LoopDescrs;       // Pmt1LoopDescrs
        private CDescrCollection                            m_gNewSdtLoopDescrs;        // SdtLoopDescrs

        #endregion Private fields
        #region Public constructors

        /// <summary>
        /// Only the id tuple is taken as input. Every other value starts Undefined, null, empty or
        /// Guid.Empty, so a fresh service reports IsAlive false and each Assigned* property
        /// resolves to its original value.
        /// </summary>
        public CSvc(NwIdType OnwId, TsIdType TsId, LogTsIdType LogTsId, SvcIdType SvcId)
            : base(OnwId, TsId, LogTsId)
        {
            m_SvcId = SvcId;
            m_SvcType = SvcTypeType.Undefined;
            m_PmtPid = PidType.Undefined;
            m_PmtPidLayer = IsdbtLayer.Undefined;
            // No PCR element is assumed until one is assigned.
            m_gPcr = null;
            m_EitPfFlag = FlagType.Undefined;
            m_EitSchedFlag = FlagType.Undefined;
            m_RunningStatus = RunningStatusType.Undefined;
            m_FreeCaMode = FlagType.Undefined;
            m_NewSvcId = SvcIdType.Undefined;
            m_NewMandatorySvcId = SvcIdType.Undefined;
            m_NewPreferredSvcId = SvcIdType.Undefined;
            m_NewSvcType = SvcTypeType.Undefined;
            m_NewPmtPid = PidType.Undefined;
            m_gNewPcr = null;
            m_NewMandatoryPmtPid = PidType.Undefined;
            m_NewPreferredPmtPid = PidType.Undefined;
            m_NewEitPfFlag = FlagType.Undefined;
            m_NewEitSchedFlag = FlagType.Undefined;
            m_NewRunningStatus = RunningStatusType.Undefined;
            m_NewFreeCaMode = FlagType.Undefined;
            m_gSvcComps = new CCompCollection();
            m_gPmt1LoopDescrs = new CDescrCollection();
            // Left null so that AssignedPmt1LoopDescrs falls back to m_gPmt1LoopDescrs until a new
            // list is set.
            m_gNewPmt1LoopDescrs = null;
            m_gSdtLoopDescrs = new CDescrCollection();
            m_gNewSdtLoopDescrs = null;
            m_gEitPfEvents = new CEventCollection();
            m_gEitSchedEvents = new CEventCollection();
            m_gSvcEcms = new CCaCompCollection();
            // All four table uids start empty, which keeps IsAlive false until the PMT PID or a
            // uid is set.
            m_SdtUid = Guid.Empty;
            m_PmtUid = Guid.Empty;
            m_EitPfUid = Guid.Empty;
            m_EitSchedUid = Guid.Empty;
        }

        #endregion Public constructors

        #region Private System.Guid members

        /// <summary>
        /// Table identifiers; Guid.Empty means none is recorded. Any non-empty one makes IsAlive
        /// true.
        /// </summary>
        private Guid m_PmtUid;
        private Guid m_EitPfUid;
        private Guid m_EitSchedUid;
        private Guid m_SdtUid;

        #endregion Private System.Guid members

        #region Public properties

        public Guid PmtUid
        {
            get { return m_PmtUid; }
            set { m_PmtUid = value; }
        }

        public Guid EitPfUid
        {
            get { return m_EitPfUid; }
            set { m_EitPfUid = value; }
        }

        public Guid EitSchedUid
        {
            get { return m_EitSchedUid; }
            set { m_EitSchedUid = value; }
        }

        public Guid SdtUid
        {
            get { return m_SdtUid; }
            set { m_SdtUid = value; }
        }

        /// <summary>
        /// Read-only; renumbering goes through NewSvcId and is resolved by AssignedSvcId.
        /// </summary>
        public SvcIdType SvcId
        {
            get { return m_SvcId; }
        }

        public SvcTypeType SvcType 
        {
            get { return m_SvcType; }

            set { m_SvcType = value; }
        }

        public PidType PmtPid
        {
            get { return m_PmtPid; }

            set { m_PmtPid = value; }
        }

        public IsdbtLayer PmtPidLayer
        {
            get { return m_PmtPidLayer; }

            set { m_PmtPidLayer = value; }
        }

        public CElem Pcr
        {
            get { return m_gPcr; }

            set { m_gPcr = value; }
        }

        /// <summary>
        /// Unlike the other collections this one has a setter, so the whole instance can be
        /// swapped.
        /// </summary>
        public CCaCompCollection SvcEcms
        {
            get { return m_gSvcEcms; }

            set { m_gSvcEcms = value; }
        }

        public FlagType EitPfFlag
        {
            get { return m_EitPfFlag; }

            set { m_EitPfFlag = value; }
        }

        public FlagType EitSchedFlag
        {
            get { return m_EitSchedFlag; }

            set { m_EitSchedFlag = value; }
        }

        public RunningStatusType RunningStatus
        {
            get { return m_RunningStatus; }

            set { m_RunningStatus = value; }
        }

        public FlagType FreeCaMode
        {
            get { return m_FreeCaMode; }

            set { m_FreeCaMode = value; }
        }

        /// <summary>
        /// Getter-only collections return the live instance, so editing it changes this service.
        /// The Clear* methods swap in a fresh instance, which leaves earlier references pointing at
        /// the old contents.
        /// </summary>
        public CCompCollection SvcComps
        {
            get { return m_gSvcComps; }
        }

        public CDescrCollection Pmt1LoopDescrs
        {
            get { return m_gPmt1LoopDescrs; }
        }

        public CDescrCollection SdtLoopDescrs
        {
            get { return m_gSdtLoopDescrs; }
        }

        public CEventCollection EitPfEvents
        {
            get { return m_gEitPfEvents; }
        }

        public CEventCollection EitSchedEvents
        {
            get { return m_gEitSchedEvents; }
        }

        public SvcIdType NewSvcId
        {
            get { return m_NewSvcId; }

            set { m_NewSvcId = value; }
        }

        public SvcIdType NewMandatorySvcId
        {
            get { return m_NewMandatorySvcId; }

            set
            {
                // The check rejects a different value once one is defined: setting 100 and then
                // 100 passes, but 100 and then 200 throws MuxGeneralException. While the field is
                // still Undefined, any value is accepted.
                if (!m_NewMandatorySvcId.IsUndefined && m_NewMandatorySvcId != value)
                    throw new MuxGeneralException("Mandatory SvcId value already set" + "SvcId: " + value.m_SvcId);
                m_NewMandatorySvcId = value;
                // Keeps the instance reachable until the assignment has completed.
                GC.KeepAlive(this);
            }
        }

        public SvcIdType NewPreferredSvcId
        {
            get { return m_NewPreferredSvcId; }

            set { m_NewPreferredSvcId = value; }
        }

        public SvcTypeType NewSvcType
        {
            get { return m_NewSvcType; }

            set { m_NewSvcType = value; }
        }

        public PidType NewPmtPid
        {
            get { return m_NewPmtPid; }

            set { m_NewPmtPid = value; }
        }

        public CElem NewPcr
        {
            get { return m_gNewPcr; }

            set { m_gNewPcr = value; }
        }

        public PidType NewMandatoryPmtPid
        {
            get { return m_NewMandatoryPmtPid; }

            set
            {
                // This is the same write-once rule as the mandatory service id: a defined PID can
                // only be set again to the same PID.
                if (!m_NewMandatoryPmtPid.IsUndefined && m_NewMandatoryPmtPid != value)
                    throw new MuxGeneralException("Mandatory PmtPid value already set" + "PmtPid: " + value.m_Pid);
                m_NewMandatoryPmtPid = value;
                GC.KeepAlive(this);
            }
        }

        public PidType NewPreferredPmtPid
        {
            get { return m_NewPreferredPmtPid; }

            set { m_NewPreferredPmtPid = value; }
        }

        public FlagType NewEitPfFlag
        {
            get { return m_NewEitPfFlag; }

            set { m_NewEitPfFlag = value; }
        }

        public FlagType NewEitSchedFlag
        {
            get { return m_NewEitSchedFlag; }

            set { m_NewEitSchedFlag = value; }
        }

        public RunningStatusType NewRunningStatus
        {
            get { return m_NewRunningStatus; }

            set { m_NewRunningStatus = value; }
        }

        public FlagType NewFreeCaMode
        {
            get { return m_NewFreeCaMode; }

            set { m_NewFreeCaMode = value; }
        }

        public CDescrCollection NewPmt1LoopDescrs
        {
            get { return m_gNewPmt1LoopDescrs; }

            set { m_gNewPmt1LoopDescrs = value; }
        }

        public CDescrCollection NewSdtLoopDescrs
        {
            get { return m_gNewSdtLoopDescrs; }

            set { m_gNewSdtLoopDescrs = value; }
        }

        /// <summary>
        /// Example: with m_SvcId 10 and m_NewSvcId Undefined this returns 10; once m_NewSvcId is 12
        /// it returns 12.
        /// </summary>
        public SvcIdType AssignedSvcId
        {
            get
            {
                SvcIdType eRetVal;
                if (m_NewSvcId.IsUndefined)
                    eRetVal = m_SvcId;
                else
                    eRetVal = m_NewSvcId;
                GC.KeepAlive(this);
                return eRetVal;
            }
        }

        public SvcTypeType AssignedSvcType
        {
            get
            {
                SvcTypeType eRetVal;
                if (m_NewSvcType.IsUndefined)
                    eRetVal = m_SvcType;
                else
                    eRetVal = m_NewSvcType;
                GC.KeepAlive(this);
                return eRetVal;
            }
        }

        public PidType AssignedPmtPid
        {
            get
            {
                PidType eRetVal;
                if (m_NewPmtPid.IsUndefined)
                    eRetVal = m_PmtPid;
                else
                    eRetVal = m_NewPmtPid;
                GC.KeepAlive(this);
                return eRetVal;
            }
        }

        /// <summary>
        /// Reference-typed settings use null rather than Undefined to mark that there is no new
        /// value.
        /// </summary>
        public CElem AssignedPcr
        {
            get
            {
                if (m_gNewPcr != null)
                    return m_gNewPcr;
                else
                    return m_gPcr;
            }
        }

        public FlagType AssignedEitPfFlag
        {
            get
            {
                FlagType eRetVal;
                if (m_NewEitPfFlag.IsUndefined)
                    eRetVal = m_EitPfFlag;
                else
                    eRetVal = m_NewEitPfFlag;
                GC.KeepAlive(this);
                return eRetVal;
            }
        }

        public FlagType AssignedEitSchedFlag
        {
            get
            {
                FlagType eRetVal;
                if (m_NewEitSchedFlag.IsUndefined)
                    eRetVal = m_EitSchedFlag;
                else
                    eRetVal = m_NewEitSchedFlag;
                GC.KeepAlive(this);
                return eRetVal;
            }
        }

        public RunningStatusType AssignedRunningStatus
        {
            get
            {
                RunningStatusType eRetVal;
                if (m_NewRunningStatus.IsUndefined)
                    eRetVal = m_RunningStatus;
                else
                    eRetVal = m_NewRunningStatus;
                GC.KeepAlive(this);
                return eRetVal;
            }
        }

        public FlagType AssignedFreeCaMode
        {
            get
            {
                FlagType eRetVal;
                if (m_NewFreeCaMode.IsUndefined)
                    eRetVal = m_FreeCaMode;
                else
                    eRetVal = m_NewFreeCaMode;
                GC.KeepAlive(this);
                return eRetVal;
            }
        }

        /// <summary>
        /// After ClearNewPmt1LoopDescrs the new list is empty but not null, so this returns the
        /// empty list and the original descriptors no longer apply.
        /// </summary>
        public CDescrCollection AssignedPmt1LoopDescrs
        {
            get
            {
                if (m_gNewPmt1LoopDescrs != null)
                    return m_gNewPmt1LoopDescrs;
                else
                    return m_gPmt1LoopDescrs;
            }
        }

        /// <summary>
        /// This resolves like the PMT loop: a non-null new list, even an empty one, overrides the
        /// original.
        /// </summary>
        public CDescrCollection AssignedSdtLoopDescrs
        {
            get
            {
                if (m_gNewSdtLoopDescrs != null)
                    return m_gNewSdtLoopDescrs;
                else
                    return m_gSdtLoopDescrs;
            }
        }

        public bool HasRelations
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // True if the service has components, descriptors in the original or new PMT or
                // SDT loop, or any EitPf or EitSched events. SvcEcms and the PCR are not
                // consulted.
                bool eRetVal = ( (m_gSvcComps.NumComps > 0) || (m_gPmt1LoopDescrs.NumDescrs > 0) || (m_gNewPmt1LoopDescrs != null && m_gNewPmt1LoopDescrs.NumDescrs > 0)
                    || (m_gSdtLoopDescrs.NumDescrs > 0) || (m_gNewSdtLoopDescrs != null && m_gNewSdtLoopDescrs.NumDescrs > 0) || (m_gEitPfEvents.NumEvents > 0)
                    || (m_gEitSchedEvents.NumEvents > 0) );
                GC.KeepAlive(this);
                return eRetVal;
            }
        }

        public bool IsAlive
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // A service counts as alive when its original PMT PID is defined or any of the
                // four table uids is set. New* values play no part.
                bool eRetVal = (!m_PmtPid.IsUndefined || m_PmtUid != Guid.Empty || m_EitPfUid != Guid.Empty || m_EitSchedUid != Guid.Empty || m_SdtUid != Guid.Empty);
                GC.KeepAlive(this);
                return eRetVal;
            }
        }

        #endregion Public properties
        #region Virtual methods

        /// <summary>
        /// Builds a fully independent copy: value fields are copied directly, and each nested
        /// element or collection is copied through its own deep-copy method.
        /// </summary>
        public virtual IItem DeepCopy()
        {
            // The constructor restores the id tuple and creates fresh empty collections, which the
            // assignments below then overwrite.
            CSvc gRetVal = new CSvc(m_OnwId, m_TsId, m_LogTsId, m_SvcId);

            gRetVal.m_SvcType = m_SvcType;
            gRetVal.m_PmtPid = m_PmtPid;
            gRetVal.m_PmtPidLayer = m_PmtPidLayer;
            // A null PCR stays null so that the copy resolves AssignedPcr the same way as the
            // source.
            if (m_gPcr != null)
                gRetVal.m_gPcr = (CElem)m_gPcr.DeepCopy();
            else
                gRetVal.m_gPcr = null;
            gRetVal.m_gSvcEcms = m_gSvcEcms.DeepCopyCaComps();
            gRetVal.m_EitPfFlag = m_EitPfFlag;
            gRetVal.m_EitSchedFlag = m_EitSchedFlag;
            gRetVal.m_RunningStatus = m_RunningStatus;
            gRetVal.m_FreeCaMode = m_FreeCaMode;

            gRetVal.m_NewSvcId = m_NewSvcId;
            // This goes through the setter rather than the field. The copy's value is still
            // Undefined at this point, so the write-once check cannot throw here.
            gRetVal.NewMandatorySvcId = m_NewMandatorySvcId;
            gRetVal.m_NewPreferredSvcId = m_NewPreferredSvcId;
            gRetVal.m_NewSvcType = m_NewSvcType;
            gRetVal.m_NewPmtPid = m_NewPmtPid;
            gRetVal.NewMandatoryPmtPid = m_NewMandatoryPmtPid;
            gRetVal.m_NewPreferredPmtPid = m_NewPreferredPmtPid;
            // The new network and stream ids live in the COrgTs base fields and are copied here
            // along with the service's own settings.
            gRetVal.m_NewOnwId = m_NewOnwId;
            gRetVal.m_NewTsId = m_NewTsId;
            gRetVal.m_NewLogTsId = m_NewLogTsId;
            if (m_gNewPcr != null)
                gRetVal.m_gNewPcr = (CElem)m_gNewPcr.DeepCopy();
            else
                gRetVal.m_gNewPcr = null;
            gRetVal.m_NewEitPfFlag = m_NewEitPfFlag;
            gRetVal.m_NewEitSchedFlag = m_NewEitSchedFlag;
            gRetVal.m_NewRunningStatus = m_NewRunningStatus;
            gRetVal.m_NewFreeCaMode = m_NewFreeCaMode;

            // Components, descriptor lists and both event lists are replaced with copies, so later
            // edits to the copy leave the source untouched.
            gRetVal.m_gSvcComps = m_gSvcComps.DeepCopyComps();
            gRetVal.m_gPmt1LoopDescrs = m_gPmt1LoopDescrs.DeepCopyDescrs();
            gRetVal.m_gSdtLoopDescrs = m_gSdtLoopDescrs.DeepCopyDescrs();
            gRetVal.m_gEitPfEvents = m_gEitPfEvents.DeepCopyEvents();
            gRetVal.m_gEitSchedEvents = m_gEitSchedEvents.DeepCopyEvents();
            // Null is copied as null so that the copy keeps falling back to its original
            // descriptor lists.
            if (m_gNewPmt1LoopDescrs != null)
                gRetVal.m_gNewPmt1LoopDescrs = m_gNewPmt1LoopDescrs.DeepCopyDescrs();
            else
                gRetVal.m_gNewPmt1LoopDescrs = null;
            if (m_gNewSdtLoopDescrs != null)
                gRetVal.m_gNewSdtLoopDescrs = m_gNewSdtLoopDescrs.DeepCopyDescrs();
            else
                gRetVal.m_gNewSdtLoopDescrs = null;

            // Guids are value types, so plain assignment gives the copy its own values.
            gRetVal.m_PmtUid = m_PmtUid;
            gRetVal.m_EitPfUid = m_EitPfUid;
            gRetVal.m_EitSchedUid = m_EitSchedUid;
            gRetVal.m_SdtUid = m_SdtUid;
            GC.KeepAlive(this);
            return gRetVal;
        }

        /// <summary>
        /// Matches on the original LogTsId, OnwId, TsId and SvcId together. New* ids are ignored,
        /// so renumbering does not change identity. A null item gives false, and a non-CSvc item
        /// makes the cast throw.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IdsAreEqual(IItem gItem)
        {
            if (gItem == null)
                return false;
            else
            {
                bool eIdsAreEqual;
                CSvc gSvc = (CSvc)gItem;

                eIdsAreEqual = (m_LogTsId == gSvc.m_LogTsId && m_OnwId == gSvc.m_OnwId && m_TsId == gSvc.m_TsId && m_SvcId == gSvc.m_SvcId);

                GC.KeepAlive(this);

                return eIdsAreEqual;
            }
        }

        /// <summary>
        /// Orders by original service id through subtraction: 10 against 3 gives 7, and 3 against
        /// 10 gives -7. Services in different streams with equal SvcId compare as 0, and a null
        /// item also gives 0.
        /// </summary>
        public virtual Int32 Compare(IItem gItem)
        {
            if (gItem == null)
                return 0;
            else
            {
                CSvc gSvc = (CSvc)gItem;

                return m_SvcId.m_SvcId - gSvc.m_SvcId.m_SvcId;
            }
        }

        /// <summary>
        /// Returns true at the first selector matched by the single-selector overload. A null or
        /// empty array gives false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType[] gItemSels)
        {
            if (gItemSels == null)
                return false;
            else
            {
                Int32 iItemSelIdx;
                bool eFound = false;

                for (iItemSelIdx = 0; iItemSelIdx < gItemSels.Length && !eFound; iItemSelIdx++)
                    eFound = IsSelected(eSelMethod, gItemSels[iItemSelIdx]);

                return eFound;
            }
        }

        #endregion Virtual methods
        #region Convenience methods

        /// <summary>
        /// Replaces the collection instead of emptying it, so references obtained earlier through
        /// SvcComps still see the old components.
        /// </summary>
        public void ClearComps()
        {
            m_gSvcComps = new CCompCollection();
        }

        public void ClearPmt1LoopDescrs()
        {
            m_gPmt1LoopDescrs = new CDescrCollection();
        }

        /// <summary>
        /// Sets an empty but non-null list, which makes the new PMT loop override the original with
        /// no descriptors.
        /// </summary>
        public void ClearNewPmt1LoopDescrs()
        {
            m_gNewPmt1LoopDescrs = new CDescrCollection();
        }

        public void ClearEcms()
        {
            m_gSvcEcms = new CCaCompCollection();
        }

        /// <summary>
        /// Applies the same ECM subset filter to each component's CompEcms; the service-level
        /// SvcEcms collection is left as it is.
        /// </summary>
        public void FilterCompsEcms(CaCompSubsetSelType EcmSubsetSel)
        {
            Int32 iIdx;

            for (iIdx = 0; iIdx < m_gSvcComps.NumComps; iIdx++)
            {
                m_gSvcComps[iIdx].CompEcms.FilterCaComps(EcmSubsetSel);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Swaps in an empty original SDT list; a non-null new SDT list, if present, still takes
        /// precedence in AssignedSdtLoopDescrs.
        /// </summary>
        public void ClearSdtLoopDescrs()
        {
            m_gSdtLoopDescrs = new CDescrCollection();
        }

        /// <summary>
        /// Replaces the list rather than emptying it; the id tuple and all other settings stay as
        /// they were.
        /// </summary>
        public void ClearEitPfEvents()
        {
            m_gEitPfEvents = new CEventCollection();
        }

        public void ClearEitSchedEvents()
        {
            m_gEitSchedEvents = new CEventCollection();
        }

        #endregion Convenience methods
    } //class
}
