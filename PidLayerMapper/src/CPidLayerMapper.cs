/*
 * Assigns ISDB-T layers to the PID streams of a composed transport stream from three kinds of
 * selection: services with their components, EMM conditional-access components, and unreferenced
 * elementary streams. Each plural method skips a null array, walks the rest in order, and hands
 * each item to its singular counterpart. The singular counterparts find the matching elements and
 * pass them to SetLayerMapping. A shared logging object filters debug messages by level.
 */
using System;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using Logger;

namespace PidLayerMapper
{
    public partial class CPidLayerMapper
    {
        private CLogging m_gLogging;

        public CPidLayerMapper(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        public CPidLayerMapper()
        {
            m_gLogging = new CLogging();
        }

        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            GC.KeepAlive(this);
        }

        public void SvcWidePidLayerMappings(CTs tsCompose, ValueType[] svcsCompsSel, IsdbtLayer layer)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "SvcWidePidLayerMappings()");

            if (svcsCompsSel != null)
            {
                for (int page = 0; page < svcsCompsSel.Length; ++page)
                    SvcWidePidLayerMapping(tsCompose, svcsCompsSel[page], layer);
            }
        }


        public void SvcWidePidLayerMapping(CTs tsCompose, ValueType svcCompsSel, IsdbtLayer layer)
        {
            if (m_gLogging.IsInLevel(2))
                m_gLogging.DebugLog(2, "SvcWidePidLayerMapping()");

            // Only SvcCompSelType values are handled; any other boxed value is ignored without a
            // message.
            if (svcCompsSel is SvcCompSelType)
            {
                SvcCompSelType svcCompSel = (SvcCompSelType)svcCompsSel;
                // The service selector is wrapped in a one-element positive subset, so every
                // service that matches that selector is visited.
                foreach (CSvc svc in tsCompose.TsSvcs.GetSvcs(new SvcSubsetSelType(SelectionMethod.Positive, new SvcSelType[] { svcCompSel.SvcSel })))
                {
                    // The PMT layer is overwritten for each matching service, whereas component
                    // streams go through SetLayerMapping and keep any layers they already have.
                    svc.PmtPidLayer = layer;
                    foreach (CComp comp in svc.SvcComps.GetCompGroup(svcCompSel.CompSel))
                        SetLayerMapping(comp.ElemStream, layer);
                }
            }
            GC.KeepAlive(this);
        }

        
        public void EmmsPidLayerMappings(CTs tsCompose, TsEmmSubsetType[] emmSubsets, IsdbtLayer layer)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "TsWideEmmAdaptations()");

            if (emmSubsets != null)
            {
                for (int page = 0; page < emmSubsets.Length; ++page)
                    EmmsPidLayerMapping(tsCompose, emmSubsets[page], layer);
            }
        }

        
        public void EmmsPidLayerMapping(CTs tsCompose, TsEmmSubsetType emmSubset, IsdbtLayer layer)
        {
            if (m_gLogging.IsInLevel(2))
                m_gLogging.DebugLog(2, "EmmsPidLayerMapping()");
            foreach (CCaComp ccc in tsCompose.TsEmms.GetCaComps(emmSubset.EmmSubset))
            {
                // A null stream is skipped before the casts; otherwise the stream's network, TS
                // and logical TS ids form a temporary CTs that must positively match the subset's
                // TS selection before the layer is applied.
                if (ccc.ElemStream != null && new CTs(((COrgTs)ccc.ElemStream).OnwId, ((COrgTs)ccc.ElemStream).TsId, ((COrgTs)ccc.ElemStream).LogTsId).IsSelected(SelectionMethod.Positive, emmSubset.TsSel))
                    SetLayerMapping(ccc.ElemStream, layer);
            }
            GC.KeepAlive(this);
        }
        
        
        public void ElemsPidLayerMappings(CTs tsCompose, PidSelType[] pidSels, IsdbtLayer layer)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "ElemsPidLayerMappings()");

            if (pidSels != null)
            {
                for (int page = 0; page < pidSels.Length; ++page)
                    ElemsPidLayerMapping(tsCompose, pidSels[page], layer);
            }
        }

        
        public void ElemsPidLayerMapping(CTs tsCompose, PidSelType pidSel, IsdbtLayer layer)
        {
            if (m_gLogging.IsInLevel(2))
                m_gLogging.DebugLog(2, "ElemsPidLayerMapping()");

            // Only unreferenced elements are searched, and a null group maps nothing.
            CElemCollection ec = tsCompose.TsUnrefElems.GetElemGroup(pidSel);
            if (ec != null)
            {
                foreach (CElem e in ec)
                    SetLayerMapping(e, layer);
            }
            GC.KeepAlive(this);
        }

        private void SetLayerMapping(CElem elem, IsdbtLayer layer)
        {
            if (elem != null)
            {
                // An undefined layer is replaced outright; an existing one is OR-combined, so an
                // element first mapped to layer A and later to B ends up with A | B.
                if (elem.PidLayer == IsdbtLayer.Undefined)
                {
                    elem.PidLayer = layer;
                }
                else
                {
                    elem.PidLayer |= layer;
                }
            }
            GC.KeepAlive(this);
        }

    }
}
