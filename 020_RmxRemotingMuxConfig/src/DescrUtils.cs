using System;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;

namespace RmxRemotingMuxConfig {
    public partial class DescrUtils {
        public static ValueType[] ConvertDescrs(DescrCollection descrs) {
            if (descrs == null)
                return null;
            ValueType[] newDescrs = new ValueType[descrs.Count];
            for (int i = 0; i < newDescrs.Length; ++i) {
                MultiplexConfig.AttrResolutionType[] gAttrResolutions =
                    ConvertAttribResolutions(descrs[i].AttrResolutions);
                DescrTagType gTag = descrs[i].DescrTag;
                PrivDataSpecifierType specifier = descrs[i].PrivDataSpecifier;
                newDescrs[i] = new NewDescriptorType(gTag, specifier, descrs[i].TagScope, descrs[i].InsertMode,
                    (byte[]) descrs[i].DescrData.Clone(), gAttrResolutions);
            }
            return newDescrs;
        }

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

        public static void GetDescrComposition(DescrComposition descrCompos, ref DescrSubsetSelType descrSubset,
            ref ValueType[] newDescrs) {
            DescrFilter descrFilter = descrCompos.LoopDescrFilter;
            DescrSelType[] appendedFilter = new DescrSelType[descrFilter.Count];
            for (int i = 0; i < appendedFilter.Length; ++i)
                appendedFilter[i] = descrFilter[i];
            descrSubset = new DescrSubsetSelType(descrFilter.FilterType, appendedFilter);
            newDescrs = ConvertDescrs(descrCompos.NewDescrs);
        }

        public static TableAssembler.DescrCompositionType ConvertDescrComposition(DescrComposition descrCompos) {
            DescrFilter descrFilter = descrCompos.LoopDescrFilter;
            DescrSelType[] filterType = new DescrSelType[descrFilter.Count];
            for (int i = 0; i < filterType.Length; ++i)
                filterType[i] = descrFilter[i];
            DescrSubsetSelType filter = new DescrSubsetSelType(descrFilter.FilterType, filterType);
            ValueType[] newDescrs = ConvertDescrs(descrCompos.NewDescrs);
            return new TableAssembler.DescrCompositionType(filter, newDescrs);
        }

        public static void ConvertDescrSortings(DescriptorUtils.DescrSortOrderType[] inSorting,
            GarleRio.Mux.MuxConfigItf.Tables.TableDescrSorting sorting) {
            sorting.SortOrder = null;
            if (inSorting != null) {
                int length = inSorting.Length;
                GarleRio.Mux.MuxConfigItf.Tables.DescrSortOrderType[] descrSo =
                    new GarleRio.Mux.MuxConfigItf.Tables.DescrSortOrderType[length];
                for (int i = 0; i < inSorting.Length; ++i) {
                    DescriptorUtils.DescrSortOrderType inSort = inSorting[i];
                    descrSo[i] = new GarleRio.Mux.MuxConfigItf.Tables.DescrSortOrderType(inSort.m_DescrTagScope,
                        inSort.m_PrivDataSpecifier, (DescrTagType[]) inSorting[i].m_gTags.Clone());
                }
                sorting.SortOrder = descrSo;
            }
        }

        public static DescriptorUtils.DescrSortOrderType[] ConvertDescrSortings(
            GarleRio.Mux.MuxConfigItf.Tables.TableDescrSorting sorting) {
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
