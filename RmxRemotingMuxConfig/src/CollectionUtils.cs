/*
 * Copies selection lists and subset filters between the configuration model's collection types and
 * the plain arrays and SubsetSel values used by the multiplexer interface. Methods come in pairs.
 * Those taking an array and a collection append into that caller-owned collection. Those taking
 * only a collection build a new array or SubsetSel value. Missing input is handled in three ways:
 * a null array adds nothing, a null collection gives null, and a null filter gives a Negative
 * selection with a null list. TsCompositionUtils relies on these methods for its lists and
 * filters.
 */
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;

namespace RmxRemotingMuxConfig {
    public class CollectionUtils {
        /// <summary>
        /// Appends each array element to the existing collection in order; a null array adds
        /// nothing, and the target must not be null. Entries already in the collection are kept, so
        /// calling this twice on the same target duplicates the selections.
        /// </summary>
        public static void ConvertSvcs(SvcSelType[] inSvcs, SvcSelCollection svcs) {
            if (inSvcs != null)
                for (int i = 0; i < inSvcs.Length; ++i)
                    svcs.Add(inSvcs[i]);
        }

        /// <summary>
        /// Returns null, not an empty array, for a null collection, so callers can tell an absent
        /// list from an empty one. Otherwise the array has exactly Count entries in collection
        /// order.
        /// </summary>
        public static SvcSelType[] ConvertSvcs(SvcSelCollection svcs) {
            if (svcs == null)
                return null;
            SvcSelType[] inSvcs = new SvcSelType[svcs.Count];
            for (int i = 0; i < svcs.Count; ++i)
                inSvcs[i] = svcs[i];
            return inSvcs;
        }

        /// <summary>
        /// A null filter becomes a Negative selection with a null selection array. Otherwise the
        /// filter's own FilterType and entries are copied, so an empty Positive filter stays
        /// Positive with zero entries.
        /// </summary>
        public static SvcSubsetSelType ConvertSvcFilter(SvcFilter svcs) {
            if (svcs == null)
                return new SvcSubsetSelType(SelectionMethod.Negative, null);
            SvcSelType[] filterSvcs = new SvcSelType[svcs.Count];
            for (int i = 0; i < svcs.Count; ++i)
                filterSvcs[i] = svcs[i];
            return new SvcSubsetSelType(svcs.FilterType, filterSvcs);
        }

        public static void ConvertTss(TsSelType[] inTss, TsSelCollection tss) {
            if (inTss != null)
                for (int i = 0; i < inTss.Length; ++i)
                    tss.Add(inTss[i]);
        }

        public static TsSelType[] ConvertTss(TsSelCollection tss) {
            if (tss == null)
                return null;
            TsSelType[] inTss = new TsSelType[tss.Count];
            for (int i = 0; i < tss.Count; ++i)
                inTss[i] = tss[i];
            return inTss;
        }

        /// <summary>
        /// Sets the filter type first, then appends the selections through ConvertTss, which skips
        /// a null TsSels array. Entries already in the target filter are not removed.
        /// </summary>
        public static void ConvertTsFilter(TsSubsetSelType inTss, TsFilter tss) {
            tss.FilterType = inTss.SelMethod;
            ConvertTss(inTss.TsSels, tss);
        }

        public static void ConvertNwFilter(NwSubsetSelType inNws, NwFilter nws) {
            nws.FilterType = inNws.SelMethod;
            // The null check sits in the loop condition, so a null NwSels only sets the filter
            // type.
            for (int i = 0; inNws.NwSels != null && i < inNws.NwSels.Length; ++i)
                nws.Add(inNws.NwSels[i]);
        }

        public static TsSubsetSelType ConvertTsFilter(TsFilter tss) {
            if (tss == null)
                return new TsSubsetSelType(SelectionMethod.Negative, null);
            TsSelType[] filterTss = new TsSelType[tss.Count];
            for (int i = 0; i < tss.Count; ++i)
                filterTss[i] = tss[i];
            return new TsSubsetSelType(tss.FilterType, filterTss);
        }

        public static NwSubsetSelType ConvertNwFilter(NwFilter nws) {
            if (nws == null)
                return new NwSubsetSelType(SelectionMethod.Negative, null);
            NwSelType[] filterTss = new NwSelType[nws.Count];
            for (int i = 0; i < nws.Count; ++i)
                filterTss[i] = nws[i];
            return new NwSubsetSelType(nws.FilterType, filterTss);
        }

        /// <summary>
        /// Follows the same rule as the other filter readers: FilterType is overwritten, but any
        /// entries already in the target are kept and added to.
        /// </summary>
        public static void ConvertCompFilter(CompSubsetSelType inComps, CompFilter comps) {
            comps.FilterType = inComps.SelMethod;
            if (inComps.CompSels != null)
                for (int i = 0; i < inComps.CompSels.Length; ++i)
                    comps.Add(inComps.CompSels[i]);
        }

        public static void ConvertCaCompFilter(CaCompSubsetSelType inCaComps, CaCompFilter caComps) {
            caComps.FilterType = inCaComps.SelMethod;
            if (inCaComps.CaCompSels != null)
                for (int i = 0; i < inCaComps.CaCompSels.Length; ++i)
                    caComps.Add(inCaComps.CaCompSels[i]);
        }

        public static CompSubsetSelType ConvertCompFilter(CompFilter comps) {
            if (comps == null)
                return new CompSubsetSelType(SelectionMethod.Negative, null);
            CompSelType[] filterComps = new CompSelType[comps.Count];
            for (int i = 0; i < comps.Count; ++i)
                filterComps[i] = comps[i];
            return new CompSubsetSelType(comps.FilterType, filterComps);
        }

        public static CaCompSubsetSelType ConvertCaCompFilter(CaCompFilter caComps) {
            if (caComps == null)
                return new CaCompSubsetSelType(SelectionMethod.Negative, null);
            CaCompSelType[] filterCaComps = new CaCompSelType[caComps.Count];
            for (int i = 0; i < caComps.Count; ++i)
                filterCaComps[i] = caComps[i];
            return new CaCompSubsetSelType(caComps.FilterType, filterCaComps);
        }

        public static void ConvertPids(PidSelType[] inPids, PidSelCollection pids) {
            if (inPids != null)
                for (int i = 0; i < inPids.Length; ++i)
                    pids.Add(inPids[i]);
        }

        public static PidSelType[] ConvertPids(PidSelCollection pids) {
            if (pids == null)
                return null;
            PidSelType[] inPids = new PidSelType[pids.Count];
            for (int i = 0; i < pids.Count; ++i)
                inPids[i] = pids[i];
            return inPids;
        }

        public static void ConvertSvcComps(SvcCompSelType[] inComps, SvcCompSelCollection comps) {
            if (inComps != null)
                for (int i = 0; i < inComps.Length; ++i)
                    comps.Add(inComps[i]);
        }
    }
}
