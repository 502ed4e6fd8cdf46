/*
 * Parses the descriptor loop of one elementary stream in a PMT section into the component it
 * belongs to. ProcessPmtEsInfoLoop walks tag-length-body entries and carries the latest private
 * data specifier forward to the descriptors after it. It turns CA descriptors into component ECMs
 * and copies the component tag, data broadcast id and language codes onto the component. All
 * descriptors except CA ones are also stored in Pmt2LoopDescrs. GetLanguageCodes pulls the
 * three-byte language code from the head of each fixed-size entry.
 */
using System;
using GarleRio.Mux.CommonTypes;
using MultiplexConfig;
using TableDefinitions;

namespace TableProcessor00
{
    public partial class CPmtProcessor
    {
        /// <summary>
        /// Entry sizes of the ISO 639 language, teletext and subtitling descriptor bodies; each
        /// entry starts with a three-byte language code.
        /// </summary>
        private const int Iso639EntryLength = 4;
        private const int TeletextEntryLength = 5;
        private const int SubtitlingEntryLength = 8;

        //-------------------------------------------------------------------------
        //ProcessPmtEsInfoLoop Descriptors of one component in the second PMT loop
        //
        private void ProcessPmtEsInfoLoop(CComp gComp, byte[] gSectionData, int iOffset, int iLength)
        {
            // iOffset points at the first descriptor and iOffset + iLength is one past the last
            // byte of this stream's loop.
            int DescrBase = iOffset;
            int DescrEnd = iOffset + iLength;
            byte bTag, bLen;

            // Specifier and scope start as undefined and public for each call, and after a private
            // data specifier descriptor they apply to every later descriptor until another
            // specifier replaces them.
            PrivDataSpecifierType PrivDataSpec = PrivDataSpecifierType.Undefined;
            DescrTagScope eDescrTagScope = DescrTagScope.Public;

            // Both header bytes must lie inside the loop; a single leftover byte ends the loop
            // without an error.
            while (DescrBase + 1 < DescrEnd)
            {
                bTag = gSectionData[DescrBase];
                bLen = gSectionData[DescrBase + 1];
                // The body must end inside the loop, e.g. at DescrBase 10 with DescrEnd 20 a
                // length of 8 ends at 20 and fits, while 9 needs 21 and throws.
                if (DescrBase + 2 + bLen > DescrEnd)
                {
                    throw new TableContentException("ProcessPmtEsInfoLoop() Descr Length  check failed"
                        + " TableId: " + gSectionData[0].ToString()
                        + " Offset: " + DescrBase.ToString()
                        + " Tag: " + bTag.ToString()
                        + " DescrLength: " + bLen.ToString());
                }
                // From here DescrBase points at the body, which the offsets in the branches below
                // are relative to.
                DescrBase += 2;
                // The body is copied into its own array so each stored descriptor holds its own
                // bytes, independent of the section buffer.
                byte[] Data = new byte[bLen];
                Array.Copy(gSectionData, DescrBase, Data, 0, bLen);
                if (bTag == DescrTagPrivDataSpec)
                {
                    if (bLen < 4)
                    {
                        throw new TableContentException("ProcessPmtEsInfoLoop() PrivateDataSpecifier  check failed"
                            + " TableId: " + gSectionData[0].ToString()
                            + " Offset: " + DescrBase.ToString()
                            + " Tag: " + DescrTagPrivDataSpec.ToString()
                            + " DescrLength: " + bLen.ToString());
                    }
                    // The first four body bytes form a big-endian 32-bit value, e.g. 0x00 0x00
                    // 0x01 0x02 gives 258, and any further bytes are ignored; the specifier
                    // descriptor itself is then stored below with the new specifier and private
                    // scope.
                    PrivDataSpec = new PrivDataSpecifierType((uint)(((((gSectionData[DescrBase+1] + gSectionData[DescrBase]*256)*256 + gSectionData[DescrBase+2])*256) + gSectionData[DescrBase+3])));
                    eDescrTagScope = DescrTagScope.Private;
                }
                else if (bTag == DescrTagCa)
                {
                    if (bLen < 4)
                    {
                        throw new TableContentException("ProcessPmtEsInfoLoop() CA Descr length check failed"
                            + " TableId: " + gSectionData[0].ToString()
                            + " Offset: " + DescrBase.ToString()
                            + " Tag: " + DescrTagCa.ToString()
                            + " DescrLength: " + bLen.ToString());
                    }
                    // The CA system id is the first two bytes big-endian and the CA PID the next
                    // two masked to 13 bits, e.g. 0x0B 0x00 0xE1 0x23 give id 2816 and PID 0x123,
                    // which is 291.
                    int iCaSysId = gSectionData[DescrBase + 1] + gSectionData[DescrBase] * 256;
                    int iCaPid = ((gSectionData[DescrBase + 2] * 256 + gSectionData[DescrBase + 3]) & 0x1FFF);
                    CDescr gCaDescr = new CDescr(new DescrTagType(DescrTagCa), PrivDataSpec, eDescrTagScope, Data, true);
                    //Add to component Ecms
                    CElem gElem = gComp.ElemStream;
                    // The ECM element shares the component's network, TS and logical TS ids but
                    // carries the CA PID, and keeps the CA descriptor with the current specifier
                    // and scope.
                    gComp.CompEcms.AddCaComp(new CCaComp(new CElem(gElem.OnwId, gElem.TsId, gElem.LogTsId, new PidType(iCaPid)), new CasIdType(iCaSysId), gCaDescr));
                    if (m_gLogging.IsInLevel(LogLevelDebugVerbose))
                    {
                        m_gLogging.DebugLog(LogLevelDebugVerbose, "Component Ecm found "
                            + " CA PID: " + iCaPid.ToString() + " CAS ID: " + iCaSysId.ToString());
                    }
                    // A CA descriptor is kept only with its ECM entry, so the cursor is advanced
                    // here and the shared storing step below is skipped.
                    DescrBase += bLen;
                    continue;
                }
                else if (bTag == DescrConst.StreamIdentifier && bLen >= 1)
                {
                    // A stream identifier or data broadcast id descriptor that is too short sets
                    // no field but is still stored below.
                    gComp.ComponentTag = new ComponentTagType(gSectionData[DescrBase]);
                }
                else if (bTag == DescrConst.DataBroadCastId && bLen >= 2)
                {
                    gComp.DataBroadCastId = new DataBroadCastIdType(gSectionData[DescrBase] * 256 + gSectionData[DescrBase + 1]);
                }
                else if (bTag == DescrConst.ISO639Language)
                {
                    // Each language descriptor replaces the earlier code list of its kind, so with
                    // two ISO 639 descriptors the second one wins.
                    gComp.LanguageCodes = GetLanguageCodes(gSectionData, DescrBase, bLen, Iso639EntryLength);
                }
                else if (bTag == DescrConst.Teletext)
                {
                    gComp.TxtLanguageCodes = GetLanguageCodes(gSectionData, DescrBase, bLen, TeletextEntryLength);
                }
                else if (bTag == DescrConst.Subtitling)
                {
                    gComp.SubtLanguageCodes = GetLanguageCodes(gSectionData, DescrBase, bLen, SubtitlingEntryLength);
                }
                // Reached by every descriptor except CA ones, including the private data specifier
                // and the field-setting descriptors above.
                CDescr gDescr = new CDescr(new DescrTagType(bTag), PrivDataSpec, eDescrTagScope, Data, true);
                //Add to Pmt2 Loop Descr
                gComp.Pmt2LoopDescrs.AddDescr(gDescr);
                if (m_gLogging.IsInLevel(LogLevelDebug))
                {
                    m_gLogging.DebugLog(LogLevelDebug, "PMT second Loop Descriptor "
                        + " DescrTag: " + gDescr.DescrTag.ToString());
                }
                DescrBase += bLen;
            }
        }

        //-------------------------------------------------------------------------
        //GetLanguageCodes The language codes at the start of each entry of a descriptor
        //
        private LanguageCodeType[] GetLanguageCodes(byte[] gSectionData, int iOffset, int iLength, int iEntryLength)
        {
            // Integer division drops a partial trailing entry, e.g. a 10-byte ISO 639 body with
            // 4-byte entries gives two codes and ignores two bytes; a body shorter than one entry
            // gives an empty array.
            LanguageCodeType[] gCodes = new LanguageCodeType[iLength / iEntryLength];
            for (int i = 0; i < gCodes.Length; i++)
            {
                int iPos = iOffset + i * iEntryLength;
                // Only the first three bytes of each entry are read; the rest of the entry is
                // skipped by the stride.
                gCodes[i] = new LanguageCodeType(gSectionData[iPos], gSectionData[iPos + 1], gSectionData[iPos + 2]);
            }
            return gCodes;
        }
    }
}
