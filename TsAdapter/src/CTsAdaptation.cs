/*
 * Applies a configured adaptation to one CTs by writing requested values into fields such as
 * NewMandatoryPid, NewStreamType, NewPcr, the New descriptor lists and RemoveLevel, rather than
 * into Pid or SvcId themselves. TsAdaptation unboxes the record and runs seven groups in a fixed
 * order. Each group goes through a plural method that loops over its array and hands items to the
 * dispatchers of the other partial file. Those dispatchers call the single-purpose handlers here.
 * Handlers that find nothing to change return quietly, and selection mismatches are logged, not
 * thrown. PID, service id, PMT PID and component tag requests go to separate mandatory and
 * preferred fields.
 */
using System;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using Logger;
using DescriptorUtils;


namespace TsAdapter
{
    public partial class CTsAdaptation
    {
        /// <summary>
        /// Debug and event logger shared by every handler; debug lines are written only when
        /// IsInLevel passes, event lines unconditionally from this code's side.
        /// </summary>
        private CLogging m_gLogging;
        /// <summary>
        /// Created with the same handlers and level as the logger, and kept at the same level by
        /// SetLogLevel.
        /// </summary>
        private CDescriptorUtils m_gDescriptorUtils;

        /// <summary>
        /// Both helpers get the same two log handlers and the same starting level.
        /// </summary>
        public CTsAdaptation(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>
        /// Both helpers use their own defaults.
        /// </summary>
        public CTsAdaptation()
        {
            m_gLogging = new CLogging();
            m_gDescriptorUtils = new CDescriptorUtils();
        }

        /// <summary>
        /// Keeps the logger and the descriptor utilities on one level so their output stays
        /// consistent.
        /// </summary>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            m_gDescriptorUtils.SetLogLevel(iLogLevel);
            GC.KeepAlive(this);
        }

        // -----------------------------------------------------------------------------
        // Generic entry function call for TS adaptation.
        // -----------------------------------------------------------------------------
        public void TsAdaptation(CTs gTsAdapt, ValueType gTsAdaptation)
        {
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "TsAdaptation()");
            }

            // A null adaptation leaves the TS untouched.
            if (gTsAdaptation == null)
            {
                GC.KeepAlive(this);
                return;
            }
            // Groups run in this order and each writes straight into the TS objects, so a field
            // set by two groups keeps the later value: a component's NewMandatoryPid set by a
            // TS-wide record is overwritten by a service-wide PID record for the same component.
            // The record is unboxed on each line; a value of another type throws
            // InvalidCastException.
            TsWideCompAdaptations(gTsAdapt, ((TsAdaptationType)gTsAdaptation).m_gTsWideCompAdaptations); // Apply component adaptations
            SvcWideCompAdaptations(gTsAdapt, ((TsAdaptationType)gTsAdaptation).m_gSvcWideCompAdaptations); // Apply component adaptations
            SvcAdaptations(gTsAdapt, ((TsAdaptationType)gTsAdaptation).m_gSvcAdaptations); // Apply service adaptations
            PcrAdaptations(gTsAdapt, ((TsAdaptationType)gTsAdaptation).m_gPcrAdaptations); // Apply PCR adaptations
            TsWideElemAdaptations(gTsAdapt, ((TsAdaptationType)gTsAdaptation).m_gElemAdaptations); // Apply element adaptations
            TsWideEmmAdaptations(gTsAdapt, ((TsAdaptationType)gTsAdaptation).m_gEmmAdaptations); // Apply EMM adaptations
            SvcWideEcmAdaptations(gTsAdapt, ((TsAdaptationType)gTsAdaptation).m_gEcmAdaptations); // Apply ECM adaptations
        }

        // -----------------------------------------------------------------------------
        // Wide component adaptations
        // -----------------------------------------------------------------------------
        public void TsWideCompAdaptations(CTs gTsAdapt, ComponentAdaptationType[] gCompAdaptations)
        {
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "TsWideCompAdaptations()");
            }
            // A null array means no adaptations of this kind; records are applied in array order,
            // so a later record can overwrite what an earlier one set.
            if (gCompAdaptations != null)
            {
                for (int i = 0; i < gCompAdaptations.Length; i = i + 1)
                {
                    TsWideCompAdaptation(gTsAdapt, gCompAdaptations[i]);
                }
            }
        }

        // Component remove level adaptation
        public void TsWideCompRemoveLevelAdaptation(CTs gTsAdapt, CompSelType gCompSel,
                                               RemoveLevelType NewRemoveLevel)
        {
            CCompCollection gCompGroup;
            // Every service in the TS is searched with the same component selector, so one record
            // can adapt components in several services.
            for (int iSvc = 0; iSvc < gTsAdapt.TsSvcs.NumSvcs; ++iSvc)
            {
                gCompGroup = gTsAdapt.TsSvcs[iSvc].SvcComps.GetCompGroup(gCompSel);

                // Spec. assumption
                if (gCompGroup.NumComps > 1 && gCompSel.SingleGroup == CompSelMode.Single)
                {
                    // With a single-component selector matching more than one component, the
                    // mismatch is logged and the group is cut down to its first component, so only
                    // that one gets the new remove level; e.g. three matches leave one.
                    CComp gAssureComp = gCompGroup[0];
                    if (m_gLogging.IsInLevel(1))
                        m_gLogging.DebugLog(1, "TsWideCompRemoveLevelAdaptation() Assumption failed multiple components match selection" 
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                    m_gLogging.EventLog("TsWideCompRemoveLevelAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                    gCompGroup.CleanComps();
                    gCompGroup.AddComp(gAssureComp);
                }

                // The remove level is set on the component's elementary stream; an empty group
                // changes nothing for this service.
                for (int iComp = 0; iComp < gCompGroup.NumComps; ++iComp)
                {
                    gCompGroup[iComp].ElemStream.RemoveLevel = NewRemoveLevel;
                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "TsWideCompRemoveLevelAdaptation() "
                                     + " OnwId: " + gCompGroup[iComp].ElemStream.OnwId.ToString()
                                     + " TsId: " + gCompGroup[iComp].ElemStream.TsId.ToString()
                                     + " Pid: " + gCompGroup[iComp].ElemStream.Pid.ToString()
                                     + " NewRemoveLevel: " + NewRemoveLevel.ToString());
                }
            }
            // KeepAlive keeps this instance reachable up to the end of the method, as in every
            // handler here.
            GC.KeepAlive(this);
        }

        // Component Pid adaptation
        public void TsWideCompPidAdaptation(CTs gTsAdapt, CompSelType gCompSel,
                                         PidType NewPid, AssignmentType eAssignment)
        {
            // Spec. assumption
            if (gCompSel.SingleGroup != CompSelMode.Single && eAssignment == AssignmentType.Mandatory)
            {
                // Only logged: a group selector with a mandatory PID still runs, and the mandatory
                // branch below still changes just the first matching component.
                if (m_gLogging.IsInLevel(1))
                    m_gLogging.DebugLog(1, "TsWideCompPidAdaptation() Single Component Selection Expected");
                m_gLogging.EventLog("TsWideCompPidAdaptation() Single Component Selection Expected");
            }
            
            for (int iSvc = 0; iSvc < gTsAdapt.TsSvcs.NumSvcs; ++iSvc)
            {
                CCompCollection gCompGroup = gTsAdapt.TsSvcs[iSvc].SvcComps.GetCompGroup(gCompSel);

                // Spec. assumption
                if (gCompGroup.NumComps > 1 && gCompSel.SingleGroup == CompSelMode.Single)
                {
                    // Unlike the other component handlers this one logs multiple matches without
                    // trimming the group, because the branches below decide how many components
                    // are changed.
                    CComp gAssureComp = gCompGroup[0];
                    if (m_gLogging.IsInLevel(1))
                        m_gLogging.DebugLog(1, "TsWideCompPidAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream .OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString()
                                     + " NewPid: " + NewPid.ToString());
                    m_gLogging.EventLog("TsWideCompPidAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString()
                                     + " NewPid: " + NewPid.ToString());
                }

                // A mandatory PID goes only to the first matching component's elementary stream.
                if (gCompGroup.NumComps > 0 && eAssignment == AssignmentType.Mandatory)
                {
                    CComp gAssureComp = gCompGroup[0];
                    gAssureComp.ElemStream.NewMandatoryPid = NewPid;
                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "TsWideCompPidAdaptation() "
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString()
                                     + " NewPid: " + NewPid.ToString());
                    // This break also ends the service loop, so services after the first one with
                    // a match are not visited; with matches in services 2 and 5 only service 2
                    // changes.
                    break; // Assume for now that only a single component can match a mandatory assignment
                }
                else if (gCompGroup.NumComps > 0 && eAssignment == AssignmentType.Preferred)
                {
                    // A preferred PID is written to every matching component of every service,
                    // e.g. three matches across two services all get the same NewPreferredPid.
                    foreach (CComp gComp in gCompGroup)
                    {
                        gComp.ElemStream.NewPreferredPid = NewPid;
                        if (m_gLogging.IsInLevel(3))
                            m_gLogging.DebugLog(3, "TsWideCompPidAdaptation() "
                                     + " OnwId: " + gComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                     + " Pid: " + gComp.ElemStream.Pid.ToString()
                                     + " NewPid: " + NewPid.ToString());
                    }
                }
            }
            GC.KeepAlive(this);
        }

        // Component stream type adaptation
        public void TsWideCompStreamTypeAdaptation(CTs gTsAdapt, CompSelType gCompSel,
                                               StreamTypeType NewStreamType)
        {
            CCompCollection gCompGroup;
            for (int iSvc = 0; iSvc < gTsAdapt.TsSvcs.NumSvcs; ++iSvc)
            {
                // Each service is searched with the same selector, as in the remove level handler.
                gCompGroup = gTsAdapt.TsSvcs[iSvc].SvcComps.GetCompGroup(gCompSel);

                // Spec. assumption
                if (gCompGroup.NumComps > 1 && gCompSel.SingleGroup == CompSelMode.Single)
                {
                    // Same single-selection trimming as the remove level handler: with several
                    // matches only the first keeps the new stream type.
                    CComp gAssureComp = gCompGroup[0];
                    if (m_gLogging.IsInLevel(1))
                        m_gLogging.DebugLog(1, "TsWideCompStreamTypeAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                    m_gLogging.EventLog("TsWideCompStreamTypeAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                    gCompGroup.CleanComps();
                    gCompGroup.AddComp(gAssureComp);
                }

                for (int iComp = 0; iComp < gCompGroup.NumComps; ++iComp)
                {
                    // The stream type is stored on the component itself, not on its elementary
                    // stream, and the debug line prints the value read back from it.
                    gCompGroup[iComp].NewStreamType = NewStreamType;
                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "TsWideCompStreamTypeAdaptation() "
                                     + " OnwId: " + gCompGroup[iComp].ElemStream.OnwId.ToString()
                                     + " TsId: " + gCompGroup[iComp].ElemStream.TsId.ToString()
                                     + " Pid: " + gCompGroup[iComp].ElemStream.Pid.ToString()
                                     + " NewStreamType: " + gCompGroup[iComp].NewStreamType.ToString()); // Output actual value (if not changed use old)
                }
            }
            GC.KeepAlive(this);
        }

        // Component tag adaptation
        public void TsWideCompComponentTagAdaptation(CTs gTsAdapt, CompSelType gCompSel,
                                                  ComponentTagType NewComponentTag, AssignmentType eAssignment)
        {
            // Spec. assumption
            if (gCompSel.SingleGroup != CompSelMode.Single)
            {
                // Only logged; processing continues and uses the first component found.
                if (m_gLogging.IsInLevel(1))
                    m_gLogging.DebugLog(1, "TsWideCompComponentTagAdaptation() Single Component Selection Expected");
                m_gLogging.EventLog("TsWideCompComponentTagAdaptation() Single Component Selection Expected");
            }


            CComp gAssureComp;
            for (int iSvc = 0; iSvc < gTsAdapt.TsSvcs.NumSvcs; ++iSvc)
            {
                CCompCollection gCompGroup = gTsAdapt.TsSvcs[iSvc].SvcComps.GetCompGroup(gCompSel);
                // Reset per service so a service without a match leaves gAssureComp null and the
                // loop moves on to the next service.
                gAssureComp = null;
                if (gCompGroup.NumComps > 0)
                {

                    // Only select a single component
                    gAssureComp = gCompGroup[0];

                    // Spec. assumption
                    if (gCompGroup.NumComps > 1 && gCompSel.SingleGroup == CompSelMode.Single)
                    {
                        if (m_gLogging.IsInLevel(1))
                            m_gLogging.DebugLog(1, "TsWideCompComponentTagAdaptation() Assumption failed multiple components match selection"
                                      + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                      + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                      + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                      + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                        m_gLogging.EventLog("TsWideCompComponentTagAdaptation() Assumption failed multiple components match selection"
                                      + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                      + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                      + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                      + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                    }
                }

                if (gAssureComp != null)
                {
                    // Mandatory goes to NewMandatoryComponentTag; any other assignment value goes
                    // to the preferred field.
                    if (eAssignment == AssignmentType.Mandatory)
                    {
                        gAssureComp.NewMandatoryComponentTag = NewComponentTag;
                    }
                    else
                    {
                        gAssureComp.NewPreferredComponentTag = NewComponentTag;
                    }
                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "TsWideCompComponentTagAdaptation() "
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString()
                                     + " NewComponentTag: " + NewComponentTag.ToString());
                    // Only one component in the whole TS gets the tag: the first match in the
                    // first service that has one; later services are not examined, even with a
                    // group selector.
                    break; // Stop after first comp found
                }
            }
            GC.KeepAlive(this);
        }

        // Component ESI info descriptors
        public void TsWideCompEsInfoAdaptation(CTs gTsAdapt, CompSelType gCompSel,
                                          DescrSubsetSelType DescrSubsetSel, DescrWithInsertModeType[] gDescrsWithInsertMode)
        {
            CCompCollection gCompGroup;
            // One-element selector array, refilled for each Replace descriptor in the loop below.
            DescrSelType[]  gPrivDataSpecSelArray = new DescrSelType[1];

            for (int iSvc = 0; iSvc < gTsAdapt.TsSvcs.NumSvcs; ++iSvc)
            {
                // Each service is searched with the same selector, and the single-selection trim
                // below matches the other component handlers.
                gCompGroup = gTsAdapt.TsSvcs[iSvc].SvcComps.GetCompGroup(gCompSel);

                // Spec. assumption
                if (gCompGroup.NumComps > 1 && gCompSel.SingleGroup == CompSelMode.Single)
                {
                    CComp gAssureComp = gCompGroup[0];
                    if (m_gLogging.IsInLevel(1))
                        m_gLogging.DebugLog(1, "TsWideCompEsInfoAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                    m_gLogging.EventLog("TsWideCompEsInfoAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gTsAdapt.TsSvcs[iSvc].SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                    gCompGroup.CleanComps();
                    gCompGroup.AddComp(gAssureComp);
                }


                for (int iComp = 0; iComp < gCompGroup.NumComps; ++iComp)
                {
                    // Do subset adaptation
                    if (gCompGroup[iComp].NewPmt2LoopDescrs == null)
                    {
                        // The first descriptor adaptation of a component starts NewPmt2LoopDescrs
                        // from the selected subset of its parsed Pmt2LoopDescrs; later ones filter
                        // the already adapted list, so two records keep only descriptors both
                        // subsets select.
                        gCompGroup[iComp].NewPmt2LoopDescrs = gCompGroup[iComp].Pmt2LoopDescrs.GetDescrs(DescrSubsetSel);
                    }
                    else
                    {
                        gCompGroup[iComp].NewPmt2LoopDescrs.FilterDescrs(DescrSubsetSel);
                    }

                    // With no descriptors to insert only the subset filtering applies.
                    if (gDescrsWithInsertMode != null)
                    {
                        for (int iDescr = 0; iDescr < gDescrsWithInsertMode.Length; ++iDescr)
                        {
                            // Check for PrivDataSpecifier Insert Mode and do special removal in normal subset (All or None) 
                            if (gDescrsWithInsertMode[iDescr].eInsertMode == DescrInsertMode.Replace)
                            {
                                PrivDataSpecifierType PrivDataSpecifier = gDescrsWithInsertMode[iDescr].gDescr.PrivDataSpecifier;
                                DescrTagType DescrTag = gDescrsWithInsertMode[iDescr].gDescr.DescrTag;
                                // Replace removes every descriptor in the adapted list with the
                                // same tag, tag scope and private data specifier as the inserted
                                // one, e.g. a public descriptor of one tag replaces all public
                                // descriptors of that tag; other insert modes only append.
                                TagDescrSelType gTagDescrSel = new TagDescrSelType(DescrTag,
                                    gDescrsWithInsertMode[iDescr].gDescr.TagScope, PrivDataSpecifier);
                                gPrivDataSpecSelArray[0] = (DescrSelType)gTagDescrSel;
                                DescrSubsetSelType gDescrSubsetSel = new DescrSubsetSelType(
                                                                            SelectionMethod.Negative,
                                                                            gPrivDataSpecSelArray);
                                gCompGroup[iComp].NewPmt2LoopDescrs.FilterDescrs(gDescrSubsetSel);
                            } // Add descriptor in all cases, even if we removed other instances
                            // Descriptors are appended in configuration order; two Replace entries
                            // with the same key leave only the second, because its filter removes
                            // the first after it was appended.
                            gCompGroup[iComp].NewPmt2LoopDescrs.AddDescr(gDescrsWithInsertMode[iDescr].gDescr);
                            if (m_gLogging.IsInLevel(3))
                                m_gLogging.DebugLog(3, "TsWideCompEsInfoAdaptation() "
                                         + " OnwId: " + gCompGroup[iComp].ElemStream.OnwId.ToString()
                                         + " TsId: " + gCompGroup[iComp].ElemStream.TsId.ToString()
                                         + " Pid: " + gCompGroup[iComp].ElemStream.Pid.ToString()
                                         + " DescrTag: " + gDescrsWithInsertMode[iDescr].gDescr.DescrTag.ToString());
                        }
                    }
                }
            }
            GC.KeepAlive(this);
        }

        // -----------------------------------------------------------------------------
        // Wide elementary stream adaptations
        // -----------------------------------------------------------------------------
        public void TsWideElemAdaptations(CTs gTsAdapt, ElemAdaptationType[] gElemAdaptations)
        {
            // Element records work on the TS's element list and are not tied to any service.
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "TsWideElemAdaptations()");
            }
            if (gElemAdaptations != null)
            {
                for (int i = 0; i < gElemAdaptations.Length; i = i + 1)
                {
                    TsWideElemAdaptation(gTsAdapt, gElemAdaptations[i]);
                }
            }
        }

        // Element remove level adaptation
        public void TsWideElemRemoveLevelAdaptation(CTs gTsAdapt, PidSelType gElemSel,
                                                 RemoveLevelType NewRemoveLevel)
        {
            // Elements are looked up in TsUnrefElems only; every element the PID selector matches
            // gets the new remove level.
            CElemCollection gElemGroup = gTsAdapt.TsUnrefElems.GetElemGroup(gElemSel);
            // A null group means nothing matched, and nothing changes.
            if (gElemGroup != null)
            {
                foreach (CElem gElem in gElemGroup)
                {
                    gElem.RemoveLevel = NewRemoveLevel;
                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "TsWideElemRemoveLevelAdaptation() "
                                     + " OnwId: " + gElem.OnwId.ToString()
                                     + " TsId: " + gElem.TsId.ToString()
                                     + " Pid: " + gElem.Pid.ToString()
                                     + " NewRemoveLevel: " + NewRemoveLevel.ToString());
                }
            }
            GC.KeepAlive(this);
        }

        // Element Pid adaptation
        public void TsWideElemPidAdaptation(CTs gTsAdapt, PidSelType gElemSel,
                                         PidType NewPid, AssignmentType eAssignment)
        {
            // A selector whose MinPid differs from MaxPid is logged as unsupported, yet
            // GetElemSingle is still called with it and at most one element changes.
            if (gElemSel.MinPid != gElemSel.MaxPid) // No PID range support
                m_gLogging.EventLog("TsWideElemPidAdaptation() No PID range supported");

            CElem gElem = gTsAdapt.TsUnrefElems.GetElemSingle(gElemSel);
            if (gElem != null)
            {
                // Mandatory sets NewMandatoryPid; any other assignment value sets NewPreferredPid.
                if (eAssignment == AssignmentType.Mandatory)
                {
                    gElem.NewMandatoryPid = NewPid;
                }
                else
                {
                    gElem.NewPreferredPid = NewPid;
                }
                if (m_gLogging.IsInLevel(3))
                    m_gLogging.DebugLog(3, "TsWideElemPidAdaptation() "
                                 + " OnwId: " + gElem.OnwId.ToString()
                                 + " TsId: " + gElem.TsId.ToString()
                                 + " Pid: " + gElem.Pid.ToString()
                                 + " NewPid: " + NewPid.ToString());
            }
            GC.KeepAlive(this);
        }

        // -----------------------------------------------------------------------------
        // PCR specific adaptations
        // -----------------------------------------------------------------------------
        public void PcrAdaptations(CTs gTsAdapt, PcrAdaptationType[] gPcrAdaptations)
        {
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "PcrAdaptations()");
            }
            // A null array means no PCR records; each record names its service through its own
            // selector.
            if (gPcrAdaptations != null)
            {
                for (int i = 0; i < gPcrAdaptations.Length; i = i + 1)
                {
                    PcrAdaptation(gTsAdapt, gPcrAdaptations[i]);
                }
            }
        }

        // PCR stream removeLevel adaptation
        public void PcrRemoveLevelAdaptation(CTs gTsAdapt, SvcSelType gSvcSel,
                                             RemoveLevelType NewRemoveLevel)
        {
            CElem Pcr;
            // The selector picks a single service; a missing service or one without an assigned
            // PCR element is skipped silently.
            CSvc Svc = gTsAdapt.TsSvcs.GetSvc(gSvcSel);
            if (Svc != null)
            {
                // Acts on the service's AssignedPcr element; a null one leaves nothing to change.
                Pcr = Svc.AssignedPcr;
                if (Pcr != null)
                {
                    Pcr.RemoveLevel = NewRemoveLevel;
                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "TsWidePcrRemoveLevelAdaptation() "
                                     + " OnwId: " + Pcr.OnwId.ToString()
                                     + " TsId: " + Pcr.TsId.ToString()
                                     + " Pid: " + Pcr.Pid.ToString()
                                     + " NewRemoveLevel: " + NewRemoveLevel.ToString());
                }
            }
            GC.KeepAlive(this);
        }

        // PCR stream Pid adaptation
        public void PcrPidAdaptation(CTs gTsAdapt, SvcSelType gSvcSel,
                                     PidType NewPid, AssignmentType eAssignment)
        {
            CElem Pcr;
            // Same service lookup as the remove level handler; nothing happens without a service
            // or an assigned PCR.
            CSvc Svc = gTsAdapt.TsSvcs.GetSvc(gSvcSel);
            if (Svc != null)
            {
                Pcr = Svc.AssignedPcr;
                if (Pcr != null)
                {
                    // Mandatory sets NewMandatoryPid on the PCR element; any other assignment
                    // value sets NewPreferredPid.
                    if (eAssignment == AssignmentType.Mandatory)
                    {
                        Pcr.NewMandatoryPid = NewPid;
                    }
                    else
                    {
                        Pcr.NewPreferredPid = NewPid;
                    }
                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "PcrPidAdaptation() "
                                     + " OnwId: " + Pcr.OnwId.ToString()
                                     + " TsId: " + Pcr.TsId.ToString()
                                     + " Pid: " + Pcr.Pid.ToString()
                                     + " NewPid: " + NewPid.ToString());
                }
            }
            GC.KeepAlive(this);
        }

        // -----------------------------------------------------------------------------
        // Wide Conditional Access stream adaptations
        // -----------------------------------------------------------------------------
        public void TsWideEmmAdaptations(CTs gTsAdapt, CaCompAdaptationType[] gEmmAdaptations)
        {
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "TsWideEmmAdaptations()");
            }
            // A null array means no EMM records; records apply in order against the TS-wide EMM
            // list.
            if (gEmmAdaptations != null)
            {
                for (int i = 0; i < gEmmAdaptations.Length; i = i + 1)
                {
                    TsWideEmmAdaptation(gTsAdapt, gEmmAdaptations[i]);
                }
            }
        }

        // EMM stream removeLevel
        public void TsWideEmmRemoveLevelAdaptation(CTs gTsAdapt, CaCompSelType gEmmSel,
                                                   RemoveLevelType NewRemoveLevel)
        {
            // GetCaComp returns at most one EMM from the TS-wide list; a selector with no match
            // leaves everything unchanged.
            CCaComp Emm = gTsAdapt.TsEmms.GetCaComp(gEmmSel);
            if (Emm != null)
            {
                Emm.ElemStream.RemoveLevel = NewRemoveLevel;
                if (m_gLogging.IsInLevel(3))
                    m_gLogging.DebugLog(3, "TsWideEmmRemoveLevelAdaptation() "
                                 + " OnwId: " + Emm.ElemStream.OnwId.ToString()
                                 + " TsId: " + Emm.ElemStream.TsId.ToString()
                                 + " Pid: " + Emm.ElemStream.Pid.ToString()
                                 + " NewRemoveLevel: " + NewRemoveLevel.ToString());
            }
            GC.KeepAlive(this);
        }

        // EMM stream Pid adaptation
        public void TsWideEmmPidAdaptation(CTs gTsAdapt, CaCompSelType gEmmSel,
                                           PidType NewPid, AssignmentType eAssignment)
        {
            CCaComp Emm = gTsAdapt.TsEmms.GetCaComp(gEmmSel);
            if (Emm != null)
            {
                // Mandatory and preferred PIDs are kept apart on the EMM's elementary stream, as
                // for the other PID handlers.
                if (eAssignment == AssignmentType.Mandatory)
                {
                    Emm.ElemStream.NewMandatoryPid = NewPid;
                }
                else
                {
                    Emm.ElemStream.NewPreferredPid = NewPid;
                }
                if (m_gLogging.IsInLevel(3))
                    m_gLogging.DebugLog(3, "TsWideEmmPidAdaptation() "
                                 + " OnwId: " + Emm.ElemStream.OnwId.ToString()
                                 + " TsId: " + Emm.ElemStream.TsId.ToString()
                                 + " Pid: " + Emm.ElemStream.Pid.ToString()
                                 + " NewPid: " + NewPid.ToString());
            }
            GC.KeepAlive(this);
        }

        // -----------------------------------------------------------------------------
        // Service wide component adaptations, multiple services can be selected
        // -----------------------------------------------------------------------------
        // Component adaptations
        public void SvcWideCompAdaptations(CTs gTsAdapt, ValueType[] gSvcCompAdaptations)
        {
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "SvcWideCompAdaptations()");
            }

            if (gSvcCompAdaptations != null)
            {
                for (int i = 0; i < gSvcCompAdaptations.Length; i = i + 1)
                {
                    // Entries arrive boxed and are unboxed by each cast below; a value of another
                    // type throws InvalidCastException.
                    ValueType gSvcComponentAdaptation = gSvcCompAdaptations[i];
                    // Each record pairs one service selector with a list of component adaptations;
                    // a null list is skipped, otherwise every entry is dispatched with that
                    // selector in order.
                    if (((SvcComponentAdaptationType)gSvcComponentAdaptation).m_gCompAdaptation != null)
                    {
                        for (int j = 0; j < ((SvcComponentAdaptationType)gSvcComponentAdaptation).m_gCompAdaptation.Length; j = j + 1)
                        {
                            SvcWideCompAdaptation(gTsAdapt, ((SvcComponentAdaptationType)gSvcComponentAdaptation).m_gSvcSel, ((SvcComponentAdaptationType)gSvcComponentAdaptation).m_gCompAdaptation[j]);
                        }
                    }
                }
            }
        }

        // Component remove level adaptation
        public void SvcWideCompRemoveLevelAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, CompSelType gCompSel,
                                               RemoveLevelType NewRemoveLevel)
        {
            // Unlike the TS-wide version, only the components of gSvcAdapt, already chosen by the
            // dispatcher, are searched.
            CCompCollection gCompGroup = gSvcAdapt.SvcComps.GetCompGroup(gCompSel);

            // Spec. assumption
            if (gCompGroup.NumComps > 1 && gCompSel.SingleGroup == CompSelMode.Single)
            {
                CComp gAssureComp = gCompGroup[0];
                if (m_gLogging.IsInLevel(1))
                    m_gLogging.DebugLog(1, "SvcWideCompRemoveLevelAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                m_gLogging.EventLog("SvcWideCompRemoveLevelAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                // A single-component selector with several matches keeps only the first, so only
                // that component's stream gets the remove level.
                gCompGroup.CleanComps();
                gCompGroup.AddComp(gAssureComp);
            }

            for (int i = 0; i < gCompGroup.NumComps; ++i)
            {
                gCompGroup[i].ElemStream.RemoveLevel = NewRemoveLevel;
                if (m_gLogging.IsInLevel(3))
                    m_gLogging.DebugLog(3, "SvcWideCompRemoveLevelAdaptation() "
                                     + " OnwId: " + gCompGroup[i].ElemStream.OnwId.ToString()
                                     + " TsId: " + gCompGroup[i].ElemStream.TsId.ToString()
                                     + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                     + " Pid: " + gCompGroup[i].ElemStream.Pid.ToString()
                                     + " NewRemoveLevel: " + NewRemoveLevel.ToString());
            }
            GC.KeepAlive(this);
        }

        // Component stream type adaptation
        public void SvcWideCompStreamTypeAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, CompSelType gCompSel,
                                               StreamTypeType NewStreamType)
        {
            // Searches only the components of the service the dispatcher passed in.
            CCompCollection gCompGroup = gSvcAdapt.SvcComps.GetCompGroup(gCompSel);

            // Spec. assumption
            if (gCompGroup.NumComps > 1 && gCompSel.SingleGroup == CompSelMode.Single)
            {
                CComp gAssureComp = gCompGroup[0];
                if (m_gLogging.IsInLevel(1))
                    m_gLogging.DebugLog(1, "SvcWideCompStreamTypeAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                m_gLogging.EventLog("SvcWideCompStreamTypeAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                // Same trimming as the remove level handler, so a single selector never adapts
                // more than one component per service.
                gCompGroup.CleanComps();
                gCompGroup.AddComp(gAssureComp);
            }

            for (int i = 0; i < gCompGroup.NumComps; ++i)
            {
                // Every remaining match gets the stream type; an empty group changes nothing.
                gCompGroup[i].NewStreamType = NewStreamType;
                if (m_gLogging.IsInLevel(3))
                    m_gLogging.DebugLog(3, "SvcWideCompStreamTypeAdaptation() "
                                     + " OnwId: " + gCompGroup[i].ElemStream.OnwId.ToString()
                                     + " TsId: " + gCompGroup[i].ElemStream.TsId.ToString()
                                     + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                     + " Pid: " + gCompGroup[i].ElemStream.Pid.ToString()
                                     + " NewStreamType: " + gCompGroup[i].NewStreamType.ToString());
            }
            GC.KeepAlive(this);
        }

        // Component pid adaptation
        public void SvcWideCompPidAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, CompSelType gCompSel,
                                         PidType NewPid, AssignmentType eAssignment)
        {
            // Spec. assumption
            if (gCompSel.SingleGroup != CompSelMode.Single && eAssignment == AssignmentType.Mandatory)
            {
                // Only logged; the mandatory branch below still picks just the first match.
                if (m_gLogging.IsInLevel(1))
                    m_gLogging.DebugLog(1, "SvcWideCompPidAdaptation() Single Component Selection Expected");
                m_gLogging.EventLog("SvcWideCompPidAdaptation() Single Component Selection Expected");
            }

            CCompCollection gCompGroup = gSvcAdapt.SvcComps.GetCompGroup(gCompSel);
            
            // Spec. assumption
            if (gCompGroup.NumComps > 1 && gCompSel.SingleGroup == CompSelMode.Single)
            {
                // Multiple matches are logged without trimming; the branches below decide how many
                // components change.
                CComp gAssureComp = gCompGroup[0];
                if (m_gLogging.IsInLevel(1))
                    m_gLogging.DebugLog(1, "SvcWideCompPidAdaptation() Assumption failed multiple components match selection"
                                    + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                    + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                    + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                    + " Pid: " + gAssureComp.ElemStream.Pid.ToString() 
                                    + " NewPid: " + NewPid.ToString());
                m_gLogging.EventLog("SvcWideCompPidAdaptation() Assumption failed multiple components match selection"
                                    + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                    + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                    + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                    + " Pid: " + gAssureComp.ElemStream.Pid.ToString()
                                    + " NewPid: " + NewPid.ToString());
            }

            // Mandatory writes only the first match, and since there is no break the dispatcher's
            // service loop goes on, so each selected service gets its own mandatory PID on its
            // first match, unlike the TS-wide handler.
            if (gCompGroup.NumComps > 0 && eAssignment == AssignmentType.Mandatory)
            {
                CComp gAssureComp = gCompGroup[0];
                gAssureComp.ElemStream.NewMandatoryPid = NewPid;
                if (m_gLogging.IsInLevel(3))
                    m_gLogging.DebugLog(3, "SvcWideCompPidAdaptation() "
                                 + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                 + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                 + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                 + " Pid: " + gAssureComp.ElemStream.Pid.ToString()
                                 + " NewPid: " + NewPid.ToString());
            }
            else if (gCompGroup.NumComps > 0 && eAssignment == AssignmentType.Preferred)
            {
                // Preferred writes every matching component of this service.
                foreach (CComp gComp in gCompGroup)
                {
                    gComp.ElemStream.NewPreferredPid = NewPid;
                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "SvcWideCompPidAdaptation() "
                                     + " OnwId: " + gComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                     + " Pid: " + gComp.ElemStream.Pid.ToString()
                                     + " NewPid: " + NewPid.ToString());
                }
            }
            GC.KeepAlive(this);
        }

        // Component tag adaptation
        public void SvcWideCompComponentTagAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, CompSelType gCompSel,
                                                  ComponentTagType NewComponentTag, AssignmentType eAssignment)
        {
            // Spec. assumption
            if (gCompSel.SingleGroup != CompSelMode.Single)
            {
                // Only logged; the first matching component is still used.
                if (m_gLogging.IsInLevel(1))
                    m_gLogging.DebugLog(1, "SvcWideCompComponentTagAdaptation() Single Component Selection Expected");
                m_gLogging.EventLog("SvcWideCompComponentTagAdaptation() Single Component Selection Expected");
            }

            // Only the first match of this service gets the tag whatever the selector mode, and
            // nothing happens when no component matches.
            CComp gAssureComp = null;
            CCompCollection gCompGroup = gSvcAdapt.SvcComps.GetCompGroup(gCompSel);
            if (gCompGroup.NumComps > 0)
            {
                // Only select a single component
                gAssureComp = gCompGroup[0];
            }
            // Spec. assumption
            if (gCompGroup.NumComps > 1 && gCompSel.SingleGroup == CompSelMode.Single)
            {
                if (m_gLogging.IsInLevel(1))
                    m_gLogging.DebugLog(1, "SvcWideCompComponentTagAdaptation() Assumption failed multiple components match selection"
                                  + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                  + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                  + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                  + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                m_gLogging.EventLog("SvcWideCompComponentTagAdaptation() Assumption failed multiple components match selection"
                                  + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                  + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                  + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                  + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
            }

            if (gAssureComp != null)
            {
                // Mandatory goes to NewMandatoryComponentTag; any other assignment value goes to
                // the preferred field.
                if (eAssignment == AssignmentType.Mandatory)
                {
                    gAssureComp.NewMandatoryComponentTag = NewComponentTag;
                }
                else
                {
                    gAssureComp.NewPreferredComponentTag = NewComponentTag;
                }
                if (m_gLogging.IsInLevel(3))
                    m_gLogging.DebugLog(3, "SvcWideCompComponentTagAdaptation() "
                                 + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                 + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                 + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                 + " Pid: " + gAssureComp.ElemStream.Pid.ToString()
                                 + " NewComponentTag: " + NewComponentTag.ToString());
            }
            GC.KeepAlive(this);
        }

        // Component ES Info descriptors
        public void SvcWideCompEsInfoAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, CompSelType gCompSel,
                                          DescrSubsetSelType DescrSubsetSel, DescrWithInsertModeType[] gDescrsWithInsertMode)
        {
            // One-element selector array, refilled for each Replace descriptor below.
            DescrSelType[] gPrivDataSpecSelArray = new DescrSelType[1];
            CCompCollection gCompGroup = gSvcAdapt.SvcComps.GetCompGroup(gCompSel);

            // Spec. assumption
            if (gCompGroup.NumComps > 1 && gCompSel.SingleGroup == CompSelMode.Single)
            {
                // Same single-selection trimming as the TS-wide ES info handler.
                CComp gAssureComp = gCompGroup[0];
                if (m_gLogging.IsInLevel(1))
                    m_gLogging.DebugLog(1, "SvcWideCompEsInfoAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                m_gLogging.EventLog("SvcWideCompEsInfoAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gAssureComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gAssureComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                     + " Pid: " + gAssureComp.ElemStream.Pid.ToString());
                gCompGroup.CleanComps();
                gCompGroup.AddComp(gAssureComp);
            }


            for (int iComp = 0; iComp < gCompGroup.NumComps; ++iComp)
            {
                // Do subset adaptation
                if (gCompGroup[iComp].NewPmt2LoopDescrs == null)
                {
                    // The first adaptation copies the selected subset of the parsed
                    // Pmt2LoopDescrs; later ones narrow the adapted list further.
                    gCompGroup[iComp].NewPmt2LoopDescrs = gCompGroup[iComp].Pmt2LoopDescrs.GetDescrs(DescrSubsetSel);
                }
                else
                {
                    gCompGroup[iComp].NewPmt2LoopDescrs.FilterDescrs(DescrSubsetSel);
                }

                // With no descriptors to insert only the subset filtering applies.
                if (gDescrsWithInsertMode != null)
                {
                    for (int iDescr = 0; iDescr < gDescrsWithInsertMode.Length; ++iDescr)
                    {
                        // Check for PrivDataSpecifier Insert Mode and do special removal in normal subset (All or None) 
                        if (gDescrsWithInsertMode[iDescr].eInsertMode == DescrInsertMode.Replace)
                        {
                            // Replace first drops descriptors sharing tag, tag scope and private
                            // data specifier with the new one, then the descriptor is appended;
                            // other modes only append.
                            PrivDataSpecifierType PrivDataSpecifier = gDescrsWithInsertMode[iDescr].gDescr.PrivDataSpecifier;
                            DescrTagType DescrTag = gDescrsWithInsertMode[iDescr].gDescr.DescrTag;
                            TagDescrSelType gTagDescrSel = new TagDescrSelType(DescrTag,
                                gDescrsWithInsertMode[iDescr].gDescr.TagScope, PrivDataSpecifier);
                            gPrivDataSpecSelArray[0] = (DescrSelType)gTagDescrSel;
                            DescrSubsetSelType gDescrSubsetSel = new DescrSubsetSelType(
                                                                        SelectionMethod.Negative,
                                                                        gPrivDataSpecSelArray);
                            gCompGroup[iComp].NewPmt2LoopDescrs.FilterDescrs(gDescrSubsetSel);
                        }
                        // Add descriptor in all cases, even if we removed other instances
                        gCompGroup[iComp].NewPmt2LoopDescrs.AddDescr(gDescrsWithInsertMode[iDescr].gDescr);

                        if (m_gLogging.IsInLevel(3))
                            m_gLogging.DebugLog(3, "SvcWideCompComponentTagAdaptation() "
                                     + " OnwId: " + gCompGroup[iComp].ElemStream.OnwId.ToString()
                                     + " TsId: " + gCompGroup[iComp].ElemStream.TsId.ToString()
                                     + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                     + " Pid: " + gCompGroup[iComp].ElemStream.Pid.ToString()
                                     + " DescrTag: " + gDescrsWithInsertMode[iDescr].gDescr.DescrTag.ToString());
                    }
                }
            }
            GC.KeepAlive(this);

        }

        // -----------------------------------------------------------------------------
        // Service adaptations
        // -----------------------------------------------------------------------------
        // Service Adaptations per service
        public void SvcAdaptations(CTs gTsAdapt, SvcAdaptationType[] gSvcAdaptations)
        {
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "SvcAdaptations()");
            }
            // Each record is dispatched on its own and in array order; a record whose selector
            // matches no service does nothing.
            if (gSvcAdaptations != null)
            {
                for (int i = 0; i < gSvcAdaptations.Length; i = i + 1)
                {
                    SvcAdaptation(gTsAdapt, gSvcAdaptations[i]);
                }
            }
        }

        // Service id adaptation
        public void SvcSvcIdAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, SvcIdType NewSvcId, AssignmentType eAssignment)
        {
            // Mandatory requests go to NewMandatorySvcId, any other to NewPreferredSvcId; SvcId
            // itself is not changed.
            if (eAssignment == AssignmentType.Mandatory)
            {
                gSvcAdapt.NewMandatorySvcId = NewSvcId;
            }
            else
            {
                gSvcAdapt.NewPreferredSvcId = NewSvcId;
            }
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "SvcSvcIdAdaptation() "
                             + " OnwId: " + gSvcAdapt.OnwId.ToString()
                             + " TsId: " + gSvcAdapt.TsId.ToString()
                             + " SvcId: " + gSvcAdapt.SvcId.ToString()
                             + " NewSvcId: " + NewSvcId.ToString());
            GC.KeepAlive(this);
        }

        // Service type adaptation
        public void SvcSvcTypeAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, SvcTypeType NewSvcType)
        {
            // Overwrites any type requested by an earlier record for this service.
            gSvcAdapt.NewSvcType = NewSvcType;
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "SvcSvcTypeAdaptation() "
                             + " OnwId: " + gSvcAdapt.OnwId.ToString()
                             + " TsId: " + gSvcAdapt.TsId.ToString()
                             + " SvcId: " + gSvcAdapt.SvcId.ToString()
                             + " NewSvcType: " + NewSvcType.ToString());
            GC.KeepAlive(this);
        }

        // -----------------------------------------------------------------------------
        // PCR assignments
        // -----------------------------------------------------------------------------
        // Select component to assign PCR from
        public void SvcPcrByCompSelAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, SvcSelType gPcrSvcCompSel,
                                              CompSelType gPcrCompSel)
        {
            CSvc gPcrSvcAdapt;
            CCompCollection gCollection;
            CComp gComp;

            // The PCR component may come from another service: gPcrSvcCompSel picks the service
            // searched, while gSvcAdapt receives the result.
            gPcrSvcAdapt = gTsAdapt.TsSvcs.GetSvc(gPcrSvcCompSel);
            if (gPcrSvcAdapt != null)
            {
                // A group selector is only logged; the first matching component is used
                // regardless.
                if (gPcrCompSel.SingleGroup != CompSelMode.Single)
                {
                    if (m_gLogging.IsInLevel(1))
                        m_gLogging.DebugLog(1, "SvcPcrByCompSelAdaptation() Single Component Selection Expected");
                    m_gLogging.EventLog("SvcPcrByCompSelAdaptation() Single Component Selection Expected");
                }

                gComp = null;
                gCollection = gPcrSvcAdapt.SvcComps.GetCompGroup(gPcrCompSel);
                if (gCollection.NumComps > 0)
                {
                    // Only select a single component
                    gComp = gCollection[0];
                }
                // Spec. assumption
                if (gCollection.NumComps > 1 && gPcrCompSel.SingleGroup == CompSelMode.Single)
                {
                    // gComp is non-null here because more than one component matched.
                    if (m_gLogging.IsInLevel(1))
                        m_gLogging.DebugLog(1, "SvcPcrByCompSelAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gPcrSvcAdapt.SvcId.ToString()
                                     + " Pid: " + gComp.ElemStream.Pid.ToString());
                    m_gLogging.EventLog("SvcPcrByCompSelAdaptation() Assumption failed multiple components match selection"
                                     + " OnwId: " + gComp.ElemStream.OnwId.ToString()
                                     + " TsId: " + gComp.ElemStream.TsId.ToString()
                                     + " SvcId: " + gPcrSvcAdapt.SvcId.ToString()
                                     + " Pid: " + gComp.ElemStream.Pid.ToString());
                }

                if (gComp != null && gComp.ElemStream != null)
                {
                    CElem gPcrElem = gComp.ElemStream;
                    // NewPcr gets the result of DeepCopy on the component's elementary stream, not
                    // the element object itself.
                    gSvcAdapt.NewPcr = (CElem)gPcrElem.DeepCopy();
                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "SvcPcrByCompSelAdaptation() "
                                    + " OnwId: " + gSvcAdapt.OnwId.ToString()
                                    + " TsId: " + gSvcAdapt.TsId.ToString()
                                    + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                    + " NewPcr OnwId: " + gPcrElem.OnwId.ToString()
                                    + " NewPcr TsId: " + gPcrElem.TsId.ToString()
                                    + " NewPcr Pid: " + gPcrElem.Pid.ToString());
                }
                else
                {
                    // No match clears NewPcr to null, dropping any PCR chosen by an earlier
                    // record, and raises an event.
                    gSvcAdapt.NewPcr = null;
                    if (m_gLogging.IsInLevel(1))
                        m_gLogging.DebugLog(1, "SvcPcrByCompSelAdaptation() Component not found"
                                  + " OnwId: " + gSvcAdapt.OnwId.ToString()
                                  + " TsId: " + gSvcAdapt.TsId.ToString()
                                  + " SvcId: " + gSvcAdapt.SvcId.ToString());
                    m_gLogging.EventLog("Selected PCR stream not found "
                                  + " OnwId: " + gSvcAdapt.OnwId.ToString()
                                  + " TsId: " + gSvcAdapt.TsId.ToString()
                                  + " SvcId: " + gSvcAdapt.SvcId.ToString());
                }
            }
            else // PCR service doesn't exist
            {
                // When the PCR service itself is missing NewPcr is left as it was; the log lines
                // show the ids of the adapted service, not of the selector.
                if (m_gLogging.IsInLevel(1))
                    m_gLogging.DebugLog(1, "SvcPcrByCompSelAdaptation() Service not found"
                                  + " OnwId: " + gSvcAdapt.OnwId.ToString()
                                  + " TsId: " + gSvcAdapt.TsId.ToString()
                                  + " SvcId: " + gSvcAdapt.SvcId.ToString());
                m_gLogging.EventLog("Selected PCR stream not found "
                                  + " OnwId: " + gSvcAdapt.OnwId.ToString()
                                  + " TsId: " + gSvcAdapt.TsId.ToString()
                                  + " SvcId: " + gSvcAdapt.SvcId.ToString());
            }
            GC.KeepAlive(this);
        }

        // Select element assigned to PCR
        public void SvcPcrByElemSelAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, PidSelType gPcrElemSel)
        {
            
            // A PID range is logged as unsupported but still passed to GetElemSingle.
            if (gPcrElemSel.MinPid != gPcrElemSel.MaxPid) // No PID range support
                m_gLogging.EventLog("SvcPcrByElemSelAdaptation() No PID range supported");

            // Searches TsUnrefElems only, so the PCR element need not be a component of any
            // service.
            CElem gElem = gTsAdapt.TsUnrefElems.GetElemSingle(gPcrElemSel);
            if (gElem == null) // PCR stream doesn't exist
            {
                // A missing element clears NewPcr to null, dropping any earlier choice.
                gSvcAdapt.NewPcr = null;
                if (m_gLogging.IsInLevel(1))
                    m_gLogging.DebugLog(1, "SvcPcrByElemSelAdaptation()PCR stream not found"
                                  + " OnwId: " + gSvcAdapt.OnwId.ToString()
                                  + " TsId: " + gSvcAdapt.TsId.ToString()
                                  + " SvcId: " + gSvcAdapt.SvcId.ToString());
                m_gLogging.EventLog("Selected PCR stream not found "
                                  + " OnwId: " + gSvcAdapt.OnwId.ToString()
                                  + " TsId: " + gSvcAdapt.TsId.ToString()
                                  + " SvcId: " + gSvcAdapt.SvcId.ToString());
            }
            else
            {
                // Stores the result of DeepCopy on the found element, not the element object
                // itself.
                gSvcAdapt.NewPcr = (CElem)gElem.DeepCopy();
                if (m_gLogging.IsInLevel(3))
                    m_gLogging.DebugLog(3, "SvcPcrByElemSelAdaptation() "
                                 + " OnwId: " + gSvcAdapt.OnwId.ToString()
                                 + " TsId: " + gSvcAdapt.TsId.ToString()
                                 + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                 + " NewPcr OnwId: " + gElem.OnwId.ToString()
                                 + " NewPcr TsId: " + gElem.TsId.ToString()
                                 + " NewPcr Pid: " + gElem.Pid.ToString());
            }
            GC.KeepAlive(this);
        }

        // Select no pcr stream
        public void SvcPcrNoneAdaptation(CTs gTsAdapt, CSvc gSvcAdapt)
        {
            // Unlike the not-found cases NewPcr gets an element, not null: PID 8191, the largest
            // value the 13-bit PID mask allows, with the service's own network, TS and logical TS
            // ids.
            gSvcAdapt.NewPcr = new CElem(gSvcAdapt.OnwId, gSvcAdapt.TsId, gSvcAdapt.LogTsId, new PidType(8191));
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "SvcPcrNoneAdaptation() "
                             + " OnwId: " + gSvcAdapt.OnwId.ToString()
                             + " TsId: " + gSvcAdapt.TsId.ToString()
                             + " SvcId: " + gSvcAdapt.SvcId.ToString());
            GC.KeepAlive(this);
        }

        // -----------------------------------------------------------------------------
        // PMT stream specific adaptations
        // -----------------------------------------------------------------------------
        // Service PMT Pid adaptation
        public void SvcPmtPidAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, PidType NewPmtPid, AssignmentType eAssignment)
        {
            // Mandatory requests go to NewMandatoryPmtPid, any other to NewPreferredPmtPid.
            if (eAssignment == AssignmentType.Mandatory)
            {
                gSvcAdapt.NewMandatoryPmtPid = NewPmtPid;
            }
            else
            {
                gSvcAdapt.NewPreferredPmtPid = NewPmtPid;
            }
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "SvcPmtPidAdaptation() "
                             + " OnwId: " + gSvcAdapt.OnwId.ToString()
                             + " TsId: " + gSvcAdapt.TsId.ToString()
                             + " SvcId: " + gSvcAdapt.SvcId.ToString()
                             + " NewPmtPid: " + NewPmtPid.ToString());
            GC.KeepAlive(this);
        }

        // Service 1 loop (transport level) descriptors
        public void SvcPmt1LoopAdaptation(CTs gTsAdapt, CSvc gSvcAdapt,
                                          DescrSubsetSelType DescrSubsetSel, DescrWithInsertModeType[] gDescrsWithInsertMode)
        {
            // Do subset adaptation
            if (gSvcAdapt.NewPmt1LoopDescrs == null)
            {
                // The first adaptation takes the selected subset of the parsed Pmt1LoopDescrs;
                // later ones filter NewPmt1LoopDescrs further.
                gSvcAdapt.NewPmt1LoopDescrs = gSvcAdapt.Pmt1LoopDescrs.GetDescrs(DescrSubsetSel);
            }
            else
            {
                gSvcAdapt.NewPmt1LoopDescrs.FilterDescrs(DescrSubsetSel);
            }

            // With no descriptors to insert only the subset filtering applies.
            if (gDescrsWithInsertMode != null)
            {
                for (int iDescr = 0; iDescr < gDescrsWithInsertMode.Length; ++iDescr)
                {
                    DescrSelType[] gPrivDataSpecSelArray = new DescrSelType[1];
                    // Check for PrivDataSpecifier Insert Mode and do special removal in normal subset (All or None) 
                    if (gDescrsWithInsertMode[iDescr].eInsertMode == DescrInsertMode.Replace)
                    {
                        PrivDataSpecifierType PrivDataSpecifier = gDescrsWithInsertMode[iDescr].gDescr.PrivDataSpecifier;
                        DescrTagType DescrTag = gDescrsWithInsertMode[iDescr].gDescr.DescrTag;
                        TagDescrSelType gTagDescrSel = new TagDescrSelType(DescrTag,
                            gDescrsWithInsertMode[iDescr].gDescr.TagScope, PrivDataSpecifier);
                        gPrivDataSpecSelArray[0] = (DescrSelType)gTagDescrSel;
                        DescrSubsetSelType gDescrSubsetSel = new DescrSubsetSelType(
                                                                    SelectionMethod.Negative,
                                                                    gPrivDataSpecSelArray);
                        // Replace removes descriptors matching the new one's tag, tag scope and
                        // private data specifier before it is appended below; other modes only
                        // append.
                        gSvcAdapt.NewPmt1LoopDescrs.FilterDescrs(gDescrSubsetSel);
                    }
                    // Add descriptor in all cases, even if we removed other instances
                    gSvcAdapt.NewPmt1LoopDescrs.AddDescr(gDescrsWithInsertMode[iDescr].gDescr);

                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "SvcPmt1LoopAdaptation() "
                                     + " OnwId: " + gSvcAdapt.OnwId.ToString()
                                     + " TsId: " + gSvcAdapt.TsId.ToString()
                                     + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                     + " DescrTag: " + gDescrsWithInsertMode[iDescr].gDescr.DescrTag.ToString());
                }
            }
            GC.KeepAlive(this);
        }

        // -----------------------------------------------------------------------------
        // SI Service loop adaptations
        // -----------------------------------------------------------------------------
        public void SvcEitSchedFlagAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, FlagType NewEitSchedFlag)
        {
            // Stores the requested flag; a later record for the same service overwrites it.
            gSvcAdapt.NewEitSchedFlag = NewEitSchedFlag;
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "SvcEitSchedFlagAdaptation() "
                             + " OnwId: " + gSvcAdapt.OnwId.ToString()
                             + " TsId: " + gSvcAdapt.TsId.ToString()
                             + " SvcId: " + gSvcAdapt.SvcId.ToString()
                             + " NewEitSchedFlag: " + NewEitSchedFlag.ToString());
            GC.KeepAlive(this);
        }

        public void SvcEitPfFlagAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, FlagType NewEitPfFlag)
        {
            // Stores the requested flag; a later record for the same service overwrites it.
            gSvcAdapt.NewEitPfFlag = NewEitPfFlag;
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "SvcEitPfFlagAdaptation() "
                             + " OnwId: " + gSvcAdapt.OnwId.ToString()
                             + " TsId: " + gSvcAdapt.TsId.ToString()
                             + " SvcId: " + gSvcAdapt.SvcId.ToString()
                             + " NewEitPfFlag: " + NewEitPfFlag.ToString());
            GC.KeepAlive(this);
        }

        public void SvcRunningStatusAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, RunningStatusType NewRunningStatus)
        {
            // Stores the requested running status; a later record overwrites it.
            gSvcAdapt.NewRunningStatus = NewRunningStatus;
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "SvcRunningStatusAdaptation() "
                             + " OnwId: " + gSvcAdapt.OnwId.ToString()
                             + " TsId: " + gSvcAdapt.TsId.ToString()
                             + " SvcId: " + gSvcAdapt.SvcId.ToString()
                             + " NewRunningStatus: " + NewRunningStatus.ToString());
            GC.KeepAlive(this);
        }

        public void SvcFreeCaModeAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, FlagType NewFreeCaMode)
        {
            // Stores the requested free CA mode; a later record overwrites it.
            gSvcAdapt.NewFreeCaMode = NewFreeCaMode;
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "SvcFreeCaModeAdaptation() "
                             + " OnwId: " + gSvcAdapt.OnwId.ToString()
                             + " TsId: " + gSvcAdapt.TsId.ToString()
                             + " SvcId: " + gSvcAdapt.SvcId.ToString()
                             + " NewFreeCaMode: " + NewFreeCaMode.ToString());
            GC.KeepAlive(this);
        }

        public void SvcSdtSvcDescrAdaptation(CTs gTsAdapt, CSvc gSvcAdapt, 
                                          DescrSubsetSelType DescrSubsetSel, DescrWithInsertModeType[] gDescrsWithInsertMode)
        {
            // Do subset adaptation
            if (gSvcAdapt.NewSdtLoopDescrs == null)
            {
                // Same subset logic for the SDT service descriptors: the first adaptation starts
                // from SdtLoopDescrs, later ones filter NewSdtLoopDescrs.
                gSvcAdapt.NewSdtLoopDescrs = gSvcAdapt.SdtLoopDescrs.GetDescrs(DescrSubsetSel);
            }
            else
            {
                gSvcAdapt.NewSdtLoopDescrs.FilterDescrs(DescrSubsetSel);
            }

            if (gDescrsWithInsertMode != null)
            {
                for (int iDescr = 0; iDescr < gDescrsWithInsertMode.Length; ++iDescr)
                {
                    // Check for PrivDataSpecifier Insert Mode and do special removal in normal subset (All or None) 
                    if (gDescrsWithInsertMode[iDescr].eInsertMode == DescrInsertMode.Replace)
                    {
                        PrivDataSpecifierType PrivDataSpecifier = gDescrsWithInsertMode[iDescr].gDescr.PrivDataSpecifier;
                        DescrTagType DescrTag = gDescrsWithInsertMode[iDescr].gDescr.DescrTag;
                        TagDescrSelType gTagDescrSel = new TagDescrSelType(DescrTag,
                            gDescrsWithInsertMode[iDescr].gDescr.TagScope, PrivDataSpecifier);
                        DescrSelType[] gPrivDataSpecSelArray = new DescrSelType[1];
                        gPrivDataSpecSelArray[0] = (DescrSelType)gTagDescrSel;
                        DescrSubsetSelType gDescrSubsetSel = new DescrSubsetSelType(
                                                                    SelectionMethod.Negative,
                                                                    gPrivDataSpecSelArray);
                        // Replace filtering comes first, then the append below, as for the PMT
                        // descriptor loops.
                        gSvcAdapt.NewSdtLoopDescrs.FilterDescrs(gDescrSubsetSel);
                    }
                    // Add descriptor in all cases, even if we removed other instances
                    gSvcAdapt.NewSdtLoopDescrs.AddDescr(gDescrsWithInsertMode[iDescr].gDescr);

                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "SvcSdtSvcDescrAdaptation() "
                                         + " OnwId: " + gSvcAdapt.OnwId.ToString()
                                         + " TsId: " + gSvcAdapt.TsId.ToString()
                                         + " SvcId: " + gSvcAdapt.SvcId.ToString()
                                         + " DescrTag: " + gDescrsWithInsertMode[iDescr].gDescr.DescrTag.ToString());
                }
            }
            GC.KeepAlive(this);
        }

        public void SvcEitSchedEventsRemove(CTs gTsAdapt, CSvc gSvcAdapt)
        {
            // Clears the service's EIT schedule events directly instead of recording a New
            // request.
            gSvcAdapt.ClearEitSchedEvents();
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "SvcEitSchedEventsRemove() "
                             + " OnwId: " + gSvcAdapt.OnwId.ToString()
                             + " TsId: " + gSvcAdapt.TsId.ToString()
                             + " SvcId: " + gSvcAdapt.SvcId.ToString());
            GC.KeepAlive(this);
        }

        // -----------------------------------------------------------------------------
        // Service Wide Conditional Access stream adaptations
        // -----------------------------------------------------------------------------
        public void SvcWideEcmAdaptations(CTs gTsAdapt, ValueType[] gSvcWideEcmAdaptations)
        {
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "SvcWideEcmAdaptations()");
            }

            // A null array does nothing; each boxed record is unboxed and applied by the
            // dispatcher in order.
            if (gSvcWideEcmAdaptations != null)
            {
                for (int i = 0; i < gSvcWideEcmAdaptations.Length; i = i + 1)
                {
                    SvcWideEcmAdaptation(gTsAdapt, gSvcWideEcmAdaptations[i]);
                }
            }
        }

        // ECM stream removeLevel
        public void SvcWideEcmRemoveLevelAdaptation(CSvc gSvcAdapt, CaCompSelType gEcmSel,
                                               RemoveLevelType NewRemoveLevel)
        {
            // The selector is tried on the service's own ECM list and then on each component's ECM
            // list, so one record can change up to one ECM per list: a service with two components
            // can have three ECMs changed.
            CCaComp Ecm = gSvcAdapt.SvcEcms.GetCaComp(gEcmSel);
            if (Ecm != null)
            {
                Ecm.ElemStream.RemoveLevel = NewRemoveLevel;
                if (m_gLogging.IsInLevel(3))
                    m_gLogging.DebugLog(3, "SvcWideEcmRemoveLevelAdaptation() "
                                 + " OnwId: " + Ecm.ElemStream.OnwId.ToString()
                                 + " TsId: " + Ecm.ElemStream.TsId.ToString()
                                 + " Pid: " + Ecm.ElemStream.Pid.ToString()
                                 + " NewRemoveLevel: " + NewRemoveLevel.ToString());
            }

            // Component ECM lists hold the entries built from CA descriptors in each stream's PMT
            // descriptor loop.
            for (int i = 0; i < gSvcAdapt.SvcComps.NumComps; ++i)
            {
                Ecm = gSvcAdapt.SvcComps[i].CompEcms.GetCaComp(gEcmSel);
                if (Ecm != null)
                {
                    Ecm.ElemStream.RemoveLevel = NewRemoveLevel;
                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "SvcWideEcmRemoveLevelAdaptation() "
                                     + " OnwId: " + Ecm.ElemStream.OnwId.ToString()
                                     + " TsId: " + Ecm.ElemStream.TsId.ToString()
                                     + " Pid: " + Ecm.ElemStream.Pid.ToString()
                                     + " NewRemoveLevel: " + NewRemoveLevel.ToString());
                }
            }
            GC.KeepAlive(this);
        }

        // ECM stream Pid adaptation
        public void SvcWideEcmPidAdaptation(CSvc gSvcAdapt, CaCompSelType gEcmSel,
                                            PidType NewPid, AssignmentType eAssignment)
        {
            // Same service-then-components search as the remove level handler, with mandatory and
            // preferred PIDs kept apart.
            CCaComp Ecm = gSvcAdapt.SvcEcms.GetCaComp(gEcmSel);
            if (Ecm != null)
            {
                if (eAssignment == AssignmentType.Mandatory)
                {
                    Ecm.ElemStream.NewMandatoryPid = NewPid;
                }
                else
                {
                    Ecm.ElemStream.NewPreferredPid = NewPid;
                }
                if (m_gLogging.IsInLevel(3))
                    m_gLogging.DebugLog(3, "SvcWideEcmPidAdaptation() "
                                 + " OnwId: " + Ecm.ElemStream.OnwId.ToString()
                                 + " TsId: " + Ecm.ElemStream.TsId.ToString()
                                 + " Pid: " + Ecm.ElemStream.Pid.ToString()
                                 + " NewPid: " + NewPid.ToString());
            }

            // Each component's ECM list can contribute at most one match, since GetCaComp returns
            // a single entry.
            for (int i = 0; i < gSvcAdapt.SvcComps.NumComps; ++i)
            {
                Ecm = gSvcAdapt.SvcComps[i].CompEcms.GetCaComp(gEcmSel);
                if (Ecm != null)
                {
                    if (eAssignment == AssignmentType.Mandatory)
                    {
                        Ecm.ElemStream.NewMandatoryPid = NewPid;
                    }
                    else
                    {
                        Ecm.ElemStream.NewPreferredPid = NewPid;
                    }
                    if (m_gLogging.IsInLevel(3))
                        m_gLogging.DebugLog(3, "SvcWideEcmPidAdaptation() "
                                 + " OnwId: " + Ecm.ElemStream.OnwId.ToString()
                                 + " TsId: " + Ecm.ElemStream.TsId.ToString()
                                 + " Pid: " + Ecm.ElemStream.Pid.ToString()
                                 + " NewPid: " + NewPid.ToString());
                }
            }
            GC.KeepAlive(this);
        }

    } // Class def

} // namespace
