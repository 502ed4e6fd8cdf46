/*
 * Converts service-level adaptations between SvcAdap records and the flat SvcAdaptationType list
 * used by the TsAdapter types. The forward method emits, for each service, one value per defined
 * field, then optional PMT first-loop and SDT descriptor changes, then at most one PCR selection.
 * The reverse method walks such a list and sets the matching field on the record for each value's
 * service selector, creating records as needed. Descriptor loops go through DescrUtils in both
 * directions.
 */
using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Out;
using TsAdapter;

namespace RmxRemotingMuxConfig {
    public class SvcAdaptationUtils {
        /// <summary>
        /// Output is ordered service by service and, within a service, by the fixed order of the
        /// checks below. A service with nothing defined contributes no value at all.
        /// </summary>
        public static SvcAdaptationType[] ConvertSvcAdaptations(SvcAdapCollection svcAdaps) {
            List<SvcAdaptationType> list = new List<SvcAdaptationType>();
            for (int index = 0; index < svcAdaps.Count; ++index) {
                SvcAdap svcAdap = svcAdaps[index];
                SvcSelType svcSel = svcAdap.SvcSel;
                if (!(svcAdap.NewSvcId).IsUndefined)
                    list.Add(new NewSvcIdType(svcSel, svcAdap.NewSvcId, svcAdap.NewSvcIdAssignment));
                if (!(svcAdap.NewSvcType).IsUndefined)
                    list.Add(new NewSvcTypeType(svcSel, svcAdap.NewSvcType));
                if (!(svcAdap.NewPmtPid).IsUndefined)
                    list.Add(new NewPmtPidType(svcSel, svcAdap.NewPmtPid, svcAdap.NewPmtPidAssignment));
                if (!(svcAdap.NewEitSchedFlag).IsUndefined)
                    list.Add(new NewEitSchedFlagType(svcSel, svcAdap.NewEitSchedFlag));
                if (!(svcAdap.NewEitPfFlag).IsUndefined)
                    list.Add(new NewEitPfFlagType(svcSel, svcAdap.NewEitPfFlag));
                if (!(svcAdap.NewRunningStatus).IsUndefined)
                    list.Add(new NewRunningStatusType(svcSel, svcAdap.NewRunningStatus));
                if (!(svcAdap.NewFreeCaMode).IsUndefined)
                    list.Add(new NewFreeCaModeType(svcSel, svcAdap.NewFreeCaMode));
                // descrFilter and newDescrs are shared by both descriptor loops.
                // GetDescrComposition overwrites both before each use, so values from the PMT loop
                // never leak into the SDT entry.
                DescrSubsetSelType descrFilter = new DescrSubsetSelType();
                ValueType[] newDescrs = null;
                // A loop is emitted only when it has a filter entry or a new descriptor, so an
                // untouched loop leaves no trace in the list.
                if (svcAdap.Pmt1stLoop.LoopDescrFilter.Count > 0 || svcAdap.Pmt1stLoop.NewDescrs.Count > 0) {
                    DescrUtils.GetDescrComposition(svcAdap.Pmt1stLoop, ref descrFilter, ref newDescrs);
                    list.Add(new NewPmt1LoopDescrsType(svcSel, descrFilter, newDescrs));
                }
                if (svcAdap.SdtLoop.LoopDescrFilter.Count > 0 || svcAdap.SdtLoop.NewDescrs.Count > 0) {
                    DescrUtils.GetDescrComposition(svcAdap.SdtLoop, ref descrFilter, ref newDescrs);
                    list.Add(new NewSdtSvcDescrsType(svcSel, descrFilter, newDescrs));
                }
                PcrStreamSelType pcrSel = svcAdap.NewPcrStream.PcrStreamSel;
                // Two classes named NewPcrByCompSelType exist, one in each namespace, which is why
                // the full names are used. A PID-based selection maps to NewPcrByElemSelType, and
                // any other selection, or null, adds no PCR value.
                if (pcrSel is GarleRio.Mux.MuxConfigItf.Out.NewPcrByCompSelType) {
                    GarleRio.Mux.MuxConfigItf.Out.NewPcrByCompSelType byComp = (GarleRio.Mux.MuxConfigItf.Out.NewPcrByCompSelType)pcrSel;
                    list.Add(new TsAdapter.NewPcrByCompSelType(svcSel, byComp.SvcSel, byComp.CompSel));
                } else if (pcrSel is NewPcrByPidSelType)
                    list.Add(new NewPcrByElemSelType(svcSel, ((NewPcrByPidSelType)pcrSel).PidSel));
            }
            return list.ToArray();
        }

        public static void ConvertSvcAdaptations(SvcAdaptationType[] inSvcAdaps, SvcAdapCollection svcAdaps) {
            for (int index = 0; inSvcAdaps != null && index < inSvcAdaps.Length; ++index) {
                SvcAdaptationType inAdap = inSvcAdaps[index];
                // Get ?? Add gives each service selector exactly one record, even when many values
                // refer to it. Later values for the same field overwrite earlier ones.
                SvcAdap svcAdap = svcAdaps.Get(inAdap.SvcSel) ?? svcAdaps.Add(inAdap.SvcSel);
                // Types not matched by this chain are skipped, although the line above has already
                // created the record for their service.
                if (inAdap is NewSvcIdType)
                    svcAdap.NewSvcId = ((NewSvcIdType)inAdap).m_SvcId;
                else if (inAdap is NewSvcTypeType)
                    svcAdap.NewSvcType = ((NewSvcTypeType)inAdap).m_SvcType;
                else if (inAdap is NewPmtPidType)
                    svcAdap.NewPmtPid = ((NewPmtPidType)inAdap).m_PmtPid;
                else if (inAdap is NewEitSchedFlagType)
                    svcAdap.NewEitSchedFlag = ((NewEitSchedFlagType)inAdap).m_EitSchedFlag;
                else if (inAdap is NewEitPfFlagType)
                    svcAdap.NewEitPfFlag = ((NewEitPfFlagType)inAdap).m_EitPfFlag;
                else if (inAdap is NewRunningStatusType)
                    svcAdap.NewRunningStatus = ((NewRunningStatusType)inAdap).m_RunningStatus;
                else if (inAdap is NewFreeCaModeType)
                    svcAdap.NewFreeCaMode = ((NewFreeCaModeType)inAdap).m_FreeCaMode;
                else if (inAdap is NewPmt1LoopDescrsType)
                    DescrUtils.ConvertDescrComposition(((NewPmt1LoopDescrsType)inAdap).m_DescrSubsetSel,
                        ((NewPmt1LoopDescrsType)inAdap).m_gNewDescrs, svcAdap.Pmt1stLoop);
                else if (inAdap is NewSdtSvcDescrsType)
                    DescrUtils.ConvertDescrComposition(((NewSdtSvcDescrsType)inAdap).m_DescrSubsetSel,
                        ((NewSdtSvcDescrsType)inAdap).m_gNewDescrs, svcAdap.SdtLoop);
                else if (inAdap is TsAdapter.NewPcrByCompSelType) {
                    // The PCR selection replaces any earlier one, so if a list holds both PCR
                    // kinds for one service, the last one wins.
                    TsAdapter.NewPcrByCompSelType byComp = (TsAdapter.NewPcrByCompSelType)inAdap;
                    svcAdap.NewPcrStream.PcrStreamSel = new GarleRio.Mux.MuxConfigItf.Out.NewPcrByCompSelType(byComp.m_gPcrSvcSel, byComp.m_gPcrCompSel);
                } else if (inAdap is NewPcrByElemSelType)
                    svcAdap.NewPcrStream.PcrStreamSel = new NewPcrByPidSelType(((NewPcrByElemSelType)inAdap).m_gPcrElemSel);
            }
        }
    }
}
