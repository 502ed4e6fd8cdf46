/*
 * Converts a transport-stream composition between the TsComposition model and a TsComposer
 * TsCompositionType. The composition lists which input streams, services, components, ECMs, EMMs
 * and unreferenced PIDs go into the output. Both directions lean on CollectionUtils for each list
 * and filter. The forward method always emits SvcFromTsCompositionType entries, while the reverse
 * method also accepts SvcFromScratchType and turns it into a record with a Positive component
 * filter.
 */
using System;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using GarleRio.Mux.MuxConfigItf.Out;
using TsComposer;

namespace RmxRemotingMuxConfig {
    public class TsCompositionUtils {
        public static TsCompositionType ConvertTsComposition(TsComposition compos) {
            TsWideComposition tsWide = compos.TsWide;
            // Creates one EMM subset per input transport stream listed in the model, each with its
            // CA component filter converted. A null EmmFilter becomes a Negative filter with a
            // null selection list.
            TsEmmSubsetType[] emms = new TsEmmSubsetType[tsWide.EmmsToIncludeInTsOut.Count];
            for (int i = 0; i < emms.Length; ++i)
                emms[i] = new TsEmmSubsetType(tsWide.EmmsToIncludeInTsOut[i].TsSel,
                    CollectionUtils.ConvertCaCompFilter(tsWide.EmmsToIncludeInTsOut[i].EmmFilter));
            TsWideCompositionType gTsWide = new TsWideCompositionType(
                CollectionUtils.ConvertTss(tsWide.TsInsToIncludeInTsOut),
                CollectionUtils.ConvertSvcFilter(tsWide.TsInsSvcFilter),
                CollectionUtils.ConvertSvcs(tsWide.SvcsToIncludeInTsOut),
                CollectionUtils.ConvertCompFilter(tsWide.TsWideCompFilter),
                CollectionUtils.ConvertCaCompFilter(tsWide.TsWideEcmFilter), emms,
                CollectionUtils.ConvertPids(tsWide.UnrefPidsToIncludeInTsOut));
            ValueType[] svcs = new ValueType[compos.Svcs.Count];
            // Each service keeps its selector, its component and ECM filters, and a copy of its
            // explicit component list in order.
            for (int i = 0; i < svcs.Length; ++i) {
                SvcWideComposition svc = compos.Svcs[i];
                SvcCompSelType[] comps = new SvcCompSelType[svc.SvcCompsToIncludeInSvc.Count];
                for (int j = 0; j < comps.Length; ++j)
                    comps[j] = svc.SvcCompsToIncludeInSvc[j];
                svcs[i] = new SvcFromTsCompositionType(svc.SvcSel, CollectionUtils.ConvertCompFilter(svc.SvcCompFilter),
                    CollectionUtils.ConvertCaCompFilter(svc.EcmFilter), comps);
            }
            return new TsCompositionType(gTsWide, svcs);
        }

        public static void ConvertTsComposition(ValueType inCompos, TsComposition compos) {
            // The target is cleared first because every helper below appends; without this,
            // reading a composition twice would duplicate each entry. A null input leaves the
            // composition empty.
            compos.Clear();
            if (inCompos == null)
                return;
            TsCompositionType tsCompos = (TsCompositionType)inCompos;
            TsWideCompositionType gTsWide = tsCompos.m_gTsWideComposition;
            TsWideComposition tsWide = compos.TsWide;
            CollectionUtils.ConvertTss(gTsWide.m_gTsSels, tsWide.TsInsToIncludeInTsOut);
            tsWide.TsInsSvcFilter.FilterType = gTsWide.m_TsSvcsSubsetSel.SelMethod;
            CollectionUtils.ConvertSvcs(gTsWide.m_TsSvcsSubsetSel.SvcSels, tsWide.TsInsSvcFilter);
            CollectionUtils.ConvertSvcs(gTsWide.m_gSvcSels, tsWide.SvcsToIncludeInTsOut);
            CollectionUtils.ConvertCompFilter(gTsWide.m_CompSubsetSel, tsWide.TsWideCompFilter);
            CollectionUtils.ConvertCaCompFilter(gTsWide.m_EcmSubsetSel, tsWide.TsWideEcmFilter);
            // Each EMM stream adds a new record keyed by its transport stream selector, and its
            // filter is filled in place on that record.
            if (gTsWide.m_gEmmStreams != null)
                for (int i = 0; i < gTsWide.m_gEmmStreams.Length; ++i)
                    CollectionUtils.ConvertCaCompFilter(gTsWide.m_gEmmStreams[i].EmmSubset,
                        tsWide.EmmsToIncludeInTsOut.Add(gTsWide.m_gEmmStreams[i].TsSel).EmmFilter);
            CollectionUtils.ConvertPids(gTsWide.m_gElemStreams, tsWide.UnrefPidsToIncludeInTsOut);
            // A composition without service entries stops after the TS-wide part.
            if (tsCompos.m_gSvcWideCompositions == null)
                return;
            for (int i = 0; i < tsCompos.m_gSvcWideCompositions.Length; ++i) {
                // Anything not built from an input service is cast to SvcFromScratchType, so a
                // third subtype or a null element throws.
                if (tsCompos.m_gSvcWideCompositions[i] is SvcFromTsCompositionType) {
                    SvcFromTsCompositionType fromTs = (SvcFromTsCompositionType)tsCompos.m_gSvcWideCompositions[i];
                    SvcWideComposition svc = compos.Svcs.Add(fromTs.m_gSvcSel);
                    CollectionUtils.ConvertCompFilter(fromTs.m_CompSubsetSel, svc.SvcCompFilter);
                    CollectionUtils.ConvertCaCompFilter(fromTs.m_EcmSubsetSel, svc.EcmFilter);
                    CollectionUtils.ConvertSvcComps(fromTs.m_gSvcComps, svc.SvcCompsToIncludeInSvc);
                } else {
                    // A new service keeps none of the selected service's components
                    SvcFromScratchType fromScratch = (SvcFromScratchType)tsCompos.m_gSvcWideCompositions[i];
                    SvcWideComposition svc = compos.Svcs.Add(fromScratch.m_gSvcSel);
                    svc.SvcCompFilter.FilterType = SelectionMethod.Positive;
                    CollectionUtils.ConvertSvcComps(fromScratch.m_gSvcComps, svc.SvcCompsToIncludeInSvc);
                }
            }
        }
    }
}
