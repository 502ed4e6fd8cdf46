/*
 * Converts a whole transport-stream adaptation between the TsAdaptation model and a
 * TsAdaptationType built from seven arrays: TS-wide component changes, per-service component
 * changes, service changes, PCR PIDs, unreferenced elementary stream PIDs, EMM PIDs and ECM PIDs.
 * The forward method reuses CompAdaptationUtils and SvcAdaptationUtils, and trims the filtered
 * arrays to the entries it fills. The reverse method feeds each array back into the matching
 * collection, creating service and component records on demand through Get, Add and Set.
 */
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using GarleRio.Mux.MuxConfigItf.Out;
using TsAdapter;

namespace RmxRemotingMuxConfig {
    public class TsAdaptationUtils {
        public static TsAdaptationType ConvertTsAdaptation(TsAdaptation tsAdap) {
            ComponentAdaptationType[] tsWideAdaps = CompAdaptationUtils.ConvertCompAdaps(tsAdap.TsWideComps);
            int svcCounter = 0;
            // This first pass only counts components across all services, sizing a buffer that is
            // large enough even if every component produces adaptations. For example, services
            // with 2 and 3 components reserve 5 slots.
            for (int index = 0; index < tsAdap.Svcs.Count; ++index)
                svcCounter = tsAdap.Svcs[index].SvcComps.Count + svcCounter;
            var svcCompAdaps = new System.ValueType[svcCounter];
            int svcCompCounter = 0;
            for (int index = 0; index < tsAdap.Svcs.Count; ++index) {
                for (int index2 = 0; index2 < tsAdap.Svcs[index].SvcComps.Count; ++index2) {
                    ComponentAdaptationType[] list = CompAdaptationUtils.ConvertCompAdap(tsAdap.Svcs[index].SvcComps[index2]);
                    // Components with no defined change are skipped, so the filled count can be
                    // smaller than the buffer. Each kept entry pairs the service selector with one
                    // component's list, so a service with several changed components appears once
                    // per component.
                    if (list.Length > 0) {
                        SvcComponentAdaptationType temp = new SvcComponentAdaptationType(tsAdap.Svcs[index].SvcSel, list);
                        svcCompAdaps[svcCompCounter] = temp;
                        ++svcCompCounter;
                    }
                }
            }
            // Copies just the filled prefix, so the output holds no unused null slots.
            var svcCompAdapsTemp = new System.ValueType[svcCompCounter];
            System.Array.Copy(svcCompAdaps, svcCompAdapsTemp, svcCompCounter);
            // Holds at most one PCR entry per service, and only for services whose NewPcrPid is
            // defined; the array is then trimmed to that count.
            PcrAdaptationType[] newPcrPidAdaptations = new PcrAdaptationType[tsAdap.Svcs.Count];
            int newPcrPidCounter = 0;
            for (int index = 0; index < tsAdap.Svcs.Count; ++index) {
                if (!(tsAdap.Svcs[index].NewPcrPid).IsUndefined) {
                    NewPcrPidType newPcrPidAdaptation = new NewPcrPidType(tsAdap.Svcs[index].SvcSel,
                        tsAdap.Svcs[index].NewPcrPid, tsAdap.Svcs[index].NewPcrPidAssignment);
                    newPcrPidAdaptations[newPcrPidCounter] = newPcrPidAdaptation;
                    ++newPcrPidCounter;
                }
            }
            System.Array.Resize(ref newPcrPidAdaptations, newPcrPidCounter);
            // Unlike services, every unreferenced PID and every EMM entry is emitted without
            // checking whether its new PID is defined, so these arrays always match their
            // collections' counts.
            ElemAdaptationType[] newEsPidAdaptations = new ElemAdaptationType[tsAdap.UnrefPids.Count];
            for (int index = 0; index < tsAdap.UnrefPids.Count; ++index) {
                NewElemPidType newEsPidAdaptation = new NewElemPidType(tsAdap.UnrefPids[index].PidSel,
                    tsAdap.UnrefPids[index].NewPid, tsAdap.UnrefPids[index].NewPidAssignment);
                newEsPidAdaptations[index] = newEsPidAdaptation;
            }
            CaCompAdaptationType[] newEmmPidAdaptations = new CaCompAdaptationType[tsAdap.Emms.Count];
            for (int index = 0; index < tsAdap.Emms.Count; ++index) {
                NewCaCompPidType newEmmPidAdaptation = new NewCaCompPidType(tsAdap.Emms[index].CaCompSel,
                    tsAdap.Emms[index].NewPid, tsAdap.Emms[index].NewPidAssignment);
                newEmmPidAdaptations[index] = newEmmPidAdaptation;
            }
            var ecmAdaptations = new System.ValueType[tsAdap.Svcs.Count];
            int ecmCounter = 0;
            for (int index = 0; index < tsAdap.Svcs.Count; ++index) {
                // Services without ECMs are skipped. Each remaining service gets one
                // EcmAdaptationType holding a PID change per ECM, and the buffer is then trimmed
                // like the component list.
                if (tsAdap.Svcs[index].Ecms.Count > 0) {
                    CaCompAdaptationType[] caCompAdaptations = new CaCompAdaptationType[tsAdap.Svcs[index].Ecms.Count];
                    for (int index2 = 0; index2 < tsAdap.Svcs[index].Ecms.Count; ++index2) {
                        NewCaCompPidType caCompAdaptation = new NewCaCompPidType(tsAdap.Svcs[index].Ecms[index2].CaCompSel,
                            tsAdap.Svcs[index].Ecms[index2].NewPid, tsAdap.Svcs[index].Ecms[index2].NewPidAssignment);
                        caCompAdaptations[index2] = caCompAdaptation;
                    }
                    EcmAdaptationType ecmAdaptatio = new EcmAdaptationType(tsAdap.Svcs[index].SvcSel, caCompAdaptations);
                    ecmAdaptations[ecmCounter] = ecmAdaptatio;
                    ++ecmCounter;
                }
            }
            var ecmAdapstationsTemp = new System.ValueType[ecmCounter];
            System.Array.Copy(ecmAdaptations, ecmAdapstationsTemp, ecmCounter);
            SvcAdaptationType[] svcAdaptations = SvcAdaptationUtils.ConvertSvcAdaptations(tsAdap.Svcs);
            TsAdaptationType adaptType = new TsAdaptationType(tsWideAdaps, svcCompAdapsTemp, svcAdaptations,
                newPcrPidAdaptations, newEsPidAdaptations, newEmmPidAdaptations, ecmAdapstationsTemp);
            return adaptType;
        }

        /// <summary>
        /// Component and ECM entries may create a service record before SvcAdaptationUtils fills
        /// its fields; Get ?? Add keeps all those pieces on one record. The target is not cleared
        /// first.
        /// </summary>
        public static void ConvertTsAdaptation(TsAdaptationType inTsAdap, TsAdaptation tsAdap) {
            CompAdaptationUtils.ConvertCompAdaps(inTsAdap.m_gTsWideCompAdaptations, tsAdap.TsWideComps);
            for (int index = 0; inTsAdap.m_gSvcWideCompAdaptations != null && index < inTsAdap.m_gSvcWideCompAdaptations.Length; ++index) {
                // Each element is cast without a type check, so an element that is not a
                // SvcComponentAdaptationType throws InvalidCastException. The same holds for the
                // ECM entries below.
                SvcComponentAdaptationType svcComps = (SvcComponentAdaptationType)inTsAdap.m_gSvcWideCompAdaptations[index];
                CompAdaptationUtils.ConvertCompAdaps(svcComps.m_gCompAdaptation,
                    (tsAdap.Svcs.Get(svcComps.m_gSvcSel) ?? tsAdap.Svcs.Add(svcComps.m_gSvcSel)).SvcComps);
            }
            SvcAdaptationUtils.ConvertSvcAdaptations(inTsAdap.m_gSvcAdaptations, tsAdap.Svcs);
            for (int index = 0; inTsAdap.m_gPcrAdaptations != null && index < inTsAdap.m_gPcrAdaptations.Length; ++index) {
                // PCR, elementary and CA component entries of any other subtype are ignored.
                if (inTsAdap.m_gPcrAdaptations[index] is NewPcrPidType) {
                    NewPcrPidType newPcrPid = (NewPcrPidType)inTsAdap.m_gPcrAdaptations[index];
                    (tsAdap.Svcs.Get(newPcrPid.m_gSvcSel) ?? tsAdap.Svcs.Add(newPcrPid.m_gSvcSel)).NewPcrPid = newPcrPid.m_Pid;
                }
            }
            for (int index = 0; inTsAdap.m_gElemAdaptations != null && index < inTsAdap.m_gElemAdaptations.Length; ++index) {
                if (inTsAdap.m_gElemAdaptations[index] is NewElemPidType) {
                    NewElemPidType newEsPid = (NewElemPidType)inTsAdap.m_gElemAdaptations[index];
                    tsAdap.UnrefPids.Set(newEsPid.m_gElemSel).NewPid = newEsPid.m_Pid;
                }
            }
            ConvertCaCompAdaps(inTsAdap.m_gEmmAdaptations, tsAdap.Emms);
            for (int index = 0; inTsAdap.m_gEcmAdaptations != null && index < inTsAdap.m_gEcmAdaptations.Length; ++index) {
                EcmAdaptationType ecms = (EcmAdaptationType)inTsAdap.m_gEcmAdaptations[index];
                ConvertCaCompAdaps(ecms.m_gCaCompAdaptation, (tsAdap.Svcs.Get(ecms.m_gSvcSel) ?? tsAdap.Svcs.Add(ecms.m_gSvcSel)).Ecms);
            }
        }

        /// <summary>
        /// Shared by EMMs and per-service ECMs. Only NewCaCompPidType values are applied, each
        /// through Set on the target collection, so a null array changes nothing.
        /// </summary>
        private static void ConvertCaCompAdaps(CaCompAdaptationType[] inCaCompAdaps, CaCompAdapCollection caCompAdaps) {
            for (int index = 0; inCaCompAdaps != null && index < inCaCompAdaps.Length; ++index) {
                if (inCaCompAdaps[index] is NewCaCompPidType) {
                    NewCaCompPidType newCaCompPid = (NewCaCompPidType)inCaCompAdaps[index];
                    caCompAdaps.Set(newCaCompPid.m_gCaCompSel).NewPid = newCaCompPid.m_Pid;
                }
            }
        }
    }
}
