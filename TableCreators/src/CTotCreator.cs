using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using Logger;
using MultiplexConfig;
using TableDefinitions;

namespace TableCreators
{
    /// <summary>Creates the time offset section (ETSI EN 300 468 5.2.6).</summary>
    public class CTotCreator
    {
        private CLogging m_gLogging;
        private CDescriptorUtils m_gDescriptorUtils;

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CTotCreator(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>Constructor.</summary>
        public CTotCreator()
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

        /// <summary>Create the TOT: the UTC time in MJD and BCD and the TOT descriptors of the TS.</summary>
        /// <param name="gTssOut">Output TS collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="gTotDescrs">Descriptors of the TOT (e.g. local_time_offset_descriptor)</param>
        /// <param name="CurrentUtcTime">UTC time to signal</param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="bAttrRelocation">Relocate descriptor attributes</param>
        /// <param name="rgSections">Created section</param>
        /// <param name="rSubTableKey">Key of the created subtable</param>
        public void CreateTotSubTable(CTsCollection gTssOut, CTs gTsOut, CDescrCollection gTotDescrs, DateTime CurrentUtcTime,
                                      DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                      ref SectionHolderType[] rgSections, ref SubTableKeyType rSubTableKey)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Creating TOT" + " Utc: " + CurrentUtcTime.ToString());

            byte[] gLoop = CSectionWriter.CreateDescrLoop(m_gDescriptorUtils, gTssOut, gTsOut, null, null, gTotDescrs,
                                                          gDescrSorting, bAttrRelocation);
            int iSectionLength = 5 + 2 + gLoop.Length + TotConst.CrcSize;
            if (3 + iSectionLength > TotConst.MaxSectSize)
                throw new TableAssembler.TableAssemblingException("CreateTotSubTable() Section too long");
            long lUtc = TimeType.FromDateTime(CurrentUtcTime).m_Time;
            List<byte> gSection = new List<byte>();
            gSection.Add(TableIdConst.Tot);
            gSection.Add((byte)(0x70 | (iSectionLength >> 8)));
            gSection.Add((byte)iSectionLength);
            for (int i = 0; i < 5; i++)
                gSection.Add((byte)(lUtc >> (8 * (4 - i))));
            CSectionWriter.AddLoopLength(gSection, gLoop.Length);
            gSection.AddRange(gLoop);
            // CRC_32 left zero: filled in by the table inserter
            gSection.AddRange(new byte[TotConst.CrcSize]);
            rgSections = new SectionHolderType[1];
            rgSections[0].m_gSectionData = gSection.ToArray();
            rSubTableKey = new SubTableKeyType(TableIdConst.Tot, 1, PidConst.Tot);
        }
    }
}
