using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using Logger;
using MultiplexConfig;
using TableDefinitions;

namespace TableCreators
{
    /// <summary>Creates the time and date section (ETSI EN 300 468 5.2.5).</summary>
    public class CTdtCreator
    {
        private CLogging m_gLogging;

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CTdtCreator(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>Constructor.</summary>
        public CTdtCreator()
        {
            m_gLogging = new CLogging();
        }

        /// <summary>Set a new log level.</summary>
        /// <param name="iLogLevel">Log level.</param>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }

        /// <summary>Create the TDT: the UTC time in MJD and BCD; the TDT has no CRC_32.</summary>
        /// <param name="CurrentUtcTime">UTC time to signal</param>
        /// <param name="rgSections">Created section</param>
        /// <param name="rSubTableKey">Key of the created subtable</param>
        public void CreateTdtSubTable(DateTime CurrentUtcTime, ref SectionHolderType[] rgSections, ref SubTableKeyType rSubTableKey)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Creating TDT" + " Utc: " + CurrentUtcTime.ToString());

            long lUtc = TimeType.FromDateTime(CurrentUtcTime).m_Time;
            byte[] gSection = new byte[TdtConst.SectionSize];
            gSection[0] = TableIdConst.Tdt;
            gSection[1] = 0x70;
            gSection[2] = TdtConst.SectionLength;
            for (int i = 0; i < 5; i++)
                gSection[TdtConst.UtcTimeOffset + i] = (byte)(lUtc >> (8 * (4 - i)));
            rgSections = new SectionHolderType[1];
            rgSections[0].m_gSectionData = gSection;
            rSubTableKey = new SubTableKeyType(TableIdConst.Tdt, 1, PidConst.Tdt);
        }
    }
}
