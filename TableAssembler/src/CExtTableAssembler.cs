/*
 * Builds complete sections for externally supplied tables from raw section payloads, and provides
 * the helpers around them. AssembleExtSubTable puts a 3-byte header in front of each payload,
 * resolves attributes in the payload, and can patch the version number and reserve a CRC slot.
 * GetSubTableKey reads the subtable key from the same header-less payload of the first section, so
 * both methods use one offset convention. CreateDescrs turns boxed NewDescriptorType values into a
 * descriptor collection. ComposeDescrs uses it to merge new descriptors into a selected subset of
 * an existing loop. Between calls, the class keeps no data other than its logging and descriptor
 * helpers.
 */
using System;

using Logger;
using TableDefinitions;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using DescriptorUtils;

namespace TableAssembler
{
    /// <summary>
    /// Utility class with helper functions to assembler External Tables
    /// </summary>
    public class CExtTableAssembler
    {
        #region Private fields

        /// <summary>
        /// Logging object
        /// </summary>
        private CLogging m_gLogging;
        
        /// <summary>
        /// Local descriptorutils object
        /// </summary>
        private CDescriptorUtils m_gDescriptorUtils;

        /// <summary>
        /// Store the creating instance
        /// </summary>
        private Guid m_ExtCreatedUid;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor with logging information given as arguments
        /// </summary>
        /// <param name="gEventLogHandler">Pointer to the global Multiplex Event log</param>
        /// <param name="gDebugLogHandler">Pointer to the global Multiplex Debug log</param>
        /// <param name="iLogLevel">Requested Debug logging level</param>
        public CExtTableAssembler(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_ExtCreatedUid = Guid.NewGuid();
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Constructor for local use
        /// </summary>
        public CExtTableAssembler()
        {
            m_gLogging = new CLogging();
            m_gDescriptorUtils = new CDescriptorUtils();
            m_ExtCreatedUid = Guid.NewGuid();
            GC.KeepAlive(this);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Changes the logging level of the component during runtime
        /// </summary>
        /// <param name="iLogLevel">Logging level</param>
        public void SetLogLevel(int iLogLevel)
        {
            // Passes the level on to the descriptor helper too, so that attribute resolution logs
            // at the same level as this class.
            m_gLogging.SetLogLevel(iLogLevel);
            m_gDescriptorUtils.SetLogLevel(iLogLevel);
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Turns each raw payload into a complete section in rgExtSubTableSections, with one output
        /// entry per input, in order. Each payload is expected without the 3-byte header (table_id,
        /// then flags and length), because that header is written here. Throws
        /// TableAssemblingException when there are more than 256 sections or when a section would
        /// be longer than 4096 bytes.
        /// </summary>
        public void AssembleExtSubTable(CTsCollection gTssOut, CTs gTsOut, TableIdType TableId, FlagType SyntaxIndicator, FlagType PrivateIndicator, bool bAddCrc, bool bVersionMgmt, int iVersion, RawSectionDataType[] gRawSectionData, ref SectionHolderType[] rgExtSubTableSections)
        {
            byte[] gTemp;
            int ii;
            int iNrBytes;
            int iTotNrBytes;
            byte[] gResolvedData;

            if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(CLogging.LOG_LEVEL_CONTENT_METADATA, "Assembling External SubTable");
            }
            // Assemble the sections of the Ext Table
            int iNrOfSections = gRawSectionData.Length;
            // 256 is as many sections as an 8-bit section_number can number (0 to 255).
            if (iNrOfSections > 256)
            {
                if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_ERRORS))
                {
                    m_gLogging.DebugLog(CLogging.LOG_LEVEL_ERRORS, "AssembleExtTable() Too many sections" + " TableId: " + TableId.ToString());
                }
                throw new TableAssemblingException("AssembleExtTable() Too many sections" + " TableId: " + TableId.ToString());
            }
            rgExtSubTableSections = new SectionHolderType[iNrOfSections];
            for (ii = 0; ii < gRawSectionData.Length; ii++)
            {
                // Calculate the size of the total section
                iNrBytes = gRawSectionData[ii].m_gRawSectionData.Length;
                // The length field counts everything after the 3-byte header, so it includes the 4
                // CRC bytes when a long-syntax section gets a CRC.
                if (SyntaxIndicator == new FlagType(1) && bAddCrc)
                {
                    iNrBytes += 4; // Add the four bytes for the crc
                }
                // Limits the whole section, header included, to 4096 bytes. The largest accepted
                // iNrBytes is therefore 4093, and 4093 >> 8 = 15 still fits the low four bits of
                // byte 1.
                if (iNrBytes + 3 > 4096)
                {
                    // The section is too long
                    if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_ERRORS))
                    {
                        m_gLogging.DebugLog(CLogging.LOG_LEVEL_ERRORS, "AssembleExtTable() Section  too long" + " TableId: " + TableId.ToString());
                    }
                    throw new TableAssemblingException("AssembleExtTable() Section too long" + " TableId: " + TableId.ToString());
                }
                // Write the section raw data
                gTemp = new byte[iNrBytes + 3];
                // Stored before it is filled: the output entry refers to the same array, so the
                // later writes into gTemp still reach it.
                rgExtSubTableSections[ii].m_gSectionData = gTemp;
                gTemp[0] = (byte)(TableId.m_TableId);
                // Byte 1 packs the syntax flag (0x80), the private flag (0x40), the constant bits
                // 0x30 and the top four bits of the 12-bit length. Example: 100 payload bytes with
                // syntax set, CRC added and private clear give iNrBytes 104. Byte 1 is then 0x80 |
                // 0x30 | 0 = 0xB0, and byte 2 is 104 = 0x68, in a 107-byte buffer.
                gTemp[1] = 0;
                if (SyntaxIndicator == new FlagType(1))
                    gTemp[1] |= 0x80;
                if (PrivateIndicator == new FlagType(1))
                    gTemp[1] |= 0x40;
                gTemp[1] |= 0x30;
                gTemp[1] |= (byte)(iNrBytes >> 8);
                gTemp[2] = (byte)(iNrBytes);
                gResolvedData = gRawSectionData[ii].m_gRawSectionData;
                // The payload is copied at offset 3 after its attributes are resolved. The buffer
                // was sized from the unresolved length, so the resolved data must not be longer or
                // Array.Copy throws ArgumentException. If it is shorter, the remaining bytes stay
                // zero.
                m_gDescriptorUtils.ResolveSectionDataAttributes(ref gResolvedData, gRawSectionData[ii].m_gAttribResolutions, gTssOut, gTsOut);
                Array.Copy(gResolvedData, 0, gTemp, 3, gResolvedData.Length);
                // Start of the CRC slot: the unresolved payload length plus the 3 header bytes.
                // When a CRC was counted in iNrBytes, these are the last four bytes of gTemp; with
                // 100 payload bytes they are indices 103 to 106.
                iTotNrBytes = gRawSectionData[ii].m_gRawSectionData.Length + 3;
                // Perform requested version mangement if necessary
                if (SyntaxIndicator == new FlagType(1) && bVersionMgmt)
                {
                    // Table is syntax
                    // Set version number
                    m_gDescriptorUtils.SubstData(gTemp, 42, 5, iVersion);
                }
                // For the version, SubstData is given 42 and 5. In long section syntax, the 5-bit
                // version_number starts 42 bits into the section (byte 5, after two reserved
                // bits). The CRC slot is written as four zero bytes; this method computes no CRC
                // value.
                if (SyntaxIndicator == new FlagType(1) && bAddCrc)
                {
                    // Table is syntax
                    // add dummy crc
                    gTemp[iTotNrBytes] = 0;
                    gTemp[iTotNrBytes + 1] = 0;
                    gTemp[iTotNrBytes + 2] = 0;
                    gTemp[iTotNrBytes + 3] = 0;
                }
            }
            GC.KeepAlive(this);
            return;
        }

        /// <summary>
        /// Builds the key that identifies a subtable from the header-less payload of the first
        /// section only, so the other sections do not affect the key. ValidFields selects which
        /// fields are read; fields not selected stay 0, and current_next defaults to 1. Throws
        /// TableAssemblingException when the payload is too short for a selected field.
        /// </summary>
        public SubTableKeyType GetSubTableKey(CTsCollection gTssOut, CTs gTsOut, TableIdType TableId, SubTableFieldType ValidFields, PidType TablePid, RawSectionDataType[] gRawSectionData)
        {
            byte[] gTemp=null;

            if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(CLogging.LOG_LEVEL_CONTENT_METADATA, "GetSubTableKey");
            }
            // Build the subtable key
            int iKey1;
            int iKey2;
            int iKey3;
            int iCurNextInd;
            // With no fields selected, the key comes from the table id and the PID alone, through
            // the three-argument constructor. No section data is read in this case, so an empty
            // gRawSectionData is accepted.
            if (ValidFields == 0)
            {
                // Just created the key in dependecy of the table Id and pid Id
                if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_CONTENT_METADATA))
                {
                    m_gLogging.DebugLog(CLogging.LOG_LEVEL_CONTENT_METADATA, "GetSubTableKey () Key : " + " TableId : " +
                                TableId.ToString() + " CurNextInd :  1 " + " Pid :" + TablePid.ToString());
                }
                GC.KeepAlive(this);
                return new SubTableKeyType(TableId.m_TableId, 1, TablePid.m_Pid);
            }
            // From here on at least one section is required; reading index 0 of an empty array
            // throws IndexOutOfRangeException.
            gTemp = gRawSectionData[0].m_gRawSectionData;
            m_gDescriptorUtils.ResolveSectionDataAttributes(ref gTemp, gRawSectionData[0].m_gAttribResolutions, gTssOut, gTsOut);
            // The first key value is the table id taken from the argument; it is not read from the
            // data.
            int TableIdExt = TableId.m_TableId;
            iKey1 = 0;
            iKey2 = 0;
            iKey3 = 0;
            iCurNextInd = 1;
            // Offsets count into the payload after the 3-byte header. Bytes 0-1 are section bytes
            // 3-4, byte 2 holds current_next_indicator in bit 0, and bytes 5-6 and 7-8 are the
            // first four bytes after the 8-byte long header. Each length check makes sure the
            // highest index read exists.
            if ((ValidFields & SubTableFieldType.TableIdExt) != 0)
            {
                if (gTemp.Length < 2)
                {
                    throw new TableAssemblingException("GetSubTableKey() Invalid Length" + " TableId: " + TableId.ToString());
                }
                // Reads a big-endian 16-bit value: bytes 0x12 and 0x34 give 0x12 * 256 + 0x34 =
                // 4660.
                iKey1 = (gTemp[0] * 256) + gTemp[1];
            }
            if ((ValidFields & SubTableFieldType.SubTableId1) != 0)
            {
                if (gTemp.Length < 7)
                {
                    throw new TableAssemblingException("GetSubTableKey() Invalid Length" + " TableId: " + TableId.ToString());
                }
                iKey2 = (gTemp[5] * 256) + gTemp[6];
            }
            if ((ValidFields & SubTableFieldType.SubTableId2) != 0)
            {
                if (gTemp.Length < 9)
                {
                    throw new TableAssemblingException("GetSubTableKey() Invalid Length" + " TableId: " + TableId.ToString());
                }
                iKey3 = (gTemp[7] * 256) + gTemp[8];
            }
            if ((ValidFields & SubTableFieldType.CurNextInd) != 0)
            {
                if (gTemp.Length < 3)
                {
                    throw new TableAssemblingException("GetSubTableKey() Invalid Length" + " TableId: " + TableId.ToString());
                }
                // Only bit 0 is kept, so iCurNextInd is always 0 or 1.
                iCurNextInd = (gTemp[2] & 0x01);
            }
            if (m_gLogging.IsInLevel(CLogging.LOG_LEVEL_CONTENT_METADATA))
            {
                m_gLogging.DebugLog(CLogging.LOG_LEVEL_CONTENT_METADATA, "GetSubTableKey () Key : " + 
                    " TableId : " + TableIdExt.ToString() + " TableIdExt : " + 
                    iKey1.ToString()+ " SubTableId1 : " + iKey2.ToString() + 
                    " SubTableId2 : " + iKey3.ToString() + " CurNextInd : " + 
                    iCurNextInd.ToString() + " Pid :" + TablePid.ToString());
            }
            GC.KeepAlive(this);
            return new SubTableKeyType(TableIdExt, iKey1, iKey2, iKey3, iCurNextInd, TablePid.m_Pid);
        }

        /// <summary>
        /// Create the descriptors that the assembler instructions give (instances of NewDescriptorType)
        /// </summary>
        /// <param name="gNewDescrs">Descriptors to create, may be null</param>
        /// <returns>The descriptors</returns>
        public CDescrCollection CreateDescrs(ValueType[] gNewDescrs)
        {
            // A null input gives an empty collection.
            CDescrCollection gDescrs = new CDescrCollection();
            if (gNewDescrs != null)
            {
                // foreach unboxes each element as NewDescriptorType; an element of any other type
                // throws InvalidCastException.
                foreach (NewDescriptorType gNewDescr in gNewDescrs)
                {
                    // A null resolution list becomes an empty one. The last constructor argument
                    // is true only when at least one resolution exists.
                    AttrResolutionType[] gAttrResolutions = gNewDescr.m_gAttrResolutions ?? new AttrResolutionType[0];
                    CDescr gDescr = new CDescr(gNewDescr.m_DescrTag, gNewDescr.m_PrivDataSpecifier, gNewDescr.m_TagScope,
                                               gNewDescr.m_gDescrData, gAttrResolutions.Length > 0);
                    gDescr.AttrResolutions = gAttrResolutions;
                    gDescrs.AddDescr(gDescr);
                }
            }
            GC.KeepAlive(this);
            return gDescrs;
        }

        /// <summary>
        /// Compose a descriptor loop: keep the selected descriptors and add the new ones; a new descriptor
        /// in Replace mode takes the place of the kept descriptors with its tag
        /// </summary>
        /// <param name="gDescrs">Descriptors of the loop</param>
        /// <param name="gDescrComposition">Instance of DescrCompositionType, or null to keep the loop as it is</param>
        /// <returns>The composed descriptors</returns>
        public CDescrCollection ComposeDescrs(CDescrCollection gDescrs, ValueType gDescrComposition)
        {
            // Anything that is not a DescrCompositionType, null included, leaves the loop as
            // given, returned through DeepCopyDescrs.
            if (!(gDescrComposition is DescrCompositionType))
                return gDescrs.DeepCopyDescrs();
            DescrCompositionType gComposition = (DescrCompositionType)gDescrComposition;
            // The kept descriptors are the subset chosen by m_DescrSubsetSel. They are passed
            // through DeepCopyDescrs before any removal, so the removals act on that result and
            // not on gDescrs itself.
            CDescrCollection gComposed = gDescrs.GetDescrs(gComposition.m_DescrSubsetSel).DeepCopyDescrs();
            CDescrCollection gNewDescrs = CreateDescrs(gComposition.m_gNewDescrs);
            // Index i pairs m_gNewDescrs[i] with gNewDescrs[i]. This relies on CreateDescrs adding
            // one descriptor per input, in input order.
            for (int i = 0; (gComposition.m_gNewDescrs != null) && (i < gComposition.m_gNewDescrs.Length); i++)
            {
                if (((NewDescriptorType)gComposition.m_gNewDescrs[i]).m_InsertMode != DescrInsertMode.Replace)
                    continue;
                // Walks backwards so that removing entry j does not shift entries not yet visited.
                // Example: kept tags 7, 9, 7 and one Replace descriptor with tag 7 leave only 9
                // before the new descriptors are added.
                for (int j = gComposed.NumDescrs - 1; j >= 0; j--)
                {
                    if (gComposed[j].DescrTag == gNewDescrs[i].DescrTag)
                        gComposed.RemoveDescrAt(j);
                }
            }
            // New descriptors are added only after the removals, so a Replace descriptor never
            // removes another new descriptor with the same tag.
            gComposed.AddDescrs(gNewDescrs);
            GC.KeepAlive(this);
            return gComposed;
        }

        #endregion
    }
}
