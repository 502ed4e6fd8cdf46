using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using Logger;
using MultiplexConfig;
using TableDefinitions;

namespace TableCreators
{
    /// <summary>Creates the conditional access section(s) (ISO/IEC 13818-1 2.4.4.6).</summary>
    public class CCatCreator
    {
        private CLogging m_gLogging;
        private CDescriptorUtils m_gDescriptorUtils;

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CCatCreator(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>Constructor.</summary>
        public CCatCreator()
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
        /// Create the CAT of an output TS: one CA descriptor per EMM of the TS.
        /// </summary>
        /// <param name="gTssOut">Output TS collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="iVersionNr">Version number</param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="bAttrRelocation">Relocate descriptor attributes</param>
        /// <param name="rgSections">Created sections</param>
        /// <param name="rSubTableKey">Key of the created subtable</param>
        public void CreateCatSubTable(CTsCollection gTssOut, CTs gTsOut, int iVersionNr,
                                      DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                      ref SectionHolderType[] rgSections, ref SubTableKeyType rSubTableKey)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Creating CAT");

            CDescrCollection gDescrs = new CDescrCollection();
            CSectionWriter.AddCaDescrs(gDescrs, gTsOut.TsEmms);
            CDescr[] rgDescrs = null;
            int iLoopLength = 0;
            m_gDescriptorUtils.CreateLoopDescrs(gTssOut, gTsOut, null, null, gDescrs, bAttrRelocation, gDescrSorting, ref rgDescrs, ref iLoopLength);

            // A descriptor is never split over two sections
            List<byte[]> gItems = new List<byte[]>();
            foreach (CDescr gDescr in rgDescrs)
            {
                byte[] gItem = new byte[gDescr.DescrData.Length + 2];
                gItem[0] = (byte)gDescr.DescrTag.m_DescrTag;
                gItem[1] = (byte)gDescr.DescrData.Length;
                Array.Copy(gDescr.DescrData, 0, gItem, 2, gDescr.DescrData.Length);
                gItems.Add(gItem);
            }
            rgSections = CSectionWriter.CreateSections(TableIdConst.Cat, true, 0xFFFF, iVersionNr, new byte[0], new byte[0], false,
                                                       gItems, PatConst.MaxSectSize);
            rSubTableKey = new SubTableKeyType(TableIdConst.Cat, 1, PidConst.Cat);
        }
    }
}
