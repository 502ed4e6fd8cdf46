using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using Logger;
using MultiplexConfig;
using TableDefinitions;

namespace TableCreators
{
    /// <summary>Creates the service description sections (ETSI EN 300 468 5.2.3).</summary>
    public class CSdtCreator
    {
        private CLogging m_gLogging;
        private CDescriptorUtils m_gDescriptorUtils;

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CSdtCreator(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>Constructor.</summary>
        public CSdtCreator()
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

        /// <summary>Create the SDT actual subtable of the services of a TS.</summary>
        /// <param name="gTssOut">Output TS collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="gTsSdt">TS holding the services to describe</param>
        /// <param name="iVersionNr">Version number</param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="bAttrRelocation">Relocate descriptor attributes</param>
        /// <param name="rgSections">Created sections</param>
        /// <param name="rSubTableKey">Key of the created subtable</param>
        public void CreateSdtActualSubTable(CTsCollection gTssOut, CTs gTsOut, CTs gTsSdt, int iVersionNr,
                                            DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                            ref SectionHolderType[] rgSections, ref SubTableKeyType rSubTableKey)
        {
            CreateSdtSubTable(TableIdConst.Sdt_Actual, gTssOut, gTsOut, gTsSdt, iVersionNr, gDescrSorting, bAttrRelocation,
                              ref rgSections, ref rSubTableKey);
        }

        /// <summary>Create the SDT other subtable of the services of a TS.</summary>
        /// <param name="gTssOut">Output TS collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="gTsSdt">TS holding the services to describe</param>
        /// <param name="iVersionNr">Version number</param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="bAttrRelocation">Relocate descriptor attributes</param>
        /// <param name="rgSections">Created sections</param>
        /// <param name="rSubTableKey">Key of the created subtable</param>
        public void CreateSdtOtherSubTable(CTsCollection gTssOut, CTs gTsOut, CTs gTsSdt, int iVersionNr,
                                           DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                           ref SectionHolderType[] rgSections, ref SubTableKeyType rSubTableKey)
        {
            CreateSdtSubTable(TableIdConst.Sdt_Other, gTssOut, gTsOut, gTsSdt, iVersionNr, gDescrSorting, bAttrRelocation,
                              ref rgSections, ref rSubTableKey);
        }

        private void CreateSdtSubTable(int iTableId, CTsCollection gTssOut, CTs gTsOut, CTs gTsSdt, int iVersionNr,
                                       DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                       ref SectionHolderType[] rgSections, ref SubTableKeyType rSubTableKey)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Creating SDT" + " TableId: " + iTableId.ToString() + " TsId: " + gTsSdt.AssignedTsId.ToString());

            int iTsId = gTsSdt.AssignedTsId.m_TsId;
            int iOnwId = gTsSdt.AssignedOnwId.m_NwId;
            byte[] gHead = new byte[] { (byte)(iOnwId >> 8), (byte)iOnwId, 0xFF };

            List<byte[]> gItems = new List<byte[]>();
            foreach (CSvc gSvc in gTsSdt.TsSvcs)
            {
                byte[] gLoop = CSectionWriter.CreateDescrLoop(m_gDescriptorUtils, gTssOut, gTsOut, gSvc, null, gSvc.AssignedSdtLoopDescrs,
                                                              gDescrSorting, bAttrRelocation);
                int iSvcId = gSvc.AssignedSvcId.m_SvcId;
                List<byte> gItem = new List<byte>();
                gItem.Add((byte)(iSvcId >> 8));
                gItem.Add((byte)iSvcId);
                // A field the service does not define (-1) is written as 0
                gItem.Add((byte)(0xFC | ((Math.Max(0, gSvc.AssignedEitSchedFlag.m_Flag) & 1) << 1) | (Math.Max(0, gSvc.AssignedEitPfFlag.m_Flag) & 1)));
                gItem.Add((byte)(((Math.Max(0, gSvc.AssignedRunningStatus.m_RunningStatus) & 7) << 5) | ((Math.Max(0, gSvc.AssignedFreeCaMode.m_Flag) & 1) << 4)
                                 | (gLoop.Length >> 8)));
                gItem.Add((byte)gLoop.Length);
                gItem.AddRange(gLoop);
                gItems.Add(gItem.ToArray());
            }
            rgSections = CSectionWriter.CreateSections(iTableId, false, iTsId, iVersionNr, gHead, gHead, false, gItems, SdtConst.MaxSectSize);
            rSubTableKey = new SubTableKeyType(iTableId, iTsId, iOnwId, 0, 1, PidConst.Sdt_Actual);
        }
    }
}
