using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using Logger;
using MultiplexConfig;
using TableDefinitions;

namespace TableCreators
{
    /// <summary>Creates the program association section(s) (ISO/IEC 13818-1 2.4.4.3).</summary>
    public class CPatCreator
    {
        private CLogging m_gLogging;

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CPatCreator(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>Constructor.</summary>
        public CPatCreator()
        {
            m_gLogging = new CLogging();
        }

        /// <summary>Set a new log level.</summary>
        /// <param name="iLogLevel">Log level.</param>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }

        /// <summary>
        /// Create the PAT of an output TS: the network PID and one program per service, pointing at its assigned PMT PID.
        /// </summary>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="iVersionNr">Version number</param>
        /// <param name="rgSections">Created sections</param>
        /// <param name="rSubTableKey">Key of the created subtable</param>
        public void CreatePatSubTable(CTs gTsOut, int iVersionNr, ref SectionHolderType[] rgSections, ref SubTableKeyType rSubTableKey)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Creating PAT");

            List<byte[]> gItems = new List<byte[]>();
            // program_number 0: the network_PID, when the TS belongs to a network (it has a NIT)
            if (!gTsOut.NwId.IsUndefined)
                gItems.Add(new byte[] { 0, 0, (byte)(0xE0 | (PidConst.Nit_Actual >> 8)), (byte)PidConst.Nit_Actual });
            foreach (CSvc gSvc in gTsOut.TsSvcs)
            {
                int iSvcId = gSvc.AssignedSvcId.m_SvcId;
                int iPmtPid = gSvc.AssignedPmtPid.m_Pid;
                gItems.Add(new byte[] { (byte)(iSvcId >> 8), (byte)iSvcId, (byte)(0xE0 | (iPmtPid >> 8)), (byte)iPmtPid });
            }
            int iTsId = gTsOut.AssignedTsId.m_TsId;
            rgSections = CSectionWriter.CreateSections(TableIdConst.Pat, true, iTsId, iVersionNr, new byte[0], new byte[0], false,
                                                       gItems, PatConst.MaxSectSize);
            rSubTableKey = new SubTableKeyType(TableIdConst.Pat, iTsId, 1, PidConst.Pat);
        }
    }
}
