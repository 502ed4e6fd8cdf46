using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using Logger;
using MultiplexConfig;
using TableDefinitions;

namespace TableCreators
{
    /// <summary>Creates the network information sections (ETSI EN 300 468 5.2.1).</summary>
    public class CNitCreator
    {
        private CLogging m_gLogging;
        private CDescriptorUtils m_gDescriptorUtils;

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CNitCreator(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>Constructor.</summary>
        public CNitCreator()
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

        /// <summary>Create the NIT actual subtable of a network.</summary>
        /// <param name="gTssOut">Output TS collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="gTsNit">TS holding the network (1st loop) and, as itself and its other TSs, the TS loop</param>
        /// <param name="NwId">Network id</param>
        /// <param name="iVersionNr">Version number</param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="bAttrRelocation">Relocate descriptor attributes</param>
        /// <param name="rgSections">Created sections</param>
        /// <param name="rSubTableKey">Key of the created subtable</param>
        public void CreateNitActualSubTable(CTsCollection gTssOut, CTs gTsOut, CTs gTsNit, NwIdType NwId, int iVersionNr,
                                            DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                            ref SectionHolderType[] rgSections, ref SubTableKeyType rSubTableKey)
        {
            CreateNitSubTable(TableIdConst.Nit_Actual, gTssOut, gTsOut, gTsNit, NwId, iVersionNr, gDescrSorting, bAttrRelocation,
                              ref rgSections, ref rSubTableKey);
        }

        /// <summary>Create the NIT other subtable of a network.</summary>
        /// <param name="gTssOut">Output TS collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="gTsNit">TS holding the network (1st loop) and, as itself and its other TSs, the TS loop</param>
        /// <param name="NwId">Network id</param>
        /// <param name="iVersionNr">Version number</param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="bAttrRelocation">Relocate descriptor attributes</param>
        /// <param name="rgSections">Created sections</param>
        /// <param name="rSubTableKey">Key of the created subtable</param>
        public void CreateNitOtherSubTable(CTsCollection gTssOut, CTs gTsOut, CTs gTsNit, NwIdType NwId, int iVersionNr,
                                           DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                           ref SectionHolderType[] rgSections, ref SubTableKeyType rSubTableKey)
        {
            CreateNitSubTable(TableIdConst.Nit_Other, gTssOut, gTsOut, gTsNit, NwId, iVersionNr, gDescrSorting, bAttrRelocation,
                              ref rgSections, ref rSubTableKey);
        }

        private void CreateNitSubTable(int iTableId, CTsCollection gTssOut, CTs gTsOut, CTs gTsNit, NwIdType NwId, int iVersionNr,
                                       DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                       ref SectionHolderType[] rgSections, ref SubTableKeyType rSubTableKey)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Creating NIT" + " TableId: " + iTableId.ToString() + " NwId: " + NwId.ToString());

            // 1st loop: network descriptors, in the first section
            DvbNwSelType gNwSel = new DvbNwSelType(NwId);
            CNw gNw = gTsNit.TsNws.GetNw(gNwSel);
            List<byte> gFirstPart = new List<byte>();
            byte[] gNwLoop = new byte[0];
            if (gNw != null)
                gNwLoop = CSectionWriter.CreateDescrLoop(m_gDescriptorUtils, gTssOut, gTsOut, null, null, gNw.Nit1LoopDescrs,
                                                         gDescrSorting, bAttrRelocation);
            CSectionWriter.AddLoopLength(gFirstPart, gNwLoop.Length);
            gFirstPart.AddRange(gNwLoop);
            List<byte> gNextPart = new List<byte>();
            CSectionWriter.AddLoopLength(gNextPart, 0);

            // 2nd loop: the TS itself when it has a TS description, then its other TSs in this network
            List<byte[]> gItems = new List<byte[]>();
            if ((gNw != null) && (gNw.Nit2LoopDescrs.NumDescrs > 0))
                gItems.Add(CSectionWriter.CreateTsLoopItem(m_gDescriptorUtils, gTssOut, gTsNit, gNw.Nit2LoopDescrs, gDescrSorting, bAttrRelocation));
            for (int i = 0; i < gTsNit.TsOtherTss.NumTss; i++)
            {
                CTs gOtherTs = gTsNit.TsOtherTss[i];
                CNw gOtherNw = gOtherTs.TsNws.GetNw(gNwSel);
                if (gOtherNw != null)
                    gItems.Add(CSectionWriter.CreateTsLoopItem(m_gDescriptorUtils, gTssOut, gOtherTs, gOtherNw.Nit2LoopDescrs, gDescrSorting, bAttrRelocation));
            }

            int iNwId = NwId.m_NwId;
            rgSections = CSectionWriter.CreateSections(iTableId, false, iNwId, iVersionNr, gFirstPart.ToArray(), gNextPart.ToArray(), true,
                                                       gItems, NitConst.MaxSectSize);
            rSubTableKey = new SubTableKeyType(iTableId, iNwId, 1, PidConst.Nit_Actual);
        }
    }
}
