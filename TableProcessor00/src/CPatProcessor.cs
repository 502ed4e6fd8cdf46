/*
 * Turns the sections of a current PAT into services of one transport stream held in a
 * CTsCollection, and undoes that on removal. ProcessPat checks the key, then finds or creates the
 * CTs. It clears what an earlier PAT set through CleanPatInfo and walks every section in
 * ProcessPatLoop, which creates services and sets their PMT PIDs. It then takes the TS id from the
 * first section and stamps a new PatUid. A TableContentException from the walk is logged and
 * becomes a false result after the PAT state is cleared again, while an invalid key throws
 * TableProcessingException to the caller. RemovePat runs only the clearing step.
 */
using System;
using GarleRio.Mux.CommonTypes;
using Logger;
using MultiplexConfig;
using TableDefinitions;

namespace TableProcessor00
{
    public class CPatProcessor
    {
        /// <summary>
        /// Logger used by every method; debug output is gated by IsInLevel checks here, while
        /// EventLog calls are made without a level check.
        /// </summary>
        private CLogging m_gLogging;

        /// <summary>
        /// Passes both log handlers and the starting level straight to the logger.
        /// </summary>
        public CPatProcessor(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>
        /// Uses the logger's own defaults for handlers and level.
        /// </summary>
        public CPatProcessor()
        {
            m_gLogging = new CLogging();
        }

        /// <summary>
        /// Changes the level for all later calls; GC.KeepAlive keeps this instance reachable until
        /// the logger call has returned, as at the end of the other methods.
        /// </summary>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            GC.KeepAlive(this);
        }

        public bool ProcessPat(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey, SectionHolderType[] gSections)
        {
            /* Process PAT
             * @param gInTss: Input tss, the TS of LogTsIn gets a service per program
             * @param LogTsIn: log ts id of the ts being processed
             * @param SubTableKey: relevant key data in the subTable, key member are TableId and CurrentNextIndicator
            */
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "Processing PAT");
            }

            // Only a defined logical TS id with the PAT table id and current_next_indicator 1 is
            // processed; a next PAT or any other table goes to the else branch and throws.
            if (!LogTsIn.IsUndefined && SubTableKey.m_TableId == TableIdConst.Pat && SubTableKey.m_CurrentNextIndicator == 1)
            {
                bool bRetCode = true;
                // Declared outside the try so the catch can clear a TS that was found or created
                // before the failure.
                CTs gTs = null;
                try
                {
                    //Get the CTs for the LogTsIn, create it if not found
                    gTs = gInTss.GetTs(new LogTsSelType(LogTsIn));
                    // A missing TS is created with undefined network and TS ids and added to the
                    // collection; its TS id is filled in from the PAT further down.
                    if (gTs == null)
                    {
                        gTs = new CTs(NwIdType.Undefined, TsIdType.Undefined, LogTsIn);
                        gInTss.AddTs(gTs);
                    }
                    if (m_gLogging.IsInLevel(2))
                    {
                        m_gLogging.DebugLog(2, "Processing PAT "
                            + " NwId: " + gTs.OnwId.ToString()
                            + " TsId: " + gTs.TsId.ToString()
                            + " LogTsIn: " + gTs.LogTsId.ToString());
                    }
                    // Clearing before the walk means a program dropped from the new PAT keeps no
                    // stale PMT PID; only programs listed again get one back in the loop.
                    CleanPatInfo(gTs);
                    // Loop over the sections
                    ProcessPatLoop(gTs, gSections);

                    // Set TsId on TS and its services
                    byte[] data = gSections[0].m_gSectionData;
                    // The TS id is read big-endian from the first section only, e.g. bytes 0x12
                    // 0x34 give 4660, so gSections must hold at least one section.
                    TsIdType TsId = new TsIdType(data[PatConst.TsIdOffset] * 256 + data[PatConst.TsIdOffset + 1]);
                    // SetTsIdTsWide runs only on a change, so a PAT with the same TS id leaves the
                    // existing ids alone.
                    if (gTs.TsId != TsId)
                    {
                        gTs.SetTsIdTsWide(TsId);
                    }

                    // A fresh Guid is stored only after every section has parsed; CleanPatInfo
                    // resets it to Guid.Empty, so Guid.Empty marks a TS whose PAT is cleared or
                    // failed.
                    gTs.PatUid = Guid.NewGuid();
                }
                catch (TableContentException e)
                {
                    if (m_gLogging.IsInLevel(0))
                    {
                        m_gLogging.DebugLog(0, e.Message + " \n" + e.StackTrace);
                    }
                    m_gLogging.EventLog(e.Message);

                    // When the TS exists, clearing undoes the PMT PIDs and drops the unused
                    // services that sections parsed before the failure had added.
                    if (gTs != null)
                    {
                        CleanPatInfo(gTs);
                    }
                    // Content errors are reported by the return value; exceptions of other types
                    // are not caught here and reach the caller.
                    bRetCode = false;
                }
                GC.KeepAlive(this);
                return bRetCode;
            }
            else
            {
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, "ProcessPat() Invalid LogTsIn or TableKey");
                }
                // Thrown outside the try, so a bad key is never turned into a false return.
                throw new TableProcessingException("ProcessPat() Invalid LogTsIn or TableKey");
            }
        }

        /// <summary>
        /// Uses the same key check as ProcessPat but never creates a TS: an unknown logical TS id
        /// leaves the collection untouched.
        /// </summary>
        public void RemovePat(CTsCollection gInTss, LogTsIdType LogTsIn, SubTableKeyType SubTableKey)
        {
            if (m_gLogging.IsInLevel(3))
            {
                m_gLogging.DebugLog(3, "Remove PAT");
            }

            if (!LogTsIn.IsUndefined && SubTableKey.m_TableId == TableIdConst.Pat && SubTableKey.m_CurrentNextIndicator == 1)
            {
                CTs gTs = gInTss.GetTs(new LogTsSelType(LogTsIn));
                if (gTs != null)
                {
                    CleanPatInfo(gTs);
                }
                GC.KeepAlive(this);
            }
            else
            {
                if (m_gLogging.IsInLevel(0))
                {
                    m_gLogging.DebugLog(0, "RemovePat() Invalid LogTsIn or TableKey");
                }
                throw new TableProcessingException("RemovePat() Invalid LogTsIn or TableKey");
            }
        }

        // Clear the PMT PIDs the PAT gave and drop the services nothing else holds
        private void CleanPatInfo(CTs gTs)
        {
            // Resets the marker that ProcessPat sets after a successful parse.
            gTs.PatUid = Guid.Empty;
            int i = 0;
            // The index advances only when a service is kept, because RemoveSvcAt shifts later
            // services down: with A, B, C and only B removable, i goes from 0 to 1, B is removed,
            // C moves to index 1 and is checked next.
            while (i < gTs.TsSvcs.NumSvcs)
            {
                CSvc gSvc = gTs.TsSvcs[i];
                // Every service loses its PMT PID, including the ones kept because they are alive
                // or have relations.
                gSvc.PmtPid = PidType.Undefined;
                if (!gSvc.IsAlive && !gSvc.HasRelations)
                {
                    gTs.TsSvcs.RemoveSvcAt(i);
                }
                else
                {
                    i += 1;
                }
            }
        }

        /// <summary>
        /// Validates the sections in array order and maps each program entry to a service of gTs;
        /// the first bad section throws, leaving services from earlier sections for the caller to
        /// clear.
        /// </summary>
        private void ProcessPatLoop(CTs gTs, SectionHolderType[] gSections)
        {
            for (int iSectionIdx = 0; iSectionIdx < gSections.Length; iSectionIdx++)
            {
                byte[] data = gSections[iSectionIdx].m_gSectionData;

                // The basic checks
                if (data[PatConst.TblIdOffset] != TableIdConst.Pat || data.Length < PatConst.MinSectSize || data.Length > PatConst.MaxSectSize)
                {
                    throw new TableContentException("ProcessPatLoop() Basic check failed" +
                        " TableId: " + data[0] +
                        " DataLength: " + data.Length +
                        " SectionNr: " + iSectionIdx);
                }
                // After masking with LengthMask the declared length must equal the array length
                // minus 3, e.g. a 20-byte section must declare 17.
                int iSectionLength = ((data[PatConst.LengthOffset] << 8) | data[PatConst.LengthOffset + 1]) & PatConst.LengthMask;
                if (iSectionLength != data.Length - 3)
                {
                    throw new TableContentException("ProcessPatLoop() Length check failed" +
                        " TableId: " + data[0] +
                        " DataLength: " + data.Length +
                        " SectionLength " + iSectionLength +
                        " SectionNr: " + iSectionIdx);
                }

                // loop over the programs, 4 bytes each, up to the CRC
                for (int iPos = PatConst.DataOffset; iPos + 4 <= data.Length - PatConst.CrcSize; iPos += 4)
                {
                    // The program number is big-endian, e.g. 0x00 0x05 gives 5, and the PID comes
                    // from the next two bytes masked with PidMask; the loop only reads an entry
                    // whose four bytes all end before the CRC, so a trailing partial entry is
                    // skipped.
                    int iProgNr = (data[iPos] << 8) | data[iPos + 1];
                    PidType Pid = new PidType(((data[iPos + 2] << 8) | data[iPos + 3]) & PatConst.PidMask);
                    if (iProgNr == 0)
                    {
                        // Network PID
                        continue;
                    }
                    SvcIdType SvcId = new SvcIdType(iProgNr);
                    // Services are keyed by the TS's logical id and the program number, so a
                    // program listed twice, in one section or across sections, reuses one service
                    // and ends with the PMT PID of its last entry.
                    CSvc gSvc = gTs.TsSvcs.GetSvc(new LogSvcSelType(gTs.LogTsId, SvcId));
                    if (gSvc == null)
                    {
                        // New services take the TS's current network and TS ids; ProcessPat
                        // updates the TS id afterwards when the PAT carries a different one.
                        gSvc = new CSvc(gTs.OnwId, gTs.TsId, gTs.LogTsId, SvcId);
                        gTs.TsSvcs.AddSvc(gSvc);
                    }
                    gSvc.PmtPid = Pid;
                    if (m_gLogging.IsInLevel(2))
                    {
                        m_gLogging.DebugLog(2, "Program found "
                            + " SvcId: " + SvcId.ToString()
                            + " PMT PID: " + Pid.ToString());
                    }
                }
            }
            GC.KeepAlive(this);
        }
    }
}
