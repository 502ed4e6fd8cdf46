// ****************************************************************
// * @file
// *
// * @brief this source file includes all the member functions of
// * the CTDTProcessor class.
// *
// *
// *****************************************************************
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Logger;
using TableDefinitions;
using MultiplexConfig;
using GarleRio.Mux.CommonTypes;

namespace TableProcessor00
{
    // ***********************************************************
    // *
    // * @brief default constructor.
    // *
    // * @param [in] gEventLogHandler Handler for logging events
    // * @param [in] gDebugLogHandler Handler for logging debug messages
    // * @param [in] iLogLevel Log level
    // *
    // ************************************************************
    public class CTdtProcessor
    {
        private CLogging m_gLogging;

        public CTdtProcessor(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        public CTdtProcessor()
        {
            m_gLogging = new CLogging();
        }
        
        // ***********************************************************
        // *
        // *  @brief sets the level for the logging masseges
        // *         printed by the TdtProcessor object.
        // *
        // *  @param[in]  iLogLevel log level.\n
        // *
        // ************************************************************
        public void SetLogLevel(Int32 iLogLevel)
        {
            
            m_gLogging.SetLogLevel(iLogLevel);
            
            GC.KeepAlive(this);
        }
        
        // ***********************************************************
        // *
        // *  @brief processes TDT section and updates the TS info for
        // *         the output transport stream.
        // *
        // *  @param[in]     gInTss List containing input transport streams in multplex
        // *                 configuration.
        // *  @param[in]     LogTsIn logical id of the current input transport stream.
        // *  @param[in]     SubTableKey key of the sub table being processed.
        // *  @param[in]     gSections list of sections describing TDT.
        // *  @param[in,out] tdtUtcTime UTC time carried by the TDT.
        // *
        // *  @return
        // *  True             TDT processed successfully.\n
        // *  False            TDT processing failed.
        // *
        // ************************************************************
        public Boolean
            ProcessTdt(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey,
                       SectionHolderType[] gSections, ref DateTime tdtUtcTime)
        {
            CTs gTs = null;
            bool status = true;

            TableContentException gException = null;
            tdtUtcTime = DateTime.MinValue;

            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "Processing TDT");
            }
            if (!LogTsIn.IsUndefined && SubTableKey.m_TableId == (long) TableIdConst.Tdt)
            {
                try
                {
                    LogTsSelType gSelTs = new LogTsSelType(LogTsIn);
                    gTs = (CTs)gInTss.GetTs(gSelTs);
                    if (gTs == null)
                    {
                        gTs = new CTs(NwIdType.Undefined, TsIdType.Undefined, LogTsIn);
                        gInTss.AddTs(gTs);
                    }
                    if (m_gLogging.IsInLevel(2))
                    {
                        m_gLogging.DebugLog(2, "Processing TDT " +
                            " NwId: " + gTs.OnwId.ToString() +
                            " TsId: " + gTs.TsId.ToString() +
                            " LogTsIn: " + gTs.LogTsId.ToString());
                    }
                    ProcessTdtSection(gTs, gSections, ref tdtUtcTime);
                }
                catch (TableContentException e)
                {
                    gException = e;
                    if (m_gLogging.IsInLevel(0))
                    {
                        m_gLogging.DebugLog(0, gException.Message.ToString() + " \n" + gException.StackTrace.ToString());
                    }
                    m_gLogging.EventLog(gException.Message.ToString());
                    status = false;
                }
                GC.KeepAlive(this);
                return status;
            }
            else
            {
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, "ProcessTdt() Invalid LogTsIn or TableKey");
                }
                throw
                    new TableProcessingException("ProcessTdt() Invalid LogTsIn or TableKey");
            }
        }
        
        // ***********************************************************
        // *
        // *  @brief removes TDT information for an specific Ts info.
        // *
        // *  @param[in,out]  gInTss        Input transport streams in current multiplex configuration.
        // *  @param[in]      LogTsIn       Logical id of the transport stream.
        // *  @param[in]      SubTableKey   Key of the sub table to remove.
        // *
        // *  @return
        // *   None.
        // *
        // ************************************************************
        public void RemoveTdt(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey)
        {
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "Remove TDT");
            }
            if (!LogTsIn.IsUndefined && SubTableKey.m_TableId == (long) TableIdConst.Tdt)
            {
                LogTsSelType gSelTs = new LogTsSelType(LogTsIn);
                CTs gTs = (CTs) gInTss.GetTs(gSelTs);
                if (gTs != null)
                    if (m_gLogging.IsInLevel(2))
                    {
                        m_gLogging.DebugLog(2, "Remove TDT " +
                            " NwId: " + gTs.OnwId.ToString() +
                            " TsId: " + gTs.TsId.ToString() +
                            " LogTsIn: " + gTs.LogTsId.ToString());
                    }
                GC.KeepAlive(this);
            }
            else
            {
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, "RemoveTdt() Invalid LogTsIn or TableKey");
                }
                throw
                    new TableProcessingException("RemoveTdt() Invalid LogTsIn or TableKey");
            }
        }
        
        // ***********************************************************
        // *
        // *  @brief Resolves TDT from an array of section objects  .
        // *
        // *  @param[in]      gTs        TS info representing current input transport
        // *                  stream.
        // *  @param[in]      gSections list of sections to be parsed.
        // *  @param[in,out]  tdtUtcTime UTC time carried by the TDT.
        // *
        // *  @return
        // *   None.
        // * 
        // *  @exception TableContentException
        // *
        // *
        // ************************************************************
        private void ProcessTdtSection(CTs gTs, SectionHolderType[] gSections, ref DateTime tdtUtcTime)
        {

            byte[] gSectionData = gSections[0].m_gSectionData;

            if (gSections.Length > 1) // TDT accepts only 1 section
            {
                UInt32 iLength = (UInt32) gSectionData.Length;
                byte bTableId1 = gSectionData[0];
                throw new TableContentException("ProcessTdtSection() more than one section" +
                    " TableId: " + bTableId1.ToString() +
                    " DataLength: " + iLength.ToString());
            }

            byte bTableId2 = gSectionData[0];
            //Length must be between 8 and 1024 bytes
            int iLength2 = gSectionData.Length;
            if (bTableId2 == (byte) TableIdConst.Tdt && iLength2 >= 8 && iLength2 <= 1024) // TableId
            {
                TimeType gUtcTs = new TimeType((((((Int64)gSectionData[3]) * 256 +
                    (Int64)gSectionData[4]) * 256 +
                    (Int64)gSectionData[5]) * 256 +
                    (Int64)gSectionData[6]) * 256 +
                    (Int64)gSectionData[7]);
                DateTime gTdtTime = gUtcTs.ToDateTime();
                tdtUtcTime = gTdtTime;
                GC.KeepAlive(this);
            }
            else
            {
                throw
                    new TableContentException("ProcessTdtSection() Basic check failed" +
                        " TableId: " + bTableId2.ToString() +
                        " DataLength: " + iLength2.ToString());
            }
        }
    } // CTdtProcessor
}   // namespace TableProcessor00 
      
//*************************** End of file **********************
