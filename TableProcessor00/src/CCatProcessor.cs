/*
 * Parses CAT sections for one logical transport stream and records each CA descriptor found as a
 * CA component in that stream's EMM set in a shared CTsCollection. ProcessCat checks the sub-table
 * key, finds the stream or creates and adds it, clears its old EMM entries, then hands the
 * sections to ProcessCatLoop. ProcessCatLoop checks each section's bounds and length and walks its
 * descriptors. A content error in any section clears the whole EMM set and makes ProcessCat return
 * false. RemoveCat clears the same stream's EMMs and CatUid, so both public methods change the
 * same CTs objects.
 */
using System;
using GarleRio.Mux.CommonTypes;
using Logger;
using MultiplexConfig;
using TableDefinitions;

namespace TableProcessor00
{
    public class CCatProcessor
    {
        /// <summary>
        /// Logger built by whichever constructor runs; every debug line is gated on IsInLevel so
        /// message strings are only built when the level allows them.
        /// </summary>
        private CLogging m_gLogging;

        public CCatProcessor(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>
        /// Uses CLogging's default setup instead of caller-supplied handlers and level.
        /// </summary>
        public CCatProcessor()
        {
            m_gLogging = new CLogging();
        }

        /// <summary>
        /// Changes the level used by every later IsInLevel check in this instance.
        /// </summary>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Returns true once all sections parse and a new CatUid is set, or false after a
        /// TableContentException, with the EMM set emptied; a wrong key or undefined LogTsIn throws
        /// instead of returning false.
        /// </summary>
        public bool ProcessCat(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey, SectionHolderType[] gSections)
        {
            /* Process CAT
             * @note: The LogTsIn TsId is converted to the orgTsId
             * @param gInTss: Output tss for CRM processing and shared lbrary with this processor
             * @param LogTsIn: log ts id of the ts being processed
             * @param SubTableKey: relevant key data in the subTable, key member are TableId and CurrentNextIndicator
            */
            const byte cTableId = 1;
            const byte cCurrentNextIndicatorCurrent = 1;

            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "Processing CAT");
            }

            // Only the current version (indicator 1) of table id 1 for a defined log TS is
            // accepted; a next-version sub-table reaches the else branch and throws before any
            // stream is touched.
            if (!LogTsIn.IsUndefined && SubTableKey.m_TableId == cTableId && SubTableKey.m_CurrentNextIndicator == cCurrentNextIndicatorCurrent)
            {
                bool bRetCode = true;
                CTs gActOrgTs = null;
                TableContentException gException = null;
                try
                {
                    //Get the CTs for the orgTsId
                    LogTsSelType gLogTsId = new LogTsSelType(LogTsIn);
                    // The stream is looked up by its logical TS id only, so network and TS ids
                    // play no part in the match.
                    gActOrgTs = gInTss.GetTs(gLogTsId);
                    // Create ts if not found
                    if (gActOrgTs == null)
                    {
                        // A stream first seen through its CAT has only its log TS id known, so
                        // network and TS ids start undefined; it is added before parsing so even a
                        // failed parse leaves it in the collection.
                        gActOrgTs = new CTs(NwIdType.Undefined, TsIdType.Undefined, LogTsIn);
                        gInTss.AddTs(gActOrgTs);
                    }
                    else
                    {
                        // clear the emmpid set
                        gActOrgTs.ClearEmms();
                    }
                    if (m_gLogging.IsInLevel(2))
                    {
                        NwIdType gNwId = gActOrgTs.OnwId;
                        TsIdType gTsId = gActOrgTs.TsId;
                        LogTsIdType gLogId = gActOrgTs.LogTsId;
                        m_gLogging.DebugLog(2, "Processing CAT " 
                            + " NwId: " + gNwId.ToString()
                            + " TsId: " + gTsId.ToString() 
                            + " LogTsIn: " + gLogId.ToString());
                    }
                    // Loop over the sections
                    ProcessCatLoop(gActOrgTs, gSections);

                    // Generate new CatUid
                    Guid gCatUid = Guid.NewGuid();
                    // Reached only when every section parsed, so each successful call stores a
                    // fresh Guid even for unchanged content; after a failure the previous CatUid
                    // is left as it was.
                    gActOrgTs.CatUid = gCatUid;
                }
                catch (TableContentException e)
                {
                    // Earlier sections may already have added CA components before a later section
                    // failed, so the EMM set is cleared below to leave no partial result.
                    gException = e;

                    if (m_gLogging.IsInLevel(0))
                    {
                        m_gLogging.DebugLog(0, e.Message + " \n" + e.StackTrace);
                    }
                    m_gLogging.EventLog(gException.Message);

                    // Make sure all EMM tables are empty
                    if (gActOrgTs != null)
                    {
                        gActOrgTs.ClearEmms();
                    }
                    bRetCode = false;
                }
                // Keeps this instance reachable until the method has finished with its logger.
                GC.KeepAlive(this);
                return bRetCode;
            }
            else
            {
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, "ProcessCat() Invalid LogTsIn or TableKey");
                }
                // Unlike TableContentException, this exception is not caught here and goes to the
                // caller.
                throw new TableProcessingException("ProcessCat() Invalid LogTsIn or TableKey");
            }
        }

        /// <summary>
        /// Uses the same key rules as ProcessCat; a stream not in the collection is not an error
        /// and nothing changes.
        /// </summary>
        public void RemoveCat(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey)
        {
            /* Remove CAT 
            * @note: The LogTsIn TsId is converted to the orgTsId
            * @param gInTss: Output tss for CRM processing and shared lbrary with this processor
            * @param LogTsIn: Log Ts Id
            * @param SubTableKey: relevant key data in the subTable, key member are TableId and CurrentNextIndicator
            */
            const byte cTableId = 1;
            const byte cCurrentNextIndicatorCurrent = 1;

            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "Remove CAT");
            }

            if (!LogTsIn.IsUndefined && SubTableKey.m_TableId == cTableId && SubTableKey.m_CurrentNextIndicator == cCurrentNextIndicatorCurrent)
            {
                //Get the CTs for the orgTsId
                LogTsSelType gLogTsId = new LogTsSelType(LogTsIn);
                CTs gActOrgTs = gInTss.GetTs(gLogTsId);
                if (gActOrgTs != null)
                {
                    if (m_gLogging.IsInLevel(2))
                    {
                        NwIdType gNwId = gActOrgTs.OnwId;
                        TsIdType gTsId = gActOrgTs.TsId;
                        LogTsIdType gLogId = gActOrgTs.LogTsId;
                        m_gLogging.DebugLog(2, "Remove CAT "
                            + " NwId: " + gNwId.ToString()
                            + " TsId: " + gTsId.ToString()
                            + " LogTsIn: " + gLogId.ToString());
                    }
                    gActOrgTs.ClearEmms();
                    // Guid.Empty paired with an empty EMM set marks the stream as having no CAT.
                    gActOrgTs.CatUid = Guid.Empty;
                }

                GC.KeepAlive(this);
            }
            else
            {
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, "RemoveCat() Invalid LogTsIn or TableKey");
                }
                throw new TableProcessingException("RemoveCat() Invalid LogTsIn or TableKey");
            }
        }

        /// <summary>
        /// Throws TableContentException on the first bad section or descriptor; components from
        /// sections before it have already been added to gTs.TsEmms.
        /// </summary>
        private void ProcessCatLoop(CTs gTs, SectionHolderType[] gSections)
        {
            // loop over the sections
            for (int iSectionIdx = 0; iSectionIdx < gSections.Length; iSectionIdx++)
            {
                Byte[] data = gSections[iSectionIdx].m_gSectionData;

                // The basic checks
                if (data.Length < 12 || data.Length > 1024 || data[0] != TableIdConst.Cat)
                {
                    // The 12-byte minimum is the 8 header bytes plus the 4 CRC bytes, a section
                    // with no descriptors; the empty-array case is covered by the ternary in the
                    // message.
                    throw new TableContentException("ProcessCatLoop() Basic check failed" +
                        " TableId: " + (data.Length > 0 ? data[0].ToString() : "none") +
                        " DataLength: " + data.Length +
                        " SectionNr: " + iSectionIdx);
                }
                // check the length
                Int32 iSectionLength = (((Int32)data[1] << 8) | (Int32)data[2]) & 0xFFF;
                // The 12-bit length counts the bytes after itself, e.g. a 16-byte section with
                // bytes 1 and 2 equal to 0xB0 0x0D gives 0xB00D & 0xFFF = 13, which equals 16 - 3.
                Int32 iLength = data.Length - 3;
                if (iSectionLength != iLength)
                {
                    throw new TableContentException("ProcessCatLoop() Length check failed" +
                        " TableId: " + data[0] +
                        " DataLength: " + data.Length +
                        " SectionLength " + iSectionLength +
                        " SectionNr: " + iSectionIdx);
                }

                // Descriptors start right after the 8-byte header and stop before the trailing
                // CRC, which is not parsed here.
                const int cDescrStart = 8;
                const int cCrc32Length = 4;
                const int cMinDescriptorLength = 3;

                // Keep track of the current position
                int iPos = cDescrStart;
                // Exclusive end of the descriptor area; for a 12-byte section it is 8, so the loop
                // below is skipped.
                int iDataLength = data.Length - cCrc32Length;
                if (m_gLogging.IsInLevel(2))
                {
                    m_gLogging.DebugLog(2, "Process CAT LOOP " 
                        + " SectionNr: " + iSectionIdx 
                        + " SectionLength: " + iSectionLength);
                }
                // loop over the descriptors
                if (iPos + 1 < iDataLength)
                {
                    // Both the loop guard and its repeat condition need the tag and length bytes
                    // before the CRC, so a single stray byte before the CRC ends the loop without
                    // an error.
                    do
                    {
                        // Get first byte of descriptor
                        byte bInitialByte = data[iPos];

                        // Validate descriptor length
                        byte bLength = data[iPos + 1];
                        iPos += cMinDescriptorLength - 1; // Don't include initial byte and length
                        // For example, tag at 8 with length 4 moves iPos to 10 and ends at 14; an
                        // end exactly equal to iDataLength is allowed.
                        Int32 iEndPosition = iPos + bLength;
                        if (iEndPosition > iDataLength)
                        {
                            throw new TableContentException("ProcessCatLoop() Descr length check failed" +
                                " TableId: " + data[0] +
                                " SectionNr: " + iSectionIdx +
                                " Offset: " + iPos +
                                " Tag: " + bInitialByte +
                                " Length: " + bLength);
                        }

                        //process the desceiptor
                        if (bInitialByte == 0x09) // Is the descriptor a CA descriptor
                        {
                            // Four bytes are the least needed to read the 16-bit CAS id and the
                            // 13-bit PID below.
                            const int cMinCARequiredLen = 4;
                            if (bLength < cMinCARequiredLen)
                            {
                                throw new TableContentException(
                                    "ProcessCatLoop() CA Descr length check failed" +
                                    " TableId: " + data[0] +
                                    " SectionNr: " + iSectionIdx +
                                    " Offset: " + iPos +
                                    " Tag: " + bInitialByte +
                                    " Length: " + bLength);
                            }

                            // Handle description of this elementary PID.
                            Int32 iCasId = (data[iPos + 1] + (data[iPos] << 8));
                            // For payload bytes 0x06 0x04 0xE1 0x23, the CAS id is 0x0604 = 1540
                            // and the PID is (0xE123 & 0x1FFF) = 0x0123 = 291; the top 3 bits of
                            // the third byte are dropped.
                            Int32 iPid = (((data[iPos + 2] << 8) | data[iPos + 3]) & 0x1FFF);
                            // The payload after the length byte, not the tag or length, is copied
                            // so the descriptor does not share the section buffer.
                            byte[] data_copy = new byte[bLength];
                            Array.Copy(data, iPos, data_copy, 0, bLength);
                            DescrTagType gDskTag = new DescrTagType((byte)bInitialByte);
                            CDescr gDescriptor = new CDescr(gDskTag, PrivDataSpecifierType.Undefined, 0, data_copy, (bLength != 0));
                            CasIdType gCasId = new CasIdType(iCasId);
                            PidType gPid = new PidType(iPid);
                            LogTsIdType gLogTsId = gTs.LogTsId;
                            TsIdType gTsId = gTs.TsId;
                            // The element takes the stream's current network and TS ids, which can
                            // still be undefined for a stream created in ProcessCat.
                            CElem gElem = new CElem(gTs.OnwId, gTsId, gLogTsId, gPid);
                            CCaComp gEmmDefinition = new CCaComp(gElem, gCasId, gDescriptor);
                            gTs.TsEmms.AddCaComp(gEmmDefinition);
                            if (m_gLogging.IsInLevel(2))
                            {
                                int iPid1 = iPid;
                                int iCasId1 = iCasId;
                                m_gLogging.DebugLog(2, "EMM found "
                                    + " CA PID: " + iPid1.ToString()
                                    + " CAS ID: " + iCasId1.ToString()); 
                            }
                        }
                        else
                        {
                            if (m_gLogging.IsInLevel(3))
                            {
                                byte bInitialByte1 = bInitialByte;
                                m_gLogging.DebugLog(3, "Other Descr in CAT Loop "
                                    + " DescrTag: " + bInitialByte1); 
                            }
                        }
                        // Jumps past the payload, so descriptors with other tags are skipped after
                        // the same length check.
                        iPos = iEndPosition;
                    }
                    while (iPos + 1 < iDataLength);

                }
            }
            // Keeps the processor reachable until its logger is no longer needed in this method.
            GC.KeepAlive(this);
        }

    }
}
