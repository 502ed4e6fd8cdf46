using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using Logger;
using MultiplexConfig;
using TableDefinitions;

namespace TableCreators
{
    /// <summary>Creates the TS program map section of a service (ISO/IEC 13818-1 2.4.4.8).</summary>
    public class CPmtCreator
    {
        private CLogging m_gLogging;
        private CDescriptorUtils m_gDescriptorUtils;

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CPmtCreator(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>Constructor.</summary>
        public CPmtCreator()
        {
            m_gLogging = new CLogging();
            m_gDescriptorUtils = new CDescriptorUtils();
        }

        /// <summary>Set a new log level.</summary>
        /// <param name="iLogLevel">Log level.</param>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            m_gDescriptorUtils.SetLogLevel(iLogLevel);
        }

        /// <summary>
        /// Create the PMT of a service: PCR PID, program descriptors (with the service's ECMs) and
        /// one elementary stream entry per component (with the component's ECMs).
        /// </summary>
        /// <param name="gTssOut">Output TS collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="gSvcOut">Service</param>
        /// <param name="iVersionNr">Version number</param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="bAttrRelocation">Relocate descriptor attributes</param>
        /// <param name="rgSections">Created section</param>
        /// <param name="rSubTableKey">Key of the created subtable</param>
        public void CreatePmtSubTable(CTsCollection gTssOut, CTs gTsOut, CSvc gSvcOut, int iVersionNr,
                                      DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                      ref SectionHolderType[] rgSections, ref SubTableKeyType rSubTableKey)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Creating PMT" + " SvcId: " + gSvcOut.AssignedSvcId.ToString());

            // PCR PID: 0x1FFF when the service has no PCR
            int iPcrPid = 0x1FFF;
            if (gSvcOut.AssignedPcr != null)
                iPcrPid = gSvcOut.AssignedPcr.AssignedPid.m_Pid;

            CDescrCollection gProgDescrs = new CDescrCollection(gSvcOut.AssignedPmt1LoopDescrs);
            CSectionWriter.AddCaDescrs(gProgDescrs, gSvcOut.SvcEcms);
            byte[] gProgLoop = CSectionWriter.CreateDescrLoop(m_gDescriptorUtils, gTssOut, gTsOut, gSvcOut, null, gProgDescrs,
                                                              gDescrSorting, bAttrRelocation);
            List<byte> gHead = new List<byte>();
            gHead.Add((byte)(0xE0 | (iPcrPid >> 8)));
            gHead.Add((byte)iPcrPid);
            CSectionWriter.AddLoopLength(gHead, gProgLoop.Length);
            gHead.AddRange(gProgLoop);

            List<byte[]> gItems = new List<byte[]>();
            for (int i = 0; i < gSvcOut.SvcComps.NumComps; i++)
            {
                CComp gComp = gSvcOut.SvcComps[i];
                CDescrCollection gEsDescrs = new CDescrCollection(gComp.AssignedPmt2LoopDescrs);
                CSectionWriter.AddCaDescrs(gEsDescrs, gComp.CompEcms);
                byte[] gEsLoop = CSectionWriter.CreateDescrLoop(m_gDescriptorUtils, gTssOut, gTsOut, gSvcOut, gComp, gEsDescrs,
                                                                gDescrSorting, bAttrRelocation);
                int iPid = gComp.ElemStream.AssignedPid.m_Pid;
                List<byte> gItem = new List<byte>();
                gItem.Add((byte)gComp.AssignedStreamType.m_StreamType);
                gItem.Add((byte)(0xE0 | (iPid >> 8)));
                gItem.Add((byte)iPid);
                CSectionWriter.AddLoopLength(gItem, gEsLoop.Length);
                gItem.AddRange(gEsLoop);
                gItems.Add(gItem.ToArray());
            }

            int iSvcId = gSvcOut.AssignedSvcId.m_SvcId;
            rgSections = CSectionWriter.CreateSections(TableIdConst.Pmt, true, iSvcId, iVersionNr, gHead.ToArray(), gHead.ToArray(), false,
                                                       gItems, PmtConst.MaxSectSize);
            if (rgSections.Length > PmtConst.MaxNrSections)
                throw new TableAssembler.TableAssemblingException("CreatePmtSubTable() PMT does not fit one section" + " SvcId: " + iSvcId.ToString());
            rSubTableKey = new SubTableKeyType(TableIdConst.Pmt, iSvcId, 1, gSvcOut.AssignedPmtPid.m_Pid);
        }
    }
}
