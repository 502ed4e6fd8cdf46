/*
 * Converts descriptor data between the configuration model (DescrCollection, DescrComposition,
 * attribute resolutions, table sort orders) and the boxed value arrays and nested MultiplexConfig
 * and DescriptorUtils types. Methods work in opposite-direction pairs. The model-to-array side
 * returns null for null input, and the array-to-model side appends into a target the caller
 * supplies. Descriptor byte payloads and tag arrays are cloned in both directions. Attribute
 * resolutions are translated through ConvertAttribResolutions, which both descriptor converters
 * call.
 */
using System;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;

namespace RmxRemotingMuxConfig {
    public partial class DescrUtils {
        /// <summary>
        /// Builds one boxed NewDescriptorType per descriptor, in collection order. The payload is
        /// cloned, so edits to the returned bytes do not change the collection's bytes, and edits
        /// to the collection's bytes do not change the returned ones. An attribute resolution of an
        /// unknown kind makes the whole call throw through ConvertAttribResolutions.
        /// </summary>
        public static ValueType[] ConvertDescrs(DescrCollection descrs) {
            if (descrs == null)
                return null;
            ValueType[] newDescrs = new ValueType[descrs.Count];
            for (int i = 0; i < newDescrs.Length; ++i) {
                MultiplexConfig.AttrResolutionType[] gAttrResolutions =
                    ConvertAttribResolutions(descrs[i].AttrResolutions);
                DescrTagType gTag = descrs[i].DescrTag;
                PrivDataSpecifierType specifier = descrs[i].PrivDataSpecifier;
                // NewDescriptorType takes the private data specifier before the tag scope, while
                // DescrType in the reverse method takes the scope first. Keep the two call sites
                // matched when changing either.
                newDescrs[i] = new NewDescriptorType(gTag, specifier, descrs[i].TagScope, descrs[i].InsertMode,
                    (byte[]) descrs[i].DescrData.Clone(), gAttrResolutions);
            }
            return newDescrs;
        }

        public static void ConvertDescrs(ValueType[] inDescrs, DescrCollection descrs) {
            if (inDescrs == null)
                return;
            // The foreach casts every element to NewDescriptorType, so an array holding any other
            // boxed type throws InvalidCastException partway through. By then, the earlier
            // descriptors have already been added.
            foreach (NewDescriptorType descr in inDescrs)
                descrs.Add(new DescrType(descr.m_DescrTag, descr.m_TagScope, descr.m_PrivDataSpecifier, descr.m_InsertMode,
                    (byte[]) descr.m_gDescrData.Clone(), ConvertAttribResolutions(descr.m_gAttrResolutions)));
        }

        /// <summary>
        /// Maps each of the five MultiplexConfig resolution kinds to its counterpart field by
        /// field, keeping index positions. A null element matches none of the is tests, so, like an
        /// unknown subtype, it throws MuxGeneralException. A null array returns null.
        /// </summary>
        public static AttrResolutionType[] ConvertAttribResolutions(MultiplexConfig.AttrResolutionType[] gAttrResolutions) {
            if (gAttrResolutions == null)
                return null;
            AttrResolutionType[] attrResolutions = new AttrResolutionType[gAttrResolutions.Length];
            for (int i = 0; i < attrResolutions.Length; ++i) {
                MultiplexConfig.AttrResolutionType res = gAttrResolutions[i];
                if (res is MultiplexConfig.SvcAttrResolutionType) {
                    MultiplexConfig.SvcAttrResolutionType svc = (MultiplexConfig.SvcAttrResolutionType) res;
                    attrResolutions[i] = new SvcAttrResolutionType(svc.m_gSvcSel, svc.m_OnwIdBitOffset, svc.m_OnwIdLength,
                        svc.m_TsIdBitOffset, svc.m_TsIdLength, svc.m_SvcIdBitOffset, svc.m_SvcIdLength);
                } else if (res is MultiplexConfig.TsAttrResolutionType) {
                    MultiplexConfig.TsAttrResolutionType ts = (MultiplexConfig.TsAttrResolutionType) res;
                    attrResolutions[i] = new TsAttrResolutionType(ts.m_gTsSel, ts.m_OnwIdBitOffset, ts.m_OnwIdLength,
                        ts.m_TsIdBitOffset, ts.m_TsIdLength);
                } else if (res is MultiplexConfig.NwAttrResolutionType) {
                    MultiplexConfig.NwAttrResolutionType nw = (MultiplexConfig.NwAttrResolutionType) res;
                    attrResolutions[i] = new NwAttrResolutionType(nw.m_gNwSel, nw.m_NwIdBitOffset, nw.m_NwIdLength);
                } else if (res is MultiplexConfig.ComponentAttrResolutionType) {
                    MultiplexConfig.ComponentAttrResolutionType comp = (MultiplexConfig.ComponentAttrResolutionType) res;
                    attrResolutions[i] = new CompAttrResolutionType(comp.m_gSvcSel, comp.m_gCompSel,
                        comp.m_ComponentTagBitOffset, comp.m_ComponentTagLength, comp.m_PidBitOffset, comp.m_PidLength);
                } else if (res is MultiplexConfig.ElemAttrResolutionType) {
                    MultiplexConfig.ElemAttrResolutionType es = (MultiplexConfig.ElemAttrResolutionType) res;
                    attrResolutions[i] = new EsAttrResolutionType(es.m_gElemSel, es.m_PidBitOffset, es.m_PidLength);
                } else
                    throw new MuxGeneralException("Invalid attribute resolution type");
            }
            return attrResolutions;
        }

        /// <summary>
        /// Inverse of the method above, with the same five kinds and the same exception for
        /// anything else, including null elements. Both directions copy the same fields one to one.
        /// </summary>
        public static MultiplexConfig.AttrResolutionType[] ConvertAttribResolutions(AttrResolutionType[] attrResolutions) {
            if (attrResolutions == null)
                return null;
            MultiplexConfig.AttrResolutionType[] gAttrResolutions =
                new MultiplexConfig.AttrResolutionType[attrResolutions.Length];
            for (int i = 0; i < gAttrResolutions.Length; ++i) {
                AttrResolutionType res = attrResolutions[i];
                if (res is SvcAttrResolutionType) {
                    SvcAttrResolutionType svc = (SvcAttrResolutionType) res;
                    gAttrResolutions[i] = new MultiplexConfig.SvcAttrResolutionType(svc.SvcSel, svc.OnwIdBitOffset,
                        svc.OnwIdLength, svc.TsIdBitOffset, svc.TsIdLength, svc.SvcIdBitOffset, svc.SvcIdLength);
                } else if (res is TsAttrResolutionType) {
                    TsAttrResolutionType ts = (TsAttrResolutionType) res;
                    gAttrResolutions[i] = new MultiplexConfig.TsAttrResolutionType(ts.TsSel, ts.OnwIdBitOffset,
                        ts.OnwIdLength, ts.TsIdBitOffset, ts.TsIdLength);
                } else if (res is NwAttrResolutionType) {
                    NwAttrResolutionType nw = (NwAttrResolutionType) res;
                    gAttrResolutions[i] = new MultiplexConfig.NwAttrResolutionType(nw.NwSel, nw.NwIdBitOffset, nw.NwIdLength);
                } else if (res is CompAttrResolutionType) {
                    CompAttrResolutionType comp = (CompAttrResolutionType) res;
                    gAttrResolutions[i] = new MultiplexConfig.ComponentAttrResolutionType(comp.SvcSel, comp.CompSel,
                        comp.ComponentTagBitOffset, comp.ComponentTagLength, comp.PidBitOffset, comp.PidLength);
                } else if (res is EsAttrResolutionType) {
                    EsAttrResolutionType es = (EsAttrResolutionType) res;
                    gAttrResolutions[i] = new MultiplexConfig.ElemAttrResolutionType(es.EsSel, es.PidBitOffset, es.PidLength);
                } else
                    throw new MuxGeneralException("Invalid attribute resolution type");
            }
            return gAttrResolutions;
        }

        /// <summary>
        /// Fills both outputs by reference from one composition. The loop filter's type and entries
        /// become a DescrSubsetSelType, and the new descriptors become boxed values via
        /// ConvertDescrs. Both outputs are always overwritten, so callers may pass placeholders.
        /// The composition and its LoopDescrFilter must not be null; a null NewDescrs gives a null
        /// newDescrs.
        /// </summary>
        public static void GetDescrComposition(DescrComposition descrCompos, ref DescrSubsetSelType descrSubset,
            ref ValueType[] newDescrs) {
            DescrFilter descrFilter = descrCompos.LoopDescrFilter;
            DescrSelType[] appendedFilter = new DescrSelType[descrFilter.Count];
            for (int i = 0; i < appendedFilter.Length; ++i)
                appendedFilter[i] = descrFilter[i];
            descrSubset = new DescrSubsetSelType(descrFilter.FilterType, appendedFilter);
            newDescrs = ConvertDescrs(descrCompos.NewDescrs);
        }

        /// <summary>
        /// Performs the same conversion as GetDescrComposition, but packs the filter and
        /// descriptors into one TableAssembler.DescrCompositionType instead of two ref outputs.
        /// </summary>
        public static TableAssembler.DescrCompositionType ConvertDescrComposition(DescrComposition descrCompos) {
            DescrFilter descrFilter = descrCompos.LoopDescrFilter;
            DescrSelType[] filterType = new DescrSelType[descrFilter.Count];
            for (int i = 0; i < filterType.Length; ++i)
                filterType[i] = descrFilter[i];
            DescrSubsetSelType filter = new DescrSubsetSelType(descrFilter.FilterType, filterType);
            ValueType[] newDescrs = ConvertDescrs(descrCompos.NewDescrs);
            return new TableAssembler.DescrCompositionType(filter, newDescrs);
        }

        /// <summary>
        /// Overwrites the loop filter's type but appends to its entries and to NewDescrs, so the
        /// target keeps whatever it already held. A null DescrSels changes only the type, and a
        /// null inDescrs adds no descriptors.
        /// </summary>
        public static void ConvertDescrComposition(DescrSubsetSelType inFilter, ValueType[] inDescrs, DescrComposition descrCompos) {
            descrCompos.LoopDescrFilter.FilterType = inFilter.SelMethod;
            for (int i = 0; inFilter.DescrSels != null && i < inFilter.DescrSels.Length; ++i)
                descrCompos.LoopDescrFilter.Add(inFilter.DescrSels[i]);
            ConvertDescrs(inDescrs, descrCompos.NewDescrs);
        }

        public static void ConvertDescrSortings(DescriptorUtils.DescrSortOrderType[] inSorting,
            GarleRio.Mux.MuxConfigItf.Tables.TableDescrSorting sorting) {
            // Cleared up front so that a null input leaves the target with no sort order rather
            // than the previous one.
            sorting.SortOrder = null;
            if (inSorting != null) {
                int length = inSorting.Length;
                GarleRio.Mux.MuxConfigItf.Tables.DescrSortOrderType[] descrSo =
                    new GarleRio.Mux.MuxConfigItf.Tables.DescrSortOrderType[length];
                for (int i = 0; i < inSorting.Length; ++i) {
                    DescriptorUtils.DescrSortOrderType inSort = inSorting[i];
                    // Each tag list is cloned, so the target and the source never share a tag
                    // array.
                    descrSo[i] = new GarleRio.Mux.MuxConfigItf.Tables.DescrSortOrderType(inSort.m_DescrTagScope,
                        inSort.m_PrivDataSpecifier, (DescrTagType[]) inSorting[i].m_gTags.Clone());
                }
                sorting.SortOrder = descrSo;
            }
        }

        public static DescriptorUtils.DescrSortOrderType[] ConvertDescrSortings(
            GarleRio.Mux.MuxConfigItf.Tables.TableDescrSorting sorting) {
            // Returns null both when the sorting object is missing and when it holds no order, so
            // callers cannot tell these two cases apart.
            if (sorting == null || sorting.SortOrder == null)
                return null;
            DescriptorUtils.DescrSortOrderType[] DescrSorting =
                new DescriptorUtils.DescrSortOrderType[sorting.SortOrder.Length];
            for (int i = 0; i < DescrSorting.Length; ++i) {
                PrivDataSpecifierType privDataSpecifier = sorting.SortOrder[i].PrivDataSpecifier;
                DescrSorting[i] = new DescriptorUtils.DescrSortOrderType(sorting.SortOrder[i].TagScope,
                    privDataSpecifier, (DescrTagType[]) sorting.SortOrder[i].Tags.Clone());
            }
            return DescrSorting;
        }
    }
}
