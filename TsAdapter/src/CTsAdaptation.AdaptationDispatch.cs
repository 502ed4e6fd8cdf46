/*
 * Routes each adaptation record to the handler for its concrete type, found by an ordered chain of
 * type tests, and unpacks the fields that handler needs. The TS-wide component, element, PCR and
 * EMM dispatchers pass the whole CTs on. The service-wide component and ECM dispatchers repeat the
 * dispatch for every service their selector picks, and SvcAdaptation looks up one service first. A
 * record type without a branch throws TsAdaptationException naming that type.
 * CreateDescrsWithInsertMode turns configured descriptors into CDescr objects paired with their
 * insert mode for the descriptor handlers.
 */
using System;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;


namespace TsAdapter
{
    public partial class CTsAdaptation
    {
        // -----------------------------------------------------------------------------
        // Hand each adaptation on to the adaptation of its kind
        // -----------------------------------------------------------------------------
        public void TsWideCompAdaptation(CTs gTsAdapt, ComponentAdaptationType gCompAdaptation)
        {
            // Tests run top to bottom and the first matching type wins; each branch casts the
            // record to the type it has just tested, so that cast cannot fail. The ES info branch
            // converts the configured descriptors before the handler sees them.
            if (gCompAdaptation is NewCompRemoveLevelType)
                TsWideCompRemoveLevelAdaptation(gTsAdapt, gCompAdaptation.m_gCompSel,
                                                ((NewCompRemoveLevelType)gCompAdaptation).m_RemoveLevel);
            else if (gCompAdaptation is NewCompPidType)
                TsWideCompPidAdaptation(gTsAdapt, gCompAdaptation.m_gCompSel,
                                        ((NewCompPidType)gCompAdaptation).m_Pid, ((NewCompPidType)gCompAdaptation).m_eAssignment);
            else if (gCompAdaptation is NewCompStreamTypeType)
                TsWideCompStreamTypeAdaptation(gTsAdapt, gCompAdaptation.m_gCompSel,
                                               ((NewCompStreamTypeType)gCompAdaptation).m_StreamType);
            else if (gCompAdaptation is NewCompComponentTagType)
                TsWideCompComponentTagAdaptation(gTsAdapt, gCompAdaptation.m_gCompSel,
                                                 ((NewCompComponentTagType)gCompAdaptation).m_ComponentTag,
                                                 ((NewCompComponentTagType)gCompAdaptation).m_eAssignment);
            else if (gCompAdaptation is NewPmtEsInfoDescrsType)
                TsWideCompEsInfoAdaptation(gTsAdapt, gCompAdaptation.m_gCompSel,
                                           ((NewPmtEsInfoDescrsType)gCompAdaptation).m_DescrSubsetSel,
                                           CreateDescrsWithInsertMode(((NewPmtEsInfoDescrsType)gCompAdaptation).m_gNewDescrs));
            else
                throw new TsAdaptationException("TsWideCompAdaptation() Unknown adaptation " + gCompAdaptation.GetType().Name);
        }

        /// <summary>
        /// Element adaptations support only remove level and PID; the PID selector is passed on
        /// unchanged and is resolved against the TS's element list by the handlers.
        /// </summary>
        public void TsWideElemAdaptation(CTs gTsAdapt, ElemAdaptationType gElemAdaptation)
        {
            if (gElemAdaptation is NewElemRemoveLevelType)
                TsWideElemRemoveLevelAdaptation(gTsAdapt, gElemAdaptation.m_gElemSel,
                                                ((NewElemRemoveLevelType)gElemAdaptation).m_RemoveLevel);
            else if (gElemAdaptation is NewElemPidType)
                TsWideElemPidAdaptation(gTsAdapt, gElemAdaptation.m_gElemSel,
                                        ((NewElemPidType)gElemAdaptation).m_Pid, ((NewElemPidType)gElemAdaptation).m_eAssignment);
            else
                throw new TsAdaptationException("TsWideElemAdaptation() Unknown adaptation " + gElemAdaptation.GetType().Name);
        }

        /// <summary>
        /// The PCR handlers receive the service selector rather than an element selector and work
        /// on the PCR that service has assigned.
        /// </summary>
        public void PcrAdaptation(CTs gTsAdapt, PcrAdaptationType gPcrAdaptation)
        {
            if (gPcrAdaptation is NewPcrRemoveLevelType)
                PcrRemoveLevelAdaptation(gTsAdapt, gPcrAdaptation.SvcSel,
                                         ((NewPcrRemoveLevelType)gPcrAdaptation).m_RemoveLevel);
            else if (gPcrAdaptation is NewPcrPidType)
                PcrPidAdaptation(gTsAdapt, gPcrAdaptation.SvcSel,
                                 ((NewPcrPidType)gPcrAdaptation).m_Pid, ((NewPcrPidType)gPcrAdaptation).m_eAssignment);
            else
                throw new TsAdaptationException("PcrAdaptation() Unknown adaptation " + gPcrAdaptation.GetType().Name);
        }

        /// <summary>
        /// EMM records use the same CA component record types as ECMs, but here the CA component
        /// selector is resolved against the TS-wide EMM list.
        /// </summary>
        public void TsWideEmmAdaptation(CTs gTsAdapt, CaCompAdaptationType gEmmAdaptation)
        {
            if (gEmmAdaptation is NewCaCompRemoveLevelType)
                TsWideEmmRemoveLevelAdaptation(gTsAdapt, gEmmAdaptation.m_gCaCompSel,
                                               ((NewCaCompRemoveLevelType)gEmmAdaptation).m_RemoveLevel);
            else if (gEmmAdaptation is NewCaCompPidType)
                TsWideEmmPidAdaptation(gTsAdapt, gEmmAdaptation.m_gCaCompSel,
                                       ((NewCaCompPidType)gEmmAdaptation).m_Pid, ((NewCaCompPidType)gEmmAdaptation).m_eAssignment);
            else
                throw new TsAdaptationException("TsWideEmmAdaptation() Unknown adaptation " + gEmmAdaptation.GetType().Name);
        }

        // Every service that the selector selects
        public void SvcWideCompAdaptation(CTs gTsAdapt, SvcSelType gSvcSel, ComponentAdaptationType gCompAdaptation)
        {
            // The type dispatch sits inside the service loop, so with no selected service nothing
            // runs and even an unknown record type throws nothing; with three selected services
            // the chosen handler runs three times.
            for (int iSvc = 0; iSvc < gTsAdapt.TsSvcs.NumSvcs; ++iSvc)
            {
                CSvc gSvcAdapt = gTsAdapt.TsSvcs[iSvc];
                // Positive selection keeps the services the selector matches and skips the rest.
                if (!gSvcAdapt.IsSelected(SelectionMethod.Positive, gSvcSel))
                    continue;

                if (gCompAdaptation is NewCompRemoveLevelType)
                    SvcWideCompRemoveLevelAdaptation(gTsAdapt, gSvcAdapt, gCompAdaptation.m_gCompSel,
                                                     ((NewCompRemoveLevelType)gCompAdaptation).m_RemoveLevel);
                else if (gCompAdaptation is NewCompPidType)
                    SvcWideCompPidAdaptation(gTsAdapt, gSvcAdapt, gCompAdaptation.m_gCompSel,
                                             ((NewCompPidType)gCompAdaptation).m_Pid, ((NewCompPidType)gCompAdaptation).m_eAssignment);
                else if (gCompAdaptation is NewCompStreamTypeType)
                    SvcWideCompStreamTypeAdaptation(gTsAdapt, gSvcAdapt, gCompAdaptation.m_gCompSel,
                                                    ((NewCompStreamTypeType)gCompAdaptation).m_StreamType);
                else if (gCompAdaptation is NewCompComponentTagType)
                    SvcWideCompComponentTagAdaptation(gTsAdapt, gSvcAdapt, gCompAdaptation.m_gCompSel,
                                                      ((NewCompComponentTagType)gCompAdaptation).m_ComponentTag,
                                                      ((NewCompComponentTagType)gCompAdaptation).m_eAssignment);
                else if (gCompAdaptation is NewPmtEsInfoDescrsType)
                    SvcWideCompEsInfoAdaptation(gTsAdapt, gSvcAdapt, gCompAdaptation.m_gCompSel,
                                                ((NewPmtEsInfoDescrsType)gCompAdaptation).m_DescrSubsetSel,
                                                CreateDescrsWithInsertMode(((NewPmtEsInfoDescrsType)gCompAdaptation).m_gNewDescrs));
                else
                    throw new TsAdaptationException("SvcWideCompAdaptation() Unknown adaptation " + gCompAdaptation.GetType().Name);
            }
        }

        /// <summary>
        /// Unlike the service-wide dispatchers, this one acts on a single service found by the
        /// record's selector.
        /// </summary>
        public void SvcAdaptation(CTs gTsAdapt, SvcAdaptationType gSvcAdaptation)
        {
            // A selector that matches no service makes the whole record a no-op, before its type
            // is ever checked.
            CSvc gSvcAdapt = gTsAdapt.TsSvcs.GetSvc(gSvcAdaptation.SvcSel);
            if (gSvcAdapt == null)
                return;

            // The three PCR branches (by component, by element, none) all write the same NewPcr
            // field, so among several PCR records for one service the last one that writes it
            // decides.
            if (gSvcAdaptation is NewSvcIdType)
                SvcSvcIdAdaptation(gTsAdapt, gSvcAdapt, ((NewSvcIdType)gSvcAdaptation).m_SvcId,
                                   ((NewSvcIdType)gSvcAdaptation).m_eAssignment);
            else if (gSvcAdaptation is NewSvcTypeType)
                SvcSvcTypeAdaptation(gTsAdapt, gSvcAdapt, ((NewSvcTypeType)gSvcAdaptation).m_SvcType);
            else if (gSvcAdaptation is NewPcrByCompSelType)
                SvcPcrByCompSelAdaptation(gTsAdapt, gSvcAdapt, ((NewPcrByCompSelType)gSvcAdaptation).m_gPcrSvcSel,
                                          ((NewPcrByCompSelType)gSvcAdaptation).m_gPcrCompSel);
            else if (gSvcAdaptation is NewPcrByElemSelType)
                SvcPcrByElemSelAdaptation(gTsAdapt, gSvcAdapt, ((NewPcrByElemSelType)gSvcAdaptation).m_gPcrElemSel);
            else if (gSvcAdaptation is NewPcrNoneType)
                SvcPcrNoneAdaptation(gTsAdapt, gSvcAdapt);
            else if (gSvcAdaptation is NewPmtPidType)
                SvcPmtPidAdaptation(gTsAdapt, gSvcAdapt, ((NewPmtPidType)gSvcAdaptation).m_PmtPid,
                                    ((NewPmtPidType)gSvcAdaptation).m_eAssignment);
            else if (gSvcAdaptation is NewPmt1LoopDescrsType)
                SvcPmt1LoopAdaptation(gTsAdapt, gSvcAdapt, ((NewPmt1LoopDescrsType)gSvcAdaptation).m_DescrSubsetSel,
                                      CreateDescrsWithInsertMode(((NewPmt1LoopDescrsType)gSvcAdaptation).m_gNewDescrs));
            else if (gSvcAdaptation is NewEitSchedFlagType)
                SvcEitSchedFlagAdaptation(gTsAdapt, gSvcAdapt, ((NewEitSchedFlagType)gSvcAdaptation).m_EitSchedFlag);
            else if (gSvcAdaptation is NewEitPfFlagType)
                SvcEitPfFlagAdaptation(gTsAdapt, gSvcAdapt, ((NewEitPfFlagType)gSvcAdaptation).m_EitPfFlag);
            else if (gSvcAdaptation is NewFreeCaModeType)
                SvcFreeCaModeAdaptation(gTsAdapt, gSvcAdapt, ((NewFreeCaModeType)gSvcAdaptation).m_FreeCaMode);
            else if (gSvcAdaptation is NewRunningStatusType)
                SvcRunningStatusAdaptation(gTsAdapt, gSvcAdapt, ((NewRunningStatusType)gSvcAdaptation).m_RunningStatus);
            else if (gSvcAdaptation is NewSdtSvcDescrsType)
                SvcSdtSvcDescrAdaptation(gTsAdapt, gSvcAdapt, ((NewSdtSvcDescrsType)gSvcAdaptation).m_DescrSubsetSel,
                                         CreateDescrsWithInsertMode(((NewSdtSvcDescrsType)gSvcAdaptation).m_gNewDescrs));
            else
                throw new TsAdaptationException("SvcAdaptation() Unknown adaptation " + gSvcAdaptation.GetType().Name);
        }

        // Every service that the selector selects (instance of EcmAdaptationType)
        public void SvcWideEcmAdaptation(CTs gTsAdapt, ValueType gEcmAdaptation)
        {
            // The record arrives boxed; this unboxing cast throws InvalidCastException for a value
            // of any other type.
            EcmAdaptationType gEcmAdapt = (EcmAdaptationType)gEcmAdaptation;
            for (int iSvc = 0; iSvc < gTsAdapt.TsSvcs.NumSvcs; ++iSvc)
            {
                CSvc gSvcAdapt = gTsAdapt.TsSvcs[iSvc];
                // A null CA component list skips every service; otherwise each selected service
                // gets all listed adaptations in list order.
                if (gEcmAdapt.m_gCaCompAdaptation == null || !gSvcAdapt.IsSelected(SelectionMethod.Positive, gEcmAdapt.m_gSvcSel))
                    continue;

                // Only remove level and PID records are accepted, and each is applied to the
                // service's ECMs and to the ECMs of its components.
                foreach (CaCompAdaptationType gCaCompAdaptation in gEcmAdapt.m_gCaCompAdaptation)
                {
                    if (gCaCompAdaptation is NewCaCompRemoveLevelType)
                        SvcWideEcmRemoveLevelAdaptation(gSvcAdapt, gCaCompAdaptation.m_gCaCompSel,
                                                        ((NewCaCompRemoveLevelType)gCaCompAdaptation).m_RemoveLevel);
                    else if (gCaCompAdaptation is NewCaCompPidType)
                        SvcWideEcmPidAdaptation(gSvcAdapt, gCaCompAdaptation.m_gCaCompSel,
                                                ((NewCaCompPidType)gCaCompAdaptation).m_Pid,
                                                ((NewCaCompPidType)gCaCompAdaptation).m_eAssignment);
                    else
                        throw new TsAdaptationException("SvcWideEcmAdaptation() Unknown adaptation " + gCaCompAdaptation.GetType().Name);
                }
            }
        }

        // The descriptors to insert (instances of NewDescriptorType), with their insert mode
        private DescrWithInsertModeType[] CreateDescrsWithInsertMode(ValueType[] gNewDescrs)
        {
            // Null passes through, and the descriptor handlers then skip the insert step and only
            // filter.
            if (gNewDescrs == null)
                return null;

            // The result has one entry per configured descriptor, in the same order, which is the
            // order the handlers append them in.
            DescrWithInsertModeType[] gDescrsWithInsertMode = new DescrWithInsertModeType[gNewDescrs.Length];
            for (int iDescr = 0; iDescr < gNewDescrs.Length; ++iDescr)
            {
                // Each entry arrives boxed and is unboxed here; a value of another type throws
                // InvalidCastException.
                NewDescriptorType gNewDescr = (NewDescriptorType)gNewDescrs[iDescr];
                // A missing resolution list becomes an empty array, so AttrResolutions is never
                // null and the flag passed to CDescr is true only when at least one resolution is
                // configured.
                AttrResolutionType[] gAttrResolutions = gNewDescr.m_gAttrResolutions ?? new AttrResolutionType[0];
                CDescr gDescr = new CDescr(gNewDescr.m_DescrTag, gNewDescr.m_PrivDataSpecifier, gNewDescr.m_TagScope,
                                           gNewDescr.m_gDescrData, gAttrResolutions.Length > 0);
                gDescr.AttrResolutions = gAttrResolutions;
                // The insert mode travels with the descriptor; Replace makes the handlers remove
                // matching descriptors before appending this one.
                gDescrsWithInsertMode[iDescr] = new DescrWithInsertModeType(gDescr, gNewDescr.m_InsertMode);
            }
            return gDescrsWithInsertMode;
        }

    } // Class def

} // namespace
