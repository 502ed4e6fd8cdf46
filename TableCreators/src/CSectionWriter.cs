using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using MultiplexConfig;
using TableAssembler;
using TableDefinitions;

namespace TableCreators
{
    /// <summary>
    /// Writes the parts that all creators share: the long section header (ISO/IEC 13818-1 2.4.4.10,
    /// ETSI EN 300 468 5.2), descriptor loops and the splitting of a loop over sections.
    /// The CRC_32 bytes at the end of a section are left zero: the table inserter fills them in.
    /// </summary>
    internal class CSectionWriter
    {
        /// <summary>
        /// Create the bytes of a descriptor loop, sorted as asked (the sorting puts a
        /// private_data_specifier_descriptor before the private descriptors of each specifier).
        /// </summary>
        public static byte[] CreateDescrLoop(CDescriptorUtils gDescrUtils, CTsCollection gTss, CTs gTs, CSvc gSvc, CComp gComp,
                                             CDescrCollection gDescrs, DescrSortOrderType[] gDescrSorting, bool bAttrRelocation)
        {
            CDescr[] rgDescrs = null;
            int iLoopLength = 0;
            gDescrUtils.CreateLoopDescrs(gTss, gTs, gSvc, gComp, gDescrs, bAttrRelocation, gDescrSorting, ref rgDescrs, ref iLoopLength);

            List<byte> gLoop = new List<byte>(iLoopLength);
            foreach (CDescr gDescr in rgDescrs)
            {
                gLoop.Add((byte)gDescr.DescrTag.m_DescrTag);
                gLoop.Add((byte)gDescr.DescrData.Length);
                gLoop.AddRange(gDescr.DescrData);
            }
            return gLoop.ToArray();
        }

        /// <summary>
        /// Copy the CA descriptors of CA components into a descriptor collection, with their
        /// CA_PID set to the assigned PID of the component.
        /// </summary>
        public static void AddCaDescrs(CDescrCollection gDescrs, CCaCompCollection gCaComps)
        {
            for (int i = 0; i < gCaComps.NumCaComps; i++)
            {
                CDescr gCaDescr = (CDescr)gCaComps[i].CaDescr.DeepCopy();
                byte[] gData = gCaDescr.DescrData;
                int iPid = gCaComps[i].ElemStream.AssignedPid.m_Pid;
                gData[2] = (byte)((gData[2] & 0xE0) | (iPid >> 8));
                gData[3] = (byte)iPid;
                gDescrs.AddDescr(gCaDescr);
            }
        }

        /// <summary>
        /// Write one item of the TS loop of a NIT or BAT: transport_stream_id, original_network_id and the
        /// TS descriptors with their loop length.
        /// </summary>
        public static byte[] CreateTsLoopItem(CDescriptorUtils gDescrUtils, CTsCollection gTss, CTs gTs, CDescrCollection gDescrs,
                                              DescrSortOrderType[] gDescrSorting, bool bAttrRelocation)
        {
            byte[] gLoop = CreateDescrLoop(gDescrUtils, gTss, gTs, null, null, gDescrs, gDescrSorting, bAttrRelocation);
            int iTsId = gTs.AssignedTsId.m_TsId;
            int iOnwId = gTs.AssignedOnwId.m_NwId;
            List<byte> gItem = new List<byte>();
            gItem.Add((byte)(iTsId >> 8));
            gItem.Add((byte)iTsId);
            gItem.Add((byte)(iOnwId >> 8));
            gItem.Add((byte)iOnwId);
            AddLoopLength(gItem, gLoop.Length);
            gItem.AddRange(gLoop);
            return gItem.ToArray();
        }

        /// <summary>Write a 12 bit loop length with its 4 reserved bits.</summary>
        public static void AddLoopLength(List<byte> gData, int iLength)
        {
            gData.Add((byte)(0xF0 | (iLength >> 8)));
            gData.Add((byte)iLength);
        }

        /// <summary>
        /// Spread the items of a loop over as many sections as their size needs and number them.
        /// </summary>
        /// <param name="iTableId">table_id</param>
        /// <param name="bPsi">True for PSI tables (bit after section_syntax_indicator is '0'), false for DVB SI</param>
        /// <param name="iTableIdExt">table_id_extension</param>
        /// <param name="iVersionNr">version_number</param>
        /// <param name="gFirstPart">Bytes after the header in the first section</param>
        /// <param name="gNextPart">Bytes after the header in the following sections</param>
        /// <param name="bItemLoopLength">True if the item loop starts with a 12 bit loop length</param>
        /// <param name="gItems">Items of the loop; an item is never split</param>
        /// <param name="iMaxSectionSize">Maximum number of bytes of a whole section</param>
        public static SectionHolderType[] CreateSections(int iTableId, bool bPsi, int iTableIdExt, int iVersionNr,
                                                         byte[] gFirstPart, byte[] gNextPart, bool bItemLoopLength,
                                                         List<byte[]> gItems, int iMaxSectionSize)
        {
            List<byte[]> gBodies = new List<byte[]>();
            int iItem = 0;
            do
            {
                byte[] gPart = (gBodies.Count == 0) ? gFirstPart : gNextPart;
                List<byte> gBody = new List<byte>(gPart);
                int iSize = 8 + gPart.Length + 4 + (bItemLoopLength ? 2 : 0);
                if (iSize > iMaxSectionSize)
                    throw new TableAssemblingException("CreateSections() Section too long" + " TableId: " + iTableId.ToString());
                List<byte> gLoop = new List<byte>();
                while ((iItem < gItems.Count) && (iSize + gItems[iItem].Length <= iMaxSectionSize))
                {
                    gLoop.AddRange(gItems[iItem]);
                    iSize += gItems[iItem].Length;
                    iItem++;
                }
                if ((iItem < gItems.Count) && (gLoop.Count == 0))
                    throw new TableAssemblingException("CreateSections() Loop item too long" + " TableId: " + iTableId.ToString());
                if (bItemLoopLength)
                    AddLoopLength(gBody, gLoop.Count);
                gBody.AddRange(gLoop);
                gBodies.Add(gBody.ToArray());
            }
            while (iItem < gItems.Count);

            if (gBodies.Count > 256)
                throw new TableAssemblingException("CreateSections() Too many sections" + " TableId: " + iTableId.ToString());

            SectionHolderType[] rgSections = new SectionHolderType[gBodies.Count];
            for (int i = 0; i < gBodies.Count; i++)
                rgSections[i].m_gSectionData = CreateSection(iTableId, bPsi, iTableIdExt, iVersionNr, i, gBodies.Count - 1, gBodies[i]);
            return rgSections;
        }

        /// <summary>
        /// Write one section with the long header; its CRC_32 is left zero for the table inserter.
        /// </summary>
        public static byte[] CreateSection(int iTableId, bool bPsi, int iTableIdExt, int iVersionNr,
                                           int iSectionNr, int iLastSectionNr, byte[] gBody)
        {
            int iSectionLength = 5 + gBody.Length + 4;
            byte[] gSection = new byte[3 + iSectionLength];
            gSection[0] = (byte)iTableId;
            gSection[1] = (byte)((bPsi ? 0xB0 : 0xF0) | (iSectionLength >> 8));
            gSection[2] = (byte)iSectionLength;
            gSection[3] = (byte)(iTableIdExt >> 8);
            gSection[4] = (byte)iTableIdExt;
            gSection[5] = (byte)(0xC1 | ((iVersionNr & 0x1F) << 1));
            gSection[6] = (byte)iSectionNr;
            gSection[7] = (byte)iLastSectionNr;
            Array.Copy(gBody, 0, gSection, 8, gBody.Length);
            return gSection;
        }
    }
}
