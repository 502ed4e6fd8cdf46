/*
 * Converts component adaptations between the configuration model's per-component records and the
 * flat list of adaptation values used by the TsAdapter types. One CompAdap can carry up to four
 * changes: PID, stream type, component tag and PMT ES-info descriptors. ConvertCompAdap emits one
 * value for each change that is defined, and ConvertCompAdaps concatenates these across a
 * collection. The reverse method folds each value back onto the record for its component selector,
 * creating that record the first time the selector appears.
 */
using System;
using GarleRio.Mux.CommonTypes;
using GarleRio.Mux.MuxConfigItf.Common;
using GarleRio.Mux.MuxConfigItf.Out;
using TsAdapter;

namespace RmxRemotingMuxConfig {
    public class CompAdaptationUtils {
        public static ComponentAdaptationType[] ConvertCompAdaps(CompAdapCollection compAdaps) {
            ComponentAdaptationType[] list = null;
            // Each CompAdap yields at most four values, so Count << 2 (Count times four) is always
            // enough. For example, 3 records reserve 12 slots; if they produce 2, 0 and 4 values,
            // the array is trimmed to 6 at the end.
            list = new ComponentAdaptationType[compAdaps.Count << 2];
            int num1 = 0;
            for (int index = 0; index < compAdaps.Count; ++index) {
                ComponentAdaptationType[] componentAdaptationTypeArray = ConvertCompAdap(compAdaps[index]);
                for (int index2 = 0; index2 < componentAdaptationTypeArray.Length; ++index2) {
                    list[num1] = componentAdaptationTypeArray[index2];
                    ++num1;
                }
            }
            System.Array.Resize(ref list, num1);
            return list;
        }

        public static ComponentAdaptationType[] ConvertCompAdap(CompAdap compAdaps) {
            ComponentAdaptationType[] list = new ComponentAdaptationType[4];
            int index = 0;
            if (!(compAdaps.NewPid).IsUndefined) {
                list[index++] = new NewCompPidType(compAdaps.CompSel, compAdaps.NewPid,
                    compAdaps.NewPidAssignment);
            }
            if (!(compAdaps.NewStreamType).IsUndefined) {
                list[index++] = new NewCompStreamTypeType(compAdaps.CompSel, compAdaps.NewStreamType);
            }
            if (!(compAdaps.NewCompTag).IsUndefined) {
                list[index++] = new NewCompComponentTagType(compAdaps.CompSel, compAdaps.NewCompTag,
                    compAdaps.NewCompTagAssignment);
            }
            // The descriptor value is emitted only when the ES-info loop has a filter entry or a
            // new descriptor. An empty composition produces no entry, so a record with nothing
            // defined returns an empty array rather than null.
            if (compAdaps.PmtEsInfo.LoopDescrFilter.Count > 0 || compAdaps.PmtEsInfo.NewDescrs.Count > 0) {
                DescrSubsetSelType descrFilter = new DescrSubsetSelType();
                ValueType[] newDescrs = null;
                DescrUtils.GetDescrComposition(compAdaps.PmtEsInfo, ref descrFilter, ref newDescrs);
                list[index++] = new NewPmtEsInfoDescrsType(compAdaps.CompSel, descrFilter, newDescrs);
            }
            System.Array.Resize(ref list, index);
            return list;
        }

        public static void ConvertCompAdaps(ComponentAdaptationType[] inCompAdaps, CompAdapCollection compAdaps) {
            for (int index = 0; inCompAdaps != null && index < inCompAdaps.Length; ++index) {
                ComponentAdaptationType inAdap = inCompAdaps[index];
                // Several values can name the same component; Get ?? Add makes them all land on
                // one record. Value types other than the four handled are ignored, but only after
                // the record has been created.
                CompAdap compAdap = compAdaps.Get(inAdap.m_gCompSel) ?? compAdaps.Add(inAdap.m_gCompSel);
                if (inAdap is NewCompPidType)
                    compAdap.NewPid = ((NewCompPidType)inAdap).m_Pid;
                else if (inAdap is NewCompStreamTypeType)
                    compAdap.NewStreamType = ((NewCompStreamTypeType)inAdap).m_StreamType;
                else if (inAdap is NewCompComponentTagType)
                    compAdap.NewCompTag = ((NewCompComponentTagType)inAdap).m_ComponentTag;
                else if (inAdap is NewPmtEsInfoDescrsType)
                    DescrUtils.ConvertDescrComposition(((NewPmtEsInfoDescrsType)inAdap).m_DescrSubsetSel,
                        ((NewPmtEsInfoDescrsType)inAdap).m_gNewDescrs, compAdap.PmtEsInfo);
            }
        }
    }
}
