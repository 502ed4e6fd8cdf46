/*
 * Parses the sections of a Bouquet Association Table into the bouquets of a transport stream
 * collection. ProcessBat checks the subtable key, reads the bouquet_id from the first section,
 * finds or adds the Ts of the input LogTsId, removes that bouquet's earlier data with CleanBatInfo
 * and lets ProcessBatLoops read every section. Bouquet descriptors go to the bouquet on that Ts,
 * and each transport stream loop item feeds a bouquet of the same id on the matching Ts or on one
 * of its 'other' Tss. RemoveBat drops the same data using the key's table_id_extension.
 */
using System;
using GarleRio.Mux.CommonTypes;
using TableDefinitions;
using Logger;
using MultiplexConfig;

namespace TableProcessor00
{
    //----------------------------------------------------------------------
    // Processor for the Bouquet Association Table
    //
    public class CBatProcessor
    {
        //
        // Attributes
        //
        private CLogging m_gLogging;

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        //
        //  P U B L I C   M E T H O D S

        //
        // Creator to set Event- and Debug-LogHandler and LogLevel from outside
        // (Useful for debugging).
        //
        public CBatProcessor(LogHandlerType gEventLogHandler,
            LogHandlerType gDebugLogHandler, Int32 iLogLevel)
        {
            // The logger is the only field; all table data lives in the CTs collection handed to
            // each call, so nothing is carried between calls on this object.
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        public CBatProcessor()
        {
            m_gLogging = new CLogging();
        }

        //
        // Set Log-Level for CBatProcessor
        //
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            // GC.KeepAlive only keeps this instance reachable up to here; it has no effect on the
            // log level or on any result.
            GC.KeepAlive(this);
        }

        //
        // ProcessBat
        //
        public Boolean ProcessBat(CTsCollection gInTss, LogTsIdType LogTsIn, 
            SubTableKeyType SubTableKey, SectionHolderType[] gSections)
        {
            // Returns true once every section was parsed and false when the content was rejected;
            // an undefined LogTsIn, or a key that is not a current BAT, throws
            // TableProcessingException instead and leaves the collection untouched.
            CTs gTs;
            // Set only in the catch block, where it supplies the message for the debug and event
            // logs.
            TableContentException gException = null;
            if (m_gLogging.IsInLevel((int)CLogging.DebugLoggingLevel.DETAIL))
                m_gLogging.DebugLog((int)CLogging.DebugLoggingLevel.DETAIL, "Processing BAT");
            //
            // Sanity check
            //
            if (!LogTsIn.IsUndefined &&
                SubTableKey.m_TableId == TableIdConst.Bat && 
                SubTableKey.m_CurrentNextIndicator == 0x01)
            {
                //
                // Okay, seems to be a valid Bat
                //
                Boolean Status = true;
                gTs = null;   // This determines the CleanInfo actions for error handling
                // Stays Undefined until the bouquet_id has been read, so the catch block skips the
                // cleanup when the first section itself was rejected.
                BouquetIdType NewBouquetId = BouquetIdType.Undefined;

                try
                {
                    // Only the first section is read here; its bytes 3 and 4 hold the bouquet_id,
                    // and every section is checked again in ProcessBatLoops.
                    BouquetIdType BouquetId = GetBouquetIdFromBat(gSections);
                    //
                    // Get Ts associated with this table
                    //
                    NewBouquetId = BouquetId;
                    var gTsSelection = new LogTsSelType(LogTsIn);
                    gTs = gInTss.GetTs(gTsSelection);
                    // When no Ts has this LogTsIn yet, one with undefined original_network_id and
                    // transport_stream_id is added; it stays in the collection even if parsing
                    // fails below.
                    if (gTs == null)
                    {
                        //
                        // A new Ts appears on this LogTsIn.
                        //
                        gTs = new CTs(NwIdType.Undefined,
                            TsIdType.Undefined, LogTsIn);
                        gInTss.AddTs(gTs);
                    }

                    //
                    // Make structures clean first.
                    //
                    CleanBatInfo(gTs, NewBouquetId);
                    if (m_gLogging.IsInLevel((int)CLogging.DebugLoggingLevel.FULL))
                        m_gLogging.DebugLog((int)CLogging.DebugLoggingLevel.FULL, "Processing BAT" +
                            " OnwId: " + gTs.OnwId +
                            " TsId: " + gTs.TsId +
                            " LogTsIn: " + gTs.LogTsId +
                            " BAT BouquetId: " + NewBouquetId);
                    // Runs only after CleanBatInfo has removed this bouquet's earlier data:
                    // ProcessBatLoops only adds descriptors and never clears a collection, so
                    // without the cleanup the descriptors of the previous version would stay next
                    // to the new ones.
                    ProcessBatLoops(gTs, gSections);
                }
                catch (TableContentException tcEx)
                {
                    // Only TableContentException is caught here; any other exception leaves
                    // ProcessBat without the second cleanup.
                    gException = tcEx;
                    if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_ERRORS))
                        m_gLogging.DebugLog(CLogging.LOG_LEVEL_ERRORS,
                            gException.Message.ToString() + " \n" + gException.StackTrace.ToString());
                    m_gLogging.EventLog(gException.Message.ToString());
                    //
                    // Make structures clean again.
                    //
                    if (gTs != null)
                        if (!NewBouquetId.IsUndefined)
                            CleanBatInfo(gTs, NewBouquetId);
                    // After the cleanup above, false means the bouquet with the first section's id
                    // has been stripped again from the Ts and its other Tss.
                    Status = false;
                }
                return Status;
            }
            else
            {
                // A key with another table_id or a current_next_indicator other than 1 is not
                // treated as table content: it throws TableProcessingException rather than
                // returning false.
                if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_ERRORS))
                    m_gLogging.DebugLog(CLogging.LOG_LEVEL_ERRORS, "ProcessBatActual() Invalid LogTsIn or TableKey");
                throw new TableProcessingException("ProcessBat() Invalid LogTsIn or TableKey");
            }
        }

        //
        // RemoveBat
        //
        public void RemoveBat(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey)
        {
            // Removes the bouquet named in the key's table_id_extension after the same key checks
            // as ProcessBat; when no Ts has this LogTsIn there is nothing to remove and the call
            // returns quietly.
            if (m_gLogging.IsInLevel((int)CLogging.DebugLoggingLevel.DETAIL))
                m_gLogging.DebugLog((int)CLogging.DebugLoggingLevel.DETAIL, "Remove BAT");
            //
            // Sanity check
            //
            if (!LogTsIn.IsUndefined &&
                SubTableKey.m_TableId == TableIdConst.Bat &&
                SubTableKey.m_CurrentNextIndicator == 0x01)
            {
                var gTsSelection = new LogTsSelType(LogTsIn);
                CTs gTs = gInTss.GetTs(gTsSelection);
                if (gTs != null)
                {
                    if (m_gLogging.IsInLevel((int)CLogging.DebugLoggingLevel.FULL))
                        m_gLogging.DebugLog((int)CLogging.DebugLoggingLevel.FULL, "Remove BAT " +
                            " OnwId: " + gTs.OnwId +
                            " TsId: " + gTs.TsId +
                            " LogTsIn: " + gTs.LogTsId +
                            " BouquetId: " + SubTableKey.m_TableIdExtension);
                    // The key's table_id_extension is the bouquet_id here, matching bytes 3 and 4
                    // of the BAT sections that ProcessBat reads.
                    var BouquetId = new BouquetIdType(SubTableKey.m_TableIdExtension);
                    CleanBatInfo(gTs, BouquetId);
                }
                GC.KeepAlive(this);
            }
            else
            {
                if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_ERRORS))
                    m_gLogging.DebugLog(CLogging.LOG_LEVEL_ERRORS, "RemoveBatActual() Invalid LogTsIn or TableKey");
                throw new TableProcessingException("RemoveBatActual() Invalid LogTsIn or TableKey");
            }
        }

        //
        // CleanBatInfo
        //
        // Cut the given 'BouquetId' from the ongoing and other Tss
        //
        private void CleanBatInfo(CTs gTs, BouquetIdType BouquetId)
        {
            //
            // First get rid of the Bouquet in OngoingTs
            //
            var gOngoingDvbBouquetSelection = new DvbBouquetSelType(BouquetId);
            // The Ts that carried the BAT loses its bouquet of this id outright, without any
            // HasRelations check; the other Tss below may keep theirs.
            CBouquet gOngoingBouquet = gTs.TsBouquets.GetBouquet(gOngoingDvbBouquetSelection);
            if (gOngoingBouquet != null)
                gTs.TsBouquets.RemoveBouquet(gOngoingBouquet);
            //
            // Now to the other Tss
            //
            for (var i = 0; i < gTs.TsOtherTss.NumTss; )
            {
                // i is advanced only when the current other Ts is kept; after RemoveTs the loop
                // reads the same index again instead of moving on.
                CTs gOtherTs = gTs.TsOtherTss[i];
                //
                // Get the associated Bouquet in the current 'other' Ts
                //
                var gDvbBouquetSelection = new DvbBouquetSelType(BouquetId);
                CBouquet gOtherBouquet = gOtherTs.TsBouquets.GetBouquet(gDvbBouquetSelection);
                //
                // Cut The bouquet, this also involves the secondary loop.
                //
                if (gOtherBouquet != null)
                {
                    // Only what a BAT writes is reset, the second loop descriptors and BatUid;
                    // HasRelations then decides whether the bouquet, and after it the Ts, are
                    // still kept.
                    gOtherBouquet.ClearBat2LoopDescrs();
                    gOtherBouquet.BatUid = Guid.Empty;

                    // Remove Bouquet from Ts if it has no more relation information
                    if (!gOtherBouquet.HasRelations)
                        gOtherTs.TsBouquets.RemoveBouquet(gOtherBouquet);
                    // 
                    // Delete the 'other' Ts if it has no relation information
                    // anymore.
                    //
                    if (!gOtherTs.HasRelations)
                        gTs.TsOtherTss.RemoveTs(gOtherTs);
                    else
                        i++;
                }
                else
                    i++;
            }
            GC.KeepAlive(this);
            return;
        }

        //------------------------------------------------------------------
        //------------------------------------------------------------------
        //
        //  P R I V A T E   M E T H O D S

        //
        // GetBouquetIdFromBat
        //
        private BouquetIdType GetBouquetIdFromBat(SectionHolderType[] gSections)
        {
            // The caller must pass at least one section; only the first is checked here, its
            // table_id must be the BAT id and its size 16 to 1024 bytes, else
            // TableContentException names the table_id and size.
            Byte[] gSectionData = gSections[0].m_gSectionData;
            //
            // Basic checks
            //
            var iTableId = (Byte)gSectionData[0x00];
            if (iTableId == TableIdConst.Bat)
            {
                Int32 iDataLength = gSectionData.Length;
                // 16 bytes is a BAT with both loops empty: 8 header bytes, two 2-byte loop lengths
                // and the 4-byte CRC_32; 1024 bytes bounds a whole section.
                if (iDataLength >= 16 && iDataLength <= 1024)
                {
                    // The bouquet_id is the big-endian table_id_extension in bytes 3 and 4, e.g.
                    // 0x12 and 0x34 give 0x12 * 0x100 + 0x34 = 4660.
                    var BouquetId = new BouquetIdType(gSectionData[3] * 0x100 + gSectionData[4]);
                    GC.KeepAlive(this);
                    return BouquetId;
                }
            }
            throw new TableContentException("GetBouquetIdFromBat() Basic check failed" +
                " TableId: " + ((Byte) iTableId) +
                " DataLength: " + gSectionData.Length);
        }


        //
        // ProcessBatLoops
        //
        private void ProcessBatLoops(CTs gTs, SectionHolderType[] gSections)
        {
            // Walks every section in order and adds its descriptors to bouquets; nothing is
            // cleared here, so the sections of one BAT add to the same descriptor collections, and
            // a failed check throws TableContentException with the descriptors read so far already
            // stored.
            Byte[] gSectionData = null;
            Int64 iPos;

            for (var iSecNr = 0; iSecNr < gSections.Length; iSecNr++)
            {
                gSectionData = gSections[iSecNr].m_gSectionData;
                //
                // Basic consistency checks on section
                //
                var iTableId = (Byte) gSectionData[0];
                var iDataLength = gSectionData.Length;
                // Every section is checked again because GetBouquetIdFromBat has only looked at
                // the first one.
                if (iTableId != TableIdConst.Bat || iDataLength < 16 || iDataLength > 1024)
                    throw new TableContentException("ProcessBatLoop() " +
                        "Basic check failed" +
                        " TableId: " + (Byte)gSectionData[0] +
                        " DataLength: " + gSectionData.Length +
                        " SectionNr: " + iSecNr);
                //
                // Check SectionLength
                //
                Int32 iSectionLength = ((gSectionData[1] * 0x100) +
                                         gSectionData[2]) & 0x0FFF;
                // section_length counts the bytes after byte 2, so a 40-byte section must carry
                // 37, e.g. 0xF0 0x25 in bytes 1 and 2; the 0x0FFF mask drops the top 4 flag bits.
                if (iSectionLength != iDataLength - 3)
                    throw new TableContentException("ProcessBatLoops() " +
                        "BAT section length check failed" +
                        " TableId: " + (Byte) gSectionData[0] +
                        " SectionNr: " + iSecNr +
                        " BatSectionLength: " + iSectionLength +
                        " DataLength: " + gSectionData.Length);
                //
                // Now get the BouquetId from the header, 
                // mandatory for bat, so don't check result code.
                //
                var iBouquetId = (UInt16) ((Int32) (gSectionData[3] * 0x100) +
                                            (Int32) gSectionData[4]);
                //
                // Get the Bouquet to fill
                //
                var gDvbBouquetSelection = new DvbBouquetSelType(
                    new BouquetIdType(iBouquetId));
                // The bouquet_id is read per section, so each section fills the bouquet named in
                // its own header on the Ts that carried the BAT; a missing one is created with
                // that Ts's ids.
                CBouquet gBouquet = gTs.TsBouquets.GetBouquet(gDvbBouquetSelection);
                if (gBouquet == null)
                {
                    //
                    // Create the Bouquet
                    //
                    gBouquet = new CBouquet(gTs.OnwId, gTs.TsId, gTs.LogTsId,
                        new BouquetIdType(iBouquetId));
                    gTs.TsBouquets.AddBouquet(gBouquet);
                }
                //
                // A BAT defines the premier bouquet for this TsIdentification,
                // Also define a Guid for this version of bouquet.
                //
                var NewBatUid = Guid.NewGuid();
                // A new Guid is drawn per section, so after a multi-section BAT the bouquet holds
                // the Guid of its last section.
                gBouquet.BatUid = NewBatUid;
                //
                // For later checking, remember EndPos of the table
                //
                Int32 iEndPos = gSectionData.Length - 4;
                //
                // Get the first descriptorsLength
                //
                var iDescrLoopLength = ((gSectionData[8] * 0x100) +
                                         gSectionData[9]) & 0x0FFF;
                // iEndPos is the section size minus the 4 CRC_32 bytes; the 12-bit
                // bouquet_descriptors_length from bytes 8 and 9 plus the 10 bytes before the loop
                // must fit inside it, e.g. 0xF0 0x0C gives 12 and a loop from 10 up to 22.
                if (iDescrLoopLength + 10 > iEndPos)
                    throw new TableContentException("ProcessBatLoops() " +
                        "BouquetDescrLength length check failed" +
                        " TableId: " + (Byte) gSectionData[0] +
                        " SectionNr: " + iSecNr +
                        " BouquetDescrLength: " + iDescrLoopLength);
                //
                // Looks okay, pass it through now.
                //
                if (m_gLogging.IsInLevel((int)CLogging.DebugLoggingLevel.FULL))
                    m_gLogging.DebugLog((int)CLogging.DebugLoggingLevel.FULL, "Process BAT Loops " +
                        " SectionNr: " + @iSecNr +
                        " SectionLength: " + iSectionLength +
                        " BouquetId: " + gBouquet.BouquetId);
                //
                // First Process the first descriptor loop (bouquet descriptors)
                //
                PrivDataSpecifierType gActiveDataSpecifier = PrivDataSpecifierType.Undefined;
                // The specifier state starts public for each section's first loop, and a
                // private_data_specifier_descriptor switches every later descriptor of that loop
                // to private scope under its value.
                DescrTagScope gActiveScope = DescrTagScope.Public;

                iPos = 10;
                var iPosEnd = (int)iDescrLoopLength + 10;
                // Two bytes are needed for tag and length; a single leftover byte before iPosEnd
                // ends the loop without being read.
                while (iPos + 1 < iPosEnd)  // at least tag, length
                {
                    Byte iTag = gSectionData[iPos];
                    Byte iLength = gSectionData[iPos + 1];
                    iPos = iPos + 2;
                    var iNextPos = (Int32)iPos + iLength;
                    // A descriptor whose length reaches past the loop end rejects the whole
                    // section; iNextPos may equal iPosEnd, which ends the loop exactly.
                    if (iNextPos > iPosEnd)
                        throw new TableContentException("ProcessBatLoops()-1 " +
                            "DescrLength length check failed" +
                            " TableId: " + (Byte) gSectionData[0] +
                            " SectionNr: " + iSecNr +
                            " Offset: " + (Int32) iPos +
                            " Tag: " + iTag +
                            " Length: " + iLength);

                    //
                    // Check the tag of the descriptor 
                    //
                    if (iTag == DescrConst.PrivateDataSpecifier)
                    {
                        // The specifier value needs 4 payload bytes; without this check a shorter
                        // private_data_specifier_descriptor would be read past its own end.
                        if (iLength < 4)
                            throw new TableContentException("ProcessBatLoops()-1 " +
                                "PrivateDataSpecifierDescr length check failed" +
                                " TableId: " + (Byte) gSectionData[0] +
                                " SectionNr: " + iSecNr +
                                " Offset: " + (Int32) iPos +
                                " Tag: " + DescrConst.PrivateDataSpecifier +
                                " Length: " + iLength);

                        // The first four payload bytes are combined big-endian, e.g. 0x00 0x00
                        // 0x01 0x02 give 0x0102 = 258; any further bytes of the descriptor are not
                        // part of the value.
                        var iData = (UInt32)((((gSectionData[iPos + 1] +
                            (gSectionData[iPos] * 0x100)) * 0x100) +
                            gSectionData[iPos + 2]) * 0x100 +
                            gSectionData[iPos + 3]);
                        var NewPrivSpecifier = new PrivDataSpecifierType(iData);
                        gActiveDataSpecifier = NewPrivSpecifier;
                        // The specifier descriptor itself is stored below with the new value,
                        // since the state is changed before the descriptor is built.
                        gActiveScope = DescrTagScope.Private;
                    }
                    //
                    // Now the descriptor can be added, even if the table
                    // itself only defines a list of tags.
                    //
                    var aDescr = new Byte[iLength];
                    // Only the payload after tag and length is copied; the tag goes into
                    // DescrTagType, and every descriptor is kept whatever its tag.
                    Array.Copy(gSectionData, (int)iPos, aDescr, 0, iLength);
                    var DescrTag = new DescrTagType(iTag);
                    var gDescr = new CDescr(DescrTag,
                        gActiveDataSpecifier, gActiveScope, aDescr, true);
                    // Bat1LoopDescrs belongs to the bouquet on the Ts that carried the BAT, looked
                    // up at the start of this section.
                    gBouquet.Bat1LoopDescrs.AddDescr(gDescr);
                    //
                    // To the next descriptor
                    //
                    iPos = iNextPos;
                    if (m_gLogging.IsInLevel((int)CLogging.DebugLoggingLevel.DETAIL))
                        m_gLogging.DebugLog((int)CLogging.DebugLoggingLevel.DETAIL,
                            "BAT first Loop Descriptor " +
                            " DescrTag: " + gDescr.DescrTag);
                }

                //
                // Now process the TransportStreamLoop
                //
                iPos = iPosEnd;
                // The 12-bit transport_stream_loop_length follows right after the first loop; the
                // loop it announces must end by iEndPos, before the CRC_32.
                var iTsLoopLength = ((gSectionData[iPos] * 0x100) +
                                      gSectionData[iPos + 1]) & 0x0FFF;
                iPos = iPos + 2;
                if (iPos + iTsLoopLength > iEndPos)
                    throw new TableContentException("ProcessBatLoops() " +
                        "TsLoopLength check failed" +
                        " TableId: " + (Byte) gSectionData[0] +
                        " SectionNr: " + iSecNr +
                        " Offset: " + iPos +
                        " iTsLoopLength: " + iTsLoopLength);

                var iEndPosTsLoop = (Int32)iPos + iTsLoopLength;
                // Each item needs 6 bytes: transport_stream_id, original_network_id and the 12-bit
                // descriptors length; e.g. 00 01 00 02 F0 06 gives TsId 1, OnwId 2 and 6 bytes of
                // descriptors.
                while (iPos + 5 < iEndPosTsLoop)  // at least TsId, OrgNwId, descriptor length
                {
                    //
                    // Process Ts Loop
                    //
                    var iTsId = (gSectionData[iPos + 1] +
                                  (gSectionData[iPos] * 0x100));
                    var iOnwId = (gSectionData[iPos + 2] * 0x100) +
                                  gSectionData[iPos + 3];
                    var iDescrLength = ((gSectionData[iPos + 4] * 0x100) +
                                         gSectionData[iPos + 5]) & 0x0FFF;
                    iPos = iPos + 6;

                    // iEndPosLoop is where this item's descriptors end and the next item begins;
                    // it may not pass the end of the transport stream loop.
                    var iEndPosLoop = iDescrLength + iPos;
                    //
                    // Check it
                    //
                    if (iEndPosLoop > iEndPosTsLoop)
                        throw new TableContentException("ProcessBatLoops() " +
                            "DescrLoopLength check failed" +
                            " TableId: " + gSectionData[0] +
                            " SectionNr: " + iSecNr +
                            " Offset: " + iPos +
                            " DescrLoopLength: " + iDescrLength);

                    var TsIdSel = new TsIdType(iTsId);
                    CTs gOtherTs = null;
                    // An item naming the carrying Ts itself, by both transport_stream_id and
                    // original_network_id, writes into gTs, so that Ts can hold both loops of the
                    // bouquet.
                    if (gTs.TsId == TsIdSel)
                    {
                        var OnwIdSel = new NwIdType(iOnwId);
                        if (gTs.OnwId == OnwIdSel)
                            gOtherTs = gTs;
                    }
                    if (gOtherTs == null)
                    {
                        var gOtherTsSelection = new DvbTsSelType(new NwIdType(iOnwId), new TsIdType(iTsId));
                        // Otherwise the Ts is looked up among the 'other' Tss of the carrying Ts
                        // by its DVB ids.
                        gOtherTs = gTs.TsOtherTss.GetTs(gOtherTsSelection);
                    }
                    if (gOtherTs == null)
                    {
                        // When none matches, it is created with an undefined LogTsId and attached
                        // to the carrying Ts.
                        gOtherTs = new CTs(new NwIdType(iOnwId), new TsIdType(iTsId), LogTsIdType.Undefined);
                        gTs.AddOtherTs(gOtherTs);
                    }
                    // gBouquet now switches from the carrying Ts's bouquet to the one on the
                    // item's Ts; the next section looks up the carrying bouquet again at its
                    // start.
                    gBouquet = gOtherTs.TsBouquets.GetBouquet(new DvbBouquetSelType(
                        new BouquetIdType(iBouquetId)));
                    if (gBouquet == null)
                    {
                        //
                        // Create the Bouquet
                        //
                        gBouquet = new CBouquet(gOtherTs.OnwId, gOtherTs.TsId, gOtherTs.LogTsId,
                            new BouquetIdType(iBouquetId));
                        gOtherTs.TsBouquets.AddBouquet(gBouquet);
                    }
                    //
                    // Now process second Loop, descriptors found there are
                    // added to the Ts/Bouquet descriptor list pointed to by
                    // gBouquet (set in the loop body).
                    //
                    if (m_gLogging.IsInLevel((int)CLogging.DebugLoggingLevel.FULL))
                        m_gLogging.DebugLog((int)CLogging.DebugLoggingLevel.FULL, "BAT TS Loop " +
                                " BouquetId: " + gOtherTs.OnwId +
                                " TsId: " + gOtherTs.TsId);
                    // The specifier state is reset for every item, so a
                    // private_data_specifier_descriptor neither carries over from the first loop
                    // nor affects the next item.
                    gActiveDataSpecifier = PrivDataSpecifierType.Undefined;
                    gActiveScope = DescrTagScope.Public;
                    if (iPos + 1 < iEndPosLoop)
                    {
                        // Same two-byte minimum and end check as in the first loop, here bounded
                        // by this item's iEndPosLoop.
                        while (iPos + 1 < iEndPosLoop)  // at least tag, length
                        {
                            Byte iDescrTag = gSectionData[iPos];
                            Byte iDescrLen = gSectionData[iPos + 1];
                            iPos = iPos + 2;
                            var iNextDescrPos = iPos + iDescrLen;
                            if (iNextDescrPos > iEndPosLoop)
                                throw new TableContentException("ProcessBatLoops()-2 " +
                                    "Descr length check failed" +
                                    " TableId: " + gSectionData[0] +
                                    " SectionNr: " + iSecNr +
                                    " Offset: " + @iPos +
                                    " Tag: " + iDescrTag +
                                    " Length: " + iDescrLen);
                            //
                            // Check the tag of the descriptor 
                            //
                            if (iDescrTag == DescrConst.PrivateDataSpecifier)
                            {
                                // Same 4-byte minimum as in the first loop before the specifier
                                // value is read big-endian.
                                if (iDescrLen < 4)
                                    throw new TableContentException("ProcessBatLoops()-2 " +
                                        "PrivateDataSpecifierDescr length check failed" +
                                        " TableId: " + gSectionData[0] +
                                        " SectionNr: " + iSecNr +
                                        " Offset: " + iPos +
                                        " Tag: " + DescrConst.PrivateDataSpecifier +
                                        " Length: " + iDescrLen);

                                UInt32 iData = (UInt32)((((gSectionData[iPos + 1] +
                                    (gSectionData[iPos] * 0x100)) * 0x100) +
                                    gSectionData[iPos + 2]) * 0x100 +
                                    gSectionData[iPos + 3]);
                                var NewPrivDataSpecifierType =
                                    new PrivDataSpecifierType(iData);
                                gActiveDataSpecifier = NewPrivDataSpecifierType;
                                gActiveScope = DescrTagScope.Private;
                            }
                            //
                            // Now the descriptor can be added, even if the table
                            // itself only defines a list of tags.
                            //
                            var a2Descr = new Byte[iDescrLen];
                            Array.Copy(gSectionData, (int)iPos,
                                a2Descr, 0, iDescrLen);
                            var DescrTag2 = new DescrTagType(iDescrTag);
                            var gDescr = new CDescr(DescrTag2,
                                gActiveDataSpecifier, gActiveScope, a2Descr, true);
                            // The item's descriptors go to Bat2LoopDescrs of the bouquet on the
                            // item's Ts, alongside any added there from earlier sections.
                            gBouquet.Bat2LoopDescrs.AddDescr(gDescr);
                            if (m_gLogging.IsInLevel((int)CLogging.DebugLoggingLevel.DETAIL))
                                m_gLogging.DebugLog((int)CLogging.DebugLoggingLevel.DETAIL,
                                    "BAT second Loop Descriptor " +
                                    " DescrTag: " + gDescr.DescrTag);
                            //
                            // To the next descriptor
                            //
                            iPos = iNextDescrPos;
                        }
                    }
                }

                //
                // Another section to process
                //
            }
            GC.KeepAlive(this);
            return;
        }
    }
}
