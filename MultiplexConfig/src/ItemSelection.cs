/*
 * The single-selector forms of IItem.IsSelected: each item tells whether one selector picks it.
 * The array forms beside each class try their selectors through these. The selection method is
 * applied by the collections (keep on Positive when picked, on Negative when not), so these
 * answer only whether the selector matches; a selector of another kind never matches.
 */
using System;
using GarleRio.Mux.CommonTypes;

namespace MultiplexConfig
{
    public partial class COrgTs
    {
        //! True when the TS part of the selector (logical and/or DVB ids) names this TS
        internal bool IsTsSelected(ItemSelType gItemSel)
        {
            // This starts as true only for a logical or DVB selector. Any other kind returns
            // false.
            bool bSelected = (gItemSel is LogSelType) || (gItemSel is DvbSelType);
            // A logical selector must match the original logical stream id. Reassigned ids play no
            // part in this test.
            if (gItemSel is LogSelType gLogSel)
                bSelected = (m_LogTsId == gLogSel.LogTsId);
            // A selector that is also a DVB selector must then match the original network id and
            // stream id as well. A DVB-only selector is decided by this test alone.
            if (bSelected && (gItemSel is DvbSelType gDvbSel))
                bSelected = (m_OnwId == gDvbSel.OnwId) && (m_TsId == gDvbSel.TsId);
            return bSelected;
        }
    }

    public partial class CTs
    {
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType gItemSel)
        {
            // Only a TS selector can pick a stream, and then only through the shared TS test.
            return (gItemSel is TsSelType) && IsTsSelected(gItemSel);
        }
    }

    public partial class CSvc
    {
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType gItemSel)
        {
            // This test runs before the SvcSelType test, so a selector of both kinds is matched on
            // the reassigned service id and ignores the stream.
            if (gItemSel is NewSvcSelType gNewSvcSel)
                return (AssignedSvcId == gNewSvcSel.SvcId);
            if (gItemSel is SvcSelType gSvcSel)
                return (SvcId == gSvcSel.SvcId) && IsTsSelected(gItemSel);
            return false;
        }
    }

    public partial class CElem
    {
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType gItemSel)
        {
            // The PID range is inclusive at both ends. With MinPid 100 and MaxPid 200, PIDs 100
            // and 200 match but 201 does not, and the TS part must match too.
            if (gItemSel is PidSelType gPidSel)
                return (m_Pid.m_Pid >= gPidSel.MinPid.m_Pid) && (m_Pid.m_Pid <= gPidSel.MaxPid.m_Pid)
                    && IsTsSelected(gItemSel);
            return false;
        }
    }

    public partial class CComp
    {
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType gItemSel)
        {
            // Cases are tried from top to bottom and the first pattern that fits decides, so the
            // combined selectors are tested before the single-criterion ones. Only the language
            // cases use eSelMethod.
            switch (gItemSel)
            {
                case PidCompSelType gSel:
                    // A component with no elementary stream never matches a PID selector. The TS
                    // part is then checked against the stream's own ids.
                    return (m_gElemStream != null) && (m_gElemStream.Pid == gSel.Pid)
                        && m_gElemStream.IsTsSelected(gSel.TsSel);
                case StrTypeLangCompSelType gSel:
                    return (m_StreamType == gSel.StreamType) && CompareLanguageCodes(m_gLanguageCodes, gSel.LanguageCodes, eSelMethod);
                case StrTypeTagCompSelType gSel:
                    return (m_StreamType == gSel.StreamType) && (m_ComponentTag == gSel.ComponentTag);
                case StrTypeDbcIdCompSelType gSel:
                    return (m_StreamType == gSel.StreamType) && (m_DataBroadCastId == gSel.DataBroadCastId);
                case StrTypeSubtLangCompSelType gSel:
                    return (m_StreamType == gSel.StreamType) && CompareLanguageCodes(m_gSubtLanguageCodes, gSel.LanguageCodes, eSelMethod);
                case StrTypeTxtLangCompSelType gSel:
                    return (m_StreamType == gSel.StreamType) && CompareLanguageCodes(m_gTxtLanguageCodes, gSel.LanguageCodes, eSelMethod);
                case StrTypeCompSelType gSel:
                    return (m_StreamType == gSel.StreamType);
                case LangCompSelType gSel:
                    return CompareLanguageCodes(m_gLanguageCodes, gSel.LanguageCodes, eSelMethod);
                case TagCompSelType gSel:
                    return (m_ComponentTag == gSel.ComponentTag);
                case DbcIdCompSelType gSel:
                    return (m_DataBroadCastId == gSel.DataBroadCastId);
                case SubtLangCompSelType gSel:
                    return CompareLanguageCodes(m_gSubtLanguageCodes, gSel.LanguageCodes, eSelMethod);
                case TxtLangCompSelType gSel:
                    return CompareLanguageCodes(m_gTxtLanguageCodes, gSel.LanguageCodes, eSelMethod);
            }
            return false;
        }
    }

    public partial class CCaComp
    {
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType gItemSel)
        {
            // Only the CA system id is compared.
            return (gItemSel is DvbCaCompSelType gSel) && (m_CasId == gSel.CasId);
        }
    }

    public partial class CDescr
    {
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType gItemSel)
        {
            // Tag and scope must both match. The private data specifier is compared only when the
            // scope is Private.
            return (gItemSel is TagDescrSelType gSel) && (DescrTag == gSel.DescrTag) && (TagScope == gSel.TagScope)
                && ((TagScope != DescrTagScope.Private) || (PrivDataSpecifier == gSel.PrivDataSpecifier));
        }
    }

    public partial class CEvent
    {
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType gItemSel)
        {
            // The period is half-open. With StartTime 100 and EndTime 200, events starting at 100
            // to 199 match, but an event starting at 200 does not.
            if (gItemSel is DvbEventSelType gEventSel)
                return (m_EventId == gEventSel.EventId);
            if (gItemSel is PeriodEventSelType gPeriodSel)
                return (m_StartTime.m_Time >= gPeriodSel.StartTime.m_Time) && (m_StartTime.m_Time < gPeriodSel.EndTime.m_Time);
            return false;
        }

        /// <summary>
        /// The copy gets the same scalar fields through the constructor, and its descriptor loop is
        /// copied deeply, so it shares no descriptors with this event.
        /// </summary>
        public virtual IItem DeepCopy()
        {
            CEvent gEvent = new CEvent(m_EventId, m_EventType, m_StartTime, m_Duration, m_RunningStatus, m_FreeCaMode);
            gEvent.m_gEventLoopDescrs = m_gEventLoopDescrs.DeepCopyDescrs();
            return gEvent;
        }
    }

    public partial class CNw
    {
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType gItemSel)
        {
            // Only the network id is compared. The original network and stream ids inherited from
            // COrgTs are ignored.
            return (gItemSel is DvbNwSelType gSel) && (m_NwId == gSel.NwId);
        }
    }

    public partial class CBouquet
    {
        public virtual bool IsSelected(SelectionMethod eSelMethod, ItemSelType gItemSel)
        {
            // Only the bouquet id is compared.
            return (gItemSel is DvbBouquetSelType gSel) && (m_BouquetId == gSel.BouquetId);
        }
    }
}
