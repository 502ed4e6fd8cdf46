// ****************************************************************
// * @file
// *
// * @brief this source file includes all the member functions of
// * the CTOTProcessor class.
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
    public class CTotProcessor
    {
        private CLogging m_gLogging;
        
        public CTotProcessor(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        public CTotProcessor()
        {
            m_gLogging = new CLogging();
        }
        
        // ***********************************************************
        // *
        // *  @brief sets the level for the logging masseges
        // *         printed by the TotProcessor object.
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
        // *  @brief processes TOT section and updates the TS info for
        // *         the output transport stream.
        // *
        // *  @param[in]     gInTss List containing input transport streams in multplex
        // *                 configuration.
        // *  @param[in]     LogTsIn logical id of the current input transport stream.
        // *  @param[in]     SubTableKey key of the sub table being processed.
        // *  @param[in]     gSections list of sections describing TOT.
        // *  @param[in,out] descrChanged is true when TOT descriptors have changed.
        // *
        // *  @return
        // *  True             TOT processed successfully.\n
        // *  False            TOT processing failed.
        // *
        // ************************************************************
        public Boolean ProcessTot(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey,
                                  SectionHolderType[] gSections, ref Boolean descrChanged)
        {
            CTs m_gTs = null;
            bool status = true;

            TableContentException gException = null;

            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "Processing TOT");
            }
            if (!LogTsIn.IsUndefined && SubTableKey.m_TableId == (long) TableIdConst.Tot)
            {
                // Descrs has changed for sure, 
                // unless TOT changes are identical to existing descriptors!
                descrChanged = true;
                CDescrCollection oldTotDescrs = null;
                Guid oldTotUuid = Guid.Empty;
                try
                {
                    LogTsSelType gSelTs = new LogTsSelType(LogTsIn);
                    m_gTs = (CTs)gInTss.GetTs(gSelTs);

                    // If not found add to the list of input TSs
                    if (m_gTs == null)
                    {
                        m_gTs = new CTs(NwIdType.Undefined, TsIdType.Undefined, LogTsIn);
                        gInTss.AddTs(m_gTs);
                    }
                    else
                    {
                        // Backup old descrs and uuid, see below
                        oldTotDescrs = new CDescrCollection(m_gTs.TsTotDescrs);
                        oldTotUuid = m_gTs.TotUid;

                        // Remove all TOT descriptors in current Transport Stream if any
                        m_gTs.ClearTotDescrs();
                    }
                    if (m_gLogging.IsInLevel(2))
                    {
                        m_gLogging.DebugLog(2, "Processing TOT " +
                            " NwId: " + m_gTs.OnwId.ToString() +
                            " TsId: " + m_gTs.TsId.ToString() +
                            " LogTsIn: " + m_gTs.LogTsId.ToString());
                    }
                    ProcessTotLoop(m_gTs, gSections);

                    // If the TOT descriptors are unchanged, don't generate a new uuid.
                    bool isSameDescrs = CompareDescrs(m_gTs.TsTotDescrs, oldTotDescrs);
                    if (isSameDescrs)
                    {
                        // Reset uuid to old value, to prevent
                        // overall structure change event
                        m_gTs.TotUid = oldTotUuid;
                        descrChanged = false;
                    }
                    else
                    {
                        // TOT descriptors have changed
                        Guid gUUID = Guid.NewGuid();
                        m_gTs.TotUid = gUUID;
                    }
                }
                catch (TableContentException e)
                {
                    gException = e;
                    if (m_gLogging.IsInLevel(0))
                    {
                        m_gLogging.DebugLog(0, gException.Message.ToString() + " \n" + gException.StackTrace.ToString());
                    }
                    m_gLogging.EventLog(gException.Message.ToString());
                    // Remove all TOT descriptors in current Transport Stream if any
                    if (m_gTs != null)
                    {
                        m_gTs.ClearTotDescrs();
                        m_gTs.TotUid = Guid.Empty;
                    }
                    status = false;
                }
                GC.KeepAlive(this);
                return status;
            }
            else
            {
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, "ProcessTot() Invalid LogTsIn or TableKey");
                }
                throw
                    new TableProcessingException("ProcessTot() Invalid LogTsIn or TableKey");
            }
        }
        
        // ***********************************************************
        // *
        // *  @brief removes TOT information for an specific Ts info.
        // *
        // *  @param[in,out]  gInTss        Input transport streams in current multiplex configuration.
        // *  @param[in]      LogTsIn       Logical id of the transport stream.
        // *  @param[in]      SubTableKey   Key of the sub table to remove.
        // *
        // *  @return
        // *   None.
        // *
        // ************************************************************
        public void RemoveTot(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey)
        {
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "Remove TOT");
            }
            if (!LogTsIn.IsUndefined && SubTableKey.m_TableId == (long) TableIdConst.Tot)
            {
                // GetTs given a description of a Ts
                LogTsSelType gSelTs = new LogTsSelType(LogTsIn);
                CTs m_gTs = (CTs)gInTss.GetTs(gSelTs);
                if (m_gTs != null)
                {
                    if (m_gLogging.IsInLevel(2))
                    {
                        m_gLogging.DebugLog(2, "Remove TOT " +
                            " NwId: " + m_gTs.OnwId.ToString() +
                            " TsId: " + m_gTs.TsId.ToString() +
                            " LogTsIn: " + m_gTs.LogTsId.ToString());
                    }
                    // Remove all TOT descriptors in current Transport Stream if any
                    m_gTs.ClearTotDescrs();
                    m_gTs.TotUid = Guid.Empty;
                }
                GC.KeepAlive(this);
            }
            else
            {
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, "RemoveTot() Invalid LogTsIn or TableKey");
                }
                throw
                    new TableProcessingException("RemoveTot() Invalid LogTsIn or TableKey");
            }
        }
        
        // ***********************************************************
        // *
        // *  @brief Resolves TOT from an array of section objects  .
        // *
        // *  @param[out]     gTs   Output transport stream .
        // *  @param[in]      gSections list of sections to be parsed.
        // *
        // *  @return
        // *   None.
        // * 
        // *  @exception TableContentException
        // *
        // *
        // ************************************************************
        private void ProcessTotLoop(CTs gTs, SectionHolderType[] gSections)
        {

            byte[] gSectionData = gSections[0].m_gSectionData;

            if (gSections.Length > 1) // TOT accepts only 1 section
            {
                UInt32 iLength = (UInt32) gSectionData.Length;
                byte bTableId = gSectionData[0];
                throw new TableContentException("ProcessTotLoop() more than one section" +
                    " TableId: " + bTableId.ToString() +
                    " DataLength: " + iLength.ToString());
            }

            int iOffset = 0;
            byte bTableId2 = gSectionData[0];
            //Length must be between 14 and 1024 bytes
            int iLength2 = gSectionData.Length;
            if (bTableId2 == (byte) TableIdConst.Tot && iLength2 >= 14 && iLength2 <= 1024) // TableId
            {
                int iSectionLength = 0;
                {
                    iSectionLength = (gSectionData[1] * 256 + gSectionData[2]) & 0x0FFF; //Mask with 1111 1111 1111
                    int iLengthCheck = iLength2 - 3; //total length minus first 3 bytes
                    if (iSectionLength != iLengthCheck)
                    {
                        throw
                            new TableContentException("ProcessTotLoop() Length check failed" +
                                " TableId: " + bTableId2.ToString() +
                                " DataLength: " + iLength2.ToString() +
                                " SectionLength " + iSectionLength.ToString());
                    }
                    iOffset = 10;// skip the first 10 bytes

                    //remove the CRC bytes to set iLoppEndEnd
                    int iLoopEnd = iLength2 - 4;

                    if (m_gLogging.IsInLevel(2))
                    {
                        m_gLogging.DebugLog(2, "Process TOT LOOP " +
                            " SectionLength: " + iSectionLength.ToString());
                    }
                    // Now we are at the start of the loop
                    PrivDataSpecifierType gPrivDataSpecifier = PrivDataSpecifierType.Undefined;
                    DescrTagScope eDescrTagScope = DescrTagScope.Public;

                    while (iOffset + 1 < iLoopEnd)
                    {
                        //the minimum size of a descriptor is 2 bytes here
                        byte bDescByteTag = gSectionData[iOffset];
                        byte bDescByteLength = gSectionData[iOffset + 1];
                        CDescr gDescriptor = null;
                        iOffset += 2;
                        int iBound = iOffset + bDescByteLength;
                        if (iBound > iLoopEnd)
                        {
                            throw
                                new TableContentException("ProcessTotLoop() Descr length check failed" +
                                    " TableId: " + bTableId2.ToString() +
                                    " Offset: " + iOffset.ToString() +
                                    " Tag: " + bDescByteTag.ToString() +
                                    " Length: " + bDescByteLength.ToString());
                        }
                        //check for private data specifier descriptor
                        if (bDescByteTag == 0x5F)  //Private Data Specifier 
                        {
                            if (bDescByteLength < 4)
                            {
                                throw
                                    new TableContentException("ProcessTotLoop() PrivateDataSpecifierDescr length check failed" +
                                        " TableId: " + bTableId2.ToString() +
                                        " Offset: " + iOffset.ToString() +
                                        " Tag: " + bDescByteTag.ToString() +
                                        " Length: " + bDescByteLength.ToString());
                            }
                            UInt64 PrivatePDS = (UInt64)gSectionData[iOffset + 1];
                            PrivatePDS += (UInt64)(gSectionData[iOffset] * 256);
                            PrivatePDS *= 256;
                            PrivatePDS += (UInt64)gSectionData[iOffset + 2];
                            PrivatePDS *= 256;
                            PrivatePDS += (UInt64)gSectionData[iOffset + 3];

                            gPrivDataSpecifier = new PrivDataSpecifierType((Int64)PrivatePDS);
                            eDescrTagScope = DescrTagScope.Private;
                        }

                        byte[] gTmp = new byte[bDescByteLength];
                        Array.Copy(gSectionData, iOffset, gTmp, 0, bDescByteLength);
                        DescrTagType gDescTag = new
                            DescrTagType(bDescByteTag);
                        // Add Descriptor to current Transport Stream
                        gDescriptor = new CDescr(
                            gDescTag, gPrivDataSpecifier, eDescrTagScope, gTmp, true);
                        gTs.TsTotDescrs.AddDescr(gDescriptor);

                        iOffset = iBound;

                        if (m_gLogging.IsInLevel(3))
                        {
                            DescrTagType tmp = gDescriptor.DescrTag;
                            m_gLogging.DebugLog(3, "TOT Descriptor " +
                                " DescrTag: " + tmp.ToString());
                        }
                    } // while
                    GC.KeepAlive(this);
                }
            }
            else
            {
                throw
                    new TableContentException("ProcessTotLoop() Basic check failed" +
                        " TableId: " + bTableId2.ToString() +
                        " DataLength: " + iLength2.ToString());
            }
        }

        private bool CompareDescrs(CDescrCollection gDescrs1, CDescrCollection gDescrs2)
        {
            if (gDescrs1 != null && gDescrs2 != null)
            {
                if (gDescrs1.NumDescrs != gDescrs2.NumDescrs)
                {
                    GC.KeepAlive(this);
                    return false;
                }
                for (int iDescr = 0; iDescr < gDescrs1.NumDescrs; ++iDescr)
                {
                    CDescr descr1 = gDescrs1[iDescr];
                    CDescr descr2 = gDescrs2[iDescr];
                    if (descr1.DescrTag != descr2.DescrTag) { return false; }
                    if (descr1.TagScope != descr2.TagScope) { return false; }
                    if (descr1.PrivDataSpecifier != descr2.PrivDataSpecifier) { return false; }
                    if (descr1.DescrData.Length != descr2.DescrData.Length) {  return false; }
                    for (int i = 0; i < descr1.DescrData.Length; ++i)
                    {
                        if(descr1.DescrData[i] != descr2.DescrData[i]) { return false; }
                    }
                }
                GC.KeepAlive(this);
                return true;
            }
            return false;
        } // CompareDescrs
    } // CTotProcessor
} // namespace TableProcessor00
