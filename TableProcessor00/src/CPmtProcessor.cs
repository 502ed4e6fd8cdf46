/*
 * Parses a PMT section and writes its contents into a matching service of the transport-stream
 * configuration, or clears that content again. ProcessPmt checks the sub-table key and finds the
 * TS. It then reads the service id, PCR PID, first-loop descriptors and component loop from the
 * first section's bytes, each helper re-checking the header itself. Layout or length errors raise
 * TableContentException; ProcessPmt catches these and clears the service's PMT state so no
 * half-filled result remains. Key, TS or service-id mismatches raise TableProcessingException and
 * are not caught here.
 */
#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;
using System.Xml.Schema;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using Logger;
using TableDefinitions;

namespace TableProcessor00
{
    public partial class CPmtProcessor
    {
        /// <summary>
        /// Log levels passed to m_gLogging; the smaller number is the more severe message class, so
        /// Error is 0 and Debug is 3.
        /// </summary>
        private const int LogLevelError = 0;
        private const int LogLevelWarning = 1;
        private const int LogLevelDebugVerbose = 2;
        private const int LogLevelDebug = 3;

        /// <summary>
        /// Table id of a PMT section; the sub-table key must carry it and so must byte 0 of the
        /// section.
        /// </summary>
        private const byte TableId02 = 0x02;
        private const int CurrentNextIndicatorCurrent = 1;
        /// <summary>
        /// The fixed PMT header is 12 bytes, from table_id through program_info_length; the first
        /// descriptor loop starts at this offset.
        /// </summary>
        private const int PmtSectHdrLength = 12;
        /// <summary>
        /// Smallest section accepted: 12 header bytes plus 4 trailing bytes is 16, so a 15-byte
        /// limit only guarantees indices up to 11 exist before the header fields are read.
        /// </summary>
        private const int PmtSectMinLength = 15;
        /// <summary>
        /// Each component entry has a 5-byte header, so the loop condition CompBase + 4 &lt;
        /// CompEnd means the whole entry header is inside the component area.
        /// </summary>
        private const int CompMinLength = 4;
        private const byte DescrTagPrivDataSpec = 0x5F;
        private const byte DescrTagCa = 0x09;

        /// <summary>
        /// Logging object shared by all methods of this processor; every log call is first gated by
        /// IsInLevel.
        /// </summary>
        private CLogging m_gLogging;

        public CPmtProcessor(LogHandlerType gEventLogHandler,
                             LogHandlerType gDebugLogHandler,
                             int iLogLevel)
        {
            // Both log handlers and the starting level go into one CLogging, which later calls can
            // retune through SetLogLevel.
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        public CPmtProcessor() { m_gLogging = new CLogging(); }

        //-----------------------------------------------------------------------------------
        // SetLogLevel Sets the debug logging level
        //
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
        }


        //-----------------------------------------------------------------------------------
        // ProcessPmt Update the config cinfiguration with the PMT Info in gSections
        // 
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ProcessPmt(CTsCollection gInTss,
                          LogTsIdType     LogTsIn,
                          SubTableKeyType SubTableKey,
                          SectionHolderType[] gSections)
        {
            CSvc gSvc = null;
            bool bStatus = true;
            CTs gTs = null;
            if (m_gLogging.IsInLevel(LogLevelDebug))
            {
                m_gLogging.DebugLog(LogLevelDebug, "Processing PMT");
            }

            // TS, Section and Table checks

            if ((LogTsIn.IsUndefined) || (SubTableKey.m_TableId != TableId02) || (SubTableKey.m_CurrentNextIndicator != CurrentNextIndicatorCurrent))
            {
                if (m_gLogging.IsInLevel(LogLevelError))
                {
                    m_gLogging.DebugLog(LogLevelError, "ProcessPmt() Invalid LogTsIn or TableKey");
                }
                // A wrong key or undefined TS is a caller error, so it is thrown as
                // TableProcessingException before the try block and is never turned into a false
                // return.
                throw new TableProcessingException("ProcessPmt() Invalid LogTsIn or TableKey");
            }
            //Find TS
            gTs = gInTss.GetTs(new LogTsSelType(LogTsIn));
            if (gTs == null)
            {
                if (m_gLogging.IsInLevel(LogLevelError))
                {
                    m_gLogging.DebugLog(LogLevelError, "ProcessPmt() Invalid TS");
                }
                throw new TableProcessingException("ProcessPmt() Invalid TS" + " LogTsIn: " + LogTsIn.ToString());
            }

            // Update service
            try
            {
                // Only section 0 of gSections is parsed, here and in every helper; a PMT fits in
                // one section.
                SvcIdType SvcId = GetSvcIdFromPmt(gSections);

                // The section's program number must equal the sub-table's table_id_extension. This
                // TableProcessingException is not caught by the TableContentException handler
                // below, so it leaves the method.
                if (SvcId != new SvcIdType(SubTableKey.m_TableIdExtension))
                {
                    if (m_gLogging.IsInLevel(LogLevelError))
                    {
                        m_gLogging.DebugLog(LogLevelError, "ProcessPmt() Invalid SvcId");

                    }
                    throw new TableProcessingException("ProcessPmt() SvcId " + " SvcId: " + SvcId.ToString() + " TableIdExt: " + SubTableKey.m_TableIdExtension.ToString());
                }

                // The service must already exist in the TS, presumably from a PAT. A PMT for an
                // unknown service is ignored with a warning and returns false without touching
                // anything.
                gSvc = gTs.TsSvcs.GetSvc(new LogSvcSelType(LogTsIn, SvcId));
                if(gSvc == null)
                {                   
                    if(m_gLogging.IsInLevel(LogLevelWarning))
	                {
                         m_gLogging.DebugLog(LogLevelWarning, "ProcessPmt() Svc not in PAT " + " SvcId: " + SvcId.ToString());
                    }
                    return false;
                }
                //Update PCR PID
                PidType PcrPid = GetPcrPidFromPmt(gSections);
                // The PCR is stored as a full element address: network, TS and logical TS from the
                // TS, plus the PID read from the section.
                gSvc.Pcr = new CElem(gTs.OnwId, gTs.TsId, gTs.LogTsId, PcrPid);
                if (m_gLogging.IsInLevel(LogLevelDebugVerbose))
                {
                    m_gLogging.DebugLog(LogLevelDebugVerbose, "Processing PMT Actual " + 
                        " NwId: "   + gTs.OnwId.ToString() +
                        " TsId: "   + gTs.TsId.ToString() +
                        " LogTsIn: "+ gTs.LogTsId.ToString() +
                        " SvcId: "  + gSvc.SvcId.ToString() +
                        " Pcr PID: "+ PcrPid.ToString());
                }
                
                // The first loop fills descriptors and ECM entries and the second fills
                // components; each clears its own lists before adding, so reprocessing replaces
                // rather than appends.
                ProcessPmt1Loop(gSvc, gSections);
                ProcessPmt2Loop(gSvc, gSections);
                // A new Guid is assigned only after both loops succeed, so a non-empty PmtUid
                // marks a completely parsed PMT, and every reprocessing gives it a new value.
                Guid result = Guid.NewGuid();
                gSvc.PmtUid = result;
            }
            catch (TableContentException gCException)
            {
                if (m_gLogging.IsInLevel(LogLevelError))
                {
                    m_gLogging.DebugLog(LogLevelError, gCException.Message.ToString() + " \n" + gCException.StackTrace.ToString());
                }
                m_gLogging.EventLog(gCException.Message.ToString());
                // On a content error the service may hold part of the new data, so all PMT-derived
                // fields are reset, the same five steps as RemovePmt. gSvc is null only if the
                // error came from GetSvcIdFromPmt.
                if (gSvc != null)
                {
                    gSvc.ClearComps();
                    gSvc.ClearPmt1LoopDescrs();
                    gSvc.Pcr = null;
                    gSvc.ClearEcms();
                    gSvc.PmtUid = Guid.Empty;               
                }
                bStatus = false;;
            }
            // Keeps this processor reachable by the garbage collector until this point, even
            // though no member is used after the try block.
            System.GC.KeepAlive(this);
            return bStatus;
        }


        //-----------------------------------------------------------------------------------
        // RemovePmt Clear the PMT Info of the service in the config configuration
        // 
        public void RemovePmt(CTsCollection gInTss,
                              LogTsIdType LogTsIn,
                              SubTableKeyType SubTableKey)
        {
            // Removal mirrors ProcessPmt's lookups, but a missing TS or service is not an error
            // here and simply returns.
            CSvc gSvc = null;
            CTs gTs = null;
            if (m_gLogging.IsInLevel(LogLevelDebug))
            {
                m_gLogging.DebugLog(LogLevelDebug, "Remove PMT");
            }

            // TS, Section and Table checks

            if ((LogTsIn.IsUndefined) || (SubTableKey.m_TableId != TableId02) || (SubTableKey.m_CurrentNextIndicator != CurrentNextIndicatorCurrent))
            {
                
                if (m_gLogging.IsInLevel(LogLevelError))
                {
                    m_gLogging.DebugLog(LogLevelError, "RemovePmt() Invalid TS");
                }
                // The log text says "Invalid TS" while the exception reports the LogTsIn/TableKey
                // check; both come from the same combined test above.
                throw new TableProcessingException("RemovePmt() Invalid LogTsIn or TableKey");
            }
            //Find TS
            gTs = gInTss.GetTs(new LogTsSelType(LogTsIn));
            if (gTs == null)
            {
                return;
            }
            
            // Update service
            SvcIdType SvcId = new SvcIdType(SubTableKey.m_TableIdExtension);
            // No section data exists on removal, so the service id is taken straight from the
            // table_id_extension of the key.
            gSvc = gTs.TsSvcs.GetSvc(new LogSvcSelType(LogTsIn, SvcId));
            if (gSvc == null)
            {
                return;
                
            }                   
            if(m_gLogging.IsInLevel(LogLevelDebugVerbose))
	        {
                m_gLogging.DebugLog(LogLevelDebugVerbose, "RemovePmt PMT Actual " + 
                        " NwId: "   + gTs.OnwId.ToString() +
                        " TsId: "   + gTs.TsId.ToString() +
                        " LogTsIn: "+ gTs.LogTsId.ToString() +
                        " SvcId: "  + gSvc.SvcId.ToString());
            }
            // Clears components, first-loop descriptors, PCR and ECMs and empties PmtUid, leaving
            // the service as if no PMT had been processed.
            gSvc.ClearComps();
            gSvc.ClearPmt1LoopDescrs();
            gSvc.Pcr = null;
            gSvc.ClearEcms();
            gSvc.PmtUid = Guid.Empty;
            System.GC.KeepAlive(this);
        }

        //-------------------------------------------------------------------------
        // GetSvcIdFromPmt
        //
        private SvcIdType GetSvcIdFromPmt(SectionHolderType[] gSections)
        {
            // Basic checks
            byte[] gSectionData = gSections[0].m_gSectionData;

            // Short or wrong-table sections are content errors, so ProcessPmt turns them into a
            // false return.
            if ((gSectionData[0] != TableId02) || (gSectionData.Length < PmtSectMinLength))
            {
                throw new TableContentException("GetSvcIdFromPmt() Basic check failed" + " TableId: " + gSectionData[0].ToString() + " DataLength: " + gSectionData.Length.ToString());
            }

            // Bytes 3 and 4 form the 16-bit program number, high byte first: 0x00, 0x65 gives
            // 0x0065 = 101.
            SvcIdType SvcId = new SvcIdType(gSectionData[3] * 0x0100 + gSectionData[4]);

            return SvcId;
        }

        //-------------------------------------------------------------------------
        // GetPcrPidFromPmt
        //
        private PidType GetPcrPidFromPmt(SectionHolderType[] gSections)
        {
            // Basic checks
            byte[] gSectionData = gSections[0].m_gSectionData;

            if ((gSectionData[0] != TableId02) || (gSectionData.Length < PmtSectMinLength))
            {
                throw new TableContentException("GetPcrPidFromPmt() Basic check failed" + " TableId: " + gSectionData[0].ToString() + " DataLength: " + gSectionData.Length.ToString());
            }

            // PCR PID is the low 13 bits of bytes 8 and 9: 0xE1, 0x00 gives 0xE100 & 0x1FFF =
            // 0x0100 = 256.
            PidType PcrPid = new PidType((gSectionData[8] * 0x0100 + gSectionData[9]) & 0x1FFF);

            return PcrPid;
        }


        //-------------------------------------------------------------------------
        //ProcessPmt1Loop
        //
        private void ProcessPmt1Loop(CSvc gSvc, SectionHolderType[] gSections)
        {
            byte[] gSectionData = gSections[0].m_gSectionData;
            // Basic checks

            if ((gSectionData[0] != TableId02) || (gSectionData.Length < PmtSectMinLength))
            {
                throw new TableContentException("ProcessPmt1Loop() Basic check failed" + " TableId: " + gSectionData[0].ToString() + " DataLength: " + gSectionData.Length.ToString());
            }

            // section_length is the low 12 bits of bytes 1 and 2: 0xB0, 0x1D gives 0x01D = 29, so
            // the section must be exactly 32 bytes long.
            int iSectionLength = ((gSectionData[1] * 256 + gSectionData[2]) & 0xfff);

            // section_length counts every byte after the first three, so a mismatch means the
            // buffer is truncated or padded.
            if (iSectionLength != (gSectionData.Length - 3))
            {
                throw new TableContentException("ProcessPmt1Loop() Basic check failed" + " TableId: " + TableId02.ToString() + " PmtSectionLength: " + iSectionLength.ToString() + " DataLength: " + gSectionData.Length);
            }
            // program_info_length is the low 12 bits of bytes 10 and 11 and gives the size of the
            // descriptor loop that follows the header.
            int iProgInfoLen = (gSectionData[10] * 256 + gSectionData[11]) & 0xfff;


            // The descriptor loop must end before the last four bytes of the section, which are
            // never parsed as descriptors.
            if (iProgInfoLen + 12> gSectionData.Length - 4)
            {
                throw new TableContentException("ProcessPmt1Loop() Basic check failed" + " TableId: " + TableId02.ToString() + " ProgramInfoLength: " + iProgInfoLen.ToString() + " DataLength: " + gSectionData.Length);
            }
            if (m_gLogging.IsInLevel(LogLevelDebugVerbose))
            {
                m_gLogging.DebugLog(LogLevelDebugVerbose, "Process first PMT Loop " + " SectionLength: " + iSectionLength.ToString());
            }
            // Old descriptors and ECMs are dropped here, after the header checks pass and before
            // parsing, so an error later leaves a partial list that only ProcessPmt's catch
            // resets.
            gSvc.ClearPmt1LoopDescrs();
            gSvc.ClearEcms();
            //
            int DescrBase = PmtSectHdrLength;
            byte bTag, bLen;
            // Exclusive end of the first loop; for program_info_length 6 it is 12 + 6 = 18.
            int DescrEnd = PmtSectHdrLength + iProgInfoLen;

            // The private data specifier starts undefined with public scope. Once a specifier
            // descriptor is seen it applies to every later descriptor in this loop.
            PrivDataSpecifierType PrivDataSpec = PrivDataSpecifierType.Undefined;
            DescrTagScope eDescrTagScope = DescrTagScope.Public;

            // Continues while both the tag byte and the length byte lie before DescrEnd; a single
            // stray byte at the end is left unread.
            while (DescrBase + 1 < DescrEnd)
            {
                bTag = gSectionData[DescrBase];
                bLen = gSectionData[DescrBase + 1];
                // The descriptor's body must also end by DescrEnd. With DescrBase 12, length 4 and
                // DescrEnd 18, the end is 18, which is accepted.
                if(DescrBase + 2 + bLen > DescrEnd)
                {
                    throw new TableContentException("ProcessPmt1Loop() Descr Length  check failed"
                        + " TableId: "  + gSectionData[0].ToString()
                        + " Offset: "   + DescrBase.ToString()
                        + " Tag: "      + bTag.ToString()
                        + " DescrLength: " + bLen.ToString());
                }
                DescrBase += 2;
                // A private data specifier descriptor only changes the state used for later
                // descriptors; it is not itself stored in the service.
                if (bTag == DescrTagPrivDataSpec)
                {
                    if (bLen < 4)
                    {
                        throw new TableContentException("ProcessPmt1Loop() PrivateDataSpecifier  check failed"
                            + " TableId: " + gSectionData[0].ToString()
                            + " Offset: " + DescrBase.ToString()
                            + " Tag: " + DescrTagPrivDataSpec.ToString()
                            + " DescrLength: " + bLen.ToString());
                    }
                    // Reads the four body bytes as a big-endian 32-bit value: 0x00, 0x00, 0x00,
                    // 0x28 gives 40.
                    PrivDataSpec = new PrivDataSpecifierType((uint)(((((gSectionData[DescrBase+1] + gSectionData[DescrBase]*256)*256 + gSectionData[DescrBase+2])*256) + gSectionData[DescrBase+3])));
                    eDescrTagScope = DescrTagScope.Private;
                }
                else if (bTag == DescrTagCa)
                {
                    if (bLen < 4)
                    {
                        throw new TableContentException("ProcessPmt1Loop() CA Descr length check failed"
                            + " TableId: " + gSectionData[0].ToString()
                            + " Offset: " + DescrBase.ToString()
                            + " Tag: " + DescrTagCa.ToString()
                            + " DescrLength: " + bLen.ToString());
                    }
                    // CA system id is body bytes 0 and 1 and CA PID is the low 13 bits of bytes 2
                    // and 3: 0x06, 0x04, 0xE1, 0x23 gives system 0x0604 and PID 0x0123.
                    int iCaSysId = gSectionData[DescrBase + 1] + gSectionData[DescrBase] * 256;
                    int iCaPid = ((gSectionData[DescrBase + 2] * 256 + gSectionData[DescrBase + 3]) & 0x1FFF);
                    
                    // The whole CA descriptor body, including any private bytes after the first
                    // four, is copied so it can be kept with the ECM entry.
                    byte[] Data = new byte[bLen];
                    Array.Copy(gSectionData, DescrBase, Data, 0, bLen);
                    CDescr gDescr = new CDescr(new DescrTagType(DescrTagCa), PrivDataSpec, eDescrTagScope, Data, true);
                    //Add to Ecms
                    CCaComp gCaComp = new CCaComp(new CElem(gSvc.OnwId, gSvc.TsId, gSvc.LogTsId, new PidType(iCaPid)), new CasIdType(iCaSysId), gDescr);
                    
                    gSvc.SvcEcms.AddCaComp(gCaComp);

                    if (m_gLogging.IsInLevel(LogLevelDebugVerbose))
                    {
                        m_gLogging.DebugLog(LogLevelDebugVerbose, "Ecm found "
                            + " CA PID: " + iCaPid.ToString() + " CAS ID: " + iCaSysId.ToString());
                    }
                }
                else
                {
                    // Every other descriptor is copied whole and tagged with the specifier and
                    // scope in force at this point.
                    byte[] Data = new byte[bLen];
                    Array.Copy(gSectionData, DescrBase, Data, 0, bLen);
                    CDescr gDescr = new CDescr(new DescrTagType(bTag), PrivDataSpec, eDescrTagScope, Data, true);
                    //Add to Pmt1 Loop Descr
                    gSvc.Pmt1LoopDescrs.AddDescr(gDescr);
                    if (m_gLogging.IsInLevel(LogLevelDebug))
                    {
                        m_gLogging.DebugLog(LogLevelDebug, "PMT first Loop Descriptor "
                            + " DescrTag: " + gDescr.DescrTag.ToString());
                    }
                }
                // Moves past the body; DescrBase already points past the 2-byte tag and length.
                DescrBase = bLen + DescrBase;
                if (DescrBase + 1 >= DescrEnd)
                {
                    break;
                }
            }
        }

        //-------------------------------------------------------------------------
        //ProcessPmt2Loop
        //
        private void ProcessPmt2Loop(CSvc gSvc, SectionHolderType[] gSections)
        {
            // Repeats the same header checks as the first loop, so this method does not depend on
            // ProcessPmt1Loop having run.
            byte[] gSectionData = gSections[0].m_gSectionData;
            // Basic checks

            if ((gSectionData[0] != TableId02) || (gSectionData.Length < PmtSectMinLength))
            {
                throw new TableContentException("ProcessPmt2Loop() Basic check failed" + " TableId: " + gSectionData[0].ToString() + " DataLength: " + gSectionData.Length.ToString());
            }

            int iSectionLength = ((gSectionData[1] * 256 + gSectionData[2]) & 0xfff);

            if (iSectionLength != (gSectionData.Length - 3))
            {
                throw new TableContentException("ProcessPmt2Loop() Basic check failed" + " TableId: " + TableId02.ToString() + " PmtSectionLength: " + iSectionLength.ToString() + " DataLength: " + gSectionData.Length);
            }
            int iProgInfoLen = (gSectionData[10] * 256 + gSectionData[11]) & 0xfff;


            if (iProgInfoLen + 12 > gSectionData.Length - 4)
            {
                throw new TableContentException("ProcessPmt2Loop() Basic check failed" + " TableId: " + TableId02.ToString() + " ProgramInfoLength: " + iProgInfoLen.ToString() + " DataLength: " + gSectionData.Length);
            }
            // Components are cleared only after the header checks pass and before new ones are
            // added.
            gSvc.ClearComps();
            // The component loop starts right after the descriptor loop and stops before the last
            // four bytes of the section.
            int CompBase = 12 + iProgInfoLen;
            int CompEnd = gSectionData.Length-4;
            while (CompBase + CompMinLength < CompEnd)
            {
                byte byStreamType = gSectionData[CompBase];
                // Elementary PID is 13 bits and ES_info_length is 12 bits, read from the bytes
                // after stream_type: 0x1B, 0xE1, 0x00, 0xF0, 0x06 gives type 0x1B, PID 256 and 6
                // info bytes.
                int iElemPid = (gSectionData[CompBase + 1] * 256 + gSectionData[CompBase+2]) & 0x1FFF;               
                int iESInfoLen = (gSectionData[CompBase+ 3] * 256 + gSectionData[CompBase + 4]) & 0xFFF;
                CompBase += 5;
                // CompBase now points at the ES info bytes, and they must end no later than
                // CompEnd.
                if ((CompBase + iESInfoLen) > CompEnd)
                {
                    throw new TableContentException("ProcessPmt2Loop() ES-Info Length  check failed"
                            + " TableId: " + gSectionData[0].ToString()
                            + " Offset: " + CompBase.ToString()
                            + " EsInfoLength: " + iESInfoLen.ToString()
                            + " DataLength: " + gSectionData.Length.ToString());
                }
                // Each component is addressed by the service's network, TS and logical TS ids
                // together with its own PID.
                CComp gComp = new CComp(new CElem(gSvc.OnwId, gSvc.TsId, gSvc.LogTsId, new PidType(iElemPid)));
                gComp.StreamType = new StreamTypeType(byStreamType);
                if (m_gLogging.IsInLevel(LogLevelDebug))
                {
                    m_gLogging.DebugLog(LogLevelDebug, "Process second PMT Loop Component" +
                        " OnwId: "  + gSvc.OnwId.ToString() +
                        " TsId: "   + gSvc.TsId.ToString() +
                        " LogId: "  + gSvc.LogTsId.ToString() +
                        " SvcId: "  + gSvc.SvcId.ToString() +
                        " Comp PID: "  + gComp.ElemStream.Pid.ToString() +
                        " Stream Type: " + gComp.StreamType.ToString());
                }
                // The component's ES info descriptors, a range of iESInfoLen bytes starting at
                // CompBase, are handled before it is added to the service.
                ProcessPmtEsInfoLoop(gComp, gSectionData, CompBase, iESInfoLen);
                gSvc.SvcComps.AddComp(gComp);
                // Moves to the next entry's 5-byte header; a zero-length ES info advances only by
                // those 5 bytes.
                CompBase += iESInfoLen;
            }
        }
    }
}
