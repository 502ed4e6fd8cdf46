using System;
using System.Collections.Generic;
using GarleRio.Mux.CommonTypes;
using DescriptorUtils;
using Logger;
using MultiplexConfig;
using TableDefinitions;

namespace TableCreators
{
    /// <summary>Creates the bouquet association sections (ETSI EN 300 468 5.2.2).</summary>
    public class CBatCreator
    {
        private CLogging m_gLogging;
        private CDescriptorUtils m_gDescriptorUtils;

        /// <summary>Constructor.</summary>
        /// <param name="gEventLogHandler">Event logger.</param>
        /// <param name="gDebugLogHandler">Debug logger.</param>
        /// <param name="iLogLevel">Log level.</param>
        public CBatCreator(LogHandlerType gEventLogHandler, LogHandlerType gDebugLogHandler, int iLogLevel)
        {
            m_gLogging = new CLogging(gEventLogHandler, gDebugLogHandler, iLogLevel);
            m_gDescriptorUtils = new CDescriptorUtils(gEventLogHandler, gDebugLogHandler, iLogLevel);
        }

        /// <summary>Constructor.</summary>
        public CBatCreator()
        {
            m_gLogging = new CLogging();
            m_gDescriptorUtils = new CDescriptorUtils();
        }

        /// <summary>Set a new log level.</summary>
        /// <param name="iLogLevel">Log level.</param>
        public void SetLogLevel(int iLogLevel)
        {
            m_gLogging.SetLogLevel(iLogLevel);
            m_gDescriptorUtils.SetLogLevel(iLogLevel);
        }

        /// <summary>Create the BAT subtable of a bouquet.</summary>
        /// <param name="gTssOut">Output TS collection</param>
        /// <param name="gTsOut">Output TS</param>
        /// <param name="gTsBat">TS holding the bouquet (1st loop) and, as itself and its other TSs, the TS loop</param>
        /// <param name="BouquetId">Bouquet id</param>
        /// <param name="iVersionNr">Version number</param>
        /// <param name="gDescrSorting">Required descriptor ordering</param>
        /// <param name="bAttrRelocation">Relocate descriptor attributes</param>
        /// <param name="rgSections">Created sections</param>
        /// <param name="rSubTableKey">Key of the created subtable</param>
        public void CreateBatSubTable(CTsCollection gTssOut, CTs gTsOut, CTs gTsBat, BouquetIdType BouquetId, int iVersionNr,
                                      DescrSortOrderType[] gDescrSorting, bool bAttrRelocation,
                                      ref SectionHolderType[] rgSections, ref SubTableKeyType rSubTableKey)
        {
            if (m_gLogging.IsInLevel(3))
                m_gLogging.DebugLog(3, "Creating BAT" + " BouquetId: " + BouquetId.ToString());

            // 1st loop: bouquet descriptors, in the first section
            DvbBouquetSelType gBouquetSel = new DvbBouquetSelType(BouquetId);
            CBouquet gBouquet = gTsBat.TsBouquets.GetBouquet(gBouquetSel);
            List<byte> gFirstPart = new List<byte>();
            byte[] gBouquetLoop = new byte[0];
            if (gBouquet != null)
                gBouquetLoop = CSectionWriter.CreateDescrLoop(m_gDescriptorUtils, gTssOut, gTsOut, null, null, gBouquet.Bat1LoopDescrs,
                                                              gDescrSorting, bAttrRelocation);
            CSectionWriter.AddLoopLength(gFirstPart, gBouquetLoop.Length);
            gFirstPart.AddRange(gBouquetLoop);
            List<byte> gNextPart = new List<byte>();
            CSectionWriter.AddLoopLength(gNextPart, 0);

            // 2nd loop: the TS itself when it has a TS description, then its other TSs in this bouquet
            List<byte[]> gItems = new List<byte[]>();
            if ((gBouquet != null) && (gBouquet.Bat2LoopDescrs.NumDescrs > 0))
                gItems.Add(CSectionWriter.CreateTsLoopItem(m_gDescriptorUtils, gTssOut, gTsBat, gBouquet.Bat2LoopDescrs, gDescrSorting, bAttrRelocation));
            for (int i = 0; i < gTsBat.TsOtherTss.NumTss; i++)
            {
                CTs gOtherTs = gTsBat.TsOtherTss[i];
                CBouquet gOtherBouquet = gOtherTs.TsBouquets.GetBouquet(gBouquetSel);
                if (gOtherBouquet != null)
                    gItems.Add(CSectionWriter.CreateTsLoopItem(m_gDescriptorUtils, gTssOut, gOtherTs, gOtherBouquet.Bat2LoopDescrs, gDescrSorting, bAttrRelocation));
            }

            int iBouquetId = BouquetId.m_BouquetId;
            rgSections = CSectionWriter.CreateSections(TableIdConst.Bat, false, iBouquetId, iVersionNr, gFirstPart.ToArray(), gNextPart.ToArray(), true,
                                                       gItems, NitConst.MaxSectSize);
            rSubTableKey = new SubTableKeyType(TableIdConst.Bat, iBouquetId, 1, PidConst.Bat);
        }
    }
}
