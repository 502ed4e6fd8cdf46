using System;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;

namespace DescriptorUtils
{
    public partial class CDescriptorUtils
    {
        /// <summary>
        /// Resolve one attribute: find the item that the resolution selects and write its
        /// assigned (output) identifiers into the data at the resolution's bit positions.
        /// </summary>
        /// <param name="data">Section or descriptor data</param>
        /// <param name="attrRes">Attribute resolution description</param>
        /// <param name="tss">Service multiplex to refer to for resolving</param>
        /// <param name="ts">Transport Stream to refer to for resolving</param>
        /// <param name="svc">Service to refer to for resolving</param>
        /// <param name="comp">Component to refer to for resolving</param>
        private void ResolveAttribute(byte[] data, AttrResolutionType attrRes,
                                      CTsCollection tss, CTs ts, CSvc svc, CComp comp)
        {
            if (attrRes is SvcAttrResolutionType)
            {
                SvcAttrResolutionType gRes = (SvcAttrResolutionType)attrRes;
                CSvc gSelSvc = FindSelSvc(gRes.m_gSvcSel, tss, ts, svc);
                if (gSelSvc == null)
                {
                    m_gLogging.EventLog("ResolveAttribute() Service not found: " + gRes.m_gSvcSel);
                    return;
                }
                SubstData(data, gRes.m_OnwIdBitOffset, gRes.m_OnwIdLength, gSelSvc.AssignedOnwId.m_NwId);
                SubstData(data, gRes.m_TsIdBitOffset, gRes.m_TsIdLength, gSelSvc.AssignedTsId.m_TsId);
                SubstData(data, gRes.m_SvcIdBitOffset, gRes.m_SvcIdLength, gSelSvc.AssignedSvcId.m_SvcId);
            }
            else if (attrRes is TsAttrResolutionType)
            {
                TsAttrResolutionType gRes = (TsAttrResolutionType)attrRes;
                CTs gSelTs = FindSelTs(gRes.m_gTsSel, tss, ts);
                if (gSelTs == null)
                {
                    m_gLogging.EventLog("ResolveAttribute() TS not found: " + gRes.m_gTsSel);
                    return;
                }
                SubstData(data, gRes.m_OnwIdBitOffset, gRes.m_OnwIdLength, gSelTs.AssignedOnwId.m_NwId);
                SubstData(data, gRes.m_TsIdBitOffset, gRes.m_TsIdLength, gSelTs.AssignedTsId.m_TsId);
            }
            else if (attrRes is NwAttrResolutionType)
            {
                // A referenced network becomes the network of the output TS.
                NwAttrResolutionType gRes = (NwAttrResolutionType)attrRes;
                if (ts != null && !ts.NwId.IsUndefined)
                    SubstData(data, gRes.m_NwIdBitOffset, gRes.m_NwIdLength, ts.NwId.m_NwId);
            }
            else if (attrRes is ComponentAttrResolutionType)
            {
                ComponentAttrResolutionType gRes = (ComponentAttrResolutionType)attrRes;
                CComp gSelComp = FindSelComp(gRes.m_gSvcSel, gRes.m_gCompSel, tss, ts, svc, comp);
                if (gSelComp == null)
                {
                    m_gLogging.EventLog("ResolveAttribute() Component not found: " + gRes.m_gCompSel);
                    return;
                }
                SubstData(data, gRes.m_ComponentTagBitOffset, gRes.m_ComponentTagLength, gSelComp.AssignedComponentTag.m_ComponentTag);
                if (gSelComp.ElemStream != null)
                    SubstData(data, gRes.m_PidBitOffset, gRes.m_PidLength, gSelComp.ElemStream.AssignedPid.m_Pid);
            }
            else if (attrRes is ElemAttrResolutionType)
            {
                ElemAttrResolutionType gRes = (ElemAttrResolutionType)attrRes;
                CElem gSelElem = FindSelElem(gRes.m_gElemSel, tss, ts);
                if (gSelElem == null)
                {
                    m_gLogging.EventLog("ResolveAttribute() Elementary stream not found: " + gRes.m_gElemSel);
                    return;
                }
                SubstData(data, gRes.m_PidBitOffset, gRes.m_PidLength, gSelElem.AssignedPid.m_Pid);
            }
        }

        /// <summary>
        /// Relocate the PID of a CA component (ECM or EMM) that a CA descriptor names
        /// </summary>
        /// <param name="gDescr">Descriptor</param>
        /// <param name="gTss">Service multiplex to refer to</param>
        /// <param name="gTs">Transport Stream to refer to (its EMMs)</param>
        /// <param name="gSvc">Service to refer to (its ECMs)</param>
        /// <param name="gComp">Component to refer to (its ECMs)</param>
        /// <param name="iCasIdBitOffset">CA system id bitoffset in descriptor data</param>
        /// <param name="iCasIdLength">CA system id length in bits in descriptor data</param>
        /// <param name="iPidBitOffset">CA PID bitoffset in descriptor data</param>
        /// <param name="iPidLength">CA PID length in bits in descriptor data</param>
        private void RelocateCaCompPid(CDescr gDescr,
                          CTsCollection gTss, CTs gTs,
                          CSvc gSvc, CComp gComp,
                          int iCasIdBitOffset, int iCasIdLength,
                          int iPidBitOffset, int iPidLength)
        {
            int iCasId = GetDescrDataValue(gDescr, iCasIdBitOffset, iCasIdLength);
            int iPid = GetDescrDataValue(gDescr, iPidBitOffset, iPidLength);
            if (iCasId < 0 || iPid < 0)
                return;

            CCaCompCollection[] gCaCompLists = new CCaCompCollection[] {
                (gComp != null) ? gComp.CompEcms : null,
                (gSvc != null) ? gSvc.SvcEcms : null,
                (gTs != null) ? gTs.TsEmms : null };
            foreach (CCaCompCollection gCaComps in gCaCompLists)
            {
                if (gCaComps == null)
                    continue;
                foreach (CCaComp gCaComp in gCaComps)
                {
                    if (gCaComp.CasId.m_CasId == iCasId && gCaComp.ElemStream != null
                        && gCaComp.ElemStream.Pid.m_Pid == iPid)
                    {
                        SubstData(gDescr.DescrData, iPidBitOffset, iPidLength, gCaComp.ElemStream.AssignedPid.m_Pid);
                        if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
                        {
                            m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                                "RelocateCaCompPid()" +
                                                " CasId: " + iCasId +
                                                " Pid: " + iPid +
                                                " NewPid: " + gCaComp.ElemStream.AssignedPid.ToString());
                        }
                        return;
                    }
                }
            }
            if (m_gLogging.IsInLevel((int)Logger.CLogging.DebugLoggingLevel.DETAIL))
            {
                m_gLogging.DebugLog((int)Logger.CLogging.DebugLoggingLevel.DETAIL,
                                    "RelocateCaCompPid() Relocation NOT POSSIBLE" +
                                    " CasId: " + iCasId + " Pid: " + iPid);
            }
        }
    }
}
